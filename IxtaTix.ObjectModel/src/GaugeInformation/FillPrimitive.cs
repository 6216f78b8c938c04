/*
 * Holds the outline and fill settings shared by filled shapes: pen color and width, a solid,
 * gradient or radial brush style, begin and end colors, a gradient angle, and the center, radius
 * and offsets of a radial fill. EllipsePrimitive and RectanglePrimitive read PenColor and PenWidth
 * directly and pass themselves to CreatePrimitiveBrush for the fill. BuildPrimitive supplies
 * default colors, a solid style and a 2-unit pen. OnAddEditableProperty fills the style dropdown
 * with the three brush types.
 */
using IxtaTix.ObjectModel.Framework;
using System.Drawing;

namespace IxtaTix.ObjectModel.GaugeInformation
{
	/// <summary>
	/// Property ordinals here run from 200 to 210, between ScreenPrimitive's 101–110 and the 300s
	/// used by the shape subclasses, so no two properties in one shown hierarchy share a number.
	/// </summary>
	public class FillPrimitive : ScreenPrimitive
	{
		/// <summary>
		/// PenColor, PenWidth and FillColorBegin are built without a SerializerFormats argument,
		/// while every later fill property names ConfigToolFormat and LargeDeviceFormat explicitly.
		/// </summary>
		public static readonly EntityProperty PenColorProperty = new EntityProperty(200, nameof(PenColor))
		{
			HelpText = "The outline color",
			Label = "Color",
			Group = "Outline",
		};

		/// <summary>
		/// Widths are bounded to 0–10 in the metadata, and odd values in that range make the filled
		/// subclasses apply their half-unit shift when drawing.
		/// </summary>
		public static readonly EntityProperty PenWidthProperty = new EntityProperty(201, nameof(PenWidth))
		{
			HelpText = "The outline width",
			Label = "Width",
			Group = "Outline",
			MaxValue = 10,
			MinValue = 0
		};

		public static readonly EntityProperty FillColorBeginProperty = new EntityProperty(202, nameof(FillColorBegin))
		{
			DisplayOrdinal = 411,
			HelpText = "The color used for solid fills and the start color for gradient and radial fills",
			Label = "Start Color",
			Group = "Fill",
		};

		public static readonly EntityProperty FillColorEndProperty = new EntityProperty(203, nameof(FillColorEnd), SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat)
		{
			DisplayOrdinal = 412,
			HelpText = "The end color used for gradient and radial fills",
			Label = "End Color",
			Group = "Fill",
		};

		public static readonly EntityProperty FillAngleProperty = new EntityProperty(204, nameof(FillAngle), SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat)
		{
			DisplayOrdinal = 413,
			HelpText = "The angle used for gradient fills.",
			Label = "Gradient Angle",
			Group = "Fill",
		};

		/// <summary>
		/// Display ordinal 410 places the style ahead of the colors, angle and radial settings,
		/// which take 411 through 418 in turn.
		/// </summary>
		public static readonly EntityProperty FillBrushStyleProperty = new EntityProperty(205, nameof(FillBrushStyle), SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat)
		{
			DisplayOrdinal = 410,
			HelpText = "The fill style used when drawing this shape.",
			Label = "Style",
			Group = "Fill",

		};

		public static readonly EntityProperty FillXOffsetProperty = new EntityProperty(206, nameof(FillXOffset), SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat)
		{
			DisplayOrdinal = 414,
			HelpText = "The X Offset from the center of the radial fill where the start color will begin the fill.",
			Label = "Radial X Offset",
			Group = "Fill",
			MaxValue = 800,
			MinValue = -800
		};
		public static readonly EntityProperty FillYOffsetProperty = new EntityProperty(207, nameof(FillYOffset), SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat)
		{
			DisplayOrdinal = 415,
			HelpText = "The Y Offset from the center of the radial fill where the start color will begin the fill.",
			Label = "Radial Y Offset",
			Group = "Fill",
			MaxValue = 800,
			MinValue = -800
		};
		public static readonly EntityProperty FillCenterXProperty = new EntityProperty(208, nameof(FillCenterX), SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat)
		{
			DisplayOrdinal = 416,
			HelpText = "The X Position of the center of the circle for a radial fill.",
			Label = "Radial Center X",
			Group = "Fill",

		};
		public static readonly EntityProperty FillCenterYProperty = new EntityProperty(209, nameof(FillCenterY), SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat)
		{
			DisplayOrdinal = 417,
			HelpText = "The Y Position of the center of the circle for a radial fill.",
			Label = "Radial Center Y",
			Group = "Fill",
		};
		public static readonly EntityProperty FillRadiusProperty = new EntityProperty(210, nameof(FillRadius), SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat)
		{
			DisplayOrdinal = 418,
			HelpText = "The Radius of the circle for a radial fill.",
			Label = "Radial Radius",
			Group = "Fill",
		};



		/// <summary>
		/// The editor dropdown for this property lists Solid, Gradient and Radial, and
		/// BuildPrimitive starts new shapes at Solid.
		/// </summary>
		public BrushType FillBrushStyle
		{
			get { return GetValue<BrushType>(FillBrushStyleProperty); }
			set { SetValue(FillBrushStyleProperty, value); }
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

		public float PenWidth
		{
			get { return GetValue<float>(PenWidthProperty); }
			set { SetValue(PenWidthProperty, value); }
		}

		public Color PenColor
		{
			get { return GetValue<Color>(PenColorProperty); }
			set { SetValue(PenColorProperty, value); }
		}

		public float FillAngle
		{
			get { return GetValue<float>(FillAngleProperty); }
			set { SetValue(FillAngleProperty, value); }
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


		/// <summary>
		/// Runs after ScreenPrimitive's defaults (day drawing mode, both touch states) and before
		/// any subclass default, giving a light blue solid fill with a dark blue 2-unit outline.
		/// Since 2 is even, new shapes draw without the half-unit shift.
		/// </summary>
		public override void BuildPrimitive()
		{
			base.BuildPrimitive();

			FillColorBegin = Color.AliceBlue;
			FillColorEnd = Color.CornflowerBlue;
			PenColor = Color.DarkBlue;
			FillBrushStyle = BrushType.Solid;
			PenWidth = 2;
		}

		/// <summary>
		/// Replaces the brush style's dropdown contents with entries labeled by each BrushType's
		/// ToString name. It then returns the base result in every case, so ScreenPrimitive's logic
		/// still decides whether the property is offered.
		/// </summary>
		protected override bool OnAddEditableProperty(PropertyEditInfo info)
		{
			if (info.PropertyName == FillBrushStyleProperty.PropertyName)
			{
				ConfigListItemCollection list = new ConfigListItemCollection()
				{
					{ BrushType.Solid.ToString(), BrushType.Solid },
					{ BrushType.Gradient.ToString(), BrushType.Gradient },
					{ BrushType.Radial.ToString(), BrushType.Radial }
				};
				info.UpdateDropDownValues(list);
			}

			return base.OnAddEditableProperty(info);
		}
	}
}
