/*
 * Defines a rectangle element with an outline, a corner radius, and a solid, gradient or radial
 * fill, all held as entity properties and copied into a RectanglePrimitive when primitives are
 * generated. The static descriptors carry ids, labels, groups, display order and ranges for the
 * editor, and the typed properties read and write values through them. The editor hook hides part
 * of them on large device platforms and fills the brush style and drawing mode drop-downs.
 * Validation checks that a radial fill's radius reaches its start point, and the drawing mode
 * decides whether a primitive is emitted at all.
 */
using System;
using System.Drawing;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Properties;

namespace IxtaTix.ObjectModel.GaugeInformation
{
    public class RectangleWidget : PositionedObject
    {
        #region Public Fields
        public static readonly EntityClass RectangleWidgetClass = new EntityClass("RectangleWidget");
        /// <summary>
        /// Property ids in this class run from 401 to 414. The Outline group holds pen width (0 to
        /// 10), pen color and corner radius.
        /// </summary>
        public static readonly EntityProperty PenWidthProperty = new EntityProperty(401, "PenWidth")
        {
            HelpText = "The outline width",
            Label = "Width",
            Group = "Outline",
            MaxValue = 10,
            MinValue = 0,
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat,
        };
        public static readonly EntityProperty PenColorProperty = new EntityProperty(402, "PenColor")
        {
            HelpText = "The outline color",
            Label = "Color",
            Group = "Outline",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };
        /// <summary>
        /// DisplayOrdinal orders the Fill group in the editor: style at 410, then start color, end
        /// color, angle, the two offsets, the two centers and the radius at 418.
        /// </summary>
        public static readonly EntityProperty FillColorBeginProperty = new EntityProperty(403, "FillColorBegin")
        {
            DisplayOrdinal = 411,
            Label = "Start Color",
            Group = "Fill",
            HelpText = "The color used for solid fills and the start color for gradient and radial fills",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };
        public static readonly EntityProperty FillColorEndProperty = new EntityProperty(404, "FillColorEnd")
        {
            DisplayOrdinal = 412,
            Label = "End Color",
            Group = "Fill",
            HelpText = "The end color used for gradient and radial fills",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };
        /// <summary>
        /// The editor limits the gradient angle to 0 through 90.
        /// </summary>
        public static readonly EntityProperty FillAngleProperty = new EntityProperty(405, "FillAngle")
        {
            DisplayOrdinal = 413,
            Label = "Gradient Angle",
            Group = "Fill",
            HelpText = "The angle used for gradient fills.",
            MaxValue = 90,
            MinValue = 0,
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };
        public static readonly EntityProperty FillBrushStyleProperty = new EntityProperty(406, "FillBrushStyle")
        {
            DisplayOrdinal = 410,
            Label = "Style",
            Group = "Fill",
            HelpText = "The fill style used when drawing this shape.",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };
        /// <summary>
        /// Ranges from 0 to 30. It is hidden on platforms whose serializer format includes the large
        /// device format.
        /// </summary>
        public static readonly EntityProperty CornerRadiusProperty = new EntityProperty(407, "CornerRadius")
        {
            Label = "Corner Radius",
            Group = "Outline",
            HelpText = "The corner radius of this rectangle.",
            MaxValue = 30,
            MinValue = 0,
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat,
        };
        /// <summary>
        /// The radial offset and center settings are marked advanced and share the range -800 to
        /// 800. The offset pair gives the point where the start color begins, and OnValidate
        /// measures its distance from the center.
        /// </summary>
        public static readonly EntityProperty FillXOffsetProperty = new EntityProperty(409, "FillXOffset")
        {
            IsAdvanced = true,
            DisplayOrdinal = 414,
            Label = "Radial X Offset",
            Group = "Fill",
            HelpText = "The X Offset from the center of the radial fill where the start color will begin the fill.",
            MaxValue = 800,
            MinValue = -800,
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat,
        };
        public static readonly EntityProperty FillYOffsetProperty = new EntityProperty(410, "FillYOffset")
        {
            IsAdvanced = true,
            DisplayOrdinal = 415,
            Label = "Radial Y Offset",
            Group = "Fill",
            HelpText = "The Y Offset from the center of the radial fill where the start color will begin the fill.",
            MaxValue = 800,
            MinValue = -800,
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat,
        };
        public static readonly EntityProperty FillCenterXProperty = new EntityProperty(411, "FillCenterX")
        {
            IsAdvanced = true,
            DisplayOrdinal = 416,
            Label = "Radial Center X",
            Group = "Fill",
            HelpText = "The X Position of the center of the circle for a radial fill.",
            MaxValue = 800,
            MinValue = -800,
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat,
        };
        public static readonly EntityProperty FillCenterYProperty = new EntityProperty(412, "FillCenterY")
        {
            IsAdvanced = true,
            DisplayOrdinal = 417,
            Label = "Radial Center Y",
            Group = "Fill",
            HelpText = "The Y Position of the center of the circle for a radial fill.",
            MaxValue = 800,
            MinValue = -800,
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat,
        };
        /// <summary>
        /// The radius range of -1200 to 1200 is wider than the center and offset range. When the
        /// style is Radial, OnValidate further requires the radius to be at least the distance from
        /// the center to the offset point.
        /// </summary>
        public static readonly EntityProperty FillRadiusProperty = new EntityProperty(413, "FillRadius")
        {
            IsAdvanced = true,
            DisplayOrdinal = 418,
            Label = "Radial Radius",
            Group = "Fill",
            HelpText = "The Radius of the circle for a radial fill.",
            MaxValue = 1200,
            MinValue = -1200,
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat,
        };
        /// <summary>
        /// Drawing mode holds which of the day and night modes the rectangle appears in. The editor
        /// offers it as a three-entry drop-down, and OnGenerateDrawingPrimitives uses it to filter.
        /// </summary>
        public static readonly EntityProperty DrawModeProperty = new EntityProperty(414, "DrawMode")
        {          
            HelpText = "Show the widget based on the day/night setting",
            Label = "Drawing Mode",
            Group = "Drawing",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat,
        };
        #endregion

        #region Public Properties
        /// <summary>
        /// Each typed property below reads and writes its value through GetValue and SetValue with
        /// the matching descriptor, and no value is cached in a field here.
        /// </summary>
        public DrawingMode DrawMode
        {
            get => GetValue<DrawingMode>(DrawModeProperty);
            set => SetValue(DrawModeProperty, value);
        }

        public float FillCenterX
        {
            get => GetValue<float>(FillCenterXProperty);
            set => SetValue(FillCenterXProperty, value);
        }

        public float FillCenterY
        {
            get => GetValue<float>(FillCenterYProperty);
            set => SetValue(FillCenterYProperty, value);
        }

        public float FillRadius
        {
            get => GetValue<float>(FillRadiusProperty);
            set => SetValue(FillRadiusProperty, value);
        }

        public float FillXOffset
        {
            get => GetValue<float>(FillXOffsetProperty);
            set => SetValue(FillXOffsetProperty, value);
        }

        public float FillYOffset
        {
            get => GetValue<float>(FillYOffsetProperty);
            set => SetValue(FillYOffsetProperty, value);
        }

        public BrushType FillBrushStyle
        {
            get => GetValue<BrushType>(FillBrushStyleProperty);
            set => SetValue(FillBrushStyleProperty, value);
        }

        public int CornerRadius
        {
            get => GetValue<int>(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }

        public int PenWidth
        {
            get => GetValue<int>(PenWidthProperty);
            set => SetValue(PenWidthProperty, value);
        }

        public int FillAngle
        {
            get => GetValue<int>(FillAngleProperty);
            set => SetValue(FillAngleProperty, value);
        }

        public System.Drawing.Color PenColor
        {
            get => GetValue<System.Drawing.Color>(PenColorProperty);
            set => SetValue(PenColorProperty, value);
        }

        public System.Drawing.Color FillColorBegin
        {
            get => GetValue<System.Drawing.Color>(FillColorBeginProperty);
            set => SetValue(FillColorBeginProperty, value);
        }

        public System.Drawing.Color FillColorEnd
        {
            get => GetValue<System.Drawing.Color>(FillColorEndProperty);
            set => SetValue(FillColorEndProperty, value);
        }

        public override Image Icon
        {
            get => Resources.shape_shade_a;
        }

        public override string TypeDescription
        {
            get
            {
                return "Rectangle Widget";
            }
        }

        /// <summary>
        /// Bounds are built from the current position and size on every read, so they follow
        /// SetBounds without any extra state.
        /// </summary>
        public override Rectangle Bounds
        {
            get { return new Rectangle(X, Y, Width, Height); }
        }

        /// <summary>
        /// Gets access to the grip type.
        /// </summary>
        public override GripType GripType
        {
            get { return GripType.All; }
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// The base defaults run first, and this method then overrides name, size and colors to
        /// give a 50 by 50 solid rectangle with a 2-wide dark blue outline. Properties not set
        /// here, such as the corner radius, gradient angle and radial settings, are left as they
        /// are.
        /// </summary>
        public override void BuildDefaultGauge()
        {
            base.BuildDefaultGauge();

            DisplayName = "Rectangle Widget";
            Height = Width = 50;
            FillColorBegin = Color.AliceBlue;
            FillColorEnd = Color.CornflowerBlue;
            PenColor = Color.DarkBlue;
            FillBrushStyle = BrushType.Solid;

            PenWidth = 2;
        }
        #endregion

        /// <summary>
        /// constructor
        /// </summary>
        public RectangleWidget()
            : base()
        {
            // Marks the rectangle as able to take touch input.
            SupportsTouch = true;
            // DrawMode starts as DayAndNight, so a new rectangle shows in both day and night modes until
            // the user narrows it.
            DrawMode = DrawingMode.DayAndNight;
        }

        /// <summary>
        /// Check for the minimum allowed radial radius.
        /// </summary>
        /// <param name="validationItems">The collection of items that will be validated.</param>
        /// <param name="cancellationTokenSource">The cancellation token for the task, can be NULL if invoked not from a task.</param>
        protected override void OnValidate(ValidationItemCollection validationItems, System.Threading.CancellationTokenSource cancellationTokenSource = null)
        {
            base.OnValidate(validationItems, null);

            // Only do the check for a radial rectangle
            if (FillBrushStyle == BrushType.Radial)
            {
                // Compute the minimum radial radius to not exceed
                double distanceFromCircleCenter = Math.Pow((FillCenterY - FillYOffset), 2) + Math.Pow((FillCenterX - FillXOffset), 2);
                
                // The squared distance between the center and the offset point is rooted and
                // rounded up, so the minimum is a whole number. For example, center (30, 40) and
                // offset (0, 0) give 900 + 1600 = 2500, whose root is 50; a FillRadius of 40 adds
                // a critical error quoting 50, while 50 or more passes. Center (1, 1) gives a root
                // of about 1.41, which rounds up to 2, so a radius of 1.5 fails.
                distanceFromCircleCenter = Math.Ceiling(Math.Sqrt(distanceFromCircleCenter));

                if (distanceFromCircleCenter > FillRadius)
                {
                    // The error is critical and names this widget as its source; the value is cast
                    // to int only for the message text.
                    validationItems.Add(new ValidationError("The Minimum Radial Radius for the drawing style is " + ((int)distanceFromCircleCenter), "Rectangle Widget", ErrorLevel.Critical, this));
                }
            }
        }

        /// <summary>
        /// Override to allow editing of advanced properties by unchecking the "IsAdvanced" flag, setting min and max,
        /// and changing the label, help text, and defaults.
        /// </summary>
        /// <param name="info">The <see cref="PropertyEditInfo"/> containing info about the property to be edited.</param>
        /// <returns>Return true if the PropertyDescriptor instance should be added to the collection of editable properties, otherwise return false.</returns>
        protected override bool OnAddEditableProperty(PropertyEditInfo info)
        {
            // A null info is rejected outright without consulting the base class.
            if (null == info)
            {
                return false;
            }

            // Platforms with the large device format do not expose these settings, so they
            // are removed from the editor before any drop-down setup runs.
            if(ConfigurationService.CurrentConfiguration.HardwareDefinition.PlatformSerializerFormat.HasFlag(SerializerFormats.LargeDeviceFormat))
            {
                // Seven properties are dropped here: corner radius, gradient angle, end color,
                // brush style, both radial offsets and drawing mode. Pen width, pen color, start
                // color and the radial center and radius stay editable on these platforms.
                if (info.PropertyName == CornerRadiusProperty.PropertyName ||
                    info.PropertyName == FillAngleProperty.PropertyName ||
                    info.PropertyName == FillColorEndProperty.PropertyName ||
                    info.PropertyName == FillBrushStyleProperty.PropertyName ||
                    info.PropertyName == FillXOffsetProperty.PropertyName ||
                    info.PropertyName == FillYOffsetProperty.PropertyName ||
                    info.PropertyName == DrawModeProperty.PropertyName)
                {
                    return false;
                }
            }

            // The brush style drop-down lists exactly Solid, Gradient and Radial, each labelled
            // with its enum name.
            if (info.PropertyName == FillBrushStyleProperty.PropertyName)
            {
                ConfigListItemCollection items = new ConfigListItemCollection()
                {
                    { BrushType.Solid.ToString(), BrushType.Solid },
                    { BrushType.Gradient.ToString(), BrushType.Gradient },
                    { BrushType.Radial.ToString(), BrushType.Radial }
                };

                info.UpdateDropDownValues(items);
            }

            // Drawing mode uses friendly labels instead of enum names: All Modes, Day Only and
            // Night Only map to DayAndNight, Day and Night.
            if (info.PropertyName == DrawModeProperty.PropertyName)
            {
                // allow the users to select the mode that the widget will show up in
                ConfigListItemCollection items = new ConfigListItemCollection()
                {
                    new ConfigListItem("All Modes", DrawingMode.DayAndNight),
                    new ConfigListItem("Day Only", DrawingMode.Day),
                    new ConfigListItem("Night Only", DrawingMode.Night),
                };

                info.UpdateDropDownValues(items);
            }

            // Properties that pass the filter above still go to the base class, which makes the
            // final decision on whether they are added.
            return base.OnAddEditableProperty(info);
        }

        /// <summary>
        /// This method emits at most one rectangle primitive per call, after whatever the base
        /// class adds.
        /// </summary>
        public override void OnGenerateDrawingPrimitives(DrawingMode modes, int currentFrame)
        {
            base.OnGenerateDrawingPrimitives(modes, currentFrame);

            // A call with DrawingMode.None produces no rectangle primitive.
            if (modes != DrawingMode.None)
            {
                // The primitive gets a copy of the current values, placed at local 0, 0 with no
                // rotation and sized to the widget, so later edits appear only after primitives
                // are generated again.
                RectanglePrimitive primitive = new RectanglePrimitive()
                {
                    DrawingMode = modes,
                    PenWidth = this.PenWidth,
                    PenColor = this.PenColor,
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
                    FillCenterX = this.FillCenterX,
                    FillCenterY = this.FillCenterY,
                    FillRadius = this.FillRadius
                };

                // Only add this primitive if the mode is within the widgets draw mode
                if (DrawMode.HasFlag(modes))
                {
                    // HasFlag is true only when every bit set in modes is also set in DrawMode, so
                    // a request whose flags go beyond DrawMode adds nothing.
                    this.Primitives.Add(primitive);
                }
            }
        }

        /// <summary>
        /// Only the size changes while X and Y stay put, and Bounds reflects the new size on the
        /// next read.
        /// </summary>
        public override void SetBounds(int width, int height)
        {
            Height = height;
            Width = width;
        }
    }
}
