using System;
using System.Data.SqlTypes;
using System.Windows.Media;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.GaugeInformation
{
    /// <summary>
    /// VectorWidget. Draws a vector shape with an outline and a fill.
    /// </summary>
    public class VectorWidget : PositionedObject
    {
        #region Class Properties

        /// <summary>
        /// Gets or sets the Radial Fill Center X Position 
        /// </summary>
        public float FillCenterX
        {
            get { return this.GetValue<Single>(FillCenterXProperty); }
            set { this.SetValue(FillCenterXProperty, value); }
        }
        /// <summary>
        /// Gets or sets the Radial Fill Center Y Position
        /// </summary>
        public float FillCenterY
        {
            get { return this.GetValue<Single>(FillCenterYProperty); }
            set { this.SetValue(FillCenterYProperty, value); }
        }
        /// <summary>
        /// Gets or sets the Radial Fill Radius
        /// </summary>
        public float FillRadius
        {
            get { return this.GetValue<Single>(FillRadiusProperty); }
            set { this.SetValue(FillRadiusProperty, value); }
        }

        /// <summary>
        /// Gets or sets the X Offset for the Radial Gradient Start Position
        /// </summary>
        public float FillXOffset
        {
            get { return this.GetValue<Single>(FillXOffsetProperty); }
            set { this.SetValue(FillXOffsetProperty, value); }
        }
        /// <summary>
        /// Gets or sets the Y Offset for the Radial Gradient Start Position
        /// </summary>
        public float FillYOffset 
        {
            get { return this.GetValue<Single>(FillYOffsetProperty); }
            set { this.SetValue(FillYOffsetProperty, value); }
        }
        /// <summary>
        /// Gets or sets the Brush Type
        /// </summary>
        public BrushType FillBrushStyle
        {
            get { return this.GetValue<BrushType>(FillBrushStyleProperty); }
            set { this.SetValue(FillBrushStyleProperty, value); }
        }
        /// <summary>
        /// Gets or Sets the Corner Radius
        /// </summary>
        public int CornerRadius
        {
            get { return this.GetValue<int>(CornerRadiusProperty); }
            set { this.SetValue(CornerRadiusProperty, value); }
        }
        /// <summary>
        /// Limited to 0..10 by PenWidthProperty.
        /// </summary>
        public int PenWidth
        {
            get { return this.GetValue<int>(PenWidthProperty); }
            set { this.SetValue(PenWidthProperty, value); }
        }
        /// <summary>
        /// Limited to 0..90 degrees by FillAngleProperty.
        /// </summary>
        public Int32 FillAngle
        {
            get { return this.GetValue<Int32>(FillAngleProperty); }
            set { this.SetValue(FillAngleProperty, value); }
        }
        /// <summary>
        /// Gets or sets the Pen Color
        /// </summary>
        public System.Drawing.Color PenColor { get { return this.GetValue<System.Drawing.Color>(PenColorProperty); } set { this.SetValue(PenColorProperty, value); } }
        /// <summary>
        /// Gets or Sets the Begin Color.  This color is used for BrushType.Solid
        /// </summary>
        public System.Drawing.Color FillColorBegin
        {
            get { return this.GetValue<System.Drawing.Color>(FillColorBeginProperty); }
            set { this.SetValue(FillColorBeginProperty, value); }
        }
        /// <summary>
        /// Gets or Sets the End Color.  This Color is only used for gradient and radial fills.
        /// </summary>
        public System.Drawing.Color FillColorEnd
        {
            get { return this.GetValue<System.Drawing.Color>(FillColorEndProperty); }
            set { this.SetValue(FillColorEndProperty, value); }
        }

        #endregion

        #region IEntity Members

        /// <summary>
        /// Gets the Properties defined by this class.
        /// </summary>
        public static readonly EntityClass VectorWidgetClass = new EntityClass("VectorWidget");
        /// <summary>
        /// Gets the Pen Width Property
        /// </summary>
        public static readonly EntityProperty PenWidthProperty = new EntityProperty(401, "PenWidth")
                        {
                            HelpText = "The outline width",
                            Label="Width",
                            Group="Outline",                            
                            MaxValue = 10,
                            MinValue = 0,
                            SerializationType = SerializerFormats.ConfigToolFormat
                        };
        /// <summary>
        /// Gets the Outline Color
        /// </summary>
        public static readonly EntityProperty PenColorProperty = new EntityProperty(402, "PenColor")
        {
            HelpText = "The outline color",
            Label = "Color",
            Group = "Outline",
            SerializationType = SerializerFormats.ConfigToolFormat
        };  
        /// <summary>
        /// Gets the Fill Color Begin Property.  
        /// </summary>
        public static readonly EntityProperty FillColorBeginProperty = new EntityProperty(403, "FillColorBegin")
        {
            DisplayOrdinal = 411,
            Label = "Start Color",
            Group = "Fill",
            HelpText = "The color used for solid fills and the start color for gradient and radial fills",
            SerializationType = SerializerFormats.ConfigToolFormat
        };
        /// <summary>
        /// Gets the Fill Color End Property.  
        /// </summary>
        public static readonly EntityProperty FillColorEndProperty = new EntityProperty(404, "FillColorEnd")
        {
            DisplayOrdinal = 412,
            Label = "End Color",
            Group="Fill",
            HelpText = "The end color used for gradient and radial fills",
            SerializationType = SerializerFormats.ConfigToolFormat
        };
        /// <summary>
        /// Gets the Fill Angle Property.  
        /// </summary>
        public static readonly EntityProperty FillAngleProperty = new EntityProperty(405, "FillAngle")
        {
            DisplayOrdinal = 413,
            Label = "Gradient Angle",
            Group = "Fill",
            HelpText = "The angle used for gradient fills.",
            MaxValue = 90,
            MinValue = 0,
            SerializationType = SerializerFormats.ConfigToolFormat
        };
        /// <summary>
        /// Gets the Brush Style Property.  
        /// </summary>
        public static readonly EntityProperty FillBrushStyleProperty = new EntityProperty(406, "FillBrushStyle")
        {
            DisplayOrdinal = 410,
            Label = "Style",
            Group = "Fill",
            HelpText = "The fill style used when drawing this shape.",
            SerializationType = SerializerFormats.ConfigToolFormat
        };

        /// <summary>
        /// Gets the Corner Radius Property, defines the number of pixels to round the corners.
        /// </summary>
        public static readonly EntityProperty CornerRadiusProperty = new EntityProperty(407, "CornerRadius")
        {
            Label = "Corner Radius",
            Group = "Outline",
            HelpText = "The corner radius of this rectangle.",
            MaxValue = 30,
            MinValue = 0,
            SerializationType = SerializerFormats.ConfigToolFormat
        };
        /// <summary>
        /// Gets the X Offset which represents the distance from the Radial Fill center to the Pixel
        /// where we begin the Gradient.
        /// </summary>
        public static readonly EntityProperty FillXOffsetProperty = new EntityProperty(409, "FillXOffset")
        {
            DisplayOrdinal = 414,
            Label = "Radial X Offset",
            Group = "Fill",
            HelpText = "The X Offset from the center of the radial fill where the start color will begin the fill.",
            MaxValue = 800,
            MinValue = -800,
            SerializationType = SerializerFormats.ConfigToolFormat
        };
        /// <summary>
        /// Gets the Y Offset, which represents the distance from the Radial Fill center to the Pixel
        /// where we begin the Gradient.
        /// </summary>
        public static readonly EntityProperty FillYOffsetProperty = new EntityProperty(410, "FillYOffset")
        {
            DisplayOrdinal = 415,
            Label = "Radial Y Offset",
            Group = "Fill",
            HelpText = "The Y Offset from the center of the radial fill where the start color will begin the fill.",
            MaxValue = 800,
            MinValue = -800,
            SerializationType = SerializerFormats.ConfigToolFormat
        };
        /// <summary>
        /// Gets the Fill Center X property.  
        /// </summary>
        public static readonly EntityProperty FillCenterXProperty = new EntityProperty(411, "FillCenterX")
        {
            DisplayOrdinal = 416,
            Label = "Radial Center X",
            Group = "Fill",
            HelpText = "The X Position of the center of the circle for a radial fill.",
            MaxValue = 800,
            MinValue = -800,
            SerializationType = SerializerFormats.ConfigToolFormat
        };
        /// <summary>
        /// Gets the Fill Center Y Property. 
        /// </summary>
        public static readonly EntityProperty FillCenterYProperty = new EntityProperty(412, "FillCenterY")
        {
            DisplayOrdinal = 417,
            Label = "Radial Center Y",
            Group = "Fill",
            HelpText = "The Y Position of the center of the circle for a radial fill.",
            MaxValue = 800,
            MinValue = -800,
            SerializationType = SerializerFormats.ConfigToolFormat
        };
        /// <summary>
        /// Gets the Fill Radius Property.  
        /// </summary>
        public static readonly EntityProperty FillRadiusProperty = new EntityProperty(413, "FillRadius")
        {
            DisplayOrdinal = 418,
            Label = "Radial Radius",
            Group = "Fill",
            HelpText = "The Radius of the circle for a radial fill.",
            MaxValue = 1200,
            MinValue = -1200,
            SerializationType = SerializerFormats.ConfigToolFormat
        };
        #endregion
        #region Overridden Methods

        public override System.Drawing.Image Icon
        {
            get { return IxtaTix.ObjectModel.Properties.Resources.vector; }
        }
        public override string TypeDescription
        {
            get { return "Vector Widget"; }
        }
        /// <summary>
        /// Gets the Bounds.
        /// </summary>
        public override System.Drawing.Rectangle Bounds
        {
            // Built from the stored X, Y, Width and Height; no value is clamped here.
            get { return new System.Drawing.Rectangle(X, Y, this.Width, this.Height); }
        }

        public override GripType GripType
        {
        	get 
	        { 
		        return GripType.All; 
	        }
        }
        /// <summary>
        /// Initializes a new instance using the default values.
        /// </summary>
        public override void BuildDefaultGauge()
        {
        	base.BuildDefaultGauge();
            this.DisplayName = "Vector Widget";
            //Make it Square
            this.Height = this.Width = 50;
            this.FillColorBegin = System.Drawing.Color.AliceBlue;
            this.FillColorEnd = System.Drawing.Color.CornflowerBlue;
            this.PenColor = System.Drawing.Color.DarkBlue;
            this.FillBrushStyle = BrushType.Solid;
            this.PenWidth = 2;
        }

        #endregion
        /// <summary>
        /// Creates a new instance of this type.
        /// </summary>
        public VectorWidget()
            : base()
        {

        }
        #region Configuration

        /// <summary>
        /// Override this method to validate parameters.
        /// </summary>
        /// <param name="validationItems">A collection of ValidationError that contains a property name and validation message.</param>
        protected override void OnValidate(ValidationItemCollection validationItems, System.Threading.CancellationTokenSource cancellationTokenSource = null)
        {
            base.OnValidate(validationItems);
            if (this.FillBrushStyle == BrushType.Radial)
            {
                // A radial fill warns when the radius is shorter than the distance from the centre
                // to the offset point. Centre (10, 0) and offset (4, -8) give 10, so a radius of 9
                // warns.
                double distFromFillCenter = Math.Pow(this.FillCenterY - this.FillYOffset, 2) +
                                            Math.Pow(this.FillCenterX - this.FillXOffset, 2);
                distFromFillCenter = Math.Ceiling(Math.Sqrt(distFromFillCenter));
                if ((double)this.FillRadius < distFromFillCenter)
                {
                    validationItems.Add(new ValidationError("The Minimum Radial Radius for the drawing style is " + ((Int32)distFromFillCenter).ToString(),
                                                            "Rectangle Widget", ErrorLevel.Warning,
                                                            this));
                }
            }
        }


        /// <summary>
        /// Remove Properties based on Serialization Context for the large device format.
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        protected override bool OnAddEditableProperty(PropertyEditInfo info)
        {
            if (info == null)
                return false;
            // On large device format platforms these six properties are hidden from the editor,
            // leaving only a solid fill with outline width and color.
            if(ConfigurationService.CurrentConfiguration.HardwareDefinition.PlatformSerializerFormat.HasFlag(SerializerFormats.LargeDeviceFormat))
            {
                if (info.PropertyName == VectorWidget.CornerRadiusProperty.PropertyName ||
                    info.PropertyName == VectorWidget.FillAngleProperty.PropertyName ||
                    info.PropertyName == VectorWidget.FillColorEndProperty.PropertyName ||
                    info.PropertyName == VectorWidget.FillBrushStyleProperty.PropertyName ||
                    info.PropertyName == VectorWidget.FillXOffsetProperty.PropertyName ||
                    info.PropertyName == VectorWidget.FillYOffsetProperty.PropertyName)
                {
                    return false;
                }
            }
            // Limits the style drop-down to Solid, Gradient and Radial.
            if (info.PropertyName == FillBrushStyleProperty.PropertyName)
            {
                ConfigListItemCollection list = new ConfigListItemCollection();
                list.Add(BrushType.Solid.ToString(), BrushType.Solid);
                list.Add(BrushType.Gradient.ToString(), BrushType.Gradient);
                list.Add(BrushType.Radial.ToString(), BrushType.Radial);
                info.UpdateDropDownValues(list);
            }
            return base.OnAddEditableProperty(info);
        }
        #endregion
        /// <summary>
        /// Called by a vector manager when it needs to create the package of drawing commands.  
        /// </summary>
        /// <param name="modes"></param>
        public override void OnGenerateDrawingPrimitives(DrawingMode modes, int currentFrame)
        {
            base.OnGenerateDrawingPrimitives(modes, currentFrame);
            if (modes != DrawingMode.DayAndNight)
            {
                // Create the BitmapImage.
                System.Uri UriSource = new Uri("d:\\Desktop\\Example.svg");
                System.Windows.Media.Imaging.BitmapImage myBitmapImage = new System.Windows.Media.Imaging.BitmapImage(UriSource);
            }
        }
        /// <summary>
        /// Sets the width and height of this widget.
        /// </summary>
        /// <param name="width">The new width.</param>
        /// <param name="height">The new height.</param>
        public override void SetBounds(Int32 width, Int32 height)
        {
            // Height is set before Width. There is no range check here.
            this.Height = height;
            this.Width = width;
        }
    }
}
