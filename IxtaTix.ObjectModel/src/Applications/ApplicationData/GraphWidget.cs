/*
 * Defines an editable graph gauge that plots up to four list-bound data series as line or area
 * paths, over a background with axes and tick marks. Its settings live in registered entity
 * properties that are read and written through GetValue/SetValue. The per-series pen, width and
 * fill settings forward to four GraphWidgetDataSeries objects that the constructor creates. For
 * the editor, OnAddEditableProperty hides some rows and fills in drop-downs, and
 * GetEditableProperties adds rows for the per-series settings. On each call,
 * OnGenerateDrawingPrimitives appends a background rectangle, one animated path per bound series,
 * and three axis and tick paths to Primitives. While the data simulator runs, a frame counter kept
 * in a field advances the simulated points and wraps at NumberOfPoints.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.DrawingEngine;
using IxtaTix.ObjectModel.GaugeInformation;


namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    /// <summary>
    /// Combines PositionedObject with the IScreenObjectMirror and IEntity contracts. Persisted
    /// settings sit in the base property store, keyed by the static EntityProperty descriptors
    /// below, so the only instance field is the simulation frame counter.
    /// </summary>
    public class GraphWidget : PositionedObject, IScreenObjectMirror, IEntity
    {
        public static readonly EntityClass GraphWidgetClass = new EntityClass("GraphWidget");

        /// <summary>
        /// Each descriptor pairs a numeric id (400 through 429 in this class, all distinct) with a
        /// name, editor label, group and serializer formats. NumberOfTicks is limited to 1 through
        /// 100.
        /// </summary>
        public static readonly EntityProperty NumberOfTicksProperty = new EntityProperty(400, "NumberOfTicks")
        {
            HelpText = "The number of tick marks",
            Label = "# Of Tick Marks",
            Group = "Graph Layout",
            MinValue = 1,
            MaxValue = 100,
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat,
        };
        public static readonly EntityProperty TickColorProperty = new EntityProperty(401, "TickColor")
        {
            HelpText = "The color of the tick marks",
            Label = "Tick Mark Color",
            Group = "Graph Layout",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat,
        };
        public static readonly EntityProperty TickLengthProperty = new EntityProperty(402, "TickLength")
        {
            HelpText = "The length of the tick marks",
            Label = "Tick Mark Length",
            Group = "Graph Layout",
            MinValue = 0,
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat,
        };
        public static readonly EntityProperty TickWidthProperty = new EntityProperty(403, "TickWidth")
        {
            HelpText = "The stroke width of the tick marks",
            Label = "Tick Mark Width",
            Group = "Graph Layout",
            MinValue = 0,
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat,
        };
        /// <summary>
        /// The point count is limited to 1 through 1000. The same count is passed to the point
        /// generators, the path builder and the animator in DrawSeries.
        /// </summary>
        public static readonly EntityProperty NumberOfPointsProperty = new EntityProperty(404, "NumberOfPoints")
        {
            HelpText = "The number of data points to display for each series",
            Label = "# Of Data Points",
            Group = "Graph Layout",
            MinValue = 1,
            MaxValue = 1000,
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat,
        };
        /// <summary>
        /// MinimumValue and MaximumValue carry no range limits, so nothing here keeps the minimum
        /// below the maximum. When the minimum is negative, OnGenerateDrawingPrimitives divides by
        /// their difference.
        /// </summary>
        public static readonly EntityProperty MinimumValueProperty = new EntityProperty(405, "MinimumValue")
        {
            HelpText = "The minimum value on the Y-axis",
            Label = "Minimum Value",
            Group = "Graph Layout",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat,
        };
        public static readonly EntityProperty MaximumValueProperty = new EntityProperty(406, "MaximumValue")
        {
            HelpText = "The maximum value on the Y-axis",
            Label = "Maximum Value",
            Group = "Graph Layout",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat,
        };
        public static readonly EntityProperty XAxisColorProperty = new EntityProperty(407, "XAxisColor")
        {
            HelpText = "The color of the x-axis",
            Label = "X-Axis Color",
            Group = "Graph Layout",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat,
        };
        public static readonly EntityProperty XAxisWidthProperty = new EntityProperty(408, "XAxisWidth")
        {
            HelpText = "The stroke width of the x-axis",
            Label = "X-Axis Width",
            Group = "Graph Layout",
            MinValue = 0,
            MaxValue = 100,
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat,
        };
        public static readonly EntityProperty YAxisColorProperty = new EntityProperty(409, "YAxisColor")
        {
            HelpText = "The color of the y-axis",
            Label = "Y-Axis Color",
            Group = "Graph Layout",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat,
        };
        public static readonly EntityProperty YAxisWidthProperty = new EntityProperty(410, "YAxisWidth")
        {
            HelpText = "The stroke width of the y-axis",
            Label = "Y-Axis Width",
            Group = "Graph Layout",
            MinValue = 0,
            MaxValue = 100,
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat,
        };
        public static readonly EntityProperty PaddingProperty = new EntityProperty(411, "Padding")
        {
            HelpText = "The padding between the border and graph",
            Label = "Padding",
            Group = "Graph Layout",
            MinValue = 0,
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat,
        };
        /// <summary>
        /// Series display ordinals are 10 apart (450, 460, 470, 480). This leaves room for
        /// GetEditableProperties to place Width, Pen Color and Fill Color rows at +1, +2 and +3
        /// under each series without reaching the next series.
        /// </summary>
        public static readonly EntityProperty DataSeries1Property = new EntityProperty(412, "DataSeries1")
        {
            HelpText = "The 1st data series to graph",
            DisplayOrdinal = 450,
            Label = "Series 1",
            Group = "Series 1",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat,
        };
        public static readonly EntityProperty DataSeries2Property = new EntityProperty(413, "DataSeries2")
        {
            HelpText = "The 2nd data series to graph",
            DisplayOrdinal = 460,
            Label = "Series 2",
            Group = "Series 2",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat,
        };
        public static readonly EntityProperty DataSeries3Property = new EntityProperty(414, "DataSeries3")
        {
            HelpText = "The 3rd data series to graph",
            DisplayOrdinal = 470,
            Label = "Series 3",
            Group = "Series 3",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat,
        };
        public static readonly EntityProperty DataSeries4Property = new EntityProperty(415, "DataSeries4")
        {
            HelpText = "The 4th data series to graph",
            DisplayOrdinal = 480,
            Label = "Series 4",
            Group = "Series 4",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat,
        };
        public static readonly EntityProperty OutlineWidthProperty = new EntityProperty(416, "OutlineWidth")
        {
            HelpText = "The outline width",
            Label = "Outline Width",
            Group = "Background Outline",
            MinValue = 0,
            MaxValue = 10,
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat,
        };
        public static readonly EntityProperty OutlineColorProperty = new EntityProperty(417, "OutlineColor")
        {
            HelpText = "The outline color",
            Label = "Outline Color",
            Group = "Background Outline",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat,
        };
        /// <summary>
        /// Background fill ordinals run from 410 (Style) through 418 (Radial Radius), which sets
        /// the row order inside the Background Fill group.
        /// </summary>
        public static readonly EntityProperty FillColorBeginProperty = new EntityProperty(418, "FillColorBegin")
        {
            DisplayOrdinal = 411,
            Label = "Start Color",
            Group = "Background Fill",
            HelpText = "The color used for solid fills and the start color for gradient and radial fills",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat,
        };
        public static readonly EntityProperty FillColorEndProperty = new EntityProperty(419, "FillColorEnd")
        {
            DisplayOrdinal = 412,
            Label = "End Color",
            Group = "Background Fill",
            HelpText = "The end color used for gradient and radial fills",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat,
        };
        public static readonly EntityProperty FillAngleProperty = new EntityProperty(420, "FillAngle")
        {
            DisplayOrdinal = 413,
            Label = "Gradient Angle",
            Group = "Background Fill",
            HelpText = "The angle used for gradient fills",
            MinValue = 0,
            MaxValue = 90,
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat,
        };
        /// <summary>
        /// This has id 421 but display ordinal 410, so the style row comes first in Background
        /// Fill. OnAddEditableProperty drops it on large device platforms.
        /// </summary>
        public static readonly EntityProperty FillBrushStyleProperty = new EntityProperty(421, "FillBrushStyle")
        {
            DisplayOrdinal = 410,
            Label = "Style",
            Group = "Background Fill",
            HelpText = "The fill style used when drawing the background",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat,
        };
        public static readonly EntityProperty CornerRadiusProperty = new EntityProperty(422, "CornerRadius")
        {
            Label = "Corner Radius",
            Group = "Background Outline",
            HelpText = "The corner radius of this rectangle.",
            MinValue = 0,
            MaxValue = 30,
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat,
        };
        /// <summary>
        /// The radial offsets and center coordinates are marked advanced and limited to -800
        /// through 800. FillRadius further down allows -1200 through 1200.
        /// </summary>
        public static readonly EntityProperty FillXOffsetProperty = new EntityProperty(423, "FillXOffset")
        {
            IsAdvanced = true,
            DisplayOrdinal = 414,
            Label = "Radial X Offset",
            Group = "Background Fill",
            HelpText = "The X Offset from the center of the radial fill where the start color will begin the fill.",
            MaxValue = 800,
            MinValue = -800,
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat,
        };
        public static readonly EntityProperty FillYOffsetProperty = new EntityProperty(424, "FillYOffset")
        {
            IsAdvanced = true,
            DisplayOrdinal = 415,
            Label = "Radial Y Offset",
            Group = "Background Fill",
            HelpText = "The Y Offset from the center of the radial fill where the start color will begin the fill.",
            MaxValue = 800,
            MinValue = -800,
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat,
        };
        public static readonly EntityProperty FillCenterXProperty = new EntityProperty(425, "FillCenterX")
        {
            IsAdvanced = true,
            DisplayOrdinal = 416,
            Label = "Radial Center X",
            Group = "Background Fill",
            HelpText = "The X Position of the center of the circle for a radial fill.",
            MaxValue = 800,
            MinValue = -800,
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat,
        };
        public static readonly EntityProperty FillCenterYProperty = new EntityProperty(426, "FillCenterY")
        {
            IsAdvanced = true,
            DisplayOrdinal = 417,
            Label = "Radial Center Y",
            Group = "Background Fill",
            HelpText = "The Y Position of the center of the circle for a radial fill.",
            MaxValue = 800,
            MinValue = -800,
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat,
        };
        public static readonly EntityProperty FillRadiusProperty = new EntityProperty(427, "FillRadius")
        {
            IsAdvanced = true,
            DisplayOrdinal = 418,
            Label = "Radial Radius",
            Group = "Background Fill",
            HelpText = "The Radius of the circle for a radial fill.",
            MaxValue = 1200,
            MinValue = -1200,
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat,
        };
        /// <summary>
        /// The editor offers only Line and Area for this property. Area makes DrawSeries fill each
        /// series path with that series' fill color.
        /// </summary>
        public static readonly EntityProperty GraphStyleProperty = new EntityProperty(428, "GraphStyle")
        {
            Label = "Graph Style",
            Group = "Graph Layout",
            HelpText = "The style of graph to display",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat,
        };
        /// <summary>
        /// Unlike the other properties, which are written in the ConfigToolFormat (XML) and large
        /// device formats, Mirror is also written in the small device format.
        /// </summary>
        public static readonly EntityProperty MirrorProperty = new EntityProperty(429, "Mirror")
        {
            Label = "Mirror",
            Group = "Graph Layout",
            HelpText = "Controls whether new data fills in from the left or right",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat,
        };

        /// <summary>
        /// Frame counter passed to each series' AddSimulationPoint while the simulator runs.
        /// DrawSeries advances it once per call after all series are handled and wraps it from
        /// NumberOfPoints back to 1. It is reset to 0 when the simulator has stopped and leftover
        /// simulated points are found.
        /// </summary>
        private int simulationIterator;

        /// <summary>
        /// Bounds are rebuilt on each read from the current position and size, so they follow
        /// SetBounds or any X/Y change.
        /// </summary>
        public override Rectangle Bounds { get { return new Rectangle(X, Y, Width, Height); } }
        public override Image Icon { get { return Properties.Resources.chart_line; } }
        public override GripType GripType { get { return GripType.All; } }
        public override string TypeDescription { get { return "Graph Widget"; } }

        #region Properties

        /// <summary>
        /// Each wrapper below reads or writes the matching descriptor's value in the entity
        /// property store. No range check is made here against the descriptor's MinValue/MaxValue.
        /// </summary>
        public int NumberOfTicks
        {
            get { return GetValue<int>(NumberOfTicksProperty); }
            set { SetValue(NumberOfTicksProperty, value); }
        }
        public Color TickColor
        {
            get { return GetValue<Color>(TickColorProperty); }
            set { SetValue(TickColorProperty, value); }
        }
        public int TickLength
        {
            get { return GetValue<int>(TickLengthProperty); }
            set { SetValue(TickLengthProperty, value); }
        }
        public int TickWidth
        {
            get { return GetValue<int>(TickWidthProperty); }
            set { SetValue(TickWidthProperty, value); }
        }
        public int NumberOfPoints
        {
            get { return GetValue<int>(NumberOfPointsProperty); }
            set { SetValue(NumberOfPointsProperty, value); }
        }
        public float MinimumValue
        {
            get { return GetValue<float>(MinimumValueProperty); }
            set { SetValue(MinimumValueProperty, value); }
        }
        public float MaximumValue
        {
            get { return GetValue<float>(MaximumValueProperty); }
            set { SetValue(MaximumValueProperty, value); }
        }
        public Color XAxisColor
        {
            get { return GetValue<Color>(XAxisColorProperty); }
            set { SetValue(XAxisColorProperty, value); }
        }
        public int XAxisWidth
        {
            get { return GetValue<int>(XAxisWidthProperty); }
            set { SetValue(XAxisWidthProperty, value); }
        }
        public Color YAxisColor
        {
            get { return GetValue<Color>(YAxisColorProperty); }
            set { SetValue(YAxisColorProperty, value); }
        }
        public int YAxisWidth
        {
            get { return GetValue<int>(YAxisWidthProperty); }
            set { SetValue(YAxisWidthProperty, value); }
        }
        public int Padding
        {
            get { return GetValue<int>(PaddingProperty); }
            set { SetValue(PaddingProperty, value); }
        }
        /// <summary>
        /// Holds a reference to a GraphWidgetDataSeries. The three properties after it forward to
        /// that object.
        /// </summary>
        public GraphWidgetDataSeries DataSeries1
        {
            get { return GetValue<GraphWidgetDataSeries>(DataSeries1Property); }
            set { SetValue(DataSeries1Property, value); }
        }
        /// <summary>
        /// The setter changes the current series object in place. The DataSeries1 reference is not
        /// replaced, so no SetValue call is made for DataSeries1Property. These pass-throughs need
        /// a series object, which the constructor supplies.
        /// </summary>
        public Color DataSeries1PenColor
        {
            get { return DataSeries1.PenColor; }
            set { DataSeries1.PenColor = value; }
        }
        public int DataSeries1Width
        {
            get { return DataSeries1.Width; }
            set { DataSeries1.Width = value; }
        }
        public Color DataSeries1FillColor
        {
            get { return DataSeries1.FillColor; }
            set { DataSeries1.FillColor = value; }
        }
        public GraphWidgetDataSeries DataSeries2
        {
            get { return GetValue<GraphWidgetDataSeries>(DataSeries2Property); }
            set { SetValue(DataSeries2Property, value); }
        }
        public Color DataSeries2PenColor
        {
            get { return DataSeries2.PenColor; }
            set { DataSeries2.PenColor = value; }
        }
        public int DataSeries2Width
        {
            get { return DataSeries2.Width; }
            set { DataSeries2.Width = value; }
        }
        public Color DataSeries2FillColor
        {
            get { return DataSeries2.FillColor; }
            set { DataSeries2.FillColor = value; }
        }
        public GraphWidgetDataSeries DataSeries3
        {
            get { return GetValue<GraphWidgetDataSeries>(DataSeries3Property); }
            set { SetValue(DataSeries3Property, value); }
        }
        public Color DataSeries3PenColor
        {
            get { return DataSeries3.PenColor; }
            set { DataSeries3.PenColor = value; }
        }
        public int DataSeries3Width
        {
            get { return DataSeries3.Width; }
            set { DataSeries3.Width = value; }
        }
        public Color DataSeries3FillColor
        {
            get { return DataSeries3.FillColor; }
            set { DataSeries3.FillColor = value; }
        }
        public GraphWidgetDataSeries DataSeries4
        {
            get { return GetValue<GraphWidgetDataSeries>(DataSeries4Property); }
            set { SetValue(DataSeries4Property, value); }
        }
        public Color DataSeries4PenColor
        {
            get { return DataSeries4.PenColor; }
            set { DataSeries4.PenColor = value; }
        }
        public int DataSeries4Width
        {
            get { return DataSeries4.Width; }
            set { DataSeries4.Width = value; }
        }
        public Color DataSeries4FillColor
        {
            get { return DataSeries4.FillColor; }
            set { DataSeries4.FillColor = value; }
        }

        public int OutlineWidth
        {
            get { return GetValue<int>(OutlineWidthProperty); }
            set { SetValue(OutlineWidthProperty, value); }
        }
        public Color OutlineColor
        {
            get { return GetValue<Color>(OutlineColorProperty); }
            set { SetValue(OutlineColorProperty, value); }
        }
        public Color FillColorBegin
        {
            get { return GetValue<Color>(FillColorBeginProperty); }
            set { SetValue(FillColorBeginProperty, value); }
        }
        public Color FillColorEnd
        {
            get { return GetValue<Color>(FillColorEndProperty); }
            set { SetValue(FillColorEndProperty, value); }
        }
        public int FillAngle
        {
            get { return GetValue<int>(FillAngleProperty); }
            set { SetValue(FillAngleProperty, value); }
        }
        public BrushType FillBrushStyle
        {
            get { return GetValue<BrushType>(FillBrushStyleProperty); }
            set { SetValue(FillBrushStyleProperty, value); }
        }
        public int CornerRadius
        {
            get { return GetValue<int>(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }
        public float FillXOffset
        {
            get { return GetValue<float>(FillXOffsetProperty); }
            set { SetValue(FillXOffsetProperty, value); }
        }
        public float FillYOffset
        {
            get { return GetValue<float>(FillYOffsetProperty); }
            set { SetValue(FillYOffsetProperty, value); }
        }
        public float FillCenterX
        {
            get { return GetValue<float>(FillCenterXProperty); }
            set { SetValue(FillCenterXProperty, value); }
        }
        public float FillCenterY
        {
            get { return GetValue<float>(FillCenterYProperty); }
            set { SetValue(FillCenterYProperty, value); }
        }
        public float FillRadius
        {
            get { return GetValue<float>(FillRadiusProperty); }
            set { SetValue(FillRadiusProperty, value); }
        }
        public GraphStyle GraphStyle
        {
            get { return GetValue<GraphStyle>(GraphStyleProperty); }
            set { SetValue(GraphStyleProperty, value); }
        }
        public bool Mirror
        {
            get { return GetValue<bool>(MirrorProperty); }
            set { SetValue(MirrorProperty, value); }
        }

        #endregion

        #region Construction

        /// <summary>
        /// Stores a new series object in each of the four slots. The pass-through properties and
        /// the export, import and drawing code all call into every slot, so each slot needs an
        /// object to use.
        /// </summary>
        public GraphWidget()
        {
            DataSeries1 = new GraphWidgetDataSeries();
            DataSeries2 = new GraphWidgetDataSeries();
            DataSeries3 = new GraphWidgetDataSeries();
            DataSeries4 = new GraphWidgetDataSeries();
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Applies the starting layout after the base defaults: a 350 by 200 graph, 100 points, 5
        /// ticks of length 10 and a value range of -100 to 100. It also sets black 2-pixel axes and
        /// ticks, 5 pixels of padding, four distinct series colors and a transparent background.
        /// </summary>
        public override void BuildDefaultGauge()
        {
            base.BuildDefaultGauge();
            DisplayName = "Graph Widget";

            this.Width = 350;
            this.Height = 200;
            this.NumberOfPoints = 100;
            this.NumberOfTicks = 5;
            this.TickLength = 10;
            this.MinimumValue = -100f;
            this.MaximumValue = 100f;
            // Chained assignments evaluate right to left, so TickColor, XAxisColor and YAxisColor
            // all become black.
            this.YAxisColor = this.XAxisColor = this.TickColor = Color.Black;
            this.XAxisWidth = this.YAxisWidth = this.TickWidth = 2;
            this.Padding = 5;

            this.DataSeries1PenColor = Color.DodgerBlue;
            // The fill color is the pen color at alpha 75 out of 255, which gives area fills a
            // translucent version of the line color. It has to follow the pen assignment because
            // it reads the pen color back.
            this.DataSeries1FillColor = Color.FromArgb(75, this.DataSeries1PenColor);

            this.DataSeries2PenColor = Color.Firebrick;
            this.DataSeries2FillColor = Color.FromArgb(75, this.DataSeries2PenColor);

            this.DataSeries3PenColor = Color.Green;
            this.DataSeries3FillColor = Color.FromArgb(75, this.DataSeries3PenColor);

            this.DataSeries4PenColor = Color.Purple;
            this.DataSeries4FillColor = Color.FromArgb(75, this.DataSeries4PenColor);

            // One chained assignment sets all four series widths to 2.
            this.DataSeries2Width = this.DataSeries3Width = this.DataSeries4Width = this.DataSeries1Width = 2;

            this.OutlineColor = Color.Black;
            // With both fill ends transparent, the background is unfilled by default, while the
            // black outline still draws.
            this.FillColorBegin = Color.Transparent;
            this.FillColorEnd = Color.Transparent;
        }
        /// <summary>
        /// Decides, one row at a time, which properties the editor offers. Returning false drops
        /// the row; otherwise the base class decides. Only the fill style and graph style rows get
        /// custom drop-down items here.
        /// </summary>
        protected override bool OnAddEditableProperty(PropertyEditInfo info)
        {
            // A null row is rejected before any member is read.
            if (info == null)
                return false;

            // On platforms whose serializer format includes the large device format, these background
            // properties are hidden from the editor. Returning false here keeps them from being
            // offered. FillColorBegin and the radial center and radius properties are still
            // offered.
            if (ConfigurationService.CurrentConfiguration.HardwareDefinition.PlatformSerializerFormat.HasFlag(SerializerFormats.LargeDeviceFormat))
            {
                //remove these, because these entity property types are not supported
                if (info.PropertyName == CornerRadiusProperty.PropertyName ||
                    info.PropertyName == FillAngleProperty.PropertyName ||
                    info.PropertyName == FillColorEndProperty.PropertyName ||
                    info.PropertyName == FillBrushStyleProperty.PropertyName ||
                    info.PropertyName == FillXOffsetProperty.PropertyName ||
                    info.PropertyName == FillYOffsetProperty.PropertyName
                    )
                    return false;
            }

            //get the editor for this fill style and sets its items
            if (info.PropertyName == FillBrushStyleProperty.PropertyName)
            {
                // Offers exactly three brush types. On large device platforms this row has already
                // been dropped above, so the list is only built when the platform format lacks
                // that flag.
                var items = new ConfigListItemCollection()
                {
                    { BrushType.Solid.ToString(), BrushType.Solid },
                    { BrushType.Gradient.ToString(), BrushType.Gradient },
                    { BrushType.Radial.ToString(), BrushType.Radial }
                };
                info.UpdateDropDownValues(items);
            }

            // DrawSeries treats any value other than Area as an unfilled line.
            if (info.PropertyName == GraphStyleProperty.PropertyName)
            {
                var items = new ConfigListItemCollection()
                {
                    { GraphStyle.Line.ToString(), GraphStyle.Line },
                    { GraphStyle.Area.ToString(), GraphStyle.Area }
                };
                info.UpdateDropDownValues(items);
            }

            // Rows that pass both checks above still go through the base class filter.
            return base.OnAddEditableProperty(info);
        }
        /// <summary>
        /// Extends the base list with twelve rows, three per series, for the pass-through
        /// properties, which have no EntityProperty descriptor of their own. PropertyName must
        /// match the public property name exactly. Example: Series 1 is at ordinal 450, so its
        /// Width row is 451, Pen Color 452 and Fill Color 453.
        /// </summary>
        public override List<PropertyEditInfo> GetEditableProperties()
        {
            List<PropertyEditInfo> props = base.GetEditableProperties();

            props.Add(new PropertyEditInfo()
            {
                Ordinal = DataSeries1Property.DisplayOrdinal + 1,
                PropertyName = "DataSeries1Width",
                PropertyType = typeof(int),
                PropertyLabel = "Width",
                PropertyGroup = "Series 1"
            });
            props.Add(new PropertyEditInfo()
            {
                Ordinal = DataSeries2Property.DisplayOrdinal + 1,
                PropertyName = "DataSeries2Width",
                PropertyType = typeof(int),
                PropertyLabel = "Width",
                PropertyGroup = "Series 2"
            });
            props.Add(new PropertyEditInfo()
            {
                Ordinal = DataSeries3Property.DisplayOrdinal + 1,
                PropertyName = "DataSeries3Width",
                PropertyType = typeof(int),
                PropertyLabel = "Width",
                PropertyGroup = "Series 3"
            });
            props.Add(new PropertyEditInfo()
            {
                Ordinal = DataSeries4Property.DisplayOrdinal + 1,
                PropertyName = "DataSeries4Width",
                PropertyType = typeof(int),
                PropertyLabel = "Width",
                PropertyGroup = "Series 4"
            });

            // Pen color rows use offset +2, placing them after the width rows.
            props.Add(new PropertyEditInfo()
            {
                Ordinal = DataSeries1Property.DisplayOrdinal + 2,
                PropertyName = "DataSeries1PenColor",
                PropertyType = typeof(Color),
                PropertyLabel = "Pen Color",
                PropertyGroup = "Series 1"
            });
            props.Add(new PropertyEditInfo()
            {
                Ordinal = DataSeries2Property.DisplayOrdinal + 2,
                PropertyName = "DataSeries2PenColor",
                PropertyType = typeof(Color),
                PropertyLabel = "Pen Color",
                PropertyGroup = "Series 2"
            });
            props.Add(new PropertyEditInfo()
            {
                Ordinal = DataSeries3Property.DisplayOrdinal + 2,
                PropertyName = "DataSeries3PenColor",
                PropertyType = typeof(Color),
                PropertyLabel = "Pen Color",
                PropertyGroup = "Series 3"
            });
            props.Add(new PropertyEditInfo()
            {
                Ordinal = DataSeries4Property.DisplayOrdinal + 2,
                PropertyName = "DataSeries4PenColor",
                PropertyType = typeof(Color),
                PropertyLabel = "Pen Color",
                PropertyGroup = "Series 4"
            });

            // Fill color rows take offset +3, the last slot used before the next series at +10.
            props.Add(new PropertyEditInfo()
            {
                Ordinal = DataSeries1Property.DisplayOrdinal + 3,
                PropertyName = "DataSeries1FillColor",
                PropertyType = typeof(Color),
                PropertyLabel = "Fill Color",
                PropertyGroup = "Series 1"
            });
            props.Add(new PropertyEditInfo()
            {
                Ordinal = DataSeries2Property.DisplayOrdinal + 3,
                PropertyName = "DataSeries2FillColor",
                PropertyType = typeof(Color),
                PropertyLabel = "Fill Color",
                PropertyGroup = "Series 2"
            });
            props.Add(new PropertyEditInfo()
            {
                Ordinal = DataSeries3Property.DisplayOrdinal + 3,
                PropertyName = "DataSeries3FillColor",
                PropertyType = typeof(Color),
                PropertyLabel = "Fill Color",
                PropertyGroup = "Series 3"
            });
            props.Add(new PropertyEditInfo()
            {
                Ordinal = DataSeries4Property.DisplayOrdinal + 3,
                PropertyName = "DataSeries4FillColor",
                PropertyType = typeof(Color),
                PropertyLabel = "Fill Color",
                PropertyGroup = "Series 4"
            });

            // The additions are appended after the base rows; their place in the editor is carried
            // by their Ordinal values.
            return props;
        }

        /// <summary>
        /// Only the size changes; X and Y keep their values. Height is written before Width.
        /// </summary>
        public override void SetBounds(int width, int height)
        {
            Height = height;
            Width = width;
        }

        /// <summary>
        /// Runs the base export first. Then each series, in order 1 to 4, adds its own items to the
        /// same package and validation list.
        /// </summary>
        public override void PrepareForExport(ExportPackage package, ValidationItemCollection validationitems)
        {
            base.PrepareForExport(package, validationitems);

            DataSeries1.PrepareForExport(package, validationitems);
            DataSeries2.PrepareForExport(package, validationitems);
            DataSeries3.PrepareForExport(package, validationitems);
            DataSeries4.PrepareForExport(package, validationitems);
        }
        /// <summary>
        /// Follows the same order as PrepareForExport: the base import runs first. Then each of the
        /// four series receives the same package, item, reprocess list and name-shift map.
        /// </summary>
        public override void ImportItem(ExportPackage package, ExportImportItem exportItem, List<EntityBase> reprocessItems, Dictionary<string, string> nameShifts)
        {
            base.ImportItem(package, exportItem, reprocessItems, nameShifts);

            DataSeries1.ImportItem(package, exportItem, reprocessItems, nameShifts);
            DataSeries2.ImportItem(package, exportItem, reprocessItems, nameShifts);
            DataSeries3.ImportItem(package, exportItem, reprocessItems, nameShifts);
            DataSeries4.ImportItem(package, exportItem, reprocessItems, nameShifts);
        }

        /// <summary>
        /// Runs the base first, then works out the x-axis offset y0 from the value range and
        /// padding. It then appends the background, series and axes in that order, so the axes
        /// follow the series in the primitive list. currentFrame is passed only to the base.
        /// </summary>
        public override void OnGenerateDrawingPrimitives(DrawingMode modes, int currentFrame)
        {
            base.OnGenerateDrawingPrimitives(modes, currentFrame);

            float y0;
            // With a non-negative minimum, no part of the range lies below zero, so y0 is just the
            // padding.
            if (MinimumValue >= 0)
                y0 = Padding;
            else
            {
                // Fraction of the value range that lies below zero. Example with the defaults:
                // |-100| / (100 - -100) = 0.5.
                float yOriginPercentage = Math.Abs(MinimumValue) / (MaximumValue - MinimumValue);
                // Scales that fraction into the padded height and shifts it by the padding.
                // Example: (200 - 10) * 0.5 + 5 = 100, the middle of a 200-pixel graph.
                y0 = ((Height - (Padding * 2)) * yOriginPercentage) + Padding;
            }

            DrawBackground(modes);
            DrawSeries(modes);
            DrawAxesAndTickMarks(modes, y0);
        }

        /// <summary>
        /// Adds one rectangle covering the whole widget from local (0, 0). It takes every outline
        /// and fill setting, including the radial ones, straight from the properties, with rotation
        /// fixed at 0.
        /// </summary>
        private void DrawBackground(DrawingMode modes)
        {
            RectanglePrimitive rectangle = new RectanglePrimitive()
            {
                DrawingMode = modes,
                PenWidth = OutlineWidth,
                PenColor = OutlineColor,
                FillColorBegin = FillColorBegin,
                FillColorEnd = FillColorEnd,
                FillAngle = FillAngle,
                FillXOffset = FillXOffset,
                FillYOffset = FillYOffset,
                FillBrushStyle = FillBrushStyle,
                CornerRadius = CornerRadius,
                Rotation = 0,
                X = 0,
                Y = 0,
                Width = Width,
                Height = Height,
                FillCenterX = FillCenterX,
                FillCenterY = FillCenterY,
                FillRadius = FillRadius,
            };
            Primitives.Add(rectangle);
        }
        private void DrawSeries(DrawingMode modes)
        {
            // This list fixes the series order, and IndexOf turns each series into its index 0 to
            // 3 for the point generators.
            List<GraphWidgetDataSeries> seriesList = new List<GraphWidgetDataSeries>() { DataSeries1, DataSeries2, DataSeries3, DataSeries4 };
            foreach (GraphWidgetDataSeries series in seriesList)
            {
                // A series with no list binding adds no primitive.
                if (series.ListBinding != null)
                {
                    List<float> points = null;
                    // While the simulator runs, each call adds one simulated point, keyed by the
                    // series index, range, point count and current frame counter. The path is then
                    // drawn from the accumulated simulated points.
                    if (DataSimulator.SimulationStarted)
                    {
                        series.AddSimulationPoint(seriesList.IndexOf(series), this.MinimumValue, this.MaximumValue, this.NumberOfPoints, this.simulationIterator);
                        points = series.SimulationPoints;
                    }
                    else
                    {
                        // Once the simulator has stopped, leftover simulated points are discarded
                        // and the counter is set back to 0, so a later run starts from the
                        // beginning. This reset happens for every series that still holds points.
                        if (series.SimulationPoints.Count > 0)
                        {
                            series.SimulationPoints.Clear();
                            this.simulationIterator = 0;
                        }

                        // Outside simulation, static points are regenerated on every call from the
                        // series index, the range and the point count.
                        series.GenerateStaticPoints(seriesList.IndexOf(series), this.MinimumValue, this.MaximumValue, NumberOfPoints);
                        points = series.StaticPoints;
                    }

                    // The animator takes the binding's list name, column offset and column type,
                    // plus the area flag, range and point count. It is attached to the path
                    // further down, so these details travel with the primitive.
                    var animator = new GraphWidgetDataSeriesAnimator()
                    {
                        ListName = series.ListBinding.ListName,
                        ListColumn = series.ListBinding.GetListColumnOffset(),
                        ListColumnType = series.ListBinding.ListColumnType,
                        IsAreaStyle = this.GraphStyle == GraphStyle.Area,
                        NumberOfPoints = this.NumberOfPoints,
                        MinimumValue = this.MinimumValue,
                        MaximumValue = this.MaximumValue
                    };

                    // Inner plot area, with padding removed on both sides. Example with the
                    // defaults: h = 200 - 10 = 190 and w = 350 - 10 = 340.
                    float h = this.Height - (2 * this.Padding);
                    float w = this.Width - (2 * this.Padding);
                    // Builds the path from the chosen points scaled into the inner area. It uses
                    // the animator's copies of the range, count and style flag, which equal this
                    // widget's values.
                    DrawingPath pathInfo = DrawingServices.Builders.CreateGraphSeriesPath(points, animator.MinimumValue, animator.MaximumValue, animator.NumberOfPoints, h, w, animator.IsAreaStyle);
                    var path = new PathPrimitive()
                    {
                        DrawingMode = modes,
                        PenColor = series.PenColor,
                        PenWidth = series.Width,
                        Stroked = true,
                        Filled = animator.IsAreaStyle,
                        FillBrushStyle = BrushType.Solid
                    };
                    // Only area style gets the series fill color. Line style uses transparent fill
                    // ends, and Filled is false in that case.
                    if (animator.IsAreaStyle)
                        path.FillColorBegin = path.FillColorEnd = series.FillColor;
                    else
                        path.FillColorBegin = path.FillColorEnd = Color.Transparent;

                    // The builder's path info is converted, and only its path data is kept on the
                    // primitive.
                    path.PathData = DrawingServices.Builders.CreateDrawingPathInfo(pathInfo).PathData;
                    // The path is offset by the padding so its inner-area coordinates land inside
                    // the border.
                    path.X = path.Y = this.Padding;
                    path.Height = h;
                    path.Width = w;
                    path.Animators.Add(animator);
                    Primitives.Add(path);
                }

            }

            //next time move to the next animation frame
            if (DataSimulator.SimulationStarted)
            {
                // Advances once per call, after every series is handled, not once per series. With
                // 100 points the counter runs 1, 2, ... 100, then back to 1. The pre-increment
                // result is assigned back to the same field, so each step adds exactly one.
                this.simulationIterator = this.simulationIterator == NumberOfPoints ? 1 : ++this.simulationIterator;
            }
        }
        /// <summary>
        /// Builds three stroked, unfilled paths (y-axis, x-axis and tick marks) from one graph
        /// layout computed over the padded area.
        /// </summary>
        private void DrawAxesAndTickMarks(DrawingMode modes, float y0)
        {
            // Same inner rectangle as the series area: its origin is at the padding and its size
            // is reduced by twice the padding.
            var bounds = new DrawingRect(Padding, Padding, Width - Padding * 2, Height - Padding * 2);
            // The builder receives the inner rectangle, the y0 offset from
            // OnGenerateDrawingPrimitives, the tick count and the tick length. It returns the axis
            // and tick paths together.
            GraphInfo graph = DrawingServices.Builders.CreateGraphBackground(bounds, y0, NumberOfTicks, TickLength);
            var yAxis = new PathPrimitive()
            {
                DrawingMode = modes,
                PenColor = YAxisColor,
                PenWidth = YAxisWidth,
                Stroked = true,
                Filled = false,
                FillBrushStyle = BrushType.Solid
            };
            // The fill colors match the stroke color, but Filled is false, so the path is only
            // stroked.
            yAxis.FillColorBegin = yAxis.FillColorEnd = YAxisColor;
            yAxis.SetPathInfo(DrawingServices.Builders.CreateDrawingPathInfo(graph.YAxis));
            Primitives.Add(yAxis);

            var xAxis = new PathPrimitive()
            {
                DrawingMode = modes,
                PenColor = XAxisColor,
                PenWidth = XAxisWidth,
                Stroked = true,
                Filled = false,
                FillBrushStyle = BrushType.Solid
            };
            xAxis.FillColorBegin = xAxis.FillColorEnd = XAxisColor;
            xAxis.SetPathInfo(DrawingServices.Builders.CreateDrawingPathInfo(graph.XAxis));
            Primitives.Add(xAxis);

            // All tick marks share this one primitive, so they all use a single color and width.
            var ticks = new PathPrimitive()
            {
                DrawingMode = modes,
                PenColor = TickColor,
                PenWidth = TickWidth,
                Stroked = true,
                Filled = false,
                FillBrushStyle = BrushType.Solid
            };
            ticks.FillColorBegin = ticks.FillColorEnd = TickColor;
            ticks.SetPathInfo(DrawingServices.Builders.CreateDrawingPathInfo(graph.TickMarks));
            Primitives.Add(ticks);
        }

        #endregion
    }
}
