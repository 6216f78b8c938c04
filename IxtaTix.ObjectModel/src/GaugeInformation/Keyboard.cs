namespace IxtaTix.ObjectModel.GaugeInformation
{
    using IxtaTix.ObjectModel.Framework;
    using IxtaTix.ObjectModel.Programming;
    using System.Drawing;
    using System.Linq;

    /// <summary>
    /// A keyboard contains a set of keys with individual rectangles (<see cref="KeyboardButton"/>s)
    /// to control where to place the text on a keypad image.  Each rectangle textbox
    /// can specify a different font size but the font is the same for all the rectangles
    /// in the keypad.
    /// </summary>
    public class Keyboard : EntityBase, IHasName, ICacheable
    {
        #region Class Properties

        /// <summary>
        /// The XML element name for the keyboard.
        /// </summary>
        public static readonly EntityClass KeyboardClass =
            new EntityClass("Keyboard");

        /// <summary>
        /// Key to <see cref="System.Resources.ResourceManager"/> string name
        /// without the direction sufix for the keyboard image.
        /// </summary>
        public static readonly EntityImageIdProperty ImageProperty =
            new EntityImageIdProperty(100, "Image");

        /// <summary>
        /// Name of the <see cref="EntityProperty"/> for the color to use to
        /// highlight the key on the keyboard.
        /// </summary>
        public static readonly EntityProperty HighlightColorProperty =
            new EntityProperty(101, "HighlightColor");

        /// <summary>
        /// The <see cref="EntityProperty"/> for the "Buttons" <see cref="EntityProperty"/>.
        /// </summary>
        public static readonly EntityProperty ButtonsProperty =
            new EntityProperty(102, "Buttons");

        /// <summary>
        /// The <see cref="EntityProperty"/> for the "Name" <see cref="EntityProperty"/>.
        /// </summary>
        public static readonly EntityProperty NameProperty =
            new EntityProperty(103, "Name", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);

        /// <summary>
        /// Name of the <see cref="EntityProperty"/> for the line width for the
        /// highlight around the key.
        /// </summary>
        public static readonly EntityProperty HighlightLineWidthProperty =
            new EntityProperty(104, "HighlightLineWidth");

        /// <summary>
        /// Key to <see cref="System.Resources.ResourceManager"/> string name
        /// without the direction sufix for the keyboard image using the down key.
        /// </summary>
        public static readonly EntityImageIdProperty DownImageProperty =
            new EntityImageIdProperty(105, "DownImage");

        /// <summary>
        /// Name of the <see cref="EntityProperty"/> that indicates if the keys on the keyboard are enabled.
        /// </summary>
        public static readonly EntityProperty TouchEnabledProperty =
            new EntityProperty(106, "TouchEnabled");

        /// <summary>
        /// The <see cref="FontGroupProperty"/> for the "FontGroup" <see cref="EntityProperty"/>.
        /// </summary>
        public static readonly FontGroupProperty FontGroupProperty =
            new FontGroupProperty(107, "FontGroup");

        /// <summary>
        /// The <see cref="EntityProperty"/> for the "FontHeight" <see cref="EntityProperty"/>.
        /// </summary>
        public static readonly EntityProperty FontHeightProperty =
            new EntityProperty(108, "FontHeight");

        #endregion

        /// <summary>
        /// Gets the new name of the font group
        /// </summary>
        public string FontGroupName
        {
            get
            {
                // FontGroup holds a GUID string, not a name. An unknown or stale GUID quietly
                // resolves to the default group's name.
                string name = FontGroup;
                foreach (FontGroup fg in ConfigurationService.CurrentConfiguration.CultureConfiguration.FontGroups)
                {
                    if (fg.GuidAsString == name)
                        return fg.Name;
                }

                return ConfigurationService.CurrentConfiguration.CultureConfiguration.DefaultFontGroup.Name;
            }
        }

        /// <summary>
        /// Gets or sets the name of the <see cref="FontGroup"/> to use for rendering
        /// the text in input fields.  Default is to use the current configurationsetting.
        /// </summary>
        public string FontGroup
        {
            get
            {
                return GetValue<string>(FontGroupProperty);
            }
            set
            {
                SetValue(FontGroupProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the height for letters displayed on the keyboard.
        /// </summary>
        public int FontHeight
        {
            get
            {
                return this.GetValue<int>(FontHeightProperty);
            }
            set
            {
                this.SetValue(FontHeightProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the keys on the keyboard are enabled.
        /// </summary>
        public bool TouchEnabled
        {
            get
            {
                return GetValue<bool>(TouchEnabledProperty);
            }

            set
            {
                SetValue(TouchEnabledProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the key to the image to use for the background of the keyboard.
        /// </summary>
        public string Image
        {
            get
            {
                return GetValue<string>(ImageProperty);
            }
            set
            {
                SetValue(ImageProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the key to the image to use for the background of the keyboard when the down arrow is pressed.
        /// </summary>
        public string DownImage
        {
            get
            {
                return GetValue<string>(DownImageProperty);
            }
            set
            {
                SetValue(DownImageProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the image for the keyboard.
        /// </summary>
        public ImageInstance ImageInstance
        {
            get
            {
                // The getter uses the stored GUID key on every read, so it reflects whatever the
                // image cache currently holds for that key.
                return ConfigurationService.CurrentConfiguration.CultureConfiguration.ImageCache[this.Image];
            }
            set
            {
                // Assigning null is ignored and keeps the previous image; assign
                // ImageInstance.Empty to clear it.
                if (value != null)
                    this.Image = value.GuidAsString;
            }
        }

        /// <summary>
        /// Gets or sets the image for the keyboard.
        /// </summary>
        public ImageInstance DownImageInstance
        {
            get
            {
                return ConfigurationService.CurrentConfiguration.CultureConfiguration.ImageCache[this.DownImage];
            }
            set
            {
                if (value != null)
                    this.DownImage = value.GuidAsString;
            }
        }

        /// <summary>
        /// Gets or sets the highlight color for the keyboard.
        /// </summary>
        public Color HighlightColor
        {
            get
            {
                return GetValue<Color>(HighlightColorProperty);
            }
            set
            {
                SetValue(HighlightColorProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the buttons.
        /// </summary>
        /// <value>The buttons.</value>
        public EntityCollection<KeyboardButton> Buttons
        {
            get
            {
                return GetValue<EntityCollection<KeyboardButton>>(ButtonsProperty);
            }
            set
            {
                SetValue(ButtonsProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            get
            {
                return GetValue<string>(NameProperty);
            }
            set
            {
                SetValue(NameProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the width of the key highlight lines.
        /// </summary>
        public int HighlightLineWidth
        {
            get
            {
                return this.GetValue<int>(HighlightLineWidthProperty);
            }
            set
            {
                this.SetValue(HighlightLineWidthProperty, value);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Keyboard"/> class.
        /// </summary>
        public Keyboard()
        {
            // DownImage is set before Image; the two are independent, so this order carries no
            // dependency.
            DownImageInstance = ImageInstance.Empty;
            HighlightColor = Color.Red;
            Buttons = new EntityCollection<KeyboardButton>();
            ImageInstance = ImageInstance.Empty;
            // When the Keyboard application is missing, the name comes back empty. It only stays
            // "NewKeyboard" when there is no programming configuration at all.
            Name = Keyboard.CreateUniqueKeyboardName("NewKeyboard");
            FontHeight = 12;
            // This stores the default group's GUID, not its name, to match what FontGroupName
            // resolves.
            FontGroup = ConfigurationService.CurrentConfiguration.CultureConfiguration.DefaultFontGroup.GuidAsString;

            TouchEnabled = true;
        }

        /// <summary>
        /// Updates the row numbers based on the data's Y position.
        /// </summary>
        public void UpdateRowNumbers()
        {
            // Rows are assigned from the sorted order, so the sort must come first. The comparer
            // is expected to order buttons by Y position so that equal Y values end up next to
            // each other.
            Buttons.Sort(new KeyboardButtonComparer());

            // An empty keyboard keeps no rows, and Buttons[0] would throw if this check were
            // removed.
            if (Buttons.Count == 0)
                return;

            Buttons[0].Row = 0;
            KeyboardButton previousButton = Buttons[0];
            for (int i = 1; i < Buttons.Count; i++)
            {
                KeyboardButton currentButton = Buttons[i];

                // Only exact Y equality shares a row. Example: Y values 10, 10, 40, 41 give rows
                // 0, 0, 1, 2, so buttons that are off by one pixel are split into separate rows.
                if (currentButton.YPositionUI == previousButton.YPositionUI)
                    currentButton.Row = previousButton.Row;
                else
                    currentButton.Row = previousButton.Row + 1;

                previousButton = currentButton;
            }
        }

        /// <summary>
        /// Creates the unique keyboard name.
        /// </summary>
        public static string CreateUniqueKeyboardName(string suggestedName)
        {
            // With no programming configuration, the suggested name is returned unchanged and no
            // uniqueness check is made.
            if (ConfigurationService.CurrentConfiguration.ProgrammingConfiguration == null)
                return suggestedName;

            ApplicationInformation appInfo = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration
                .Applications.Where(n => n.ApplicationName == "Keyboard").FirstOrDefault();
            KeyboardData data = appInfo == null ? null : appInfo.ApplicationDataEntity as KeyboardData;

            if (data == null)
                return string.Empty;

            return data.Keyboards.CreateUniqueName(suggestedName);
        }

        /// <summary>
        /// Notify the object that it is about to be serialized.
        /// </summary>
        /// <param name="serializer">The serializer handling the serialization process</param>
        public override void SerializationStarted(EntityDataSerializer serializer)
        {
            // This can permanently switch touch off on the model itself, not just in the
            // serialized output. It stays off even if the hardware is later changed back to one
            // that supports touch.
            base.SerializationStarted(serializer);
            // keyboards don't work without touch capabilities.
            if (!ConfigurationService.CurrentConfiguration.HardwareDefinition.ScreenCapabilities.SupportsTouch)
                TouchEnabled = false;

            // Rows are recalculated on every serialization, so the saved Row values always match
            // the buttons' current Y positions.
            UpdateRowNumbers();
        }

        /// <summary>
        /// Called when an entity is exported from the system.
        /// </summary>
        /// <param name="package">The export package being generated.</param>
        public override void PrepareForExport(ExportPackage package, ValidationItemCollection validationitems)
        {
            if (package == null || validationitems == null)
                return;

            // Both the main image and the down image are packaged, even when one of them is
            // ImageInstance.Empty.
            base.PrepareForExport(package, validationitems);

            package.ImageItems.Add(new ExportImageInfo(this.ImageInstance));
            package.ImageItems.Add(new ExportImageInfo(this.DownImageInstance));
        }

        /// <summary>
        /// Invoked when an item is about to be imported.
        /// </summary>
        /// <param name="package">The export package that contains theentity being imported.</param>
        /// <param name="exportItem">The entity being imported.</param>
        /// <param name="reprocessItems">Entities that need to be reprocessed.</param>
        public override void ImportItem(ExportPackage package, ExportImportItem exportItem,
            System.Collections.Generic.List<EntityBase> reprocessItems, System.Collections.Generic.Dictionary<string, string> nameShifts)
        {
            base.ImportItem(package, exportItem, reprocessItems, nameShifts);

            // If there is no Keyboard application, appInfo is null and the import is skipped.
            ApplicationInformation appInfo = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration
                .Applications.Where(item => item.ApplicationName == "Keyboard").FirstOrDefault();
            KeyboardData data = appInfo == null ? null : appInfo.ApplicationDataEntity as KeyboardData;

            if (data != null)
            {
                // The name is made unique before Add, so an imported keyboard never collides with
                // an existing one. The images are loaded only after the keyboard is in the
                // collection.
                Name = data.Keyboards.CreateUniqueName(Name);
                data.Keyboards.Add(this);

                ImageWidgetBase.LoadImage(package, this, Keyboard.ImageProperty);
                ImageWidgetBase.LoadImage(package, this, DownImageProperty);
            }
        }

        /// <summary>
        /// Called when an object is being deleted from the system.
        /// </summary>
        protected override void OnDelete()
        {
            // Widgets that pointed to this keyboard by GUID are reset to an empty string so they
            // do not keep a reference to a deleted keyboard.
            base.OnDelete();

            // If any widgets reference the object being deleted, clear those references.
            foreach (EntityBase widget in ConfigurationService.CurrentConfiguration.GaugeAppConfiguration.GatherEntities(typeof(KeyboardWidget), true, false)
                .Where(x => (x as KeyboardWidget).Keyboard == this.GuidAsString))
            {
                (widget as KeyboardWidget).Keyboard = string.Empty;
            }
        }
    }
}
