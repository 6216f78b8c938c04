using System.Linq;
using IxtaTix.ObjectModel.Framework;
using Newtonsoft.Json;
using System.Xml.Serialization;
using IxtaTix.ObjectModel.Programming;
using System.Drawing;
using System.Threading;
using IxtaTix.Core;

namespace IxtaTix.ObjectModel.Applications.Maps
{
    /// <summary>
    /// Provides configuration data to support the MapsApplication.
    /// </summary>
    public class MapData : ApplicationDataBase
    {
        #region Static Fields

        /// <summary>
        /// EntityClass that defines the class name for the JSON file.
        /// </summary>
        public static readonly EntityClass MapDataClass = new EntityClass("MapData");

        /// <summary>
        /// Links to the flag Icon image.
        /// </summary>
        public static readonly EntityImageIdProperty FlagIconImageProperty = new EntityImageIdProperty(101, "FlagIconImage");

        /// <summary>
        /// Links to the Icon image.
        /// </summary>
        public static readonly EntityImageIdProperty FishIconImageProperty = new EntityImageIdProperty(102, "FishIconImage");

        /// <summary>
        /// Links to the Anchor Icon image.
        /// </summary>
        public static readonly EntityImageIdProperty AnchorIconImageProperty = new EntityImageIdProperty(103, "AnchorIconImage");

        /// <summary>
        /// Links to the Marina Icon image.
        /// </summary>
        public static readonly EntityImageIdProperty MarinaIconImageProperty = new EntityImageIdProperty(104, "MarinaIconImage");

        /// <summary>
        /// Links to the default scale.
        /// </summary>
        public static readonly EntityProperty DefaultScaleProperty = new EntityProperty(105, "DefaultScale", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);

        /// <summary>
        /// Links to the lock minimum.
        /// </summary>
        public static readonly EntityProperty LockedMinimumProperty = new EntityProperty(106, "LockedMinimum", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);

        /// <summary>
        /// Persisted under the key "FontGroup"; the value is the GuidAsString of a font group, set
        /// from the culture's default font group in the constructor.
        /// </summary>
        public static readonly FontGroupProperty MapDefaultFontGroupProperty = new FontGroupProperty(107,"FontGroup");

        /// <summary>
        /// Defaults to true in the constructor, so a new MapData renders in the background unless
        /// turned off.
        /// </summary>
        public static readonly EntityProperty UseBackgroundRenderingProperty = new EntityProperty(108, "UseBackgroundRendering");

        public static readonly EntityProperty MapLandColorProperty = new EntityProperty(109, "MapLandColor");

        public static readonly EntityProperty GridColorProperty = new EntityProperty(110, "GridColor");

        public static readonly EntityProperty OffMapColor1Property = new EntityProperty(111, "OffMapColor1");

        public static readonly EntityProperty OffMapColor2Property = new EntityProperty(112, "OffMapColor2");

        /// <summary>
        /// Defaults to 3 in the constructor; stored as an int, so fractional multipliers cannot be
        /// kept.
        /// </summary>
        public static readonly EntityProperty TileMultiplierProperty = new EntityProperty(113, "TileMultiplier");

        #endregion

        #region Fields

        /// <summary>
        /// Backing fields for the scales. DefaultScale (once set) and LockedMinimum push their value out to
        /// the program variables, while MinScale and MaxScale pull theirs back from them.
        /// </summary>
        private double minScale;
        private double maxScale;
        private double mDefaultScale;
        private double mLockedMinimum;
        private bool mDefaultScaleSet;

        #endregion

        /// <summary>
        /// Read and written through the entity property store, so the value goes wherever the other
        /// entity properties go.
        /// </summary>
        public int TileMultiplier
        {
            get
            {
                return GetValue<int>(TileMultiplierProperty);
            }
            set
            {
                SetValue(TileMultiplierProperty, value, false);
            }
        }

        /// <summary>
        /// Stored as a System.Drawing.Color; the constructor gives it an opaque default.
        /// </summary>
        public Color MapLandColor
        {
            get
            {
                return GetValue<Color>(MapLandColorProperty);
            }
            set
            {
                SetValue(MapLandColorProperty, value, false);
            }
        }

        public Color GridColor
        {
            get
            {
                return GetValue<Color>(GridColorProperty);
            }
            set
            {
                SetValue(GridColorProperty, value, false);
            }
        }

        /// <summary>
        /// The two off-map colours default to two nearby light greys.
        /// </summary>
        public Color OffMapColor1
        {
            get
            {
                return GetValue<Color>(OffMapColor1Property);
            }
            set
            {
                SetValue(OffMapColor1Property, value, false);
            }
        }

        public Color OffMapColor2
        {
            get
            {
                return GetValue<Color>(OffMapColor2Property);
            }
            set
            {
                SetValue(OffMapColor2Property, value, false);
            }
        }

        public bool UseBackgroundRendering
        {
            get
            {
                return GetValue<bool>(UseBackgroundRenderingProperty);
            }
            set
            {
                SetValue(UseBackgroundRenderingProperty, value, false);
            }
        }

        public string FontGroup
        {
            get
            {
                return GetValue<string>(MapDefaultFontGroupProperty);
            }
            set
            {
                SetValue(MapDefaultFontGroupProperty, value, false);
            }
        }


        /// <summary>
        /// Gets/sets the guid of the flag icon image.
        /// </summary>
        public string FlagIconImage
        {
            get
            {
                return GetValue<string>(FlagIconImageProperty);
            }
            set
            {
                SetValue(FlagIconImageProperty, value, false);
            }
        }

        /// <summary>
        /// Gets/sets the image instance for the flag icon.
        /// </summary>
        public ImageInstance FlagIconImageInstance
        {
            get
            {
                // Looks the GUID up in the current culture's image cache each time, so the result
                // follows the active culture rather than being held here.
                return ConfigurationService.CurrentConfiguration.CultureConfiguration.ImageCache[FlagIconImage];
            }
            set
            {
                // A null instance is ignored, so the stored GUID cannot be cleared through this
                // setter; assign FlagIconImage directly for that.
                if ( value != null )
                {
                    FlagIconImage = value.GuidAsString;
                }
            }
        }

        /// <summary>
        /// Gets/sets the guid of the fish icon image.
        /// </summary>
        public string FishIconImage
        {
            get
            {
                return GetValue<string>(FishIconImageProperty);
            }
            set
            {
                SetValue(FishIconImageProperty, value, false);
            }
        }

        /// <summary>
        /// Gets/sets the image instance for the fish icon.
        /// </summary>
        public ImageInstance FishIconImageInstance
        {
            get
            {
                // Resolved through the current culture's image cache on every read.
                return ConfigurationService.CurrentConfiguration.CultureConfiguration.ImageCache[FishIconImage];
            }
            set
            {
                // Null is ignored and the previous GUID is kept.
                if ( value != null )
                {
                    FishIconImage = value.GuidAsString;
                }
            }
        }

        /// <summary>
        /// Gets/sets the guid of the anchor icon image.
        /// </summary>
        public string AnchorIconImage
        {
            get
            {
                return GetValue<string>(AnchorIconImageProperty);
            }
            set
            {
                SetValue(AnchorIconImageProperty, value, false);
            }
        }

        /// <summary>
        /// Gets/sets the image instance for the anchor icon.
        /// </summary>
        public ImageInstance AnchorIconImageInstance
        {
            get
            {
                // Resolved through the current culture's image cache on every read.
                return ConfigurationService.CurrentConfiguration.CultureConfiguration.ImageCache[AnchorIconImage];
            }
            set
            {
                // Null is ignored and the previous GUID is kept.
                if ( value != null )
                {
                    AnchorIconImage = value.GuidAsString;
                }
            }
        }

        /// <summary>
        /// Gets/sets the guid of the marina icon image.
        /// </summary>
        public string MarinaIconImage
        {
            get
            {
                return GetValue<string>(MarinaIconImageProperty);
            }
            set
            {
                SetValue(MarinaIconImageProperty, value, false);
            }
        }

        /// <summary>
        /// Gets/sets the image instance for the marine icon.
        /// </summary>
        public ImageInstance MarinaIconImageInstance
        {
            get
            {
                // Resolved through the current culture's image cache on every read.
                return ConfigurationService.CurrentConfiguration.CultureConfiguration.ImageCache[MarinaIconImage];
            }
            set
            {
                // Null is ignored and the previous GUID is kept.
                if ( value != null )
                {
                    MarinaIconImage = value.GuidAsString;
                }
            }
        }

        /// <summary>
        /// Gets/sets the default scale.
        /// </summary>
        public double DefaultScale
        {
            get
            {
                // Syncing first means the "Maps.Scale" variable always carries this value before
                // it is returned.
                VerifyScale();
                return mDefaultScale;
            }
            set
            {
                mDefaultScale = value;
                mDefaultScaleSet = true;
                // Needs a "Maps.Scale" variable in the current program; without one,
                // FirstOrDefault returns null and this line throws.
                ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.FirstOrDefault(x => x.Name == "Maps.Scale").InitialValue = value;
            }
        }

        /// <summary>
        /// Gets/sets the maximum zoom scale.
        /// </summary>
        public double MaxScale
        {
            get
            {
                // Refreshes maxScale from the "Maps.MaximumZoomScale" variable, so an edit made to
                // the variable wins over the field.
                VerifyScale();
                return maxScale;
            }
            set
            {
                maxScale = value;
                // Needs a "Maps.MaximumZoomScale" variable to exist; without one this throws.
                ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.FirstOrDefault(x => x.Name == "Maps.MaximumZoomScale").InitialValue = value;
            }
        }

        /// <summary>
        /// Gets/sets the minimum zoom scale.
        /// </summary>
        public double MinScale
        {
            get
            {
                // Refreshes minScale from the "Maps.MinimumZoomScale" variable, so an edit made to
                // the variable wins over the field.
                VerifyScale();
                return minScale;
            }
            set
            {
                minScale = value;
                // Needs a "Maps.MinimumZoomScale" variable to exist; without one this throws.
                ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.FirstOrDefault(x => x.Name == "Maps.MinimumZoomScale").InitialValue = value;
            }
        }
        
        /// <summary>
        /// Gets/sets the lockeduser minimum zoom scale.
        /// </summary>
        public double LockedMinimum
        {
            get
            {
                // Copies the field out to the variable; the variable is never read back into the
                // field.
                VerifyLockedMinimum();
                return mLockedMinimum;
            }
            set
            {
                mLockedMinimum = value;
                // Unlike the other scales, this variable is optional: when it is missing, only the
                // field is updated.
                Variable locked = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.FirstOrDefault(x => x.Name == "Maps.LockedMinimum");
                if (locked != null)
                    locked.InitialValue = value;
            }
        }
        
        #region Constructors and Destructor
        
        /// <summary>
        /// Constructs the default Map Data object.
        /// </summary>
        public MapData()
        {
            // All of these defaults go through the property setters, so they are stored exactly as
            // user edits would be.
            UseBackgroundRendering = true;
            TileMultiplier = 3;
            // FromArgb forces alpha to 255, keeping the colour opaque whatever the parsed value
            // held.
            MapLandColor = Color.FromArgb(255, ColorTranslator.FromHtml("#F8E875"));
            GridColor = Color.Black;
            OffMapColor1 = Color.FromArgb(255, ColorTranslator.FromHtml("#F3F3F3"));
            OffMapColor2 = Color.FromArgb(255, ColorTranslator.FromHtml("#EAEAEA"));
            // Depends on a current configuration with a default font group, so a MapData cannot be
            // built before one exists.
            FontGroup = ConfigurationService.CurrentConfiguration.CultureConfiguration.DefaultFontGroup.GuidAsString;
        }

        #endregion

        /// <summary>
        /// Ensures the min and max globals are up-to-date.
        /// </summary>
        private void VerifyScale()
        {
            // The sync runs in both directions. For the default scale, once set, the field is copied out to
            // the variable; for min and max the variable is copied into the field. Each variable
            // must exist, or the read of InitialValue throws.
            Variable v = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.FirstOrDefault(x => x.Name == "Maps.Scale");
            if (!mDefaultScaleSet)
                mDefaultScale = v.InitialValue;
            else if (v.InitialValue != mDefaultScale)
                v.InitialValue = mDefaultScale;

            v = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.FirstOrDefault(x => x.Name == "Maps.MinimumZoomScale");
            // Here the variable is the source: a change made in programming overwrites minScale.
            if (v.InitialValue != minScale)
                minScale = v.InitialValue;

            v = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.FirstOrDefault(x => x.Name == "Maps.MaximumZoomScale");
            if (v.InitialValue != maxScale)
                maxScale = v.InitialValue;
        }

        /// <summary>
        /// Ensures the locked minimum global is up-to-date.
        /// </summary>
        private void VerifyLockedMinimum()
        {
            // A missing "Maps.LockedMinimum" variable is tolerated and left alone.
            Variable v = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.FirstOrDefault(x => x.Name == "Maps.LockedMinimum");
            if (v != null && v.InitialValue != mLockedMinimum)
                v.InitialValue = mLockedMinimum;
        }

        /// <summary>
        /// Adds an error for a "Maps.Scale" value outside 0.125 to 4096 or not a power of two; the
        /// value itself is never changed.
        /// </summary>
        protected override void OnValidate(ValidationItemCollection validationItems, CancellationTokenSource cancellationTokenSource = null)

        {
            Framework.Utility.Arg.ValidateNotNull(@"ValidationItemCollection", validationItems);
            // The cancellation source is not passed on, so base validation always runs without
            // cancellation.
            base.OnValidate(validationItems, null);

            // Checks the variable rather than mDefaultScale, so it validates whatever the program
            // currently holds.
            Variable v = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.FirstOrDefault(x => x.Name == "Maps.Scale");
            // The power-of-two test uses n & (n - 1) on the truncated integer. For example, 8
            // gives 8 & 7 = 0 and passes, while 6 gives 6 & 5 = 4 and fails. Fractions truncate to
            // 0, and 0 & -1 = 0, so 0.125, 0.25 and 0.5 pass, as does 0.3.
            if (v.InitialValue > 4096 || v.InitialValue < 0.125 || ((int)v.InitialValue & ((int)v.InitialValue - 1)) != 0)
                validationItems.Add(new ValidationError("Maps.Scale must be a power of 2 between 0.125 and 4096.", "Validation Error", ErrorLevel.Error, v));
        }

        /// <summary>
        /// Sets up the context for serialization.
        /// </summary>
        /// <param name="serializer">The serializer.</param>
        public override void SerializationStarted(EntityDataSerializer serializer)
        {
            // Calls only the base; there is no map-specific context to set up.
            base.SerializationStarted(serializer);
        }

        /// <summary>
        /// Resets the context for serialization.
        /// </summary>
        /// <param name="entityDataSerializer">The serializer.</param>
        public override void SerializationCompleted(EntityDataSerializer entityDataSerializer)
        {
            base.SerializationCompleted(entityDataSerializer);
        }
    }
}
