/*
 * Defines a gauge that shows its value as an arc-shaped bar: a background ring between two angles
 * and two radii, with a foreground ring of the same shape that carries a stretch animator.
 * Geometry, colours and draw mode live in the entity property store through static EntityProperty
 * descriptors, whose labels, categories, ordinals and help text feed the property editor. Setting
 * Width or Height recomputes the outer radius, so the ring fits the smaller side of the bounds.
 * OnGenerateDrawingPrimitives appends the two rings after the base primitives, and OnValidate
 * checks the angle span, the value range and the draw mode.
 */
using System;
using System.Drawing;
using IxtaTix.ObjectModel.CultureInformation;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;
using IxtaTix.ObjectModel.Properties;

namespace IxtaTix.ObjectModel.GaugeInformation
{
    public class CurvedBarGauge : Gauge
    {
        public static readonly EntityClass BarGaugeClass = new EntityClass("CurvedBarGauge");

        #region Properties

        /// <summary>
        /// Each editor-visible descriptor carries a label, a category ("Display Bar" or
        /// "Background") and help text. The ordinals place DrawMode first, then inner radius, start
        /// angle, end angle, outer radius and the two bar colours. Every descriptor in this class
        /// is serialized for both the config tool and the large device formats.
        /// </summary>
        public static readonly EntityProperty DrawModeProperty = new EntityProperty(301, "DrawMode", "Gauge Style", "Display Bar")
        {
            DisplayOrdinal = 1,
            HelpText = "Determines how the bar gauge draws",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        public static readonly EntityProperty StartAngleProperty = new EntityProperty(308, "StartAngle", "Angle - Start", "Display Bar")
        {
            DisplayOrdinal = 3,
            MinValue = -360,
            MaxValue = 360,
            HelpText = "The angle where the gauge will begin",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        public static readonly EntityProperty EndAngleProperty = new EntityProperty(309, "EndAngle", "Angle - End", "Display Bar")
        {
            DisplayOrdinal = 4,
            MinValue = -360,
            MaxValue = 360,
            HelpText = "The angle where the gauge will stop",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        public static readonly EntityProperty InnerRadiusProperty = new EntityProperty(310, "InnerRadius", "Inside Radius", "Display Bar")
        {
            DisplayOrdinal = 2,
            MinValue = 0,
            MaxValue = 9999,
            HelpText = "The inside radius of the gauge. The gauge will not draw inside of this circle",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        /// <summary>
        /// OuterRadius has an ordinal but is removed from the editor by OnAddEditableProperty,
        /// because the Width and Height setters derive it.
        /// </summary>
        public static readonly EntityProperty OuterRadiusProperty = new EntityProperty(311, "OuterRadius", "Radius - Outer", "Display Bar")
        {
            DisplayOrdinal = 5,
            MinValue = 0,
            MaxValue = 9999,
            HelpText = "The outside radius of the gauge. The gauge will not draw outside this circle",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        public static readonly EntityProperty ForeColorActiveDayProperty = new EntityProperty(313, "ForeColor_ActiveDay", "Day Color", "Display Bar")
        {
            DisplayOrdinal = 6,
            HelpText = "The color of the bar when Day/Night is set to day and the gauge is receiving data",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        public static readonly EntityProperty ForeColorActiveNightProperty = new EntityProperty(314, "ForeColor_ActiveNight", "Night Color", "Display Bar")
        {
            DisplayOrdinal = 7,
            HelpText = "The color of the bar when Day/Night is set to night and the gauge is receiving data",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        // hidden from the property editor
        public static readonly EntityProperty ForeColorEndActiveDayProperty = new EntityProperty(317, "ForeColorEnd_ActiveDay", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);

        public static readonly EntityProperty ForeColorEndActiveNightProperty = new EntityProperty(318, "ForeColorEnd_ActiveNight", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);

        public static readonly EntityProperty OutlineColorActiveDayProperty = new EntityProperty(321, "OutlineColor_ActiveDay", "Outline Day", "Background")
        {
            HelpText = "The color of the border when Day/Night is set to day and the gauge is receiving data",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat,
        };

        public static readonly EntityProperty OutlineColorActiveNightProperty = new EntityProperty(322, "OutlineColor_ActiveNight", "Outline Night", "Background")
        {
            HelpText = "The color of the border when Day/Night is set to night and the gauge is receiving data",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat,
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


        public override Image Icon
        {
            get
            {
                return Resources.gauge_curve;
            }
        }

        public override string TypeDescription => "Curved Bar Gauge";

        public CurvedBarModes DrawMode
        {
            get
            {
                return GetValue<CurvedBarModes>(CurvedBarGauge.DrawModeProperty);
            }
            set
            {
                SetValue(CurvedBarGauge.DrawModeProperty, value, false);
            }
        }

        /// <summary>
        /// Each size setter writes the base dimension first and then sets OuterRadius to half the
        /// smaller side, using integer division: Width 151 and Height 200 give 151 / 2 = 75. Any
        /// value assigned directly to OuterRadius is therefore overwritten by the next size change.
        /// </summary>
        public override int Width
        {
            get
            {
                return base.Width;
            }
            set
            {
                base.Width = value;
                OuterRadius = Math.Min(Width, Height) / 2;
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
                OuterRadius = Math.Min(Width, Height) / 2;
            }
        }

        /// <summary>
        /// StartAngle and EndAngle bound both rings; which of the two the foreground starts from
        /// depends on DrawMode.
        /// </summary>
        public float StartAngle
        {
            get
            {
                return GetValue<float>(CurvedBarGauge.StartAngleProperty);
            }
            set
            {
                SetValue(CurvedBarGauge.StartAngleProperty, value, false);
            }
        }

        public float EndAngle
        {
            get
            {
                return GetValue<float>(CurvedBarGauge.EndAngleProperty);
            }
            set
            {
                SetValue(CurvedBarGauge.EndAngleProperty, value, false);
            }
        }

        public float InnerRadius
        {
            get
            {
                return GetValue<float>(CurvedBarGauge.InnerRadiusProperty);
            }
            set
            {
                SetValue(CurvedBarGauge.InnerRadiusProperty, value, false);
            }
        }

        public float OuterRadius
        {
            get
            {
                return GetValue<float>(CurvedBarGauge.OuterRadiusProperty);
            }
            set
            {
                SetValue(CurvedBarGauge.OuterRadiusProperty, value, false);
            }
        }

        public Color ForeColor_ActiveDay
        {
            get
            {
                return GetValue<Color>(CurvedBarGauge.ForeColorActiveDayProperty);
            }
            set
            {
                SetValue(CurvedBarGauge.ForeColorActiveDayProperty, value, false);
            }
        }

        public Color ForeColor_ActiveNight
        {
            get
            {
                return GetValue<Color>(CurvedBarGauge.ForeColorActiveNightProperty);
            }
            set
            {
                SetValue(CurvedBarGauge.ForeColorActiveNightProperty, value, false);
            }
        }

        /// <summary>
        /// This end-colour pair is hidden from the editor by the ForeColorEnd prefix check in
        /// OnAddEditableProperty.
        /// </summary>
        public Color ForeColorEnd_ActiveDay
        {
            get
            {
                return GetValue<Color>(CurvedBarGauge.ForeColorEndActiveDayProperty);
            }
            set
            {
                SetValue(CurvedBarGauge.ForeColorEndActiveDayProperty, value, false);
            }
        }

        public Color ForeColorEnd_ActiveNight
        {
            get
            {
                return GetValue<Color>(CurvedBarGauge.ForeColorEndActiveNightProperty);
            }
            set
            {
                SetValue(CurvedBarGauge.ForeColorEndActiveNightProperty, value, false);
            }
        }


        /// <summary>The color of the outline in day mode.</summary>
        public Color OutlineColor_ActiveDay
        {
            get
            {
                return GetValue<Color>(CurvedBarGauge.OutlineColorActiveDayProperty);
            }
            set
            {
                SetValue(CurvedBarGauge.OutlineColorActiveDayProperty, value, false);
            }
        }


        /// <summary>The color of the outline in night mode.</summary>
        public Color OutlineColor_ActiveNight
        {
            get
            {
                return GetValue<Color>(CurvedBarGauge.OutlineColorActiveNightProperty);
            }
            set
            {
                SetValue(CurvedBarGauge.OutlineColorActiveNightProperty, value, false);
            }
        }


        /// <summary>The color of the background in day mode.</summary>
        public Color BackColor_ActiveDay
        {
            get
            {
                return GetValue<Color>(CurvedBarGauge.BackColorActiveDayProperty);
            }
            set
            {
                SetValue(CurvedBarGauge.BackColorActiveDayProperty, value, false);
            }
        }


        /// <summary>The color of the background in night mode.</summary>
        public Color BackColor_ActiveNight
        {
            get
            {
                return GetValue<Color>(CurvedBarGauge.BackColorActiveNightProperty);
            }
            set
            {
                SetValue(CurvedBarGauge.BackColorActiveNightProperty, value, false);
            }
        }
        #endregion
        /// <summary>
        /// Applies the base defaults first, then this gauge's own: a 150 by 150 box, which leaves
        /// OuterRadius at 75 through the Height setter, an inner radius of 50 and a value range of
        /// 0 to 100. It also sets a CircleRight bar from 230 to -50 degrees, a span of 280 that
        /// OnValidate accepts. OuterRadius is never set directly here; it comes only from the Width
        /// and Height setters.
        /// </summary>
        public override void BuildDefaultGauge()
        {
            base.BuildDefaultGauge();

            Width = 150;
            Height = 150;
            InnerRadius = 50;

            MinimumGaugeValue = 0;
            MaximumGaugeValue = 100;
            DisplayName = "Curved Bar Gauge";
            Smoothing = 0.8f;
            DrawMode = CurvedBarModes.CircleRight;

            BackColor_ActiveDay = Color.White;
            BackColor_ActiveNight = Color.Black;
            ForeColor_ActiveDay = Color.Blue;
            ForeColor_ActiveNight = Color.Blue;
            ForeColorEnd_ActiveDay = Color.Blue;
            ForeColorEnd_ActiveNight = Color.Blue;
            OutlineColor_ActiveDay = Color.Black;
            OutlineColor_ActiveNight = Color.White;
            StartAngle = 230;
            EndAngle = -50;
        }

        /// <summary>
        /// Only SupportsTouch is set here; the visual defaults are applied by BuildDefaultGauge.
        /// </summary>
        public CurvedBarGauge()
        {
            SupportsTouch = true;
        }
        /// <summary>
        /// Filters the property editor: returning false drops a property, so the ForeColorEnd pair
        /// and OuterRadius never appear. The OuterRadius test uses Contains, so any name that
        /// includes that text is hidden as well. DrawMode gets a drop-down limited to CircleRight
        /// and CircleLeft, and then every remaining property goes through the base filter. A null
        /// info is rejected instead of being forwarded.
        /// </summary>
        protected override bool OnAddEditableProperty(PropertyEditInfo info)
        {
            if (info == null) return false;

            // Hide these properties
            if (info.PropertyName.StartsWith("ForeColorEnd")) return false;
            if (info.PropertyName.Contains("OuterRadius")) return false;

            if (info.PropertyName == DrawModeProperty.PropertyName)
            {
                var dropDownValues = new ConfigListItemCollection
                {
                 {"Circle Right", CurvedBarModes.CircleRight},
                 {"Circle Left", CurvedBarModes.CircleLeft }
             };
                info.UpdateDropDownValues(dropDownValues);
            }

            return base.OnAddEditableProperty(info);


        }

        public override GripType GripType
        {
            get { return GripType.All; }
        }

        public override Rectangle Bounds
        {
            get
            {
                // Bounds is rebuilt from X, Y, Width and Height on every read, not from the radii.
                Point location = new Point(X, Y);
                Size size = new Size(Width, Height);
                return new Rectangle(location, size);
            }
        }

        /// <summary>
        /// Width is assigned before Height, and each setter recomputes OuterRadius, so the radius
        /// reflects both values only after the second assignment.
        /// </summary>
        public override void SetBounds(int width, int height)
        {
            Width = width;
            Height = height;
        }

        /// <summary>
        /// Adds high-level errors under the name "Bar Gauge". The span test takes the absolute
        /// difference of the angles: 230 and -50 give 280, which passes. An error is raised only
        /// above 360, so a span of exactly 360 is accepted. Equal minimum and maximum values are
        /// flagged because SimulationValue divides by their difference, and None is rejected as a
        /// draw mode.
        /// </summary>
        protected override void OnValidate(ValidationItemCollection validationItems, System.Threading.CancellationTokenSource cancellationTokenSource = null)
        {
            if (validationItems == null) return;
            base.OnValidate(validationItems);


            var name = "Bar Gauge";

            var totalAngle = Math.Abs(this.StartAngle - this.EndAngle);
            if (totalAngle > 360)
            {
                validationItems.Add(new ValidationError("The total angle must be less than 360", name, ErrorLevel.High, this));
            }

            if (this.MaximumGaugeValue == this.MinimumGaugeValue)
            {
                validationItems.Add(new ValidationError("The maximum and minimum value should not be the same value", name, ErrorLevel.High, this));
            }

            if (this.DrawMode == CurvedBarModes.None)
            {
                validationItems.Add(new ValidationError("You must select a valid Gauge Style", name, ErrorLevel.High, this));
            }
        }

        /// <summary>
        /// Returns the simulated reading as a fraction of the value range: with a range of 0 to 100
        /// and a simulated 25, the result is (25 - 0) / 100 = 0.25. When the maximum equals the
        /// minimum, the double division gives infinity or NaN, which is the case OnValidate
        /// reports.
        /// </summary>
        public override double SimulationValue
        {
            get
            {
                double range = this.MaximumGaugeValue - this.MinimumGaugeValue;
                double simValue = GetSimulationValue(this.MinimumGaugeValue, this.MaximumGaugeValue, this.ToUnitName, this.DataGuid);
                return (simValue - this.MinimumGaugeValue) / range;
            }
        }

        /// <summary>
        /// The base primitives are generated first, so the two rings are appended after them in
        /// Primitives.
        /// </summary>
        public override void OnGenerateDrawingPrimitives(DrawingMode modes, int currentFrame)
        {
            base.OnGenerateDrawingPrimitives(modes, currentFrame);
            this.GenerateCurvedPrimitives(modes);
        }

        void GenerateCurvedPrimitives(DrawingMode modes)
        {
            // Ordering the two radii keeps the ring valid even when InnerRadius is set above
            // OuterRadius: inner 80 and outer 75 become 75 and 80.
            float inner = this.InnerRadius < this.OuterRadius ? this.InnerRadius : this.OuterRadius;
            float outer = this.InnerRadius < this.OuterRadius ? this.OuterRadius : this.InnerRadius;

            // Make the background donut (so that it's behind the foreground)
            DonutPrimitive backDonut = new DonutPrimitive()
            {
                DrawingMode = modes,
                StartAngle = this.StartAngle,
                EndAngle = this.EndAngle,
                InnerRadius = inner,
                OuterRadius = outer,
                FillColor = GetColor(modes, this.BackColor_ActiveDay, this.BackColor_ActiveNight),
                PenColor = GetColor(modes, this.OutlineColor_ActiveDay, this.OutlineColor_ActiveNight)
            };
            // Adding OuterRadius moves the ring centre to (R, R) from the gauge origin. When
            // Height exceeds Width, Y is pushed down by the spare height so the ring sits at the
            // bottom: Width 100 and Height 150 give R = 50 and Y = 50 + (150 - 100) = 100.
            backDonut.X += this.OuterRadius;
            backDonut.Y += this.OuterRadius;
            if (this.Height > this.Width)
            {
                backDonut.Y += (this.Height - OuterRadius * 2);
            }

            this.Primitives.Add(backDonut);

            // The foreground uses the same radii as the background so that it overlays it exactly.
            // With the CircleRight flag, it runs from StartAngle to EndAngle; any mode without
            // that flag, such as CircleLeft, swaps the two so the bar starts from the other end.
            // Its pen is transparent, so only the background's outline is visible.
            DonutPrimitive foregroundDonut = new DonutPrimitive()
            {
                DrawingMode = modes,
                StartAngle = this.DrawMode.HasFlag(CurvedBarModes.CircleRight) ? this.StartAngle : this.EndAngle,
                EndAngle = this.DrawMode.HasFlag(CurvedBarModes.CircleRight) ? this.EndAngle : this.StartAngle,
                InnerRadius = inner,
                OuterRadius = outer,
                FillColor = GetColor(modes, this.ForeColor_ActiveDay, this.ForeColor_ActiveNight),
                PenColor = Color.Transparent
            };
            // The foreground must repeat the background's centring and bottom alignment, or the
            // two rings would not line up when Height is greater than Width.
            foregroundDonut.X += this.OuterRadius;
            foregroundDonut.Y += this.OuterRadius;
            if (this.Height > this.Width)
            {
                foregroundDonut.Y += (this.Height - OuterRadius * 2);
            }

            // The stretch animator receives the foreground's angles after the DrawMode swap, so
            // both agree on which end is the start.
            foregroundDonut.Animators.Add(new DonutStretchScreenAnimator()
            {
                StartAngle = foregroundDonut.StartAngle,
                EndAngle = foregroundDonut.EndAngle,

            });

            this.Primitives.Add(foregroundDonut);
        }
    }
}
