using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;

using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Properties;

namespace IxtaTix.ObjectModel.GaugeInformation
{
    /// <summary>
    /// Displays an on-screen keyboard
    /// </summary>
    public class KeyboardWidget : ApplicationWidget
    {
        /// <summary>
        /// Default entity class for KeyboardWidget
        /// </summary>
        public static readonly EntityClass KeyboardWidgetClass = new EntityClass("KeyboardWidget");

        /// <summary>
        /// Gets or sets the keyboard to display
        /// </summary>
        public static readonly EntityPointerProperty KeyboardProperty = new EntityPointerProperty(401, "Keyboard")
        {
            Label = "Default Keyboard",
            Group = "Keyboard Setup",
            DisplayOrdinal = 1,
        };

        /// <summary>
        /// Gets or sets the reserved string that receives the typed text
        /// </summary>
        public static readonly ReservedStringProperty OutputStringProperty = new ReservedStringProperty(402, "OutputString")
        {
            Label = "Output String",
            Group = "Keyboard Setup",
            DisplayOrdinal = 4,
        };

        /// <summary>
        /// Gets or sets the event raised when input is cancelled
        /// </summary>
        public static readonly EntityPointerProperty OnCancelEventProperty = new EntityPointerProperty(403, "OnCancelEvent")
        {
            Label = "Cancel Event",
            Group = "Keyboard Setup",
            DisplayOrdinal = 3,
        };

        /// <summary>
        /// Gets or sets the event raised when input is accepted
        /// </summary>
        public static readonly EntityPointerProperty OnCompleteEventProperty = new EntityPointerProperty(404, "OnCompleteEvent")
        {
            Label = "Accept Event",
            Group = "Keyboard Setup",
            DisplayOrdinal = 2,
        };

        /// <summary>
        /// Gets or sets the maximum amount of characters
        /// </summary>
        public static readonly EntityProperty MaximumCharactersProperty = new EntityProperty(405, "MaximumCharacters")
        {
            Label = "Max Characters",
            Group = "Keyboard Setup",
            DisplayOrdinal = 5,
            MaxValue = 512,
            MinValue = 0,
        };

        /// <summary>
        /// Gets or sets the keyboard to display
        /// </summary>
        public string Keyboard
        {
            get
            {

                string value = GetValue<string>(KeyboardProperty);
                bool found = false;

                foreach (Keyboard keyboard in ApplicationData?.Keyboards ?? Enumerable.Empty<Keyboard>())
                {
                    if (keyboard.GuidAsString == value)
                    {
                        found = true;
                        break;
                    }
                }

                // A stored identifier that matches no configured keyboard is treated like an empty
                // one, so a deleted keyboard falls back to the first keyboard in the list instead
                // of leaving the widget pointing at nothing.
                if (value == String.Empty || found == false)
                {

                    // With no keyboards configured, or no Keyboard application, the value is
                    // null, and Bounds and the primitive fall back to the built-in keypad.
                    value = ApplicationData?.Keyboards.FirstOrDefault()?.GuidAsString;
                    // The fallback is written back with the final argument false, unlike the
                    // public setter, so reading the property can change the stored value in a
                    // different way than an assignment does.
                    SetValue(KeyboardProperty, value, false);
                    return value;
                }

                return value;

            }

            set
            {
                // The assignment passes true as the final argument, which the other setters in
                // this class never do.
                SetValue(KeyboardProperty, value, true);

                string temp = GetValue<string>(KeyboardProperty);

                // Only an empty string triggers the fallback here; an identifier that matches no
                // keyboard is stored as given and is replaced later, when the getter runs.
                if (temp == String.Empty)
                {
                    temp = ApplicationData?.Keyboards.FirstOrDefault()?.GuidAsString;
                    SetValue(KeyboardProperty, temp, false);
                }
            }
        }

        /// <summary>
        /// Gets or sets the reserved string that receives the typed text
        /// </summary>
        public string OutputString
        {
            get
            {
                return GetValue<string>(OutputStringProperty);
            }

            set
            {
                SetValue(OutputStringProperty, value, false);
            }
        }

        /// <summary>
        /// Gets or sets the event raised when input is cancelled
        /// </summary>
        public string OnCancelEvent
        {
            get
            {
                return GetValue<string>(OnCancelEventProperty);
            }

            set
            {
                SetValue(OnCancelEventProperty, value, false);
            }
        }

        /// <summary>
        /// Gets or sets the event raised when input is accepted
        /// </summary>
        public string OnCompleteEvent
        {
            get
            {
                return GetValue<string>(OnCompleteEventProperty);
            }

            set
            {
                SetValue(OnCompleteEventProperty, value, false);
            }
        }

        /// <summary>
        /// Gets or sets the maximum amount of characters
        /// </summary>
        public int MaximumCharacters { get { return GetValue<int>(MaximumCharactersProperty); } set { SetValue(MaximumCharactersProperty, value, false); } }

        /// <summary>
        /// Gets the icon for this widget
        /// </summary>
        [Browsable(false)]
        public override System.Drawing.Image Icon
        {
            get { return Resources.keyboard; }
        }

        /// <summary>
        /// Gets the widget type description
        /// </summary>
        [Browsable(false)]
        public override string TypeDescription
        {
            get
            {
                return "Keyboard Widget";
            }
        }

        /// <summary>
        /// Gets the bounds of this widget
        /// </summary>
        [Browsable(false)]
        public override Rectangle Bounds
        {
            get
            {
                if (ApplicationData != null)
                {
                    // Size comes from the selected keyboard's image, so changing keyboards resizes
                    // the widget; X and Y are kept as they are.
                    foreach (Keyboard keyboard in ApplicationData.Keyboards)
                    {
                        // Keyboard is re-read on every pass of this loop, and each read scans the
                        // keyboard list and may write back a fallback.
                        if (keyboard.GuidAsString == Keyboard
                            && keyboard.ImageInstance != ImageInstance.Empty)
                        {
                            return new Rectangle(X, Y, keyboard.ImageInstance.Width, keyboard.ImageInstance.Height);
                        }
                    }
                }

                // With no keyboard data, no matching keyboard, or an empty image, the built-in
                // keypad image sets the size, so Bounds always has a usable width and height.
                return new Rectangle(X, Y, Properties.Resources.keypad_CSAll.Width, Properties.Resources.keypad_CSAll.Height);
            }
        }

        /// <summary>
        /// Gets the Application definition from the current configuration
        /// </summary>
        public static ObjectModel.Programming.ApplicationInformation Application
        {
            get
            {
                // The lookup runs again on every access, and ApplicationData calls it twice per
                // read, so there is no cached application; null when no application is named
                // "Keyboard".
                return ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Applications.Where(n => n.ApplicationName == "Keyboard").FirstOrDefault();
            }
        }

        /// <summary>
        /// Gets the ApplicationDataEntity from the Application object
        /// </summary>
        public KeyboardData ApplicationData
        {
            get
            {
                if (Application == null)
                {
                    return null;
                }

                // Null as well when the application's data entity is not KeyboardData.
                return Application.ApplicationDataEntity as KeyboardData;
            }
        }

        /// <summary>
        /// Gets the grip type for this Widget
        /// </summary>
        [Browsable(false)]
        public override GripType GripType
        {
            get
            {
                return GripType.None;
            }
        }

        /// <summary>
        /// Notify a property has changed
        /// </summary>
        /// <param name="entityProperty">The entity property</param>
        /// <param name="value">The value</param>
        /// <param name="previousValue">The previous value</param>
        /// <param name="reference">The reference source object</param>
        public override void NotifyPropertyChanged(EntityProperty entityProperty, object value, object previousValue, object reference = null)
        {
            base.NotifyPropertyChanged(entityProperty, value, previousValue, reference);

            if (entityProperty == OutputStringProperty
                && value != null)
            {
                // The reserved string is looked up by identifier, so a value that is a name, as in
                // the export form, finds no match and leaves MaximumCharacters unchanged.
                ObjectModel.Programming.ReservedString reservedString = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings.FirstOrDefault(x => x.GuidAsString == (string)value);

                if (reservedString != null)
                {
                    // The character limit follows the selected string's length, so choosing a
                    // string overwrites any limit entered by hand.
                    MaximumCharacters = reservedString.StringLength;
                }
            }
        }

        /// <summary>
        /// Build the default gauge definition
        /// </summary>
        public override void BuildDefaultGauge()
        {
            base.BuildDefaultGauge();

            // Setup default settings
            DisplayName = "Keyboard Widget";
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:IxtaTix.ObjectModel.GaugeInformation.KeyboardWidget"/> class
        /// </summary>
        public KeyboardWidget() : base()
        {
            // Setup default settings
            ApplicationType = "Keyboard";
            IncludeInProgramming = true;
        }

        /// <summary>
        /// Allows inheriting classes to add dynamic properties for PropertyGridEditor
        /// </summary>
        /// <param name="info">The information.</param>
        /// <returns>returns whether this property is editable or not</returns>
        protected override bool OnAddEditableProperty(PropertyEditInfo info)
        {
            // if this is null don't stress
            if (info == null)
            {
                return false;
            }

            // Width and height come from the keyboard image and cannot be edited, and
            // IncludeInProgramming is always set true by the constructor, so all three are hidden
            // from the editor.
            if (info.PropertyName == PositionedObject.HeightProperty.PropertyName
                || info.PropertyName == PositionedObject.WidthProperty.PropertyName
                || info.PropertyName == PositionedObject.IncludeInProgrammingProperty.PropertyName)
            {
                return false;
            }

            if (info.PropertyName == KeyboardProperty.PropertyName)
            {
                ConfigListItemCollection items = new ConfigListItemCollection();

                // With no Keyboard application configured the list stays empty.
                foreach (Keyboard keyboard in ApplicationData?.Keyboards ?? Enumerable.Empty<Keyboard>())
                {
                    // The list shows keyboard names but stores identifiers, the form that the
                    // Keyboard getter compares against.
                    items.Add(keyboard.Name, keyboard.GuidAsString);
                }

                info.UpdateDropDownValues(items);
                info.Hyperlink = true;
            }

            return base.OnAddEditableProperty(info);
        }

        /// <summary>
        /// Raises the <see cref="E:SerializationStarted"/> event
        /// </summary>
        /// <param name="serializer">The serializer.</param>
        public override void SerializationStarted(EntityDataSerializer serializer)
        {
            base.SerializationStarted(serializer);

            // Height and Width are copied from Bounds only for these two formats, so the written
            // size matches the keyboard image even though the stored size was never edited.
            if (serializer.Format == SerializerFormats.LargeDeviceFormat || serializer.Format == SerializerFormats.SmallDeviceFormat)
            {
                // keep sizes in sync
                Height = Bounds.Height;
                Width = Bounds.Width;
            }
        }

        /// <summary>
        /// Generates the drawing primitives for this widget.
        /// </summary>
        /// <param name="modes">The drawing modes to generate instructions for</param>
        /// <param name="currentFrame">The Current Frame Number</param>
        public override void OnGenerateDrawingPrimitives(DrawingMode modes, int currentFrame)
        {
            // find the first primitive which matches this one
            KeyboardPrimitive primitive = Primitives.Where(p => p is KeyboardPrimitive).FirstOrDefault() as KeyboardPrimitive;

            // if it doesn't exist create it
            if (primitive == null)
            {
                // At most one KeyboardPrimitive is kept; later calls reuse it and only refresh its
                // size and keyboard.
                primitive = new KeyboardPrimitive();
                Primitives.Add(primitive);
            }

            // Set the drawing mode of the primitive
            primitive.DrawingMode = DrawingMode.DisableChanges;

            // Copy current size to the primitive
            primitive.Height = Bounds.Height;
            // Size is taken from Bounds, not from Height and Width, so the primitive follows the
            // keyboard image.
            primitive.Width = Bounds.Width;

            // Copy current properties to the primitive
            primitive.Keyboard = Keyboard;
        }

        /// <summary>
        /// We need to save off any items contained within this widget and mark them as references
        /// </summary>
        /// <param name="package">The deployment package used to track these export objects</param>
        /// <param name="validationitems">List of validation items where new errors are added</param>
        public override void PrepareForExport(ExportPackage package, ValidationItemCollection validationitems)
        {
            if (package == null)
            {
                // Null arguments end the export early, before the base class runs, so nothing is
                // converted.
                return;
            }

            if (validationitems == null)
            {
                return;
            }

            // The base class runs first; the links below are then changed from identifiers to
            // names so that the import side can match them by name on another system.
            base.PrepareForExport(package, validationitems);

            // convert events to references
            ObjectModel.Programming.ConfigurationEventBase configurationEvent = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Events.Where(item => item.GuidAsString == OnCancelEvent).FirstOrDefault();

            if (configurationEvent != null)
            {
                // Each link that is found also adds a warning, so the export lists the items this
                // widget depends on; a link with no match keeps its identifier and adds no
                // warning.
                validationitems.Add(new ValidationError("A Keyboard widget is dependent on the event " + configurationEvent.Name, "Export", ErrorLevel.Warning, configurationEvent));
                // This replaces the stored identifier with a name on the live widget;
                // ReprocessImport is what turns names back into identifiers.
                OnCancelEvent = configurationEvent.Name;
            }

            ObjectModel.Programming.ReservedString reservedString = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings.Where(item => item.GuidAsString == OutputString).FirstOrDefault();

            if (reservedString != null)
            {
                validationitems.Add(new ValidationError("A Keyboard widget is dependent on the reseved string " + reservedString.Name, "Export", ErrorLevel.Warning, reservedString));
                // Setting OutputString calls NotifyPropertyChanged, but the name it now holds
                // matches no identifier, so MaximumCharacters is kept as it was.
                OutputString = reservedString.Name;
            }

            configurationEvent = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Events.Where(item => item.GuidAsString == OnCompleteEvent).FirstOrDefault();

            if (configurationEvent != null)
            {
                validationitems.Add(new ValidationError("A Keyboard widget is dependent on the event " + configurationEvent.Name, "Export", ErrorLevel.Warning, configurationEvent));
                OnCompleteEvent = configurationEvent.Name;
            }
        }

        /// <summary>
        /// Called when an object is being imported onto a system to handle renamed items, primarily by guid's
        /// </summary>
        /// <param name="renamedItems">The items that were renamed.</param>
        public override void ReprocessImport(Dictionary<string, string> renamedItems)
        {
            base.ReprocessImport(renamedItems);

            // Lookup is by name, the first match winning when names are duplicated; a name with no
            // match stays as it is. The renamedItems dictionary is not used for these three links.
            ObjectModel.Programming.ConfigurationEventBase configurationEvent = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Events.Where(item => item.Name == OnCancelEvent).FirstOrDefault();
            if (configurationEvent != null)
            {
                OnCancelEvent = configurationEvent.GuidAsString;
            }

            ObjectModel.Programming.ReservedString reservedString = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings.Where(item => item.Name == OutputString).FirstOrDefault();

            if (reservedString != null)
            {
                // With an identifier stored again, the property change handler finds the reserved
                // string and resets MaximumCharacters to that string's length.
                OutputString = reservedString.GuidAsString;
            }

            configurationEvent = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Events.Where(item => item.Name == OnCompleteEvent).FirstOrDefault();

            if (configurationEvent != null)
            {
                OnCompleteEvent = configurationEvent.GuidAsString;
            }
        }
    }
}
