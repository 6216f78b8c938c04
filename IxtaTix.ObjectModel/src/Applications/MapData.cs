/*
 * Holds the map application's settings. Icon image ids, colours, font group, the
 * background-rendering flag and the tile multiplier are stored through GetValue/SetValue against
 * the static entity properties. The zoom scales live in private fields that are mirrored with the
 * program variables Maps.Scale, Maps.MinimumZoomScale, Maps.MaximumZoomScale and
 * Maps.LockedMinimum in the current configuration. Each scale getter runs a sync step first, so
 * every read reconciles the field and its variable before returning. Icon ids resolve to
 * ImageInstance objects through the current culture configuration's image cache, and validation
 * checks the Maps.Scale variable's initial value, not the field.
 */
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Utility;
using IxtaTix.ObjectModel.Programming;
using System.ComponentModel;
using System.Drawing;
using System.Linq;

namespace IxtaTix.ObjectModel.Applications
{
    [Description("Map Data")]
    public class MapData : ApplicationDataBase
    {
        #region static properties

        public static readonly EntityClass MapDataClass = new EntityClass("MapData");

        public static readonly EntityImageIdProperty FlagIconImageProperty =
            new EntityImageIdProperty(101, "FlagIconImage");

        public static readonly EntityImageIdProperty FishIconImageProperty =
            new EntityImageIdProperty(102, "FishIconImage");

        public static readonly EntityImageIdProperty AnchorIconImageProperty =
            new EntityImageIdProperty(103, "AnchorIconImage");

        public static readonly EntityImageIdProperty MarinaIconImageProperty =
            new EntityImageIdProperty(104, "MarinaIconImage");

        /// <summary>
        /// Unlike the other properties, this one and LockedMinimumProperty name serializer formats
        /// (config tool and large device). The DefaultScale and LockedMinimum members below keep
        /// their values in fields rather than reading these properties.
        /// </summary>
        public static readonly EntityProperty DefaultScaleProperty =
            new EntityProperty(105, "DefaultScale", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);

        public static readonly EntityProperty LockedMinimumProperty =
            new EntityProperty(106, "LockedMinimum", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);

        public static readonly FontGroupProperty MapDefaultFontGroupProperty =
            new FontGroupProperty(107, "FontGroup");

        public static readonly EntityProperty UseBackgroundRenderingProperty =
            new EntityProperty(108, "UseBackgroundRendering");

        public static readonly EntityProperty MapLandColorProperty =
            new EntityProperty(109, "MapLandColor");

        public static readonly EntityProperty GridColorProperty =
            new EntityProperty(110, "GridColor");

        public static readonly EntityProperty OffMapColor1Property =
            new EntityProperty(111, "OffMapColor1");

        public static readonly EntityProperty OffMapColor2Property =
            new EntityProperty(112, "OffMapColor2");

        public static readonly EntityProperty TileMultiplierProperty =
            new EntityProperty(113, "TileMultiplier");

        #endregion static properties

        /// <summary>
        /// Cached copies of the scale variables. VerifyScale refreshes minScale and maxScale from
        /// their variables on each read, and mDefaultScaleSet records whether DefaultScale has been
        /// assigned, which decides the direction in which mDefaultScale is synced.
        /// </summary>
        private double minScale;
        private double maxScale;
        private double mDefaultScale;
        private double mLockedMinimum;
        private bool mDefaultScaleSet;

        public int TileMultiplier
        {
            get { return GetValue<int>(TileMultiplierProperty); }
            set { SetValue(TileMultiplierProperty, value); }
        }

        public Color MapLandColor
        {
            get { return GetValue<Color>(MapLandColorProperty); } 
            set { SetValue(MapLandColorProperty, value); }
        }

        public Color GridColor
        {
            get { return GetValue<Color>(GridColorProperty); }
            set { SetValue(GridColorProperty, value); }
        }

        public Color OffMapColor1
        {
            // Default to Light Grey
            get { return GetValue<Color>(OffMapColor1Property); }
            set { SetValue(OffMapColor1Property, value); }
        }

        public Color OffMapColor2
        {
            // Default to Medium Grey
            get { return GetValue<Color>(OffMapColor2Property); }
            set { SetValue(OffMapColor2Property, value); }
        }

        public bool UseBackgroundRendering
        {
            get { return GetValue<bool>(UseBackgroundRenderingProperty); }
            set { SetValue(UseBackgroundRenderingProperty, value); }
        }

        public string FontGroup
        {
            get { return GetValue<string>(MapDefaultFontGroupProperty); }
            set { SetValue(MapDefaultFontGroupProperty, value); }
        }

        /// <summary>
        /// The mapping of an image Id for the Flag Icon.
        /// </summary>
        /// <value>The image Id of the Flag Icon from the Image Manager.</value>
        [TypeConverter(typeof(ImageIdTypeConverter))]
        public string FlagIconImage
        {
            get { return GetValue<string>(FlagIconImageProperty); }
            set { SetValue(FlagIconImageProperty, value); }
        }

        /// <summary>
        /// Resolves FlagIconImage through the image cache. The setter stores the instance's
        /// GuidAsString and ignores null, so assigning null keeps the previous id; the other icon
        /// instance members follow the same pattern.
        /// </summary>
        public ImageInstance FlagIconImageInstance
        {
            get { return ConfigurationService.CurrentConfiguration.CultureConfiguration.ImageCache[FlagIconImage]; }
            set { if (value != null) FlagIconImage = value.GuidAsString; }
        }

        /// <summary>
        /// The mapping of an image Id for the Fishing Icon.
        /// </summary>
        /// <value>The image Id of the Fishing Icon from the Image Manager.</value>
        [TypeConverter(typeof(ImageIdTypeConverter))]
        public string FishIconImage
        {
            get { return GetValue<string>(FishIconImageProperty); }
            set { SetValue(FishIconImageProperty, value); }
        }

        public ImageInstance FishIconImageInstance
        {
            get { return ConfigurationService.CurrentConfiguration.CultureConfiguration.ImageCache[FishIconImage]; }
            set { if (value != null) FishIconImage = value.GuidAsString; }
        }

        [TypeConverter(typeof(ImageIdTypeConverter))]
        public string AnchorIconImage
        {
            get { return GetValue<string>(AnchorIconImageProperty); }
            set { SetValue(AnchorIconImageProperty, value); }
        }

        public ImageInstance AnchorIconImageInstance
        {
            get { return ConfigurationService.CurrentConfiguration.CultureConfiguration.ImageCache[AnchorIconImage]; }
            set { if (value != null) AnchorIconImage = value.GuidAsString; }
        }

        /// <summary>
        /// The mapping of an image Id for the Marina Icon.
        /// </summary>
        /// <value>The image Id of the Marina Icon from the Image Manager.</value>
        [TypeConverter(typeof(ImageIdTypeConverter))]
        public string MarinaIconImage
        {
            get { return GetValue<string>(MarinaIconImageProperty); }
            set { SetValue(MarinaIconImageProperty, value); }
        }

        public ImageInstance MarinaIconImageInstance
        {
            get { return ConfigurationService.CurrentConfiguration.CultureConfiguration.ImageCache[MarinaIconImage]; }
            set { if (value != null) MarinaIconImage = value.GuidAsString; }
        }

        /// <summary>
        /// Default Zoom Scale
        /// </summary>
        public double DefaultScale
        {
            get
            {
                // Until DefaultScale is first assigned, this read takes its value from the
                // Maps.Scale variable.
                VerifyScale();
                return mDefaultScale;
            }
            set
            {
                mDefaultScale = value;
                // From here on the field is the source of truth, and VerifyScale will push it back
                // into Maps.Scale. The variable is also updated at once, so both agree without
                // waiting for the next read.
                mDefaultScaleSet = true;
                ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.FirstOrDefault(x => x.Name == "Maps.Scale").InitialValue = value;
            }
        }

        /// <summary>
        /// Maximum Zoom Scale
        /// </summary>
        public double MaxScale
        {
            get
            {
                // VerifyScale overwrites maxScale from Maps.MaximumZoomScale, so the variable, not
                // the last assigned value, decides what is returned.
                VerifyScale();
                return maxScale;
            }
            set
            {
                // The field and the variable are updated together. A later change made only to the
                // variable replaces this value on the next read.
                maxScale = value;
                ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.FirstOrDefault(x => x.Name == "Maps.MaximumZoomScale").InitialValue = value;
            }
        }

        /// <summary>
        /// Minimum Zoom Scale
        /// </summary>
        public double MinScale
        {
            get
            {
                // As with MaxScale, the Maps.MinimumZoomScale variable wins on read.
                VerifyScale();
                return minScale;
            }
            set
            {
                minScale = value;
                ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.FirstOrDefault(x => x.Name == "Maps.MinimumZoomScale").InitialValue = value;
            }
        }

        /// <summary>
        /// LockedMinimum Zoom Scale
        /// </summary>
        public double LockedMinimum
        {
            get
            {
                // Pushes mLockedMinimum into Maps.LockedMinimum when they differ, so the field is
                // authoritative and a change made only to the variable is reverted on read.
                VerifyLockedMinimum();
                return mLockedMinimum;
            }
            set
            {
                mLockedMinimum = value;
                Variable lockedVariable = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.FirstOrDefault(x => x.Name == "Maps.LockedMinimum");
                // Maps.LockedMinimum may be absent; the field is still updated in that case.
                if (lockedVariable != null)
                    lockedVariable.InitialValue = value;
            }
        }

        public MapData()
        {
            // Defaults are assigned through the property setters, so they land in entity property
            // storage just like user-set values.
            UseBackgroundRendering = true;

            // Set default values
            TileMultiplier = 3;
            // Color.FromArgb(255, ...) keeps the parsed RGB channels and forces the colour fully
            // opaque.
            MapLandColor = Color.FromArgb(255, ColorTranslator.FromHtml("#F8E875"));
            GridColor = Color.Black;
            OffMapColor1 = Color.FromArgb(255, ColorTranslator.FromHtml("#F3F3F3"));
            OffMapColor2 = Color.FromArgb(255, ColorTranslator.FromHtml("#EAEAEA"));
            // Reads the current configuration's default font group, so a current configuration
            // must exist when MapData is constructed; the group is stored by its GuidAsString.
            FontGroup = ConfigurationService.CurrentConfiguration.CultureConfiguration.DefaultFontGroup.GuidAsString;
        }

        /// <summary>
        /// Syncs the scale fields with the program variables. Sync runs in different directions:
        /// the default scale, once set, is pushed from the field to the variable, while the minimum and
        /// maximum are pulled from the variables into the fields.
        /// </summary>
        private void VerifyScale()
        {
            // Example: if the variable holds 2 and DefaultScale was never set, mDefaultScale
            // becomes 2. After DefaultScale = 8, if the variable is later changed to 4, the next
            // read writes 8 back into it.
            Variable scaleVariable = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.FirstOrDefault(x => x.Name == "Maps.Scale");
            // Until DefaultScale is set the variable is the source; after that the field wins: if
            // the variable was changed, it is overwritten with mDefaultScale.
            if (!mDefaultScaleSet)
                mDefaultScale = scaleVariable.InitialValue;
            else if (scaleVariable.InitialValue != mDefaultScale)
                scaleVariable.InitialValue = mDefaultScale;

            // Min and max always flow from variable to field, whatever was last assigned through
            // MinScale or MaxScale.
            Variable minVariable = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.FirstOrDefault(x => x.Name == "Maps.MinimumZoomScale");
            if (minVariable.InitialValue != minScale)
                minScale = minVariable.InitialValue;

            Variable maxVariable = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.FirstOrDefault(x => x.Name == "Maps.MaximumZoomScale");
            if (maxVariable.InitialValue != maxScale)
                maxScale = maxVariable.InitialValue;
        }

        /// <summary>
        /// Unlike VerifyScale, this pushes the field into the variable and tolerates a missing
        /// Maps.LockedMinimum variable. mLockedMinimum starts at 0, so before LockedMinimum is
        /// assigned a read resets the variable to 0.
        /// </summary>
        private void VerifyLockedMinimum()
        {
            Variable lockedVariable = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.FirstOrDefault(x => x.Name == "Maps.LockedMinimum");
            if (lockedVariable != null && lockedVariable.InitialValue != mLockedMinimum)
                lockedVariable.InitialValue = mLockedMinimum;
        }

        protected override void OnValidate(ValidationItemCollection validationItems)
        {
            Arg.ValidateNotNull("ValidationItemCollection", validationItems);

            // Base validation runs first, so its items come before the scale error.
            base.OnValidate(validationItems);

            Variable scaleVariable = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.FirstOrDefault(x => x.Name == "Maps.Scale");
            // Rejects values above 4096 or below 0.125, and integer parts with more than one bit
            // set, tested by n & (n - 1). For example, 8 gives 8 & 7 = 0 and passes, while 6 gives
            // 6 & 5 = 4 and fails. A fraction truncates to 0, so 0.25 gives 0 & -1 = 0 and passes
            // the bit test.
            if (scaleVariable.InitialValue > 4096 || scaleVariable.InitialValue < 0.125 || (((int)scaleVariable.InitialValue & ((int)scaleVariable.InitialValue - 1)) != 0))
                validationItems.Add(new ValidationError("Maps.Scale must be a power of 2 between 0.125 and 4096.", "Validation Error", ErrorLevel.Error, scaleVariable));
        }

        public override void SerializationStarted(EntityDataSerializer serializer)
        {
            base.SerializationStarted(serializer);
        }

        public override void SerializationCompleted(EntityDataSerializer entityDataSerializer)
        {
            base.SerializationCompleted(entityDataSerializer);
        }
    }
}
