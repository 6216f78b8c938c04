/*
 * Defines a bar gauge: static property descriptors, typed accessors that read and write values
 * through those descriptors, editor hooks that shape what the property browser shows, and a
 * drawing pipeline. BuildDefaultGauge sets a starting look after the base defaults are applied.
 * When drawing, OnGenerateDrawingPrimitives appends to the shared Primitives list in a fixed
 * order: the backplate rectangle, then warning zones and tick-mark paths from the rectangle
 * tick-mark builder, then the filled bar with its scale and translate animators and an optional
 * day or night image. Every color and image has a day and a night variant, and the current
 * DrawingMode picks between them through ScreenObject helpers. OnValidate flags a zero value range
 * and a missing gauge style, the two settings the scaling and sweep code rely on.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Xml.Serialization;
using IxtaTix.ObjectModel.DrawingEngine;
using IxtaTix.ObjectModel.Framework;
using Properties = IxtaTix.ObjectModel.Properties;

namespace IxtaTix.ObjectModel.GaugeInformation
{
    /// <summary>
    /// This class represents a bar gauge
    /// </summary>
    public class BarGauge:Gauge
    {
        /// <summary>
        /// EntityClass
        /// </summary>
        public static readonly EntityClass BarGaugeClass = new EntityClass("BarGauge");

        /// <summary>
        /// Descriptor for the sweep direction and tick side. Each descriptor here pairs a numeric
        /// id and stored name with a browser label and group. Its flags include it in both the
        /// config tool and large device formats. OnAddEditableProperty later gives this property
        /// its eight-entry dropdown.
        /// </summary>
        public static readonly EntityProperty DrawModeProperty = new EntityProperty(301, "DrawMode", "Gauge Style","Display Bar")
                                                                {
                                                                    DisplayOrdinal=0,
                                                                    HelpText="Determines how the bar gauge draws",
                                                                    SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
                                                                };

        /// <summary>
        /// When false, GenerateBackground adds no backplate and GenerateBarPrimitives skips zones
        /// and tick marks entirely, so only the bar and its image are drawn.
        /// </summary>
        public static readonly EntityProperty BackplateEnabledProperty = new EntityProperty(304, "BackplateEnabled", "(Enabled)", "Background")
                                                                        {
                                                                            DisplayOrdinal=0,
                                                                            HelpText="Indicates if the tick marks and warning zones should be drawn",
                                                                            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
                                                                        };
        /// <summary>
        /// Bar fill color in day mode. CreateIndicator picks this value or the night value through
        /// ScreenObject.GetColor, depending on the current drawing mode.
        /// </summary>
        public static readonly EntityProperty ForeColorActiveDayProperty = new EntityProperty(313, "ForeColor_ActiveDay", "Day Color", "Display Bar")
                                                                            {
                                                                                DisplayOrdinal=1,
                                                                                HelpText="The color of the bar when Day/Night is set to day and the gauge is receiving data",
                                                                                SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
                                                                            };
        public static readonly EntityProperty ForeColorActiveNightProperty = new EntityProperty(314, "ForeColor_ActiveNight", "Night Color", "Display Bar")
                                                                            {
                                                                                DisplayOrdinal=2,
                                                                                HelpText="The color of the bar when Day/Night is set to night and the gauge is receiving data",
                                                                                SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
                                                                            };
        /// <summary>
        /// The end colors use the shorter constructor with no label or group. OnAddEditableProperty
        /// hides every property whose name starts with ForeColorEnd, so these are stored and
        /// serialized but never offered for editing. The drawing code in this class reads neither
        /// of them.
        /// </summary>
        public static readonly EntityProperty ForeColorEndActiveDayProperty = new EntityProperty(317, "ForeColorEnd_ActiveDay", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);
        public static readonly EntityProperty ForeColorEndActiveNightProperty = new EntityProperty(318, "ForeColorEnd_ActiveNight", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);
        /// <summary>
        /// The outline colors feed the backplate pen. The day outline also decides in
        /// CreateIndicator whether the bar covers the full area or starts one unit in.
        /// </summary>
        public static readonly EntityProperty OutlineColorActiveDayProperty = new EntityProperty(321, "OutlineColor_ActiveDay", "Outline Day", "Background")
                                                                                {
                                                                                    HelpText = "The color of the border when Day/Night is set to day and the gauge is receiving data",
                                                                                    SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
                                                                                };
        public static readonly EntityProperty OutlineColorActiveNightProperty = new EntityProperty(322, "OutlineColor_ActiveNight", "Outline Night", "Background")
                                                                                {
                                                                                    HelpText = "The color of the border when Day/Night is set to night and the gauge is receiving data",
                                                                                    SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
                                                                                };
        public static readonly EntityProperty BackColorActiveDayProperty = new EntityProperty(325, "BackColor_ActiveDay", "Fill Day", "Background")
                                                                            {
                                                                                HelpText = "The color of the background when Day/Night is set to day and the gauge is receiving data",
                                                                                SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
                                                                            };
        public static readonly EntityProperty BackColorActiveNightProperty = new EntityProperty(326, "BackColor_ActiveNight", "Fill Night", "Background")
                                                                            {
                                                                                HelpText = "The color of the background when Day/Night is set to night and the gauge is receiving data",
                                                                                SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
                                                                            };
        /// <summary>
        /// Warning zones, marked as advanced. They are hidden from the browser on platforms whose
        /// serializer format has the large device flag, yet they are still serialized in both
        /// formats.
        /// </summary>
        public static readonly EntityProperty ZonesProperty = new EntityProperty(329, "Zones", "Warning Zones","Advanced Features")
                                                            {
                                                                IsAdvanced=true,
                                                                DisplayOrdinal=100,
                                                                SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
                                                            };
        /// <summary>
        /// The image descriptors store an identifier string rather than an image. The
        /// DayImageInstance and NightImageInstance accessors translate between that string and the
        /// image cache.
        /// </summary>
        public static readonly EntityImageIdProperty DayImageProperty = new EntityImageIdProperty(411, "DayImage")
                                                                        {
                                                                            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
                                                                        };
        public static readonly EntityImageIdProperty NightImageProperty = new EntityImageIdProperty(412, "NightImage")
                                                                        {
                                                                            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
                                                                        };


        /// <summary>
        /// Tick-mark color for day mode. GenerateBarPrimitives uses this day/night pair for both
        /// the major and the minor path.
        /// </summary>
        public static readonly EntityProperty ColorSetActiveDayProperty = new EntityProperty(401, "ColorSet_ActiveDay", "Day Color", "Tick Marks")
                                                                                {
                                                                                    DisplayOrdinal=99,
                                                                                    HelpText = "The color of the tick marks when Day/Night is set to day and the gauge is receiving data",
                                                                                    SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
                                                                                };

        public static readonly EntityProperty ColorSetActiveNightProperty = new EntityProperty(402, "ColorSet_ActiveNight", "Night Color", "Tick Marks")
                                                                            {
                                                                                DisplayOrdinal=99,
                                                                                HelpText = "The color of the tick marks when Day/Night is set to night and the gauge is receiving data",
                                                                                SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
                                                                            };
        /// <summary>
        /// Majors and Minors accept 0 to 60. A Majors count of zero also suppresses the zones,
        /// because GenerateBarPrimitives only gathers zones and ticks when Majors is positive.
        /// </summary>
        public static readonly EntityProperty MajorsProperty = new EntityProperty(405, "Majors", "Majors - Number", "Tick Marks")
                                                                {
                                                                    MinValue=0M,
                                                                    MaxValue=60M,
                                                                    HelpText = "Number of major tick marks to display on the gauge.",
                                                                    SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
                                                                };
        /// <summary>
        /// Tick lengths and widths accept 0 to 9999. A zero in either one makes
        /// GenerateBarPrimitives leave out the matching tick path.
        /// </summary>
        public static readonly EntityProperty MajorLengthProperty = new EntityProperty(406, "MajorLength", "  - Length", "Tick Marks")
                                                                    {
                                                                        DisplayOrdinal=1,
                                                                        MinValue=0M,
                                                                        MaxValue=9999M,
                                                                        HelpText = "Length of the major tick marks.",
                                                                        SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
                                                                    };
        public static readonly EntityProperty MajorWidthProperty = new EntityProperty(407, "MajorWidth", "  - Width", "Tick Marks")
                                                                    {
                                                                        DisplayOrdinal=2,
                                                                        MinValue=0M,
                                                                        MaxValue=9999M,
                                                                        HelpText = "Width of the major tick marks.",
                                                                        SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
                                                                    };
        public static readonly EntityProperty MinorsProperty = new EntityProperty(408, "Minors", "Minors - Number", "Tick Marks")
                                                                {
                                                                    DisplayOrdinal=3,
                                                                    MinValue=0M,
                                                                    MaxValue=60M,
                                                                    HelpText = "Number of minor tick marks to display on the gauge.",
                                                                    SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
                                                                };
        public static readonly EntityProperty MinorLengthProperty = new EntityProperty(409, "MinorLength", "  - Length", "Tick Marks")
                                                                    {
                                                                        DisplayOrdinal=4,
                                                                        MinValue=0M,
                                                                        MaxValue=9999M,
                                                                        HelpText = "Length of the minor tick marks.",
                                                                        SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
                                                                    };
        public static readonly EntityProperty MinorWidthProperty = new EntityProperty(410, "MinorWidth", "  - Width", "Tick Marks")
                                                                    {
                                                                        DisplayOrdinal=5,
                                                                        MinValue=0M,
                                                                        MaxValue=9999M,
                                                                        HelpText = "Width of the minor tick marks.",
                                                                        SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
                                                                    };

        #region EntityProperties


        #region DrawMode

        /// <summary>
        /// Gets or sets the DrawMode property
        /// </summary>
        /// <value>
        /// A value indicating the sweep direction and tick positions
        /// </value>
        [XmlElement]
        public BarDrawModes DrawMode
        {
            // Stored as a flags value. One of SweepUp, SweepDown, SweepLeft or SweepRight picks
            // the bar direction, and TicksNear or TicksFar picks the tick side. None fails
            // validation.
            get { return GetValue<BarDrawModes>(DrawModeProperty); }
            set { SetValue(DrawModeProperty, value); }
        }

        #endregion

        #region BackplateEnabled
        [XmlElement]
        public bool BackplateEnabled
        {
            get { return GetValue<bool>(BackplateEnabledProperty); }
            set { SetValue(BackplateEnabledProperty, value); }
        }

        #endregion
        #region ForeColor_ActiveDay
        /// <summary>
        /// Gets or sets the ForeColor_ActiveDay property
        /// </summary>
        /// <value>
        /// A value indicating the ForeColor bar color
        /// </value>
        [XmlElement]
        public Color ForeColor_ActiveDay
        {
            get { return GetValue<Color>(ForeColorActiveDayProperty); }
            set { SetValue(ForeColorActiveDayProperty, value); }
        }

        #endregion

        #region ForeColor_ActiveNight
        /// <summary>
        /// Gets or sets the ForeColor_ActiveNight property
        /// </summary>
        /// <value>
        /// A value indicating the ForeColor bar color
        /// </value>
        [XmlElement]
        public Color ForeColor_ActiveNight
        {
            get { return GetValue<Color>(ForeColorActiveNightProperty); }
            set { SetValue(ForeColorActiveNightProperty, value); }
        }

        #endregion

        #region ForeColorEnd_ActiveDay
        /// <summary>
        /// Gets or sets the ForeColorEnd_ActiveDay property
        /// </summary>
        /// <value>
        /// A value indicating the ForeColorEnd_ActiveDay bar color
        /// </value>
        [XmlElement]
        public Color ForeColorEnd_ActiveDay
        {
            get { return GetValue<Color>(ForeColorEndActiveDayProperty); }
            set { SetValue(ForeColorEndActiveDayProperty, value); }
        }

        #endregion

        #region ForeColorEnd_ActiveNight
        /// <summary>
        /// Gets or sets the ForeColorEnd_ActiveNight property
        /// </summary>
        /// <value>
        /// A value indicating the ForeColorEnd_ActiveNight bar color
        /// </value>
        [XmlElement]
        public Color ForeColorEnd_ActiveNight
        {
            get { return GetValue<Color>(ForeColorEndActiveNightProperty); }
            set { SetValue(ForeColorEndActiveNightProperty, value); }
        }

        #endregion

        #region OutlineColor_ActiveDay
        /// <summary>
        /// Gets or sets the OutlineColor_ActiveDay property
        /// </summary>
        /// <value>
        /// A value indicating the OutlineColor_ActiveDay of the gauge
        /// </value>
        [XmlElement]
        public Color OutlineColor_ActiveDay
        {
            get { return GetValue<Color>(OutlineColorActiveDayProperty); }
            set { SetValue(OutlineColorActiveDayProperty, value); }
        }

        #endregion

        #region OutlineColor_ActiveNight
        /// <summary>
        /// Gets or sets the OutlineColor_ActiveNight property
        /// </summary>
        /// <value>
        /// A value indicating the OutlineColor_ActiveNight of the gauge
        /// </value>
        [XmlElement]
        public Color OutlineColor_ActiveNight
        {
            get { return GetValue<Color>(OutlineColorActiveNightProperty); }
            set { SetValue(OutlineColorActiveNightProperty, value); }
        }

        #endregion

        #region BackColor_ActiveDay
        /// <summary>
        /// Gets or sets the BackColor_ActiveDay property
        /// </summary>
        /// <value>
        /// A value indicating the BackColor_ActiveDay of the gauge
        /// </value>
        [XmlElement]
        public Color BackColor_ActiveDay
        {
            get { return GetValue<Color>(BackColorActiveDayProperty); }
            set { SetValue(BackColorActiveDayProperty, value); }
        }

        #endregion

        #region BackColor_ActiveNight
        /// <summary>
        /// Gets or sets the BackColor_ActiveNight property
        /// </summary>
        /// <value>
        /// A value indicating the BackColor_ActiveNight of the gauge
        /// </value>
        [XmlElement]
        public Color BackColor_ActiveNight
        {
            get { return GetValue<Color>(BackColorActiveNightProperty); }
            set { SetValue(BackColorActiveNightProperty, value); }
        }

        #endregion

        #region Zones
        /// <summary>
        /// Gets or sets the Zones property
        /// </summary>
        /// <value>
        /// A value indicating the the Warning Zones on the Bar Gauge
        /// </value>
        [XmlElement]
        public EntityCollection<BarGaugeZone> Zones
        {
            // The constructor seeds an empty collection, so GenerateBarPrimitives can enumerate it
            // without a null check unless a caller assigns null.
            get { return GetValue<EntityCollection<BarGaugeZone>>(ZonesProperty); }
            set { SetValue(ZonesProperty, value); }
        }

        #endregion



        #region DayImage
        /// <summary>
        /// Gets or sets the DayImage property
        /// </summary>
        /// <value>
        /// A value indicating the DayImage of the gauge
        /// </value>
        [XmlElement]
        public string DayImage
        {
            // Holds the image identifier string that DayImageInstance looks up.
            // OnAddEditableProperty hides this raw string from the browser.
            get { return GetValue<string>(DayImageProperty); }
            set { SetValue(DayImageProperty, value); }
        }

        #endregion

        #region NightImage
        /// <summary>
        /// Gets or sets the NightImage property
        /// </summary>
        /// <value>
        /// A value indicating the NightImage of the gauge
        /// </value>
        [XmlElement]
        public string NightImage
        {
            get { return GetValue<string>(NightImageProperty); }
            set { SetValue(NightImageProperty, value); }
        }


        #endregion

        #endregion
        #region EntityProperties


        #region DayImageInstance
        /// <summary>
        /// Gets or sets the DayImage property
        /// </summary>
        /// <value>
        /// The image instance used in day mode
        /// </value>
        [Browsable(false)]
        public ImageInstance DayImageInstance
        {
            // Each read goes through the current configuration's culture image cache, so the
            // result follows whichever cache is active at call time rather than a stored
            // reference.
            get { return ConfigurationService.CurrentConfiguration.CultureConfiguration.ImageCache[DayImage]; }
            // Only the image's GuidAsString is stored. A null assignment is ignored and leaves the
            // previous identifier in place.
            set { if (value != null) DayImage = value.GuidAsString; }
        }
        #endregion

        #region NightImageInstance
        /// <summary>
        /// Gets or sets the NightImage property
        /// </summary>
        /// <value>
        /// The image instance used in night mode
        /// </value>
        [Browsable(false)]
        public ImageInstance NightImageInstance
        {
            get { return ConfigurationService.CurrentConfiguration.CultureConfiguration.ImageCache[NightImage]; }
            set { if (value != null) NightImage = value.GuidAsString; }
        }


        #endregion

        #region ColorSet_ActiveDay
        /// <summary>
        /// Gets or sets the ColorSet_ActiveDay property
        /// </summary>
        /// <value>
        /// A value indicating the ForeColor tick color for Day Mode
        /// </value>
        [XmlElement]
        public Color ColorSet_ActiveDay
        {
            get { return GetValue<Color>(ColorSetActiveDayProperty); }
            set { SetValue(ColorSetActiveDayProperty, value); }
        }

        #endregion

        #region ColorSet_ActiveNight
        /// <summary>
        /// Gets or sets the ColorSet_ActiveNight property
        /// </summary>
        /// <value>
        /// A value indicating the ForeColor tick color for Night Mode
        /// </value>
        [XmlElement]
        public Color ColorSet_ActiveNight
        {
            get { return GetValue<Color>(ColorSetActiveNightProperty); }
            set { SetValue(ColorSetActiveNightProperty, value); }
        }

        #endregion

        #region Majors
        /// <summary>
        /// Gets or sets the Majors property
        /// </summary>
        /// <value>
        /// A number indicating the number of major ticks
        /// </value>
        [XmlElement]
        public int Majors
        {
            get { return GetValue<int>(MajorsProperty); }
            set { SetValue(MajorsProperty, value); }
        }
        #endregion

        #region MajorLength
        /// <summary>
        /// Gets or sets the MajorLength property
        /// </summary>
        /// <value>
        /// A number indicating the length of the major ticks
        /// </value>
        [XmlElement]
        public int MajorLength
        {
            get { return GetValue<int>(MajorLengthProperty); }
            set { SetValue(MajorLengthProperty, value); }
        }
        #endregion

        #region MajorWidth
        /// <summary>
        /// Gets or sets the MajorWidth property
        /// </summary>
        /// <value>
        /// A number indicating the width of the major ticks
        /// </value>
        [XmlElement]
        public int MajorWidth
        {
            get { return GetValue<int>(MajorWidthProperty); }
            set { SetValue(MajorWidthProperty, value); }
        }
        #endregion

        #region Minors
        /// <summary>
        /// Gets or sets the Minors property
        /// </summary>
        /// <value>
        /// A number indicating the number of minor ticks
        /// </value>
        [XmlElement]
        public int Minors
        {
            get { return GetValue<int>(MinorsProperty); }
            set { SetValue(MinorsProperty, value); }
        }
        #endregion

        #region MinorLength
        /// <summary>
        /// Gets or sets the MinorLength property
        /// </summary>
        /// <value>
        /// A number indicating the length of the minor ticks
        /// </value>
        [XmlElement]
        public int MinorLength
        {
            get { return GetValue<int>(MinorLengthProperty); }
            set { SetValue(MinorLengthProperty, value); }
        }
        #endregion

        #region MinorWidth
        /// <summary>
        /// Gets or sets the MinorWidth property
        /// </summary>
        /// <value>
        /// A number indicating the width of the minor ticks
        /// </value>
        [XmlElement]
        public int MinorWidth
        {
            get { return GetValue<int>(MinorWidthProperty); }
            set { SetValue(MinorWidthProperty, value); }
        }

        #endregion
        #endregion

        #region Inherited Methods
        /// <summary>
        /// This method builds a default bar gauge
        /// </summary>
        public override void BuildDefaultGauge()
        {
            // Base defaults are applied first, so every assignment below overrides them.
            base.BuildDefaultGauge();

            // A tall 50 by 100 area with a range of 0 to 100 fits the default SweepUp mode, so the
            // bar grows along the 100-unit height.
            Width = 50;
            Height = 100;
            MinimumGaugeValue = 0;
            MaximumGaugeValue = 100;
            DisplayName = "Bar Gauge";
            BackplateEnabled = true;
            Smoothing = .8f;
            // TicksNear with SweepUp matches the "Sweep Up | Ticks Left" entry in the dropdown
            // built by OnAddEditableProperty.
            DrawMode = BarDrawModes.TicksNear | BarDrawModes.SweepUp;
            BackColor_ActiveDay = Color.White;
            BackColor_ActiveNight = Color.Black;
            // Screens without color support get black instead of blue for all four bar colors.
            bool supportsColor = ConfigurationService.CurrentConfiguration.HardwareDefinition.ScreenCapabilities.ColorDisplay;
            ForeColor_ActiveDay = supportsColor ? Color.Blue : Color.Black;
            ForeColor_ActiveNight = supportsColor ? Color.Blue : Color.Black;
            ForeColorEnd_ActiveDay = supportsColor ? Color.Blue : Color.Black;
            ForeColorEnd_ActiveNight = supportsColor ? Color.Blue : Color.Black;
            OutlineColor_ActiveDay = Color.Black;
            OutlineColor_ActiveNight = Color.White;
            ColorSet_ActiveDay = Color.Black;
            ColorSet_ActiveNight = Color.White;

            // Five major ticks of length 10 and width 2 are drawn by default. The minor settings
            // are zeroed, so GenerateBarPrimitives adds no minor path until all three minor values
            // are made positive.
            MajorLength = 10;
            Majors = 5;
            MajorWidth = 2;
            MinorLength = 0;
            Minors = 0;
            MinorWidth = 0;
            // Assigning the Empty instance stores its identifier string through the setters, which
            // skip only null values.
            DayImageInstance = ImageInstance.Empty;
            NightImageInstance = ImageInstance.Empty;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BarGauge"/> class
        /// </summary>
        public BarGauge()
        {
            // Zones must exist before any drawing, because GenerateBarPrimitives enumerates the
            // collection whenever the backplate is on and Majors is positive.
            Zones = new EntityCollection<BarGaugeZone>();
            SupportsTouch = true;
        }

        /// <summary>
        /// Gets or sets the Label descriptor for this type
        /// </summary>
        /// <value>
        /// The Label
        /// </value>
        public override string TypeDescription
        {
            // Fixed label for this type, the same text BuildDefaultGauge uses as the default
            // DisplayName.
            get { return "Bar Gauge"; }
        }

        /// <summary>
        /// Gets the ToolItem image representing this item
        /// </summary>
        /// <value>
        /// A System.Drawing.Image instance
        /// </value>
        public override Image Icon
        {
            get
            { return Properties.Resources.gauge_vertbar; }
        }


        /// <summary>
        /// This method builds a list of property objects for display in the property browser
        /// </summary>
        /// <returns>
        /// The list of editable properties
        /// </returns>
        public override List<PropertyEditInfo> GetEditableProperties()
        {
            // The image pickers added below edit the ImageInstance accessors. The raw string
            // properties they wrap are filtered out in OnAddEditableProperty, so the browser only
            // ever sees the picker form.
            List<PropertyEditInfo> l = base.GetEditableProperties();

            // The image pickers are offered only when the platform format lacks the large device flag,
            // matching the hiding of zones in OnAddEditableProperty.
            if (!ConfigurationService.CurrentConfiguration.HardwareDefinition.PlatformSerializerFormat.HasFlag(SerializerFormats.LargeDeviceFormat))
            {
                // Both pickers sit in the Display Bar group with ordinal 99 and the advanced flag.
                // They edit the same stored identifiers that CreateIndicator resolves through
                // ScreenObject.GetImage.
                l.Add(new PropertyEditInfo()
                {
                    IsAdvanced = true,
                    HelpText = "The Night Time Needle Image",
                    Ordinal = 99,
                    PropertyName = "NightImageInstance",
                    PropertyType = typeof(ImageInstance),
                    PropertyLabel = "Night Image",
                    PropertyGroup = "Display Bar"
                });

                l.Add(new PropertyEditInfo()
                {
                    IsAdvanced = true,
                    HelpText = "The Day Time Needle Image",
                    Ordinal = 99,
                    PropertyName = "DayImageInstance",
                    PropertyType = typeof(ImageInstance),
                    PropertyLabel = "Day Image",
                    PropertyGroup = "Display Bar"
                });
            }

            return l;
        }


        /// <summary>
        /// This method is called every time a property is about to appear in a property browser
        /// </summary>
        /// <param name="info">The info.</param>
        /// <returns></returns>
        protected override bool OnAddEditableProperty(PropertyEditInfo info)
        {
            // Returning false keeps the property out of the browser. A null info is rejected
            // before any name is read.
            if (info == null) { return false; }

            // Platforms whose format has the large device flag hide the warning zones editor, and
            // GetEditableProperties adds no image pickers for them.
            if (ConfigurationService.CurrentConfiguration.HardwareDefinition.PlatformSerializerFormat.HasFlag(SerializerFormats.LargeDeviceFormat))
            {
                if (info.PropertyName == ZonesProperty.PropertyName)
                {
                    return false;
                }
            }

            // A single prefix match hides both ForeColorEnd_ActiveDay and
            // ForeColorEnd_ActiveNight.
            if (info.PropertyName.StartsWith("ForeColorEnd")) { return false; }

            // The raw identifier strings are never shown directly. On platforms without the large
            // device flag, GetEditableProperties offers the ImageInstance pickers in their place.
            if (info.PropertyName == NightImageProperty.PropertyName) { return false; }
            if (info.PropertyName == DayImageProperty.PropertyName) { return false; }


            if (info.PropertyName == DrawModeProperty.PropertyName)
            {
                // The eight entries cover every pairing of the four sweep directions with the two
                // tick sides. The labels name the side for each orientation: TicksNear reads as
                // above for horizontal bars and as left for vertical ones, while TicksFar reads as
                // below or right.
                ConfigListItemCollection comboItems = new ConfigListItemCollection
                                                            {
                                                                {"Sweep Left | Ticks Above", BarDrawModes.TicksNear | BarDrawModes.SweepLeft},
                                                                {"Sweep Left | Ticks Below", BarDrawModes.TicksFar | BarDrawModes.SweepLeft},
                                                                {"Sweep Right | Ticks Above", BarDrawModes.TicksNear | BarDrawModes.SweepRight},
                                                                {"Sweep Right | Ticks Below", BarDrawModes.TicksFar | BarDrawModes.SweepRight},
                                                                {"Sweep Up | Ticks Left", BarDrawModes.TicksNear | BarDrawModes.SweepUp},
                                                                {"Sweep Up | Ticks Right", BarDrawModes.TicksFar | BarDrawModes.SweepUp},
                                                                {"Sweep Down | Ticks Left", BarDrawModes.TicksNear | BarDrawModes.SweepDown},
                                                                {"Sweep Down | Ticks Right", BarDrawModes.TicksFar | BarDrawModes.SweepDown}
                                                            };
                info.UpdateDropDownValues(comboItems);
            }

            // Properties that pass every filter here still go through the base class, which makes
            // the final decision.
            return base.OnAddEditableProperty(info);
        }

        /// <summary>
        /// Gets or sets the resize grips for this item
        /// </summary>
        /// <value>
        /// The grip set to use
        /// </value>
        public override IxtaTix.ObjectModel.GaugeInformation.GripType GripType
        {
            get
            {
                return IxtaTix.ObjectModel.GaugeInformation.GripType.All;
            }
        }


        /// <summary>
        /// This method returns a rectangle representing the gauge's current location.
        /// </summary>
        /// <value></value>
        /// <returns>A rectangle object</returns>
        public override Rectangle Bounds
        {
            // Built fresh on each read from X, Y, Width and Height. For example, X 10, Y 20, Width
            // 50 and Height 100 give a rectangle from (10,20) to (60,120).
            get
            {
                //Build a new drawing point as the gauge's position
                Point p = new Point(X, Y);
                //Build a new drawing size as the gauge's size
                Size s = new Size(Width, Height);
                //Build a new drawing rectangle with the X, Y, Width and Height
                return new Rectangle(p, s);
            }
        }
        /// <summary>
        /// Sets the bounds.
        /// </summary>
        /// <param name="width">       The width.</param>
        /// <param name="height">      The height.</param>
        public override void SetBounds(int width, int height)
        {
            // Only the size changes; X and Y keep their values, so the gauge resizes from its
            // top-left corner.
            Width = width;
            Height = height;
        }


        /// <summary>
        /// This method validates the settings of this item
        /// </summary>
        /// <param name="validationItems">The validation item collection</param>
        /// <param name="cancellationTokenSource">The Current Cancellation Token Source</param>
        protected override void OnValidate(ValidationItemCollection validationItems, System.Threading.CancellationTokenSource cancellationTokenSource = null)
        {
            // Without a collection to add to, nothing is reported and the base checks are skipped
            // as well.
            if (validationItems == null) { return; }
            // Base validation runs first, so its items come before the bar-specific ones in the
            // collection.
            base.OnValidate(validationItems, null);

            //Check for proper Min and Max values
            if (this.MaximumGaugeValue == this.MinimumGaugeValue)
            {
                // An equal minimum and maximum make the range zero. Both SimulationValue and the
                // zone scaling in GenerateBarPrimitives divide by that range.
                validationItems.Add(new ValidationError("The maximum and minimum value should not be the same value", "Bar Gauge", ErrorLevel.Severe, this));
            }

            if (this.DrawMode == BarDrawModes.None)
            {
                // None carries no sweep flag, so CreateIndicator would add the bar without any
                // animators and place no image.
                validationItems.Add(new ValidationError("You must select a valid Gauge Style", "Bar Gauge", ErrorLevel.Severe, this));
            }

        }

        #endregion

        #region Properties
        /// <summary>
        /// Gets the simulated value scaled between the minimum and maximum gauge values
        /// </summary>
        public override double SimulationValue
        {
            get
            {
                // GetSimulationValue receives the range, the unit name and the data identifier.
                // The next line treats its result as a value in gauge units.
                double retValue = GetSimulationValue(this.MinimumGaugeValue, this.MaximumGaugeValue, this.ToUnitName,this.DataGuid);
                // Converts the value into a fraction of the range. With minimum 0, maximum 200 and
                // a simulated 50, the result is (50 - 0) / (200 - 0) = 0.25. No clamping happens
                // here, so a value outside the range gives a fraction below 0 or above 1.
                return (retValue - this.MinimumGaugeValue) / (MaximumGaugeValue - MinimumGaugeValue);
            }
        }
        #endregion

        /// <summary>
        /// Generates the primitives and the array or expressions used to draw them
        /// </summary>
        /// <param name="modes">The modes drawing mode.</param>
        /// <param name="currentFrame">The current frame.</param>
        public override void OnGenerateDrawingPrimitives(DrawingMode modes, int currentFrame)
        {
            // Base primitives come first. The three calls below then append the backplate, then
            // the zones and ticks, and finally the bar and its image, in that order on the shared
            // Primitives list.
            base.OnGenerateDrawingPrimitives(modes,currentFrame);
            
            //Build the background
            GenerateBackground(modes);

            //Create the tick marks and zones
            GenerateBarPrimitives(modes);

            //Create the indicator
            CreateIndicator(modes);

        }


        /// <summary>
        /// Generates the bar primitives.
        /// </summary>
        /// <param name="modes">The modes.</param>
        private void GenerateBarPrimitives(DrawingMode modes)
        {
            // A zero or negative size produces no zones or ticks. The background and the bar are
            // still generated by the other two methods.
            if (this.Width <= 0 | this.Height <= 0) { return; }

            // Coordinates are local to the gauge, with the origin at its top-left, as in
            // GenerateBackground and CreateIndicator.
            DrawingRect barArea = new DrawingRect(0, 0, this.Width, this.Height);
            double barLength = barArea.Height;
            double barBreadth = barArea.Width;
            // Length is the axis the bar sweeps along and breadth is the axis across it. A 50 by
            // 100 gauge with SweepUp has length 100 and breadth 50; with SweepRight the two swap
            // to length 50 and breadth 100.
            if (DrawMode.HasFlag(BarDrawModes.SweepRight) || DrawMode.HasFlag(BarDrawModes.SweepLeft))
            {
                barLength = barArea.Width;
                barBreadth = barArea.Height;
            }

            //Gather the Zones
            List<ZoneInfo> zones = new List<ZoneInfo>();

            // Zones and ticks both need the backplate on and at least one major tick, so minor
            // ticks never draw on their own.
            if (BackplateEnabled && this.Majors > 0)
            {
                foreach (BarGaugeZone zone in this.Zones)
                {
                    Color zoneColor = ScreenObject.GetColor(modes, zone.ColorSet_ActiveDay, zone.ColorSet_ActiveNight);
                    // Zone length and start are scaled from gauge units to the bar length. With a
                    // range of 0 to 100, a bar length of 100 and a zone from 80 to 100, the zone
                    // spans 20 units starting 80 units along. Because of the float casts, a zero
                    // range gives infinity or NaN here instead of throwing.
                    double zoneBarLength = ((float)(zone.MaximumValue - zone.MinimumValue) / (float)(this.MaximumGaugeValue - this.MinimumGaugeValue)) * barLength;
                    double zoneOffset = ((float)(zone.MinimumValue - this.MinimumGaugeValue) / (float)(this.MaximumGaugeValue - this.MinimumGaugeValue)) * barLength;
                    // Zones without a positive span or size are dropped. A zone whose maximum is
                    // not above its minimum gets a zero or negative length and is skipped.
                    if (zoneBarLength > 0 && zone.Size > 0)
                    {
                        // The rectangle is laid out with length along X and breadth along Y. It
                        // sits one unit beyond the bar breadth, with the zone Size as its
                        // thickness. The tick-mark builder receives these rectangles and returns
                        // the zone info that is actually drawn.
                        DrawingRect allZoneBounds = new DrawingRect(zoneOffset + barArea.X, barArea.Y + barBreadth + 1, zoneBarLength, (float)zone.Size);
                        zones.Add(new ZoneInfo() { Bounds = allZoneBounds, Color = zoneColor });
                    }
                }

                //Make the tick mark areas
                TickMarkInfo tickMarkInfo = DrawingServices.Builders.CreateRectangleTickMarks(barArea, this.DrawMode, this.Majors, this.MajorWidth, this.MajorLength, this.Minors, this.MinorWidth, this.MinorLength, zones);

                //Add the zones
                foreach (ZoneInfo zone in tickMarkInfo.ZoneInfo)
                {
                    // Zones are drawn from the builder's returned ZoneInfo, not from the local
                    // list, so any placement the builder applies for the draw mode takes effect.
                    // Each zone is a solid rectangle in its zone color with a one-unit pen.
                    RectanglePrimitive zonePrimitive = new RectanglePrimitive()
                    {
                        DrawingMode = modes,
                        Width = (float)zone.Bounds.Width,
                        Height = (float)zone.Bounds.Height,
                        X = (float)zone.Bounds.X,
                        Y = (float)zone.Bounds.Y,
                    };
                    zonePrimitive.FillColorBegin = zonePrimitive.FillColorEnd = zone.Color;
                    zonePrimitive.PenColor = zonePrimitive.FillColorEnd = zone.Color;
                    zonePrimitive.PenWidth = 1;
                    zonePrimitive.FillBrushStyle = BrushType.Solid;

                    this.Primitives.Add(zonePrimitive);
                }


                // Both tick colors come from the same day/night pair, so major and minor marks
                // always share one color.
                Color majorColor = ScreenObject.GetColor(modes, this.ColorSet_ActiveDay, this.ColorSet_ActiveNight);
                Color minorColor = ScreenObject.GetColor(modes, this.ColorSet_ActiveDay, this.ColorSet_ActiveNight);

                // The major path takes its pen width from MajorWidth. The path is built even when
                // the check below leaves it out.
                PathPrimitive pathPrimitive = new PathPrimitive()
                {
                    DrawingMode = modes,
                    PenColor = minorColor,
                    PenWidth = this.MajorWidth,
                    Stroked = true,
                    Filled = false,
                    FillBrushStyle = BrushType.Solid
                };
                pathPrimitive.FillColorBegin = pathPrimitive.FillColorEnd = minorColor;
                pathPrimitive.SetPathInfo(DrawingServices.Builders.CreateDrawingPathInfo(tickMarkInfo.MajorPath));
                // The path is added only when length, width and count are all positive. With the
                // defaults of 10, 2 and 5, the major path is drawn.
                if (this.MajorLength > 0 && this.MajorWidth > 0 && this.Majors > 0)
                {
                    this.Primitives.Add(pathPrimitive);
                }

                pathPrimitive = new PathPrimitive()
                {
                    DrawingMode = modes,
                    PenColor = majorColor,
                    PenWidth = this.MinorWidth,
                    Stroked = true,
                    Filled = false,
                    FillBrushStyle = BrushType.Solid
                };
                pathPrimitive.FillColorBegin = pathPrimitive.FillColorEnd = majorColor;
                pathPrimitive.SetPathInfo(DrawingServices.Builders.CreateDrawingPathInfo(tickMarkInfo.MinorPath));
                // With the zero minor settings from BuildDefaultGauge this check fails, so no
                // minor path is added.
                if (this.MinorLength > 0 && this.MinorWidth > 0 && this.Minors > 0)
                {
                    this.Primitives.Add(pathPrimitive);
                }
            }



        }

        /// <summary>
        /// Generates the gauge background
        /// </summary>
        private void GenerateBackground(DrawingMode modes)
        {
            //Make the backplate
            Color outlineColor = ScreenObject.GetColor(modes, this.OutlineColor_ActiveDay, this.OutlineColor_ActiveNight);
            // Each color resolves to its day or night value for the current mode, so one call to
            // this method serves either mode.
            Color fillColor = ScreenObject.GetColor(modes, this.BackColor_ActiveDay, this.BackColor_ActiveNight);

            // The rectangle takes the gauge size with no X or Y set, so it covers the same local
            // area as the bar.
            RectanglePrimitive rectanglePrimitive = new RectanglePrimitive()
            {
                DrawingMode = modes,
                Width = this.Width,
                Height = this.Height
            };
            rectanglePrimitive.FillColorBegin = rectanglePrimitive.FillColorEnd = fillColor;
            rectanglePrimitive.PenColor = rectanglePrimitive.FillColorEnd = outlineColor;
            rectanglePrimitive.PenWidth = 1;
            rectanglePrimitive.FillBrushStyle = BrushType.Solid;

            // The primitive is always built but is only added when the backplate is on.
            if (this.BackplateEnabled)
            {
                this.Primitives.Add(rectanglePrimitive);
            }
        }


        /// <summary>
        /// Creates the bar indicator.
        /// </summary>
        private void CreateIndicator(DrawingMode modes)
        {

            // Uses the full gauge size. The bar rectangle below is derived from it and then grown
            // or shrunk by one unit.
            DrawingRect barArea = new DrawingRect(0, 0, this.Width, this.Height);

            Color barColor = ScreenObject.GetColor(modes, this.ForeColor_ActiveDay, this.ForeColor_ActiveNight);

            //Add an image if available
            ImagePrimitive imgInstance = new ImagePrimitive()
            {
                DrawingMode = modes,
                ImageValueInstance = ScreenObject.GetImage(modes, this.DayImageInstance, this.NightImageInstance),
            };
            // The image primitive takes the natural size of the resolved day or night image. The
            // direction branches below position it only when it is not Empty.
            imgInstance.Width = imgInstance.ImageValueInstance.Width;
            imgInstance.Height = imgInstance.ImageValueInstance.Height;

            // The bar is a solid rectangle in the bar color with a zero-width pen.
            RectanglePrimitive primitive = new RectanglePrimitive()
            {
                DrawingMode = modes,
            };

            primitive.FillColorEnd = primitive.FillColorBegin = barColor;
            primitive.PenColor = barColor;
            primitive.PenWidth = 0;
            primitive.FillBrushStyle = BrushType.Solid;

            // The day outline color is compared by its text form, which matches a color with alpha
            // 0 and full red, green and blue. In that case the bar starts at the origin and is one
            // unit larger than the gauge in each direction.
            if (OutlineColor_ActiveDay.ToString() == "Color [A=0, R=255, G=255, B=255]")
            {
                primitive.Width = (float)barArea.Width + 1;
                primitive.Height = (float)barArea.Height + 1;
                primitive.X = 0;
                primitive.Y = 0;
            }
            else
            {
                // Any other outline starts the bar at (1,1) and makes it one unit smaller in each
                // direction. For a 50 by 100 gauge, that gives a 49 by 99 bar that still ends at
                // the gauge's far edges.
                primitive.Width = (float)barArea.Width - 1;
                primitive.Height = (float)barArea.Height - 1;
                primitive.X = 1;
                primitive.Y = 1;
            }

            // The rectangle receives the grow animator and, when it is set, the first translate
            // animator. The image receives only the second translate animator. The sweep flags are
            // checked in the order down, up, right, left, and the first flag that matches wins.
            RectangleScaleScreenAnimator growSweepAnimator = null;
            RectangleTranslateScreenAnimator sweepUpAnimator = null;
            RectangleTranslateScreenAnimator sweepDownAnimator = null;


            // For a downward sweep, both translate animators shift by the bar height, and the
            // image is centered horizontally on the bar's top edge.
            if (DrawMode.HasFlag(BarDrawModes.SweepDown))
            {
                growSweepAnimator = new RectangleScaleScreenAnimator()
                {
                    Height = primitive.Height,
                };
                sweepUpAnimator = new RectangleTranslateScreenAnimator()
                {
                    Y = primitive.Height
                };
                sweepDownAnimator = new RectangleTranslateScreenAnimator()
                {
                    Y = primitive.Height
                };
                if (imgInstance.ImageValueInstance != ImageInstance.Empty)
                {
                    imgInstance.X = (primitive.Width / 2) - (imgInstance.ImageValueInstance.Width / 2); ;
                    imgInstance.Y = -(imgInstance.ImageValueInstance.Height / 2);
                }
            }
            else if (DrawMode.HasFlag(BarDrawModes.SweepUp))
            {
                // For an upward sweep, only the image is translated, by minus the bar height; the
                // rectangle only scales.
                growSweepAnimator = new RectangleScaleScreenAnimator()
                {
                    Height = primitive.Height,
                };
                sweepDownAnimator = new RectangleTranslateScreenAnimator()
                {
                    Y = -primitive.Height
                };
                if (imgInstance.ImageValueInstance != ImageInstance.Empty)
                {
                    // Centers the image on the bottom edge. For a 49 by 99 bar and a 20 by 10
                    // image, X is 24.5 - 10 = 14.5 and Y is 99 - 5 = 94.
                    imgInstance.Y = (-(imgInstance.ImageValueInstance.Height / 2) + primitive.Height);
                    imgInstance.X = (primitive.Width / 2) - (imgInstance.ImageValueInstance.Width / 2); ;
                }
            }
            else if (DrawMode.HasFlag(BarDrawModes.SweepRight))
            {
                // A rightward sweep mirrors the upward case on the other axis: the rectangle
                // scales in width and the image is translated by minus the bar width.
                growSweepAnimator = new RectangleScaleScreenAnimator()
                {
                    Width = primitive.Width,
                };
                sweepDownAnimator = new RectangleTranslateScreenAnimator()
                {
                    X = -primitive.Width
                };
                if (imgInstance.ImageValueInstance != ImageInstance.Empty)
                {
                    // Centers the image vertically on the bar's right edge, with half of the image
                    // beyond it.
                    imgInstance.X = primitive.Width + (-imgInstance.ImageValueInstance.Width / 2);
                    imgInstance.Y = (primitive.Height / 2) - (imgInstance.ImageValueInstance.Height / 2);
                }
            }
            else if (DrawMode.HasFlag(BarDrawModes.SweepLeft))
            {
                // A leftward sweep mirrors the downward case: both translate animators shift by
                // the bar width.
                growSweepAnimator = new RectangleScaleScreenAnimator()
                {
                    Width = primitive.Width,
                };
                sweepUpAnimator = new RectangleTranslateScreenAnimator()
                {
                    X = primitive.Width
                };
                sweepDownAnimator = new RectangleTranslateScreenAnimator()
                {
                    X = primitive.Width
                };
                if (imgInstance.ImageValueInstance != ImageInstance.Empty)
                {
                    // Centers the image vertically on the left edge, with half of it outside the
                    // bar.
                    imgInstance.X = (-imgInstance.ImageValueInstance.Width / 2);
                    imgInstance.Y = (primitive.Height / 2) - (imgInstance.ImageValueInstance.Height / 2);
                }
            }




            // When no sweep flag matched, the animators stay null and the bar is added without
            // animation.
            if (growSweepAnimator != null) { primitive.Animators.Add(growSweepAnimator); }
            if (sweepUpAnimator != null) { primitive.Animators.Add(sweepUpAnimator); }
            this.Primitives.Add(primitive);

            // An Empty image is not added at all, so the bar alone shows the value.
            if (imgInstance.ImageValueInstance != ImageInstance.Empty)
            {
                imgInstance.Animators.Add(sweepDownAnimator);
                this.Primitives.Add(imgInstance);
            }
        }
    }
}
