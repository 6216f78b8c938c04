/*
 * Defines a gauge that shows its data value as formatted text, with an optional unit label, along
 * with its settings, editor rules, validation and export handling. Static EntityProperty
 * descriptors declare each setting, and the instance accessors read and write those settings
 * through GetValue and SetValue. BuildDefaultGauge fills in starting values, and
 * OnAddEditableProperty decides which settings the editor shows and supplies their drop-down
 * choices. OnGenerateDrawingPrimitives turns the current settings into a data TextPrimitive and,
 * when label text exists, a label TextPrimitive placed after it. GetDrawingSize measures whatever
 * Day-mode primitives are in Primitives, so with none generated it returns a width of 0. Export
 * and import carry both referenced font groups along with the gauge.
 */
using IxtaTix.ObjectModel.CultureInformation;
using IxtaTix.ObjectModel.Framework;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;

namespace IxtaTix.ObjectModel.GaugeInformation
{
    /// <summary>
    /// A Base Gauge class used as a base for numeric and date/time display
    /// </summary>
    public class TextGaugeBase : Gauge
    {
        #region Drawing Entity Propertes
        /// <summary>
        /// Each descriptor in this region passes a distinct number first (301 to 332 here), then a
        /// name, a label and a group. The day and night data colours are stored separately and
        /// chosen by drawing mode in OnGenerateDrawingPrimitives.
        /// </summary>
        public static readonly EntityProperty IndicatorColorSetActiveDayProperty = new(301, "IndicatorColor_ActiveDay", "Day", "Display Text")
        {
            DisplayOrdinal = 5,
            HelpText = "Color to display the data when Day/Night is set to Day and data is being received by this gauge",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };
        /// <summary>
        /// Night counterpart of the day data colour. On platforms whose serializer format includes
        /// ConfigToolFormat, OnAddEditableProperty hides properties whose names contain "Night",
        /// but only when their group contains "Color".
        /// </summary>
        public static readonly EntityProperty IndicatorColorActiveNightProperty = new(302, "IndicatorColor_ActiveNight", "Night", "Display Text")
        {
            DisplayOrdinal = 6,
            HelpText = "Color to display the data when Day/Night is set to Night and data is being received by this gauge",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        /// <summary>
        /// Unlike most descriptors here, this one sets no SerializationType. It allows up to 8
        /// decimal places within a declared range of 0 to 999.
        /// </summary>
        public static readonly EntityProperty IndicatorSmallestIncrementProperty = new(308, "IndicatorSmallestIncrement", "Smallest Increment", "Data")
        {
            IsAdvanced = true,
            DecimalPlaces = 8,
            MinValue = 0m,
            MaxValue = 999m,
            DisplayOrdinal = 99,
            HelpText = "Smallest value which will cause the text gauge to display a new value"
        };

        /// <summary>
        /// The declared range is symmetric, from -999 to 999, and allows whole numbers only.
        /// OnAddEditableProperty always returns false for this property, so it never reaches the
        /// base editor path.
        /// </summary>
        public static readonly EntityProperty IndicatorHysteresisProperty = new(309, "IndicatorHysteresis", "Hysteresis", "Data")
        {
            IsAdvanced = true,
            DecimalPlaces = 0,
            MaxValue = 999m,
            MinValue = -999m,
            DisplayOrdinal = 99,
            HelpText = "How far the value has to move away from the current value before it will change."
        };

        /// <summary>
        /// The range runs from 0 to 3000 samples. Like Hysteresis, OnAddEditableProperty excludes
        /// it from editing on every platform.
        /// </summary>
        public static readonly EntityProperty SamplesProperty = new(310, "Samples", "Number Of Samples", "Data")
        {
            IsAdvanced = true,
            DecimalPlaces = 0,
            MaxValue = 3000m,
            MinValue = 0m,
            DisplayOrdinal = 6,
            HelpText = "Display a running average using the number of samples.  For example, for 10, average the last 10 samples summed up and divided by 10."
        };

        /// <summary>
        /// The decimal count is copied into the TextScreenAnimator when primitives are generated.
        /// It takes whole values from 0 to 10.
        /// </summary>
        public static readonly EntityProperty IndicatorDecimalsProperty = new(311, "IndicatorDecimals", "Decimal Places", "Data")
        {
            DecimalPlaces = 0,
            MinValue = 0m,
            MaxValue = 10m,
            DisplayOrdinal = 5,
            HelpText = "Number of digits to show to the right of the decimal",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        /// <summary>
        /// With a MinValue of 0.01, zero falls outside the declared range, and there is no upper
        /// bound short of decimal.MaxValue. The value is passed to the TextScreenAnimator together
        /// with the format settings. BuildDefaultGauge sets it to 1.0, so by default the value is
        /// shown undivided.
        /// </summary>
        public static readonly EntityProperty IndicatorDivisorProperty = new(312, "IndicatorDivisor", "Divided By", "Data")
        {
            IsAdvanced = true,
            DecimalPlaces = 2,
            MinValue = 0.01M,
            MaxValue = decimal.MaxValue,
            DisplayOrdinal = 99,
            HelpText = "Divide the gauge value by this divisor.  For example, if RPM = 6000, with a 100 divisor, you would get 60 displayed.",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        /// <summary>
        /// Whole-number heights from 4 to 999 are allowed. The data primitive uses this height, and
        /// it is also used to fetch the data character map that positions the unit label
        /// vertically.
        /// </summary>
        public static readonly EntityProperty FontHeightProperty = new(317, "FontHeight", "Font Height", "Display Text")
        {
            DisplayOrdinal = 2,
            DecimalPlaces = 0,
            MinValue = 4m,
            MaxValue = 999m,
            HelpText = "The Font Height to use when displaying text",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        /// <summary>
        /// The accessor stores the group as a string. BuildDefaultGauge fills it with the default
        /// group's GuidAsString, and PrepareForExport finds the group to export by comparing
        /// against GuidAsString.
        /// </summary>
        public static readonly FontGroupProperty FontGroupProperty = new FontGroupProperty(318, "FontGroup", "Font Group", "Display Text")
        {
            DisplayOrdinal = 1,
            HelpText = "The Font Group which specifies the font to display for the current language",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        /// <summary>
        /// The editor offers only Top, Center and Bottom for this value. BuildDefaultGauge starts
        /// it at Bottom.
        /// </summary>
        public static readonly EntityProperty VerticalTextAlignmentProperty = new(320, "VerticalTextAlignment", "Vertical Alignment", "Display Text")
        {
            DisplayOrdinal = 3,
            HelpText = "Alignment of the text top to bottom",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        /// <summary>
        /// The editor offers Center, Left and Right, in that order. BuildDefaultGauge starts it at
        /// Right.
        /// </summary>
        public static readonly EntityProperty HorizontalTextAlignmentProperty = new(321, "HorizontalTextAlignment", "Horizontal Alignment", "Display Text")
        {
            DisplayOrdinal = 4,
            HelpText = "Alignment of the text left to right",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        /// <summary>
        /// The range is 0 to 16, and no DecimalPlaces value is set. The count is handed to the
        /// TextScreenAnimator along with TextFormat.
        /// </summary>
        public static readonly EntityProperty LeadingZeroProperty = new(322, "LeadingZero", "Leading Zeros", "Data")
        {
            IsAdvanced = true,
            MinValue = 0m,
            MaxValue = 16m,
            DisplayOrdinal = 99,
            HelpText = "Number of digits to show on the left of the decimal point",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        /// <summary>
        /// The editor lists eleven choices for this property, one decimal, one hex and nine time
        /// layouts. The help text states that the time formats treat the value as whole seconds.
        /// </summary>
        public static readonly EntityProperty TextFormatProperty = new(323, "TextFormat", "Display Format", "Data")
        {
            IsAdvanced = true,
            DisplayOrdinal = 99,
            HelpText = "Specifies how the number text is displayed.  For time assumes an integer value in seconds.",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        /// <summary>
        /// This constructor form takes only the number and the name, so Label and Group are
        /// assigned in the initializer. All four unit label descriptors share the "Unit Text" group
        /// this way.
        /// </summary>
        public static readonly EntityProperty UnitLabelDayColorProperty = new(324, "UnitLabelColorDay")
        {
            DisplayOrdinal = 3,
            Label = "Day Color",
            Group = "Unit Text",
            HelpText = "The color of the label when Day/Night is set to day and data is being received by the gauge",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        public static readonly EntityProperty UnitLabelNightColorProperty = new(325, "UnitLabelColorNight")
        {
            DisplayOrdinal = 3,
            Label = "Night Color",
            Group = "Unit Text",
            HelpText = "The color of the label when Day/Night is set to night and data is being received by the gauge",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        /// <summary>
        /// This height has the same 4 to 999 range as the data font height. It also selects the
        /// label character map that sizes the label primitive and sets its baseline offset.
        /// </summary>
        public static readonly EntityProperty UnitLabelFontHeightProperty = new(326, "UnitLabelFontHeight")
        {
            DisplayOrdinal = 2,
            Label = "Font Height",
            Group = "Unit Text",
            DecimalPlaces = 0,
            MaxValue = 999m,
            MinValue = 4m,
            HelpText = "The Font Height to use when displaying the label",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        /// <summary>
        /// This group is kept separate from the data font group, so the label can use a different
        /// font. PrepareForExport exports it as its own entry.
        /// </summary>
        public static readonly FontGroupProperty UnitLabelFontGroupProperty = new FontGroupProperty(327, "UnitLabelFontGroup")
        {
            DisplayOrdinal = 2,
            Label = "Font Group",
            Group = "Unit Text",
            HelpText = "The Font Group to use when displaying the label",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        /// <summary>
        /// The label primitive is created only when at least one string instance in this set is
        /// non-empty.
        /// </summary>
        public static readonly EntityProperty UnitLabelStringProperty = new(328, "UnitLabelString")
        {
            DisplayOrdinal = 1,
            Label = "Text String",
            Group = "Unit Text",
            HelpText = "The Multi-Language text to display as the gauges label.",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        /// <summary>
        /// All four drop shadow descriptors share the "Drop Shadow" group. On ConfigToolFormat
        /// platforms the editor hides that entire group by matching on Group, not on individual
        /// names.
        /// </summary>
        public static readonly EntityProperty ShowDropShadowProperty = new(329, "ShowDropShadow", "Show Shadow", "Drop Shadow")
        {
            IsAdvanced = true,
            DisplayOrdinal = 1,
            HelpText = "Shows a drop shadow under the text",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        public static readonly EntityProperty ShadowColorProperty = new(330, "ShadowColor", "Shadow Color", "Drop Shadow")
        {
            IsAdvanced = true,
            DisplayOrdinal = 3,
            HelpText = "Color of Drop Shadow",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        /// <summary>
        /// The X and Y offsets are copied unchanged onto both the data primitive and the label
        /// primitive. The constructor and BuildDefaultGauge each start both offsets at 5.
        /// </summary>
        public static readonly EntityProperty ShadowXProperty = new(331, "ShadowX", "Shadow X Offset", "Drop Shadow")
        {
            IsAdvanced = true,
            DisplayOrdinal = 3,
            HelpText = "X Offset Of Drop Shadow",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        public static readonly EntityProperty ShadowYProperty = new(332, "ShadowY", "Shadow Y Offset", "Drop Shadow")
        {
            IsAdvanced = true,
            DisplayOrdinal = 3,
            HelpText = "Y Offset Of Drop Shadow",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };


        #endregion
        #region Drawing Entity Property Accessors


        /// <summary>
        /// Gets or sets if the gauge should show a drop shadow on data text
        /// </summary>
        public bool ShowDropShadow
        {
            get
            {
                // This accessor and the ones after it store nothing in fields. Each reads or
                // writes through the descriptor that acts as its key, so changing a descriptor
                // changes where the value is kept.
                return GetValue<bool>(ShowDropShadowProperty);
            }
            set
            {
                SetValue(ShowDropShadowProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the drop shadow color to use when displaying the shadowed text
        /// </summary>
        public Color ShadowColor
        {
            get
            {
                return GetValue<Color>(ShadowColorProperty);
            }
            set
            {
                SetValue(ShadowColorProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets X-axis offset of drop shadow
        /// </summary>
        public int ShadowX
        {
            get
            {
                return GetValue<int>(ShadowXProperty);
            }
            set
            {
                SetValue(ShadowXProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the Y-axis offset of drop shadow
        /// </summary>
        public int ShadowY
        {
            get
            {
                return GetValue<int>(ShadowYProperty);
            }
            set
            {
                SetValue(ShadowYProperty, value);
            }
        }

        /// <summary>
        /// Gets the icon associated with this gauge
        /// </summary>
        public override Image Icon
        {
            get
            {
                // The icon comes from the embedded resource set and does not depend on the gauge's
                // settings.
                return Properties.Resources.gauge_text;
            }
        }

        /// <summary>
        /// Gets the friendly name of this type of gauge
        /// </summary>
        public override string TypeDescription
        {
            get
            {
                return "Text Gauge";
            }
        }

        /// <summary>
        /// Gets or sets the color used when data on this gauge is shown while the Mode indicator or the 
        /// screen is set to Day and new data was received for this gauge
        /// </summary>
        public Color IndicatorColor_ActiveDay
        {
            get
            {
                return GetValue<Color>(IndicatorColorSetActiveDayProperty);
            }
            set
            {
                SetValue(IndicatorColorSetActiveDayProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the color used when data on this gauge is shown while the Mode indicator or the 
        /// screen is set to Night and new data was received for this gauge
        /// </summary>
        public Color IndicatorColor_ActiveNight
        {
            get
            {
                return GetValue<Color>(IndicatorColorActiveNightProperty);
            }
            set
            {
                SetValue(IndicatorColorActiveNightProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the font group to use when displaying data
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
        /// Gets or sets the height of the Font to use when displaying text of this gauge
        /// </summary>
        public int FontHeight
        {
            get
            {
                return GetValue<int>(FontHeightProperty);
            }
            set
            {
                SetValue(FontHeightProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the Smallest Increment which will cause the text gauge to display a new value
        /// </summary>
        public double IndicatorSmallestIncrement
        {
            get
            {
                return GetValue<double>(IndicatorSmallestIncrementProperty);
            }
            set
            {
                SetValue(IndicatorSmallestIncrementProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the difference in the received Data value from the current data value which will cause the value to be updated to the new data.
        /// For example, if you have twenty and hysterisis of 3 and the data changes to 23 it displays 23 but if the data changes to 22 it will still
        /// display 20.
        /// </summary>
        public double IndicatorHysteresis
        {
            get
            {
                return GetValue<double>(IndicatorHysteresisProperty);
            }
            set
            {
                SetValue(IndicatorHysteresisProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the number samples used to calculate the averaging of data.
        /// For example, if set to 10, the last 10 samples are summed up and divided by 10 and that is shown as the data value.
        /// </summary>
        public int Samples
        {
            get
            {
                return GetValue<int>(SamplesProperty);
            }
            set
            {
                SetValue(SamplesProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the number of decimals to show when formatting the gauge
        /// </summary>
        public int IndicatorDecimals
        {
            get
            {
                return GetValue<int>(IndicatorDecimalsProperty);
            }
            set
            {
                SetValue(IndicatorDecimalsProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the number to divide the gauge data by before display
        /// </summary>
        public double IndicatorDivisor
        {
            get
            {
                return GetValue<double>(IndicatorDivisorProperty);
            }
            set
            {
                SetValue(IndicatorDivisorProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the color to use when showing the unit label if the day/night mode setting is day
        /// </summary>
        public Color UnitLabelColorDay
        {
            get
            {
                return GetValue<Color>(UnitLabelDayColorProperty);
            }
            set
            {
                SetValue(UnitLabelDayColorProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the color to use when showing the unit label if the day/night mode setting is night
        /// </summary>
        public Color UnitLabelColorNight
        {
            get
            {
                return GetValue<Color>(UnitLabelNightColorProperty);
            }
            set
            {
                SetValue(UnitLabelNightColorProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the font group to use when displaying the unit label
        /// </summary>
        public string UnitLabelFontGroup
        {
            get
            {
                return GetValue<string>(UnitLabelFontGroupProperty);
            }
            set
            {
                SetValue(UnitLabelFontGroupProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the font to use when displaying the unit label
        /// </summary>
        public int UnitLabelFontHeight
        {
            get
            {
                return GetValue<int>(UnitLabelFontHeightProperty);
            }
            set
            {
                SetValue(UnitLabelFontHeightProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the Multi Language string to use when showing the unit label
        /// </summary>
        public virtual StringInstanceSet UnitLabelString
        {
            get
            {
                return GetValue<StringInstanceSet>(UnitLabelStringProperty);
            }
            set
            {
                SetValue(UnitLabelStringProperty, value);
            }
        }

        /// <summary>
        /// Gets the grip type of the text gauge
        /// </summary>
        public override GripType GripType
        {
            get
            {
                // GripType.All is returned no matter what the size or alignment settings are.
                return GripType.All;
            }
        }

        /// <summary>
        /// Gets the bounds of the text gauge
        /// </summary>
        public override Rectangle Bounds
        {
            get
            {
                // The rectangle is always zero-sized, so adding its width changes nothing, and the
                // comparison only clamps Height at 0.
                var itemRect = new Rectangle(0, 0, 0, 0);
                var loc = new Point(X, Y);
                // For example, with Width 100 and Height 25 the size is 100x25. With Height -3 it
                // becomes 100x0.
                var size = new Size(Width + itemRect.Width, Height > itemRect.Height ? Height : itemRect.Height);
                return new Rectangle(loc, size);
            }
        }

        /// <summary>
        /// Gets or sets the vertical alignment of the text drawn by the text gauge
        /// </summary>
        public Alignment VerticalTextAlignment
        {
            get
            {
                return GetValue<Alignment>(VerticalTextAlignmentProperty);
            }
            set
            {
                SetValue(VerticalTextAlignmentProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the horizontal alignment of the text drawn by the text gauge
        /// </summary>
        public Alignment HorizontalTextAlignment
        {
            get
            {
                return GetValue<Alignment>(HorizontalTextAlignmentProperty);
            }
            set
            {
                SetValue(HorizontalTextAlignmentProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the # of leading zeros - placed to the left if needed to have this many numbers to the left of the decimal place
        /// </summary>
        public int LeadingZero
        {
            get
            {
                return GetValue<int>(LeadingZeroProperty);
            }
            set
            {
                SetValue(LeadingZeroProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets how the text is formatted
        /// </summary>
        public TextGaugeFormat TextFormat
        {
            get
            {
                return GetValue<TextGaugeFormat>(TextFormatProperty);
            }
            set
            {
                SetValue(TextFormatProperty, value);
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Implements all of the properties for a Text Gauge to a base level default value
        /// </summary>
        public override void BuildDefaultGauge()
        {
            // The base defaults are applied first, so every assignment below overrides whatever
            // the base set for the same properties.
            base.BuildDefaultGauge();

            LeadingZero = 0;

            VerticalTextAlignment = Alignment.Bottom;
            HorizontalTextAlignment = Alignment.Right;

            // A chained assignment writes the same value into both targets. The data text and the
            // unit label therefore start out sharing colours, height and font group.
            UnitLabelColorDay = IndicatorColor_ActiveDay = Color.Black;
            UnitLabelColorNight = IndicatorColor_ActiveNight = Color.White;
            UnitLabelFontHeight = FontHeight = 12;
            // The font group is stored by GuidAsString, the same string form that PrepareForExport
            // later matches against.
            UnitLabelFontGroup = FontGroup = ConfigurationService.CurrentConfiguration.CultureConfiguration.DefaultFontGroup.GuidAsString;

            DisplayName = "Text Gauge";
            // A new set replaces any earlier label. It is passed to VerifyLanguages before the
            // display value for the current language is set to "Label".
            UnitLabelString = new StringInstanceSet();
            ConfigurationService.CurrentConfiguration.CultureConfiguration.VerifyLanguages(UnitLabelString);
            UnitLabelString.SetDisplayValue(CultureConfiguration.CurrentLanguage, "Label");

            IndicatorDivisor = 1.0;

            // SupportsTouch and the shadow defaults repeat what the constructor set, so they still
            // hold after base.BuildDefaultGauge has run.
            SupportsTouch = true;
            Width = 100;
            Height = 25;

            ShadowColor = Color.Gray;
            ShadowX = ShadowY = 5;
        }

        /// <summary>
        /// Default Constructor
        /// </summary>
        public TextGaugeBase()
        {
            // These defaults apply to every instance, including ones that never call
            // BuildDefaultGauge.
            SupportsTouch = true;
            ShadowColor = Color.Gray;
            ShadowX = ShadowY = 5;
        }
        #endregion
        /// <summary>
        /// Returns false to leave a property out of the editor. Otherwise it may adjust the
        /// drop-down values or the label on info, then lets the base class decide. The checks run
        /// in order, and the first one that returns ends the call.
        /// </summary>
        protected override bool OnAddEditableProperty(PropertyEditInfo info)
        {
            if (info is null) return false;

            // On platforms whose serializer format includes ConfigToolFormat, averaging and
            // hysteresis are left out here. The check further down excludes them on every platform
            // anyway.
            if (ConfigurationService.CurrentConfiguration.HardwareDefinition.PlatformSerializerFormat.HasFlag(SerializerFormats.ConfigToolFormat))
            {
                if (info.PropertyName == SamplesProperty.PropertyName)
                    return false;
                if (info.PropertyName == IndicatorHysteresisProperty.PropertyName)
                    return false;
            }

            // The whole drop shadow group is hidden on ConfigToolFormat platforms, whatever the
            // property name.
            if (ConfigurationService.CurrentConfiguration.HardwareDefinition.PlatformSerializerFormat.HasFlag(SerializerFormats.ConfigToolFormat) && info.PropertyGroup == ShowDropShadowProperty.Group)
                return false;

            if (info.PropertyName == VerticalTextAlignmentProperty.PropertyName)
            {
                // Each entry pairs display text with the Alignment value stored when that entry is
                // picked. Bottom is the value BuildDefaultGauge sets.
                ConfigListItemCollection properties = new()
                {
                    new ConfigListItem("Top", Alignment.Top),
                    new ConfigListItem("Center", Alignment.Center),
                    new ConfigListItem("Bottom", Alignment.Bottom)
                };
                info.UpdateDropDownValues(properties);
            }
            if (info.PropertyName == TextFormatProperty.PropertyName)
            {
                // The list order sets the order shown in the editor. Both Decimal and Hex map to
                // TextGaugeFormat values, and the remaining nine map to time layouts.
                ConfigListItemCollection properties = new()
                {
                    new ConfigListItem("Decimal", TextGaugeFormat.ShowNumber),
                    new ConfigListItem("Hex", TextGaugeFormat.ShowInHex),
                    new ConfigListItem("Time (HH:MM:SS)", TextGaugeFormat.TimeInHMS),
                    new ConfigListItem("Time (HH:MM)", TextGaugeFormat.TimeInHM),
                    new ConfigListItem("Time (HH:MM:SS AM)", TextGaugeFormat.TimeInHMSAmPm),
                    new ConfigListItem("Time (HH:MM AM)", TextGaugeFormat.TimeInHMAmPm),
                    new ConfigListItem("Time (hh:MM:SS)", TextGaugeFormat.TimeInHMSTrimmed),
                    new ConfigListItem("Time (hh:MM)", TextGaugeFormat.TimeInHMTrimmed),
                    new ConfigListItem("Time (hh:MM:SS AM)", TextGaugeFormat.TimeInHMSAmPmTrimmed),
                    new ConfigListItem("Time (hh:MM AM)", TextGaugeFormat.TimeInHMAmPmTrimmed),
                    new ConfigListItem("Time (HHHH:MM)", TextGaugeFormat.TimeInHHHM)
                };
                info.UpdateDropDownValues(properties);
            }
            // This check runs on every platform and comes after the drop-down setup, so these two
            // properties are never passed to the base class.
            if (info.PropertyName == IndicatorHysteresisProperty.PropertyName || info.PropertyName == SamplesProperty.PropertyName)
                return false;

            if (info.PropertyName == HorizontalTextAlignmentProperty.PropertyName)
            {
                // Horizontal choices leave out Top and Bottom, and Vertical choices leave out Left
                // and Right, so each axis gets only the values that fit it.
                ConfigListItemCollection properties = new()
                {
                    new ConfigListItem("Center", Alignment.Center),
                    new ConfigListItem("Left", Alignment.Left),
                    new ConfigListItem("Right", Alignment.Right)
                };
                info.UpdateDropDownValues(properties);
            }
            // For a group name containing "Color" on ConfigToolFormat platforms, only one colour
            // stays visible. A name containing "Night" or "InActive" is dropped, and any other
            // property in the group is relabelled simply "Color".
            if (ConfigurationService.CurrentConfiguration.HardwareDefinition.PlatformSerializerFormat.HasFlag(SerializerFormats.ConfigToolFormat) && info.PropertyGroup.Contains("Color"))
            {
                if (info.PropertyName.Contains("Night") || info.PropertyName.Contains("InActive"))
                    return false;
                info.PropertyLabel = "Color";
            }

            return base.OnAddEditableProperty(info);
        }

        /// <summary>
        /// The two-argument form never moves the gauge's Y position when the height changes.
        /// </summary>
        public override void SetBounds(int width, int height)
        {
            SetBounds(width, height, false);
        }

        /// <summary>
        /// Sets the size of this gauge
        /// </summary>
        /// <param name="width">Width</param>
        /// <param name="height">Height</param>
        /// <param name="adjustY">Adjust the Y location when the height is adjusted so top of the gauge remains in same position</param>
        public void SetBounds(int width, int height, bool adjustY)
        {
            // A width or height of zero or below is ignored, so calling SetBounds(0, 40) changes
            // only the height.
            if (width > 0)
            {
                Width = width;
            }
            if (height > 0)
            {
                SetHeight(height, adjustY);
            }
        }

        /// <summary>
        /// A null collection returns at once, so even the base validation does not run.
        /// </summary>
        protected override void OnValidate(ValidationItemCollection validationItems, CancellationTokenSource? cancellationTokenSource = null)
        {
            if (validationItems is null) return;
            // The base validation is called with the default token rather than the one passed in.
            base.OnValidate(validationItems);

            // Only exact equality is reported. A maximum set below the minimum passes this check.
            if (MaximumGaugeValue == MinimumGaugeValue)
                validationItems.Add(new ValidationError("The maximum and minimum value should not be the same value","Text Gauge",ErrorLevel.Error,this));
        }

        #region Private Methods
        /// <summary>
        /// With adjust set, the height difference is worked out before Height is assigned. Going
        /// from 25 to 40 passes 25 - 40 = -15. If Height were assigned first, the difference would
        /// always be 0.
        /// </summary>
        private void SetHeight(int height, bool adjust)
        {
            if (adjust)
                ResetPositionForHeight(Height - height);

            Height = height;
        }
        #endregion

        /// <summary>
        /// The simulated value is cast to float before being returned as double, so it carries
        /// single precision. The gauge's min, max, unit name and DataGuid are passed to
        /// GetSimulationValue.
        /// </summary>
        public override double SimulationValue => (float)GetSimulationValue(MinimumGaugeValue, MaximumGaugeValue, this.ToUnitName, DataGuid);

        /// <summary>
        /// Adds up the rendered string widths of the Day-mode text primitives, plus each follower's
        /// X offset, and returns that total with the gauge's own Height. For example, a data string
        /// 60 wide plus a label at X 5 that is 20 wide gives a width of 85. Night-only primitives
        /// are not counted.
        /// </summary>
        public override Size GetDrawingSize()
        {
            double width = 0;
            foreach (ScreenPrimitive p in Primitives.Where(x => x.DrawingMode.HasFlag(DrawingMode.Day)))
            {
                if (p is TextPrimitive t)
                {
                    // A primitive with a TextScreenAnimator has its first animator cast and asked
                    // to PrepareStrings for this gauge before its strings are measured. A follower
                    // primitive instead adds its X offset, which is the gap before the label.
                    if (t.Animators.Count(x => x is TextScreenAnimator) > 0)
                    {
                        ((TextScreenAnimator)t.Animators[0]).PrepareStrings(this);
                    }
                    else if (t.Animators.Count(x => x is TextFollowerScreenAnimator) > 0)
                    {
                        width += t.X;
                    }

                    // Every positioned string for the current language adds its width, and the
                    // double total is truncated to int at the end.
                    foreach (var kvp in (t.PositionStringsToDraw(CultureConfiguration.CurrentLanguage)))
                        width += kvp.Value.Value.Width;
                }
            }

            return new Size((int)width, Height);
        }

        /// <summary>
        /// The base primitives are generated first. Then comes the data text, drawn at the gauge
        /// origin at full gauge size, and then the unit label, if any, which follows the data text.
        /// </summary>
        public override void OnGenerateDrawingPrimitives(DrawingMode modes, int currentFrame)
        {
            base.OnGenerateDrawingPrimitives(modes, currentFrame);

            // The alignments and size come from the gauge, so the text is aligned inside the
            // gauge's own rectangle.
            TextPrimitive p = new()
            {
                DrawingMode = modes,
                HorizontalTextAlignment = this.HorizontalTextAlignment,
                VerticalTextAlignment = this.VerticalTextAlignment,
                Width = this.Width,
                Height = this.Height
            };

            // The data primitive starts with the text "0" and is limited to numeric text. The
            // TextScreenAnimator attached below carries the format, leading zeros, decimals and
            // divisor for that text.
            p.CreateStringInstance("0");
            p.ProgrammingText = false;
            p.NumericOnly = true;
            // GetColor receives the modes being drawn and picks between the day and night data
            // colours.
            p.FillColor = GetColor(modes, this.IndicatorColor_ActiveDay, this.IndicatorColor_ActiveNight);
            p.FontGroup = this.FontGroup;
            p.FontHeight = this.FontHeight;
            p.X = 0;
            p.Y = 0;
            p.WordWrapDisabled = true;

            p.ShowDropShadow = this.ShowDropShadow;
            p.ShadowColor = this.ShadowColor;
            p.ShadowX = this.ShadowX;
            p.ShadowY = this.ShadowY;
            p.Animators.Add(new TextScreenAnimator() { TextFormat = TextFormat, LeadingZero = LeadingZero, IndicatorDecimals = IndicatorDecimals, IndicatorDivisor = IndicatorDivisor });
            // A fully transparent data colour, with alpha 0, means the data primitive is not added
            // at all.
            if (p.FillColor.A > 0)
                Primitives.Add(p);

            // A label is built only if some language has non-empty text. An empty set, or one
            // where every instance is empty, produces no label primitive.
            if (this.UnitLabelString.StringInstances.Any(x => x.Value != string.Empty))
            {
                // Two character maps are looked up for the current language, one for the data font
                // and one for the label font. They size the label and line up its baseline with
                // the data text.
                CharacterMapRenderTransform cData = CultureConfiguration.GetCharacterMap(this.FontGroup, this.FontHeight, CultureConfiguration.CurrentLanguage);
                CharacterMapRenderTransform cLabel = CultureConfiguration.GetCharacterMap(this.UnitLabelFontGroup, this.UnitLabelFontHeight, CultureConfiguration.CurrentLanguage);
                TextPrimitive t = new()
                {
                    DrawingMode = modes,
                    HorizontalTextAlignment = Alignment.Left,
                    VerticalTextAlignment = Alignment.Bottom,
                    Width = cLabel.MeasureString(UnitLabelString.GetDisplayValue(CultureConfiguration.CurrentLanguage)).Width,
                    Height = cLabel.LineHeight,
                    ProgrammingText = false,
                    NumericOnly = false,
                    TextValue = this.UnitLabelString,
                    FillColor = GetColor(modes, this.UnitLabelColorDay, this.UnitLabelColorNight),
                    FontGroup = this.UnitLabelFontGroup,
                    FontHeight = this.UnitLabelFontHeight,
                    X = 5,
                    Y = cData.LineHeight - cData.Baseline + cLabel.Baseline - cLabel.LineHeight,
                    WordWrapDisabled = true,

                    ShowDropShadow = this.ShowDropShadow,
                    ShadowColor = this.ShadowColor,
                    ShadowX = this.ShadowX,
                    ShadowY = this.ShadowY
                };
                // The follower animator depends on the data primitive's alpha, not the label's.
                // When the data text is transparent the label is still added, but with no
                // follower.
                if (p.FillColor.A > 0)
                    t.Animators.Add(new TextFollowerScreenAnimator());
                Primitives.Add(t);
            }
        }

        /// <summary>
        /// After the base export, the data and label font groups are deep-copied into
        /// SecondaryItems so the package carries the fonts the gauge refers to.
        /// </summary>
        public override void PrepareForExport(ExportPackage package, ValidationItemCollection? validationitems)
        {
            base.PrepareForExport(package, validationitems);

            // This check comes after the base call, so with a null package or null validation list
            // the base export has already run and only the font handling is skipped.
            if (package is null || validationitems is null) return;

            // The stored font group string is matched against each group's GuidAsString. If no
            // group matches, nothing is added for it.
            FontGroup? font = ConfigurationService.CurrentConfiguration.CultureConfiguration.FontGroups.Where(n => n.GuidAsString == FontGroup).FirstOrDefault();
            if (font is not null)
            {
                package.SecondaryItems.Add(font.CopyDeep<FontGroup>(false, true));
            }

            // The label font group goes through the same lookup on its own and gets its own copy.
            font = ConfigurationService.CurrentConfiguration.CultureConfiguration.FontGroups.Where(n => n.GuidAsString == UnitLabelFontGroup).FirstOrDefault();
            if (font is not null)
            {
                package.SecondaryItems.Add(font.CopyDeep<FontGroup>(false, true));
            }
        }

        public override void ImportItem(ExportPackage package, ExportImportItem exportItem, List<EntityBase> reprocessItems, Dictionary<string, string> nameShifts)
        {
            // The base import runs first. With a null package, the font import below is skipped.
            base.ImportItem(package, exportItem, reprocessItems, nameShifts);

            if (package is null) return;

            // Both font properties are passed to ImportFont, the data font first and then the
            // label font.
            ImportFont(package, FontGroupProperty);
            ImportFont(package, UnitLabelFontGroupProperty);
        }
    }
}
