using System;
using System.Linq; 
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using IxtaTix.ObjectModel.CultureInformation;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.DrawingEngine;
using IxtaTix.ObjectModel.Properties;


namespace IxtaTix.ObjectModel.GaugeInformation
{
    /// <summary>
    /// Base class rotary gauge with tick marks
    /// </summary>
    public class RotaryGaugeBase : Gauge
    {
        public static readonly EntityProperty NeedleColorSetActiveDayProperty = new EntityProperty(301, "NeedleColorSet_ActiveDay", "Day Color Start", "Needle Brush")
        {
            DisplayOrdinal = 10,
            HelpText = "The color of the needle when Day/Night is set to day and data is being received by the gauge",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        public static readonly EntityProperty NeedleColorSetActiveNightProperty = new EntityProperty(302, "NeedleColorSet_ActiveNight", "Night Color Start", "Needle Brush")
        {
            DisplayOrdinal = 12,
            HelpText = "The color of the needle when Day/Night is set to night and data is being received by the gauge",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        public static readonly EntityProperty NeedleBaseWidthProperty = new EntityProperty(305, "NeedleBaseWidth", "Width - Base", "Needle")
        {
            DisplayOrdinal = 3,
            MinValue = 0,
            MaxValue = 9999,
            HelpText = "The width of the needle at the hub",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        public static readonly EntityProperty NeedleSection1LengthProperty = new EntityProperty(306, "NeedleSection1Length", "Length - Inside", "Needle")
        {
            DisplayOrdinal = 1,
            MinValue = 0,
            MaxValue = 9999,
            HelpText = "The length of the inner needle section from the hub to the middle",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        public static readonly EntityProperty NeedleSection2LengthProperty = new EntityProperty(307, "NeedleSection2Length", "  - Outside", "Needle")
        {
            DisplayOrdinal = 2,
            MinValue = 0,
            MaxValue = 9999,
            HelpText = "The length of the outer needle sectoin from the middle to the outer edge",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        public static readonly EntityProperty NeedleMiddleWidthProperty = new EntityProperty(308, "NeedleMiddleWidth", "  - Middle", "Needle")
        {
            DisplayOrdinal = 4,
            MinValue = 0,
            MaxValue = 9999,
            HelpText = "The width of the needle where section one joins to section two",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        public static readonly EntityProperty NeedleEndWidthProperty = new EntityProperty(309, "NeedleEndWidth", "  - End", "Needle")
        {
            DisplayOrdinal = 5,
            MinValue = 0,
            MaxValue = 9999,
            HelpText = "The width of the needle at the outer edge",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        /// <summary>
        /// OnAddEditableProperty always drops this property, so it is never offered for editing.
        /// </summary>
        public static readonly EntityProperty NeedleLengthProperty = new EntityProperty(310, "NeedleLength")
        {
            DisplayOrdinal = 6,
            MinValue = 0,
            MaxValue = 9999,
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        public static readonly EntityProperty ZonesProperty = new EntityProperty(311, "Zones", "Warning Zones", "Advanced Features")
        {
            IsAdvanced = true,
            DisplayOrdinal = 100,
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        public static readonly EntityProperty BackPlateColorActiveDayProperty = new EntityProperty(312, "BackPlateColor_ActiveDay", "Fill Day", "Background")
        {
            HelpText = "The color of the background when Day/Night is set to day and data is being received by the gauge",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        }; 
        public static readonly EntityProperty BackPlateColorActiveNightProperty = new EntityProperty(313, "BackPlateColor_ActiveNight", "Fill Night", "Background")
        {
            HelpText = "The color of the background when Day/Night is set to night and data is being received by the gauge",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        public static readonly EntityProperty HubColorActiveDayProperty = new EntityProperty(317, "HubColor_ActiveDay", "Day Color", "Hub")
        {
            HelpText = "The color of the central hub when Day/Night is set to day and data is being received by the gauge",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };
        public static readonly EntityProperty HubColorActiveNightProperty = new EntityProperty(318, "HubColor_ActiveNight", "Night Color", "Hub")
        {
            HelpText = "The color of the central hub when Day/Night is set to night and data is being received by the gauge",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        public static readonly EntityProperty BackPlateEnabledProperty = new EntityProperty(322, "BackPlateEnabled", "(Background Enabled)", "Background")
        {
            HelpText = "Indicates if the gauge background should be drawn including tick marks and outlines",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        public static readonly EntityProperty ImageDelta_XProperty = new EntityProperty(327, "ImageDelta_X", "X Position", "Image")
        {
            IsAdvanced = true,
            MinValue = -9999,
            MaxValue = 9999,
            HelpText = "The X axis offset of the image from the center of the gauge",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat,
        };
        public static readonly EntityProperty ImageDelta_YProperty = new EntityProperty(328, "ImageDelta_Y", "Y Position", "Image")
        {
            IsAdvanced = true,
            MinValue = -9999,
            MaxValue = 9999,
            HelpText = "The Y axis offset of the image from the center of the gauge",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat,
        };

        public static readonly EntityProperty OutlineColorActiveDayProperty = new EntityProperty(329, "OutlineColor_ActiveDay", "Outline Day", "Background")
        {
            HelpText = "The color of the outline when Day/Night is set to day and data is being received by the gauge",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };
        public static readonly EntityProperty OutlineColorActiveNightProperty = new EntityProperty(330, "OutlineColor_ActiveNight", "Outline Night", "Background")
        {
            HelpText = "The color of the outline when Day/Night is set to night and data is being received by the gauge",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        public static readonly EntityProperty UnitLabelDeltaProperty = new EntityProperty(333, "UnitLabelDelta", "Distance From Center", "Unit Text")
        {
            DisplayOrdinal = 9,
            MinValue = -9999,
            MaxValue = 9999,
            HelpText = "Number of pixels from the center to display the text label",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        public static readonly EntityProperty StartAngleProperty = new EntityProperty(336, "StartAngle", "Angle - Start", "Tick Marks")
        {
            DisplayOrdinal = 1,
            MinValue = -360,
            MaxValue = 360,
            HelpText = "The angle where the minimum tick value will display",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };
        public static readonly EntityProperty EndAngleProperty = new EntityProperty(337, "EndAngle", "  - End", "Tick Marks")
        {
            DisplayOrdinal = 2,
            MinValue = -360,
            MaxValue = 360,
            HelpText = "The angle where the maximum tick value will display",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        public static readonly EntityProperty TickStartValueProperty = new EntityProperty(338, "TickStartValue", "Value - Start", "Tick Marks")
        {
            DisplayOrdinal = 3,
            MinValue = decimal.MinValue,
            MaxValue = decimal.MaxValue,
            HelpText = "The value of the lowest tick mark (does not have to equal the gauge minimum or maximum",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        public static readonly EntityProperty TickEndValueProperty = new EntityProperty(339, "TickEndValue", "  - End", "Tick Marks")
        {
            DisplayOrdinal = 4,
            MinValue = decimal.MinValue,
            MaxValue = decimal.MaxValue,
            HelpText = "The value of the largest tick mark (does not have to equal the gauge minimum or maximum",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        public static readonly EntityProperty HubRadiusProperty = new EntityProperty(343, "HubRadius", "Radius", "Hub")
        {
            MinValue = 0,
            MaxValue = 9999,
            HelpText = "The radius of the central hub in pixels",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        /// <summary>
        /// This is derived from Width and Height in their setters, and OnAddEditableProperty keeps
        /// it out of the editor.
        /// </summary>
        public static readonly EntityProperty GaugeRadiusProperty = new EntityProperty(344, "GaugeRadius", "Radius", "(Position)")
        {
            MinValue = 0,
            MaxValue = 9999,
            HelpText = "The radius of the gauge in pixels",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        public static readonly EntityProperty TickMarkLabelsDeltaProperty = new EntityProperty(345, "TickMarkLabelsDelta", "Distance From Mark", "Tick Text")
        {
            IsAdvanced = true,
            DisplayOrdinal = 9,
            MinValue = -9999,
            MaxValue = 9999,
            HelpText = "Number of pixels inside the tick marks to display the tick mark labels",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        public static readonly EntityProperty LabelColorActiveDayProperty = new EntityProperty(346, "LabelColor_ActiveDay", "Day Color", "Tick Text")
        {
            DisplayOrdinal = 10,
            HelpText = "The color of the tick mark labels when Day/Night is set to day and data is being received by the gauge",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };
        public static readonly EntityProperty LabelColorActiveNightProperty = new EntityProperty(347, "LabelColor_ActiveNight", "Night Color", "Tick Text")
        {
            DisplayOrdinal = 11,
            HelpText = "The color of the  tick mark labels when Day/Night is set to night and data is being received by the gauge",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        public static readonly EntityProperty CenteredTickMarkLabelsProperty = new EntityProperty(348, "CenteredTickMarkLabels", "Center Text", "Tick Text")
        {
            IsAdvanced = true,
            DisplayOrdinal = 8,
            HelpText = "If set to true, the tickmark text will be centered on the tickmark endpoint + delta.  Otherwise the tick text is aligned to the edge of the text",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        public static readonly EntityProperty FontHeightProperty = new EntityProperty(350, "FontHeight", "Font Height", "Tick Text")
        {
            DisplayOrdinal = 2,
            MinValue = 4,
            MaxValue = 999,
            HelpText = "The Font Height to use when displaying tick mark labels",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        public static readonly FontGroupProperty FontGroupProperty = new FontGroupProperty(351, "FontGroup", "Font Group", "Tick Text")
        {
            DisplayOrdinal = 1,
            HelpText = "The Font Group to use when displaying the tick mark labels",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };



        public static readonly EntityProperty ColorSetActiveDayProperty = new EntityProperty(401, "ColorSet_ActiveDay", "Day Color", "Tick Marks")
        {
            DisplayOrdinal = 99,
            HelpText = "The color of the tick marks when Day/Night is set to day and data is being received by the gauge",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };
        public static readonly EntityProperty ColorSetActiveNightProperty = new EntityProperty(402, "ColorSet_ActiveNight", "Night Color", "Tick Marks")
        {
            DisplayOrdinal = 99,
            HelpText = "The color of the tick marks when Day/Night is set to night and data is being received by the gauge",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };




        /// <summary>
        /// The minimum of 2 is also the floor that FindNumberOfMajorTicksWithLabels steps down to
        /// and returns.
        /// </summary>
        public static readonly EntityProperty MajorsProperty = new EntityProperty(405, "Majors", "Major - Number", "Tick Marks")
        {
            DisplayOrdinal = 10,
            MinValue = 2,
            MaxValue = 60,
            HelpText = "Number of major tick marks to display on the gauge.",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        public static readonly EntityProperty MajorLengthProperty = new EntityProperty(406, "MajorLength", "  - Length", "Tick Marks")
        {
            DisplayOrdinal = 11,
            MinValue = 0,
            MaxValue = 9999,
            HelpText = "Length of the major tick marks",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        public static readonly EntityProperty MajorWidthProperty = new EntityProperty(407, "MajorWidth", "  - Width", "Tick Marks")
        {
            DisplayOrdinal = 12,
            MinValue = 0,
            MaxValue = 9999,
            HelpText = "Width of the major tick marks",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        public static readonly EntityProperty MinorsProperty = new EntityProperty(408, "Minors", "Minors - Number", "Tick Marks")
        {
            DisplayOrdinal = 13,
            MinValue = 0,
            MaxValue = 60,
            HelpText = "Number of minor tick marks to display between two major tick marks",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };     
 
        public static readonly EntityProperty MinorLengthProperty = new EntityProperty(409, "MinorLength", "  - Length", "Tick Marks")
        {
            DisplayOrdinal = 14,
            MinValue = 0,
            MaxValue = 9999,
            HelpText = "Length of the minor tick marks",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        public static readonly EntityProperty MinorWidthProperty = new EntityProperty(410, "MinorWidth", "  - Width", "Tick Marks")
        {
            DisplayOrdinal = 15,
            MinValue = 0,
            MaxValue = 9999,
            HelpText = "Width of the minor tick marks",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        

        public static readonly EntityImageIdProperty DayImageProperty = new EntityImageIdProperty(417, "DayImage")
        {
            HelpText = "The image to display when Day/Night is set to day and data is being received by the gauge",
            Label = "Day",
            Group = "Image",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };
        public static readonly EntityImageIdProperty NightImageProperty = new EntityImageIdProperty(418, "NightImage")
        {
            HelpText = "The image to display when Day/Night is set to night and data is being received by the gauge",
            Label = "Day",
            Group = "Image",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        public static readonly EntityProperty UnitLabelDayColorProperty = new EntityProperty(419, "UnitLabelColorDay")
        {
            DisplayOrdinal = 10,
            HelpText = "The color of the label when Day/Night is set to day and data is being received by the gauge",
            Label = "Day Color",
            Group = "Unit Text",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        public static readonly EntityProperty UnitLabelNightColorProperty = new EntityProperty(420, "UnitLabelColorNight")
        {
            DisplayOrdinal = 11,
            HelpText = "The color of the label when Day/Night is set to night and data is being received by the gauge",
            Label = "Night Color",
            Group = "Unit Text",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        public static readonly EntityProperty UnitLabelFontHeightProperty = new EntityProperty(421, "UnitLabelFontHeight")
        {
            DisplayOrdinal = 2,
            Label = "Font Height",
            Group = "Unit Text",
            DecimalPlaces = 0,
            MaxValue = 999,
            MinValue = 4,
            HelpText = "The Font Height to use when displaying the label",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        public static readonly FontGroupProperty UnitLabelFontGroupProperty = new FontGroupProperty(422, "UnitLabelFontGroup")
        {
            DisplayOrdinal = 1,
            Label = "Font Group",
            Group = "Unit Text",
            HelpText = "The Font Group to use when displaying the label",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        public static readonly EntityProperty UnitLabelStringProperty = new EntityProperty(423, "UnitLabelString")
        {
            DisplayOrdinal = 0,
            Label = "Unit Text",
            Group = "Unit Text",
            HelpText = "The Multi-Language text to display as the gauges label.",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        public static readonly EntityProperty NeedleFillBrushStyleProperty = new EntityProperty(426, "NeedleFillBrushStyle", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat)
        {
            IsAdvanced = true,
            DisplayOrdinal = 1,
            Label = "Gradient Style",
            Group = "Needle Brush",
            HelpText = "The fill style used when drawing this shape."
        };

        public static readonly EntityProperty NeedleDayFillColorEndProperty = new EntityProperty(427, "NeedleDayFillColorEnd", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat)
        {
            IsAdvanced = false,
            DisplayOrdinal = 11,
            Label = "Day Color End",
            Group = "Needle Brush",
            HelpText = "The end color used for gradient and radial fills"
        };

        public static readonly EntityProperty NeedleNightFillColorEndProperty = new EntityProperty(428, "NeedleNightFillColorEnd", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat)
        {
            IsAdvanced = false,
            DisplayOrdinal = 13,
            Label = "Night Color End",
            Group = "Needle Brush",
            HelpText = "The end color used for gradient and radial fills"
        };

        public static readonly EntityProperty NeedleFillAngleProperty = new EntityProperty(429, "NeedleFillAngle", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat)
        {
            IsAdvanced = true,
            DisplayOrdinal = 17,
            Label = "Gradient Angle",
            Group = "Needle Brush",
            HelpText = "The angle used for gradient fills."
        };

        public static readonly EntityProperty NeedleFillXOffsetProperty = new EntityProperty(430, "NeedleFillXOffset", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat)
        {
            IsAdvanced = true,
            DisplayOrdinal = 18,
            Label = "Radial X Offset",
            Group = "Needle Brush",
            HelpText = "The X Offset from the center of the radial fill where the start color will begin the fill.",
            MaxValue = 800,
            MinValue = - 800
        };

        public static readonly EntityProperty NeedleFillYOffsetProperty = new EntityProperty(431, "NeedleFillYOffset", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat)
        {
            IsAdvanced = true,
            DisplayOrdinal = 19,
            Label = "Radial Y Offset",
            Group = "Needle Brush",
            HelpText = "The Y Offset from the center of the radial fill where the start color will begin the fill.",
            MaxValue = 800,
            MinValue = - 800
        };

        public static readonly EntityProperty NeedleFillCenterXProperty = new EntityProperty(432, "NeedleFillCenterX", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat)
        {
            IsAdvanced = true,
            DisplayOrdinal = 20,
            Label = "Radial Center X",
            Group = "Needle Brush",
            HelpText = "The X Position of the center of the circle for a radial fill."
        };

        public static readonly EntityProperty NeedleFillCenterYProperty = new EntityProperty(433, "NeedleFillCenterY", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat)
        {
            IsAdvanced = true,
            DisplayOrdinal = 21,
            Label = "Radial Center Y",
            Group = "Needle Brush",
            HelpText = "The Y Position of the center of the circle for a radial fill."
        };

        public static readonly EntityProperty NeedleFillRadiusProperty = new EntityProperty(434, "NeedleFillRadius", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat)
        {
            IsAdvanced = true,
            DisplayOrdinal = 22,
            Label = "Radial Radius",
            Group = "Needle Brush",
            HelpText = "The Radius of the circle for a radial fill."
        };

        public static readonly EntityProperty NeedleUseClipProperty = new EntityProperty(435, "NeedleUseClip", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat)
        {
            DisplayOrdinal = -2,
            IsAdvanced = true,
            Group = "Needle Clip",
            Label = "Use Clipped Needle",
            HelpText = "Clip Transparent region on Needle rather than fill the polygon.",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        public static readonly EntityProperty NeedleClipBaseWidthProperty = new EntityProperty(436, "NeedleClipBaseWidth", "Width - Base", "Needle Clip")
        {
            DisplayOrdinal = 3,
            MinValue = 0,
            MaxValue = 9999,
            HelpText = "The width of the needle clip at the hub",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        public static readonly EntityProperty NeedleClipSection1LengthProperty = new EntityProperty(437, "NeedleClipSection1Length", "Length - Inside", "Needle Clip")
        {
            DisplayOrdinal = 1,
            MinValue = 0,
            MaxValue = 9999,
            HelpText = "The length of the inner needle clip section from the hub to the middle",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        public static readonly EntityProperty NeedleClipSection2LengthProperty = new EntityProperty(438, "NeedleClipSection2Length", "  - Outside", "Needle Clip")
        {
            DisplayOrdinal = 2,
            MinValue = 0,
            MaxValue = 9999,
            HelpText = "The length of the outer needle  clip section from the middle to the outer edge",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        public static readonly EntityProperty NeedleClipMiddleWidthProperty = new EntityProperty(439, "NeedleClipMiddleWidth", "  - Middle", "Needle Clip")
        {
            DisplayOrdinal = 4,
            MinValue = 0,
            MaxValue = 9999,
            HelpText = "The width of the needle clip where section one joins to section two",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        public static readonly EntityProperty NeedleClipEndWidthProperty = new EntityProperty(440, "NeedleClipEndWidth", "  - End", "Needle Clip")
        {
            DisplayOrdinal = 5,
            MinValue = 0,
            MaxValue = 9999,
            HelpText = "The width of the needle clip at the outer edge",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        public static readonly EntityProperty NeedleClipHubOffsetProperty = new EntityProperty(442, "NeedleClipHubOffset", "Hub Offset", "Needle Clip")
        {
            DisplayOrdinal = -1,
            MinValue = 0,
            MaxValue = 9999,
            HelpText = "Clip Offset from Hub",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        public bool NeedleUseClip
        {
            get { return GetValue<bool>(NeedleUseClipProperty); }
            set { SetValue(NeedleUseClipProperty, value); }
        }

        public double NeedleClipBaseWidth
        {
            get { return GetValue<double>(NeedleClipBaseWidthProperty); }
            set {SetValue(NeedleClipBaseWidthProperty, value);}
        }

        public double NeedleClipHubOffset
        {
            get { return GetValue<double>(NeedleClipHubOffsetProperty); }
            set { SetValue(NeedleClipHubOffsetProperty, value); }
        }

        public double NeedleClipSection1Length
        {
            get { return GetValue<double>(NeedleClipSection1LengthProperty); }
            set {SetValue(NeedleClipSection1LengthProperty, value);}
        }

        public double NeedleClipSection2Length
        {
            get { return GetValue<double>(NeedleClipSection2LengthProperty); }
            set { SetValue(NeedleClipSection2LengthProperty, value); }
        }

        public double NeedleClipMiddleWidth
        {
            get { return GetValue<double>(NeedleClipMiddleWidthProperty); }
            set { SetValue(NeedleClipMiddleWidthProperty, value); }
        }

        public double NeedleClipEndWidth
        {
            get { return GetValue<double>(NeedleClipEndWidthProperty); }
            set { SetValue(NeedleClipEndWidthProperty, value); }
        }

        public BrushType NeedleFillBrushStyle
        {
            get { return GetValue<BrushType>(NeedleFillBrushStyleProperty); }
            set { SetValue(NeedleFillBrushStyleProperty, value); }
        }

        public float NeedleFillXOffset
        {
            get { return GetValue<float>(NeedleFillXOffsetProperty); }
            set { SetValue(NeedleFillXOffsetProperty, value); }
        }

        public float NeedleFillYOffset
        {
            get { return GetValue<float>(NeedleFillYOffsetProperty); }
            set { SetValue(NeedleFillYOffsetProperty, value); }
        }
        
        public float NeedleFillAngle
        {
            get { return GetValue<float>(NeedleFillAngleProperty); }
            set { SetValue(NeedleFillAngleProperty, value); }
        }


        public Color NeedleDayFillColorEnd
        {
            get { return GetValue<Color>(NeedleDayFillColorEndProperty); }
            set { SetValue(NeedleDayFillColorEndProperty, value); }
        }

        public Color NeedleNightFillColorEnd
        {
            get { return GetValue<Color>(NeedleNightFillColorEndProperty); }
            set { SetValue(NeedleNightFillColorEndProperty, value); }
        }

        public float NeedleFillCenterX
        {
            get { return GetValue<float>(NeedleFillCenterXProperty); }
            set { SetValue(NeedleFillCenterXProperty, value); }
        }

        public float NeedleFillCenterY
        {
            get { return GetValue<float>(NeedleFillCenterYProperty); }
            set { SetValue(NeedleFillCenterYProperty, value); }
        }

        public float NeedleFillRadius
        {
            get { return GetValue<float>(NeedleFillRadiusProperty); }
            set { SetValue(NeedleFillRadiusProperty, value); }
        }

        public override int Width
        {
            get
            {
                return base.Width;
            }
            set
            {
                base.Width = value;
                // The radius is half the shorter side, using integer division. For example, Width
                // 151 and Height 150 give min 150 / 2 = 75, and 151 x 151 also gives 75. Setting
                // Width alone uses whatever Height is at that moment.
                GaugeRadius = System.Math.Min(Width, Height) / 2;

            }
        }

        public override int Height
        {
            get
            {
                return base.Height;
            }
            set
            {
                base.Height = value;
                // This mirrors the Width setter. The radius always follows the latest size, so a
                // value set on GaugeRadius itself is overwritten by the next resize.
                GaugeRadius = System.Math.Min(Width, Height) / 2;
            }
        }

        public override List<ImageInstance> Images
        {
            get
            {
                var images = base.Images;
                // The base list is extended with the day and night image on each get. Either one
                // can be null when its id is not in the cache.
                images.Add(DayImageInstance);
                images.Add(NightImageInstance);
                return images;
            }
        }

        /// <summary>
        /// The color of the needle when Day/Night is set to day and data is being received by the gauge
        /// </summary>
        public Color NeedleColorSet_ActiveDay
        {
            get { return GetValue<Color>(NeedleColorSetActiveDayProperty); }
            set { SetValue(NeedleColorSetActiveDayProperty, value); }
        }

        /// <summary>
        /// The color of the needle when Day/Night is set to night and data is being received by the gauge
        /// </summary>
        public Color NeedleColorSet_ActiveNight
        {
            get { return GetValue<Color>(NeedleColorSetActiveNightProperty); }
            set { SetValue(NeedleColorSetActiveNightProperty, value); }
        }

        /// <summary>
        /// The width of the needle at the hub
        /// </summary>
        public double NeedleBaseWidth
        {
            get { return GetValue<double>(NeedleBaseWidthProperty); }
            set { SetValue(NeedleBaseWidthProperty, value); }
        }

        /// <summary>
        /// The length of the inner needle section from the hub to the middle
        /// </summary>
        public double NeedleSection1Length
        {
            get { return GetValue<double>(NeedleSection1LengthProperty); }
            set { SetValue(NeedleSection1LengthProperty, value); }
        }

        /// <summary>
        /// The length of the outer needle section from the middle to the outer edge
        /// </summary>
        public double NeedleSection2Length
        {
            get { return GetValue<double>(NeedleSection2LengthProperty); }
            set { SetValue(NeedleSection2LengthProperty, value); }
        }

        /// <summary>
        /// The width of the needle where section one joins to section two
        /// </summary>
        public double NeedleMiddleWidth
        {
            get { return GetValue<double>(NeedleMiddleWidthProperty); }
            set { SetValue(NeedleMiddleWidthProperty, value); }
        }

        /// <summary>
        /// The width of the needle at the outer edge
        /// </summary>
        public double NeedleEndWidth
        {
            get { return GetValue<double>(NeedleEndWidthProperty); }
            set { SetValue(NeedleEndWidthProperty, value); }
        }

        /// <summary>
        /// The total length of the needle
        /// </summary>
        public int NeedleLength
        {
            get { return GetValue<int>(NeedleLengthProperty); }
            set { SetValue(NeedleLengthProperty, value); }
        }

        /// <summary>
        /// The color of the background when Day/Night is set to day and data is being received by the gauge
        /// </summary>
        public Color BackPlateColor_ActiveDay
        {
            get { return GetValue<Color>(BackPlateColorActiveDayProperty); }
            set { SetValue(BackPlateColorActiveDayProperty, value); }
        }

        /// <summary>
        /// The color of the background when Day/Night is set to night and data is being received by the gauge
        /// </summary>
        public Color BackPlateColor_ActiveNight
        {
            get { return GetValue<Color>(BackPlateColorActiveNightProperty); }
            set { SetValue(BackPlateColorActiveNightProperty, value); }
        }
        
        public bool BackPlateEnabled
        {
            get { return GetValue<bool>(BackPlateEnabledProperty); }
            set { SetValue(BackPlateEnabledProperty, value); }
        }

        /// <summary>
        /// Zones to indicate warning color sets, drawn as arcs on the background.
        /// </summary>
        public EntityCollection<BackPlateZone> Zones
        {
            get { return GetValue<EntityCollection<BackPlateZone>>(ZonesProperty); }
            set {SetValue(ZonesProperty, value);}
        }

        /// <summary>
        /// The color of the central hub when Day/Night is set to day and data is being received by the gauge
        /// </summary>
        public Color HubColor_ActiveDay
        {
            get { return GetValue<Color>(HubColorActiveDayProperty); }
            set { SetValue(HubColorActiveDayProperty, value); }
        }

        /// <summary>
        /// The color of the central hub when Day/Night is set to night and data is being received by the gauge
        /// </summary>
        public Color HubColor_ActiveNight
        {
            get { return GetValue<Color>(HubColorActiveNightProperty); }
            set { SetValue(HubColorActiveNightProperty, value); }
        }

        /// <summary>
        /// The radius of the central hub in pixels
        /// </summary>
        public double HubRadius
        {
            get { return GetValue<double>(HubRadiusProperty); }
            set { SetValue(HubRadiusProperty, value); }
        }

        /// <summary>
        /// The color of the tick marks when Day/Night is set to day and data is being received by the gauge
        /// </summary>
        public Color ColorSet_ActiveDay
        {
            get { return GetValue<Color>(ColorSetActiveDayProperty); }
            set { SetValue(ColorSetActiveDayProperty, value); }
        }

        /// <summary>
        /// The color of the tick marks when Day/Night is set to night and data is being received by the gauge
        /// </summary>
        public Color ColorSet_ActiveNight
        {
            get { return GetValue<Color>(ColorSetActiveNightProperty); }
            set { SetValue(ColorSetActiveNightProperty, value); }
        }

        /// <summary>
        /// Number of major tick marks to display on the gauge
        /// </summary>
        public virtual int Majors
        {
            get { return GetValue<int>(MajorsProperty); }
            set { SetValue(MajorsProperty, value); }
        }

        /// <summary>
        /// Length of the major tick marks
        /// </summary>
        public int MajorLength
        {
            get { return GetValue<int>(MajorLengthProperty); }
            set { SetValue(MajorLengthProperty, value); }
        }

        /// <summary>
        /// Width of the major tick marks
        /// </summary>
        public int MajorWidth
        {
            get { return GetValue<int>(MajorWidthProperty); }
            set { SetValue(MajorWidthProperty, value); }
        }

        /// <summary>
        /// Number of minor tick marks to display between two major tick marks
        /// </summary>
        public virtual int Minors
        {
            get { return GetValue<int>(MinorsProperty); }
            set { SetValue(MinorsProperty, value); }
        }

        /// <summary>
        /// Length of the minor tick marks
        /// </summary>
        public int MinorLength
        {
            get { return GetValue<int>(MinorLengthProperty); }
            set { SetValue(MinorLengthProperty, value); }
        }

        /// <summary>
        /// Width of the minor tick marks
        /// </summary>
        public int MinorWidth
        {
            get { return GetValue<int>(MinorWidthProperty); }
            set { SetValue(MinorWidthProperty, value); }
        }

        /// <summary>
        /// The angle where the minimum tick value will display
        /// </summary>
        public double StartAngle
        {
            get { return GetValue<double>(StartAngleProperty); }
            set { SetValue(StartAngleProperty, value); }
        }

        /// <summary>
        /// The angle where the maximum tick value will display
        /// </summary>
        public double EndAngle
        {
            get { return GetValue<double>(EndAngleProperty); }
            set { SetValue(EndAngleProperty, value); }
        }

        /// <summary>
        /// The value of the lowest tick mark
        /// </summary>
        public virtual double TickStartValue
        {
            get { return GetValue<double>(TickStartValueProperty); }
            set { SetValue(TickStartValueProperty, value); }
        }

        /// <summary>
        /// The value of the largest tick mark
        /// </summary>
        public virtual double TickEndValue
        {
            get { return GetValue<double>(TickEndValueProperty); }
            set { SetValue(TickEndValueProperty, value); }
        }

        /// <summary>
        /// If true, the tick mark text is centered on the tick mark endpoint + delta
        /// </summary>
        public bool CenteredTickMarkLabels
        {
            get { return GetValue<bool>(CenteredTickMarkLabelsProperty); }
            set { SetValue(CenteredTickMarkLabelsProperty, value); }
        }

        /// <summary>
        /// Number of pixels inside the tick marks to display the tick mark labels
        /// </summary>
        public int TickMarkLabelsDelta
        {
            get { return GetValue<int>(TickMarkLabelsDeltaProperty); }
            set { SetValue(TickMarkLabelsDeltaProperty, value); }
        }

        /// <summary>
        /// The color of the tick mark labels when Day/Night is set to day and data is being received by the gauge
        /// </summary>
        public Color LabelColor_ActiveDay
        {
            get { return GetValue<Color>(LabelColorActiveDayProperty); }
            set { SetValue(LabelColorActiveDayProperty, value); }
        }

        /// <summary>
        /// The color of the tick mark labels when Day/Night is set to night and data is being received by the gauge
        /// </summary>
        public Color LabelColor_ActiveNight
        {
            get { return GetValue<Color>(LabelColorActiveNightProperty); }
            set { SetValue(LabelColorActiveNightProperty, value); }
        }

        /// <summary>
        /// Id of the image to display when Day/Night is set to day
        /// </summary>
        public string DayImage
        {
            get { return GetValue<string>(DayImageProperty); }
            set { SetValue(DayImageProperty, value); }
        }

        /// <summary>
        /// Id of the image to display when Day/Night is set to night
        /// </summary>
        public string NightImage
        {
            get { return GetValue<string>(NightImageProperty); }
            set { SetValue(NightImageProperty, value); }
        }

        /// <summary>
        /// The image to display when Day/Night is set to day
        /// </summary>
        public ImageInstance DayImageInstance
        {
            // The image is looked up in the current configuration's image cache by the stored id.
            get { return ConfigurationService.CurrentConfiguration.CultureConfiguration.ImageCache[DayImage]; }
            set
            {
                // A null value is ignored, so assigning null does not clear the image id.
                if (value != null)
                    DayImage = value.GuidAsString;
            }
        }

        /// <summary>
        /// The image to display when Day/Night is set to night
        /// </summary>
        public ImageInstance NightImageInstance
        {
            get { return ConfigurationService.CurrentConfiguration.CultureConfiguration.ImageCache[NightImage]; }
            set
            {
                if (value != null)
                    NightImage = value.GuidAsString;
            }
        }

        /// <summary>
        /// The X axis offset of the image from the center of the gauge
        /// </summary>
        public int ImageDelta_X
        {
            get { return GetValue<int>(ImageDelta_XProperty); }
            set { SetValue(ImageDelta_XProperty, value); }
        }

        /// <summary>
        /// The Y axis offset of the image from the center of the gauge
        /// </summary>
        public int ImageDelta_Y
        {
            get { return GetValue<int>(ImageDelta_YProperty); }
            set { SetValue(ImageDelta_YProperty, value); }
        }

        /// <summary>
        /// The color of the outline when Day/Night is set to day and data is being received by the gauge
        /// </summary>                                                        
        public Color OutlineColor_ActiveDay
        {
            get { return GetValue<Color>(OutlineColorActiveDayProperty); }
            set { SetValue(OutlineColorActiveDayProperty, value); }
        }

        /// <summary>
        /// The color of the outline when Day/Night is set to night and data is being received by the gauge
        /// </summary>
        public Color OutlineColor_ActiveNight
        {
            get { return GetValue<Color>(OutlineColorActiveNightProperty); }
            set { SetValue(OutlineColorActiveNightProperty, value); }
        }

        /// <summary>
        /// The color of the unit label text when Day/Night is set to day and data is being received by the gauge
        /// </summary>
        public Color UnitLabelColorDay
        {
            get { return GetValue<Color>(UnitLabelDayColorProperty); }
            set { SetValue(UnitLabelDayColorProperty, value); }
        }

        /// <summary>
        /// The color of the unit label text when Day/Night is set to night and data is being received by the gauge
        /// </summary>
        public Color UnitLabelColorNight
        {
            get { return GetValue<Color>(UnitLabelNightColorProperty); }
            set { SetValue(UnitLabelNightColorProperty, value); }
        }

        /// <summary>
        /// The Font Group to use when displaying the label
        /// </summary>
        public string UnitLabelFontGroup 
        {
            get { return GetValue<string>(UnitLabelFontGroupProperty); }
            set { SetValue(UnitLabelFontGroupProperty, value); }
        }

        /// <summary>
        /// The Font Height to use when displaying the label
        /// </summary>
        public int UnitLabelFontHeight 
        {
            get { return GetValue<int>(UnitLabelFontHeightProperty); }
            set { SetValue(UnitLabelFontHeightProperty, value); }
        }

                /// <summary>
        /// The Multi-Language text to display as the gauges label.
        /// </summary>
        public StringInstanceSet UnitLabelString 
        {
            get { return GetValue<StringInstanceSet>(UnitLabelStringProperty); }
            set { SetValue(UnitLabelStringProperty, value); }
        }

        /// <summary>
        /// Number of pixels from the center to display the text label
        /// </summary>
        public int UnitLabelDelta
        {
            get { return GetValue<int>(UnitLabelDeltaProperty); }
            set { SetValue(UnitLabelDeltaProperty, value); }
        }

        /// <summary>
        /// If simulation on, this gauge will simulate the desired value
        /// </summary>
        public override bool SimulationVisible
        {
            set { base.SimulationVisible = value; }
            get { return  base.SimulationVisible; }
        }

        /// <summary>
        /// Image to display in the toolbox.Picture must be 16 x 16 pixels.
        /// </summary>
        public override System.Drawing.Image Icon
        {
            get { return Resources.gauge_circle; }
        }

        /// <summary>
        /// User friendly description to display in the toolbox
        /// </summary>
        public override string TypeDescription
        {
            get { return "Rotary Gauge"; }
        }

        /// <summary>
        /// Radius of the Gauge.  
        /// </summary>
        public double GaugeRadius
        {
            get { return GetValue<double>(GaugeRadiusProperty); }
            set { SetValue(GaugeRadiusProperty, value); }
        }

        /// <summary>
        /// The Font Height to use when displaying the tick mark labels
        /// </summary>
        /// 
        public int FontHeight
        {
            get { return GetValue<int>(FontHeightProperty); }
            set { SetValue(FontHeightProperty, value); }
        }

        /// <summary>
        /// The Font Group to use when displaying the tick mark labels
        /// </summary>
        /// 
        public string FontGroup
        {
            get { return GetValue<string>(FontGroupProperty); }
            set { SetValue(FontGroupProperty, value); }
        }

        /// <summary>
        /// This gauge can be moved and resized
        /// </summary>
        public override GripType GripType
        {
            get { return IxtaTix.ObjectModel.GaugeInformation.GripType.All; }
        }

        /// <summary>
        /// Gets the rectangle for this Gauge.
        /// </summary>
        public override Rectangle Bounds
        {
            get
            {
                System.Drawing.Point p = new System.Drawing.Point(X, Y);
                System.Drawing.Size s = new System.Drawing.Size(Width, Height);
                return new System.Drawing.Rectangle(p, s);
            }
        }

        #region Constructor
        /// <summary>
        /// Build a new rotary gauge base
        /// </summary>
        public RotaryGaugeBase()
        {
            this.SupportsTouch = true;
            // Starting with an empty collection lets drawing enumerate the zones without a null
            // check.
            this.Zones = new EntityCollection<BackPlateZone>();
         }
        #endregion

        /// <summary>
        /// Builds a new default gauge
        /// </summary>
        public override void BuildDefaultGauge()
        {
            base.BuildDefaultGauge();

            // The tick-label and unit-label fonts start on the same default font group and height.
            // After this they are separate settings.
            this.FontGroup = UnitLabelFontGroup = ConfigurationService.CurrentConfiguration.CultureConfiguration.DefaultFontGroup.GuidAsString;
            FontHeight = UnitLabelFontHeight = 14;

            UnitLabelString = new StringInstanceSet();

            // The string set is created empty. It gets its language entries here, before a display
            // value is written for the current language.
            ConfigurationService.CurrentConfiguration.CultureConfiguration.VerifyLanguages(UnitLabelString);

            UnitLabelString.SetDisplayValue(CultureConfiguration.CurrentLanguage, "Label");

            // Each size setter recomputes GaugeRadius from whichever side is shorter. With both at
            // 150, the radius ends up as 75.
            Width = 150;
            Height = 150;

            //Hub
            HubRadius = 20;

            //Backplate
            BackPlateEnabled = true;
            BackPlateColor_ActiveDay = Color.White;
            BackPlateColor_ActiveNight = Color.Black;

            ColorSet_ActiveDay = Color.Black;
            ColorSet_ActiveNight = Color.White;
            HubColor_ActiveDay = Color.Gray;
            HubColor_ActiveNight = Color.Gray;

            NeedleColorSet_ActiveDay = NeedleColorSet_ActiveNight = Color.Red;
            NeedleBaseWidth = NeedleMiddleWidth = 5;
            NeedleSection1Length = NeedleSection2Length = 20;

            LabelColor_ActiveDay = Color.Black;
            LabelColor_ActiveNight = Color.White;

            UnitLabelColorDay = Color.Black;
            UnitLabelColorNight = Color.White;

            OutlineColor_ActiveDay = Color.Black;
            OutlineColor_ActiveNight = Color.White;

            DisplayName = "Rotary Gauge";

            //Primary performance bar
            MajorLength = 10;
            Majors = 6;
            MajorWidth = 3;
            MinorLength = 0;
            Minors = 0;
            MinorWidth = 0;

            TickEndValue = 1000;
            TickStartValue = 0;

            // The needle sweeps from 230 down to -50, which is 280 degrees. The range values 0 and
            // 1000 map onto these two ends.
            StartAngle = 230;
            EndAngle = -50;

            TickMarkLabelsDelta = 5;
            UnitLabelDelta = 25;
        }

        /// <summary>
        /// Get a list of editable properties on this object
        /// The ListItemCollection holds the Display member and the actual property name
        /// Note:  Not all properties are "Editable"
        /// </summary>
        /// <returns>ListItemCollection of properties</returns>
        public override List<PropertyEditInfo> GetEditableProperties()
        {
            var properties = base.GetEditableProperties();

            //Add Gauge Specific Properties
            if (!(this is SmartRotaryGauge))
            {
                // Under the large device format, only one image entry is offered, and it edits
                // the day image. Otherwise both day and night entries are listed.
                if (ConfigurationService.CurrentConfiguration.HardwareDefinition.PlatformSerializerFormat.HasFlag(SerializerFormats.LargeDeviceFormat))
                {
                    properties.Add(new PropertyEditInfo()
                    {
                        IsAdvanced = true,
                        PropertyName = "DayImageInstance",
                        PropertyType = typeof(ImageInstance),
                        PropertyLabel = "Image",
                        PropertyGroup = "Image",
                        HelpText = "The image to display"
                    });
                }
                else
                {
                    properties.Add(new PropertyEditInfo()
                    {
                        IsAdvanced = true,
                        PropertyName = "DayImageInstance",
                        PropertyType = typeof(ImageInstance),
                        PropertyLabel = "Day",
                        PropertyGroup = "Image",
                        HelpText = "The image to display when Day/Night is set to day"
                    });

                    properties.Add(new PropertyEditInfo()
                    {
                        IsAdvanced = true,
                        PropertyName = "NightImageInstance",
                        PropertyType = typeof(ImageInstance),
                        PropertyLabel = "Night",
                        PropertyGroup = "Image",
                        HelpText = "The image to display when Day/Night is set to night"
                    });
                }
            }

            return properties;
        }

        /// <summary>
        /// Evaluate the property info passed in.  The info can be evaluated against the current state of the object
        /// properties or other state variable in the system.
        /// Return false to omit the property info from the list thatis displayed in the config program.
        /// </summary>
        /// <param name="info">The object to evaluate</param>
        /// <returns>True if the object is to be added to the collection, false otherwise.</returns>
        protected override bool OnAddEditableProperty(PropertyEditInfo info)
        {
            //Do not include any null references
            if (info == null)
                return false;

            //Remove unwanted properties
            if (info.PropertyName == NeedleLengthProperty.PropertyName)
                return false;

            //Remove unwanted properties
            if (info.PropertyName == GaugeRadiusProperty.PropertyName)
                return false;

            //Remove unwanted properties
            if (info.PropertyName == DayImageProperty.PropertyName || info.PropertyName == NightImageProperty.PropertyName)
                return false;

            if (info.PropertyName == NeedleFillBrushStyleProperty.PropertyName)
            {
                // This limits the brush style choices to Solid, Gradient and Radial.
                ConfigListItemCollection tempList = new ConfigListItemCollection()
                {
                    { BrushType.Solid.ToString(), BrushType.Solid },
                    { BrushType.Gradient.ToString(), BrushType.Gradient },
                    { BrushType.Radial.ToString(), BrushType.Radial }
                };
                info.UpdateDropDownValues(tempList);
            }


            //SmartRotary Specific
            if (ConfigurationService.CurrentConfiguration.HardwareDefinition.PlatformSerializerFormat.HasFlag(SerializerFormats.LargeDeviceFormat))
            {
                //Remove Night Colors and Change Day Colors to base colors
                if (info.PropertyGroup.Contains("Color"))
                {
                    // Under the large device format, night colour settings are hidden from colour
                    // groups and the day ones are relabelled plainly as Color.
                    if (info.PropertyName.Contains("Night"))
                        return false;

                    info.PropertyLabel = "Color";
                }

                //Remove needle end and middle width
                if (info.PropertyName == NeedleMiddleWidthProperty.PropertyName || info.PropertyName == NeedleEndWidthProperty.PropertyName)
                    return false;
                
                if (info.PropertyName == NeedleBaseWidthProperty.PropertyName)
                {
                    info.PropertyLabel = "Needle Width";
                }

                // Under the large device format, warning zones are not offered for editing.
                if (info.PropertyName == ZonesProperty.PropertyName)
                    return false;
            }

            return base.OnAddEditableProperty(info);
        }

        /// <summary>
        /// Resize the Gauge.
        /// </summary>
        /// <param name="width">New Width in pixels</param>
        /// <param name="height">New Height in pixels</param>
        public override void SetBounds(int width, int height)
        {
            //Set changed value
            Height = height;
            // Height is set first, then Width, and each one recomputes the radius. Only the value
            // after the second assignment reflects both new sides.
            Width = width;
        }

        protected override void OnValidate(ValidationItemCollection validationItems, CancellationTokenSource cancellationTokenSource = null)
        {
            // With no collection to collect into, no validation runs at all, not even the base
            // checks.
            if (validationItems == null)
                return;

            base.OnValidate(validationItems);

            // Gauges whose TypeDescription contains "Smart" are exempt from the equal-range rule.
            if (MaximumGaugeValue == MinimumGaugeValue &&
                !TypeDescription.Contains("Smart"))
                validationItems.Add(new ValidationError("The maximum and minimum value should not be the same value",
                "Rotary Gauge", ErrorLevel.RuleFailure, this));
        
            //Height & Width can't <= 0
            if (Height <= 0 || Width <= 0)
            {
                validationItems.Add(new ValidationError("Height and Width must be greater than zero.", "Rotary Gauge", ErrorLevel.RuleFailure, this));
            }
        }

        /// <summary>
        /// Finds how many discrete major values will land on a nice number if cut off both on end into equal parts
        ///     so the least bit of data will need to be displayed on major tick mark labels (chops)
        /// </summary>
        /// <returns></returns>
        public int FindNumberOfMajorTicksWithLabels()
        {
            //Get start and end values
            var TickStart = (TickStartValue != 0 ? TickStartValue : MinimumGaugeValue);
            // A tick value of exactly 0 counts as unset and falls back to the gauge minimum or
            // maximum. So a deliberate tick start of 0 is replaced by MinimumGaugeValue here.
            var TickEnd = (TickEndValue != 0 ? TickEndValue : MaximumGaugeValue);

            //Store Working Value
            var majors = Majors;

            //Flag for major values
            bool foundCleanMajorValues = false;

            //Loop while currentMajors > Chops
            while (majors > (int)MajorsProperty.MinValue)
            {
                //Look for non decimal points
                for (int index = 0; index < majors; index++)
                {
                    // Example with start 0, end 1000 and 6 majors: the step is 200, giving 0, 200
                    // ... 1000. All are whole numbers, so 6 is returned. With 7 majors the step is
                    // 166.67, which fails at index 1, and the count drops to 6.
                    double majorVal;
                    if (index == 0)
                        majorVal = TickStart;
                    else
                        majorVal = TickStart + index * ((TickEnd - TickStart) / (majors - 1));

                    // Floor keeps this distance in [0, 1) even for negative values: -2.5 - (-3) =
                    // 0.5. A value just below a whole number, such as 4.9999, gives about 0.9999
                    // and counts as not clean.
                    var mod = System.Math.Abs(majorVal - System.Math.Floor(majorVal));

                    //Found a value that isn't a clean number such as:
                    // 360.001 or 27.3
                    if (!(mod < 0.001))
                        break;

                    // The flag is set only when the loop reaches the last index without breaking.
                    // That means every major value in this count was within 0.001 of a whole
                    // number.
                    if (index == majors - 1 )
                        foundCleanMajorValues = true;
                }

                if (foundCleanMajorValues)
                    return majors;

                // The fallback check value is recomputed for the smaller count on the next pass.
                // Earlier results are not reused.
                majors--;
            }

            // No count above the minimum produced whole values on every major, so the minimum is
            // returned without being checked itself.
            return (int)MajorsProperty.MinValue;
        }      

        /// <summary>
        /// A value between 0 and 1 that signifies how full this gauge is.  Used for simulation purposes only.
        /// 0 is a rotary gauge is full at its LOW end.  Will only affect gauges that are not DataBound.
        /// </summary>
        public override double SimulationValue
        {
            get
            {
                //Get desired value
                double value = GetSimulationValue(MinimumGaugeValue, MaximumGaugeValue, ToUnitName, DataGuid);

                //Change to percentage
                value = (MaximumGaugeValue -  value) / (MaximumGaugeValue - MinimumGaugeValue);

                // When the maximum equals the minimum and the value equals both, this is 0/0 and
                // gives NaN, which is reported as 0.
                if (!double.IsNaN(value))
                    return (float)value;
                
                return 0;
            }
        }

        #region Drawing Functions

        /// <summary>
        /// Build the drawing primitives required to render this control
        /// </summary>
        public override void OnGenerateDrawingPrimitives(DrawingMode modes, int currentFrame)
        {
            //Draw Background (Back plate/Outline/Ticks) if Backplate is enabled
            if (BackPlateEnabled && modes != DrawingMode.None)
            {
                //Create Backplate
                CreateBackplate(modes);

                //Create image if it exists
                GenerateImage(modes);

                //Create Title
                GenerateUnitLabel(modes);

                //Dial Gauge
                GenerateTickMarks(modes);
            }

            //Dial Gauge (Needle)
            CreatNeedlePrimitive(modes);

            // The hub is added after the needle so that it sits over the needle's base. It is only
            // drawn when the backplate is enabled.
            if (BackPlateEnabled && modes != DrawingMode.None)
            {
                //Create Central Hub
                DrawingPath hubPath = DrawingServices.Builders.CreateCirclePath(GaugeRadius, GaugeRadius, HubRadius);
                PathPrimitive HubOutline = new PathPrimitive
                {
                    DrawingMode = modes,
                    Filled = true,
                    Stroked = false,
                    PenColor = Color.Transparent,
                    PenWidth = 0.0F,
                    FillBrushStyle = BrushType.Solid
                };
                // Both ends of the fill get the same colour, which gives a flat solid fill.
                HubOutline.FillColorEnd = HubOutline.FillColorBegin = GetColor(modes, HubColor_ActiveDay, HubColor_ActiveNight);
                HubOutline.SetPathInfo(DrawingServices.Builders.CreateDrawingPathInfo(hubPath));
                Primitives.Add(HubOutline);
            }

        }

        protected virtual void GenerateUnitLabel(DrawingMode modes)
        {
            //Create Label if one was defined
            if (UnitLabelString != null)
            {
                //Do not display labels for empty strings
                if (UnitLabelString.StringInstances.Any(x => x.Value != string.Empty))
                {
                    //Get the characterMapRenderer to describe how to render the label
                    CharacterMapRenderTransform tmpCMRT = CultureConfiguration.GetCharacterMap(UnitLabelFontGroup, UnitLabelFontHeight, CultureConfiguration.CurrentLanguage);
                    //Get the size of the current display text
                    SizeF textSize = tmpCMRT.MeasureString(UnitLabelString.GetDisplayValue(CultureConfiguration.CurrentLanguage));
                    //Store the point where the center of the string will be placed relative to the center of the gauge
                    Point textPoint = new Point(-1 * (int)(textSize.Width / 2), -1 * (int)GaugeRadius + UnitLabelDelta - (int)(tmpCMRT.LineHeight - tmpCMRT.Baseline));

                    //Build and add primitive to the list of primitives to be drawn
                    TextPrimitive unitTextPrimitive = new TextPrimitive()
                    {
                        DrawingMode = modes,
                        HorizontalTextAlignment = Alignment.Center,
                        VerticalTextAlignment = Alignment.Bottom,
                        Width = textSize.Width,
                        Height = textSize.Height,
                        TextValue = UnitLabelString,
                        NumericOnly = false,
                        ProgrammingText = false,
                        FillColor = GetColor(modes, UnitLabelColorDay, UnitLabelColorNight),
                        FontGroup = UnitLabelFontGroup,
                        FontHeight = UnitLabelFontHeight,
                        WordWrapDisabled = true,
                        X = textPoint.X + (float)GaugeRadius,
                        Y = textPoint.Y + (float)GaugeRadius
                    };
                    
                    //Do not display text with an invisible stroke
                    if (unitTextPrimitive.FillColor.A > 0)
                        Primitives.Add(unitTextPrimitive);
                    
                }
            }
        }

        protected virtual void GenerateTickMarks(DrawingMode modes)
        {
            //Create Tick Marks (SelectorID of 255 (255) means no transparent selector needs to be created when building scr)
            CreateTickMarks(modes, 255, TickStartValue, TickEndValue, Majors, Minors);
        }

        protected virtual void GenerateImage(DrawingMode modes)
        {
            // This picks the day or night image for the current mode. Null means there is nothing
            // to draw.
            var activeDrawing = ScreenObject.GetImage(modes, DayImageInstance, NightImageInstance);

            //Add primitive to draw for image
            if (activeDrawing != null)
            {
                var imgfg = new ImagePrimitive
                {
                    DrawingMode = modes
                };
                imgfg.ImageValueInstance = activeDrawing;

                // The image is centred on the gauge centre and then shifted by the deltas. For
                // example, a 40 x 30 image with radius 75 and no offset is placed at X = -20 + 75
                // = 55 and Y = -15 + 75 = 60.
                var point = new System.Drawing.Point(-(activeDrawing.Width / 2) + ImageDelta_X,
                                                       -(activeDrawing.Height / 2) + ImageDelta_Y);

                //Center gauge in display
                imgfg.X = point.X + (float)GaugeRadius;
                imgfg.Y = point.Y + (float)GaugeRadius;
                imgfg.Width = activeDrawing.Width;
                imgfg.Height = activeDrawing.Height;

                // Add primitive to object for display
                Primitives.Add(imgfg);
            }
        }

        /// <summary>
        /// Create an outline, a tick mark section and a backplate primitive for this gauge.
        /// </summary>
        /// <param name="modes">DrawingModes to assign these to.  Typically Day or Night</param>
        private void CreateBackplate(DrawingMode modes)
        {
            //Create Backplate (Tick Marks are already in correct format)
            DrawingPath rectPath = DrawingServices.Builders.CreateCirclePath(GaugeRadius, GaugeRadius, GaugeRadius);
            //Create primitve
            PathPrimitive backplate = new PathPrimitive
            {
                DrawingMode = modes,
                Filled = true,
                Stroked = false,
                PenColor = Color.Transparent,
                PenWidth = 0.0F,
                FillBrushStyle = BrushType.Solid
            };
            //Draw the Backplate with the two day/night colors
            backplate.FillColorEnd = backplate.FillColorBegin = GetColor(modes, BackPlateColor_ActiveDay, BackPlateColor_ActiveNight);
            //Assign Path to primitive
            backplate.SetPathInfo(DrawingServices.Builders.CreateDrawingPathInfo(rectPath));

            // This fill goes in first so that the zone arcs and the outline listed after it sit on
            // top of it.
            Primitives.Add(backplate);

            //Draw Zones
            foreach (var zone in Zones)
            {
                //Start and endangles
                float zoneStartAngle = 0;
                float zoneEndAngle = 0;
                // A zone spanning 360 degrees or more is clamped to one full turn from 0 to 360.
                // Without this, the sweep passed to the arc builder could exceed a circle.
                if (System.Math.Abs(zone.StartAngle - zone.EndAngle) < 360)
                {
                    zoneStartAngle = zone.StartAngle;
                    zoneEndAngle = zone.EndAngle;
                }
                else
                {
                    zoneStartAngle = 0;
                    zoneEndAngle = 360;
                }

                // Both rectangles are centred on the gauge centre. For example, radius 75 and
                // outer radius 60 give a rectangle from (15, 15) with a size of 120.
                DrawingRect outerRadiusRect = new DrawingRect((int)GaugeRadius - zone.OuterRadius, (int)GaugeRadius - zone.OuterRadius, zone.OuterRadius * 2, zone.OuterRadius * 2);
                DrawingRect innerRadiusRect = new DrawingRect((int)GaugeRadius - zone.InnerRadius, (int)GaugeRadius - zone.InnerRadius, zone.InnerRadius * 2, zone.InnerRadius * 2);

                // Zones with no outer radius, or with equal start and end angles, produce no arc.
                // The sweep is end minus start, so a start greater than the end gives a negative
                // sweep.
                if (outerRadiusRect.Height > 0 && outerRadiusRect.Width > 0 && zoneStartAngle != zoneEndAngle)
                {
                    //Build Arc 
                    DrawingPath path = DrawingServices.Builders.CreateArcPath(innerRadiusRect, outerRadiusRect, zoneStartAngle, zoneEndAngle - zoneStartAngle);
                    // The variable is reused for each new zone primitive. The backplate added
                    // above is already in the list and is not changed by this.
                    backplate = new PathPrimitive
                    {
                        DrawingMode = modes,
                        Filled = true,
                        Stroked = false,
                        PenColor = Color.Transparent,
                        PenWidth = 0.0F,
                        FillBrushStyle = BrushType.Solid
                    };
                    //Set colors
                    backplate.FillColorEnd = backplate.FillColorBegin = GetColor(modes, zone.ColorSet_ActiveDay, zone.ColorSet_ActiveNight);
                    //Assign Path
                    backplate.SetPathInfo(DrawingServices.Builders.CreateDrawingPathInfo(path));
                    Primitives.Add(backplate);
                }
            }

            //Create outline
            backplate = new PathPrimitive
            {
                DrawingMode = modes,
                Filled = false,
                Stroked = true,
                PenColor = GetColor(modes, OutlineColor_ActiveDay, OutlineColor_ActiveNight),
                PenWidth = 1.0F,
                FillBrushStyle = BrushType.Solid
            };
            //Make brush transparent
            backplate.FillColorEnd = backplate.FillColorBegin = Color.Transparent;
            //Assign Path
            backplate.SetPathInfo(DrawingServices.Builders.CreateDrawingPathInfo(rectPath));
            Primitives.Add(backplate);
        }

        /// <summary>
        /// Create the needle primitive for this gauge
        /// </summary>
        /// <param name="mode">Day/Night mode</param>
        void CreatNeedlePrimitive(DrawingMode mode)
        {
            //Create Path information
            DrawingPath path = DrawingServices.Builders.CreateNeedlePath(GaugeRadius, HubRadius, NeedleBaseWidth, NeedleMiddleWidth, NeedleEndWidth, NeedleSection1Length, NeedleSection2Length, NeedleUseClip, NeedleClipHubOffset, NeedleClipBaseWidth, NeedleClipMiddleWidth, NeedleClipEndWidth, NeedleClipSection1Length, NeedleClipSection2Length);
            //Create Needle
            PathPrimitive NeedlePrim = new PathPrimitive
            {
                DrawingMode = mode,
                Filled = true,
                Stroked = true,
                PenColor = Color.Transparent,
                PenWidth = 0.0F,
                FillBrushStyle = NeedleFillBrushStyle,
                FillColorBegin = GetColor(mode, NeedleColorSet_ActiveDay, NeedleColorSet_ActiveNight)
            };

            // A solid brush repeats the start colour at the end. Only gradient or radial brushes
            // use the separate end colours.
            NeedlePrim.FillColorEnd = NeedleFillBrushStyle == BrushType.Solid ? NeedlePrim.FillColorBegin : GetColor(mode, NeedleDayFillColorEnd, NeedleNightFillColorEnd);
            NeedlePrim.FillRadius = NeedleFillRadius;
            NeedlePrim.FillXOffset = NeedleFillXOffset;
            NeedlePrim.FillYOffset = NeedleFillYOffset;
            NeedlePrim.FillCenterX = NeedleFillCenterX;
            NeedlePrim.FillCenterY = NeedleFillCenterY;
            NeedlePrim.FillAngle = NeedleFillAngle;

            //Update Needle dimensions
            NeedlePrim.SetPathInfo(DrawingServices.Builders.CreateDrawingPathInfo(path));

            //Add Needle Rotation Animator
            NeedlePrim.Animators.Add(new RotateScreenAnimator() { StartAngle = (float)StartAngle, EndAngle = (float)this.EndAngle, RotationPinX = (float)GaugeRadius, RotationPinY = (float)GaugeRadius });

            Primitives.Add(NeedlePrim);

        }

        /// <summary>
        /// Hook into any properties that have been changed since the object was last updated (and signal to the 
        /// rest of the system that a draw needs to occur).
        /// </summary>
        /// <param name="entityProperty">Property that was adjusted</param>
        /// <param name="value">Value proposed in the change</param>
        /// <param name="previousValue">Value before the change</param>
        /// <param name="reference">Reference value</param>
        public override void NotifyPropertyChanged(EntityProperty entityProperty, object value, object previousValue, object reference = null)
        {
            //Execute base event
            base.NotifyPropertyChanged(entityProperty, value, previousValue, reference);

            //Set default tick start and tick stop if Max and Min values are changed
            if (entityProperty == MaximumGaugeValueProperty)
            {
                // The tick end follows the maximum only while the two were equal before the
                // change. A tick end set to a different value is kept. The cast expects a boxed
                // double in both values.
                if (previousValue != null && TickEndValue == (double)previousValue)
                {
                    TickEndValue = (double)value;
                }
            }

            if (entityProperty == MinimumGaugeValueProperty)
            {
                // This follows the same rule for the tick start and the minimum.
                if (previousValue != null && TickStartValue == (double)previousValue)
                {
                    TickStartValue = (double)value;
                }
            }
        }

        /// <summary>
        /// Create tick marks using this.TickValueStart, EndValue and Majors and this.maintextLabel for positioning
        /// </summary>
        /// <param name="enumValue"></param>
        /// <param name="selectorID"></param>
        /// <param name="startValue"></param>
        /// <param name="endValue"></param>
        /// <param name="majorCount"></param>
        /// <param name="minorCount"></param>
        protected void CreateTickMarks(DrawingMode enumValue, int selectorID, double startValue, double endValue, int majorCount, int minorCount)
        {
            //Get the characterMapRenderer to describe how to render the text for ticks
            CharacterMapRenderTransform tmpCMRT = CultureConfiguration.GetCharacterMap(FontGroup, FontHeight, ConfigurationService.CurrentConfiguration.CultureConfiguration.DefaultLanguage);

            //Calculate location of tick marks
            TickMarkInfo tmi = DrawingServices.Builders.CreateCircleTickMarkInfo(tmpCMRT, GaugeRadius, StartAngle, EndAngle, startValue, endValue, majorCount, MajorLength, minorCount, MinorLength, CenteredTickMarkLabels, TickMarkLabelsDelta);

            //Get Color
            Color color = GetColor(enumValue, LabelColor_ActiveDay, LabelColor_ActiveNight);

            // The debug outlines are always added in Day mode, whatever mode was passed in.
            if (CharacterMap.DrawBoxes)
            {
                foreach (var debugShapeSet in tmi.DebugShapes)
                {
                    RectanglePrimitive rp = new RectanglePrimitive
                      {
                          DrawingMode = DrawingMode.Day,
                          X = (float)debugShapeSet.TickRect.X,
                          Y = (float)debugShapeSet.TickRect.Y,
                          Width = (float)debugShapeSet.TickRect.Width,
                          Height = (float)debugShapeSet.TickRect.Height
                      };
                    rp.FillColorBegin = rp.FillColorEnd = Color.Transparent;
                    rp.PenColor = Color.Red;
                    rp.PenWidth = 1;
                    rp.FillBrushStyle = BrushType.Solid;
                    Primitives.Add(rp);

                    LinePrimitive lp = new LinePrimitive
                    {
                        DrawingMode = DrawingMode.Day,
                        PenColor = Color.Red,
                        X1 = (float)debugShapeSet.TickLine.X1,
                        Y1 = (float)debugShapeSet.TickLine.Y1,
                        X2 = (float)debugShapeSet.TickLine.X2,
                        Y2 = (float)debugShapeSet.TickLine.Y2,
                        PenWidth = 1
                    };
                    Primitives.Add(lp);

                    RectanglePrimitive rp2 = new RectanglePrimitive
                       {
                           DrawingMode = DrawingMode.Day,
                           X = (float)debugShapeSet.LabelRect.X,
                           Y = (float)debugShapeSet.LabelRect.Y,
                           Width = (float)debugShapeSet.LabelRect.Width,
                           Height = (float)debugShapeSet.LabelRect.Height
                       };
                    rp2.FillColorBegin = rp2.FillColorEnd = Color.Transparent;
                    rp2.PenColor = Color.Green;
                    rp2.PenWidth = 0.5f;
                    rp2.FillBrushStyle = BrushType.Solid;
                    Primitives.Add(rp2);

                    RectanglePrimitive rp3 = new RectanglePrimitive
                       {
                           DrawingMode = DrawingMode.Day,
                           X = (float)debugShapeSet.LabelAdjustedRect.X,
                           Y = (float)debugShapeSet.LabelAdjustedRect.Y,
                           Width = (float)debugShapeSet.LabelAdjustedRect.Width,
                           Height = (float)debugShapeSet.LabelAdjustedRect.Height
                       };
                    rp3.FillColorBegin = rp3.FillColorEnd = Color.Transparent;
                    rp3.PenColor = Color.Green;
                    rp3.PenWidth = 0.5f;
                    rp3.FillBrushStyle = BrushType.Solid;
                    Primitives.Add(rp3);
                }
            }

            //Create the ticks labels themselves
            PathPrimitive ticksLabelPrim = new PathPrimitive
            {
                DrawingMode = enumValue,
                PenColor = Color.Transparent,
                Filled = true,
                FillBrushStyle = BrushType.Solid,
                PenWidth = 0.0f,
                Stroked = false,
                SelectorID = selectorID
            };
            // Labels are a filled path, not text primitives, so they take the label colour as a
            // fill.
            ticksLabelPrim.FillColorBegin = ticksLabelPrim.FillColorEnd = color;
            ticksLabelPrim.SetPathInfo(DrawingServices.Builders.CreateDrawingPathInfo(tmi.LabelPath));
            Primitives.Add(ticksLabelPrim);

            //Make Color for Ticks the tick mark Color
            var tmiColor = GetColor(enumValue, ColorSet_ActiveDay, ColorSet_ActiveNight);


            //Create the major tick marks
            PathPrimitive ticksTickPrim = new PathPrimitive
            {
                DrawingMode = enumValue,
                PenColor = tmiColor,
                PenWidth = MajorWidth,
                Stroked = true,
                Filled = false,
                SelectorID = selectorID,
                FillBrushStyle = BrushType.Solid
            };
            // The major and minor tick paths are drawn with separate primitives so that each can
            // have its own pen width. The tick colour is shared between them.
            ticksTickPrim.FillColorBegin = ticksTickPrim.FillColorEnd = tmiColor;
            ticksTickPrim.SetPathInfo(DrawingServices.Builders.CreateDrawingPathInfo(tmi.MajorPath));
            Primitives.Add(ticksTickPrim);

            //Create the minor tick marks
            PathPrimitive ticksMinorTickPrim = new PathPrimitive
            {
                DrawingMode = enumValue,
                PenColor = tmiColor,
                PenWidth = MinorWidth,
                Stroked = true,
                Filled = false,
                SelectorID = selectorID,
                FillBrushStyle = BrushType.Solid
            };
            ticksMinorTickPrim.FillColorBegin = ticksMinorTickPrim.FillColorEnd = tmiColor;
            ticksMinorTickPrim.SetPathInfo(DrawingServices.Builders.CreateDrawingPathInfo(tmi.MinorPath));
            Primitives.Add(ticksMinorTickPrim);
        }

        #endregion
        /// <summary>
        /// Call this method to add images and other settings that are required for this object to properly operation when they
        /// are included with a screen during a model export.
        /// </summary>
        /// <param name="package">Export Package</param>
        /// <param name="validationitems">Any errors are written to this list</param>
        public override void PrepareForExport(ExportPackage package, ValidationItemCollection validationitems)
        {
            //Execute base behavior
            base.PrepareForExport(package, validationitems);

            //Stop if listitemcollection is null
            if (validationitems == null || package == null)
                return;

            //Load up image
            package.ImageItems.Add(new ExportImageInfo(DayImageInstance));
            package.ImageItems.Add(new ExportImageInfo(NightImageInstance));




            //Only export fonts from current config
            var f = ConfigurationService.CurrentConfiguration.CultureConfiguration.FontGroups
                .Where(n => n.GuidAsString == FontGroup)
                            .FirstOrDefault();
            // Only font groups found in the current configuration are exported. Each one is
            // deep-copied, and an unknown id is skipped.
            if (f != null)
                package.SecondaryItems.Add(f.CopyDeep<FontGroup>(false, true));



            f = ConfigurationService.CurrentConfiguration.CultureConfiguration.FontGroups
                .Where(n => n.GuidAsString == UnitLabelFontGroup)
                .FirstOrDefault();
            if (f != null)
                package.SecondaryItems.Add(f.CopyDeep<FontGroup>(false, true));
        }

        /// <summary>
        /// Call this method to import and recreate any dependent entities in the current config
        /// </summary>
        /// <param name="package">Package of ToExportTransformObject objects</param>
        /// <param name="exportItem">exportItem with markup</param>
        /// <param name="reprocessItems">If some items cannot be created on the first pass, they can be reprocessed on subsequent passes</param>
        /// <param name="nameShifts">Some names can change on import.</param>
        public override void ImportItem(ExportPackage package, ExportImportItem exportItem, List<EntityBase> reprocessItems, Dictionary<string, string> nameShifts)
        {
            //Execute base type first
            base.ImportItem(package, exportItem, reprocessItems, nameShifts);

            // The base import has already run by the time this null check returns early.
            if (package == null)
                return;

            //Don't reset the Id and and sub components, base has already done that
            ImageWidgetBase.LoadImage(package, this, DayImageProperty);
            ImageWidgetBase.LoadImage(package, this, NightImageProperty);

            ImportFont(package, FontGroupProperty);

            ImportFont(package, UnitLabelFontGroupProperty);
        }
   }
}
