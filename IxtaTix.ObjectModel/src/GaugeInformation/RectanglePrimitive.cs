/*
 * Draws a filled, outlined rectangle from a lower-left position, a width and a height, with
 * optional rounded corners, using FillPrimitive's colors and brush style. BuildPrimitive adds a
 * 100 by 100 default size to the inherited defaults. OnDraw chooses a rounded or square outline
 * from CornerRadius.
 */
using IxtaTix.ObjectModel.DrawingEngine;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Utility;

namespace IxtaTix.ObjectModel.GaugeInformation
{
	public class RectanglePrimitive : FillPrimitive
	{
		public static readonly EntityClass RectanglePrimitiveClass = new EntityClass(nameof(RectanglePrimitive));

		public static readonly EntityProperty XProperty = new EntityProperty(300, nameof(X))
		{
			DisplayOrdinal = 300,
			Group = "(Position)",
			HelpText = "X Position.  Origin is bottom left.",
			DecimalPlaces = 0,
			MaxValue = 9999,
			MinValue = -9999,
		};
		public static readonly EntityProperty YProperty = new EntityProperty(301, nameof(Y))
		{
			DisplayOrdinal = 301,
			Group = "(Position)",
			HelpText = "Y Position.  Origin is bottom left.",
			DecimalPlaces = 0,
			MaxValue = 9999,
			MinValue = -9999,
		};
		public static readonly EntityProperty HeightProperty = new EntityProperty(302, nameof(Height))
		{
			DisplayOrdinal = 302,
			Group = "(Position)",
			HelpText = "Height of Rectangle",
			DecimalPlaces = 0,
			MaxValue = 9999,
			MinValue = 0,
		};
		public static readonly EntityProperty WidthProperty = new EntityProperty(303, nameof(Width))
		{
			DisplayOrdinal = 303,
			Group = "(Position)",
			HelpText = "Width of Rectangle",
			DecimalPlaces = 0,
			MaxValue = 9999,
			MinValue = 0,
		};

		/// <summary>
		/// Unlike the other shape properties, this one sets its formats through SerializationType
		/// rather than the constructor and has no display ordinal. Its range is 0–30, and it is
		/// read and written as an int.
		/// </summary>
		public static readonly EntityProperty CornerRadiusProperty = new EntityProperty(304, nameof(CornerRadius))
		{
			Label = "Corner Radius",
			Group = "Outline",
			SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat,
			MaxValue = 30,
			MinValue = 0
		};



		public float X
		{
			get { return GetValue<float>(XProperty); }
			set { SetValue(XProperty, value); }
		}

		public float Y
		{
			get { return GetValue<float>(YProperty); }
			set { SetValue(YProperty, value); }
		}

		public float Height
		{
			get { return GetValue<float>(HeightProperty); }
			set { SetValue(HeightProperty, value); }
		}

		public float Width
		{
			get { return GetValue<float>(WidthProperty); }
			set { SetValue(WidthProperty, value); }
		}
		public int CornerRadius
		{
			get { return GetValue<int>(CornerRadiusProperty); }
			set { SetValue(CornerRadiusProperty, value); }
		}
		
		
		public override void BuildPrimitive()
		{
			base.BuildPrimitive();

			Height = Width = 100;
		}

		protected override void OnDraw(IDrawingEngine drawingEngine)
		{
			Arg.ValidateNotNull(nameof(drawingEngine), drawingEngine);

			base.OnDraw(drawingEngine);

			// Zero-sized rectangles are skipped along with negative ones, so a width of 0 draws
			// nothing.
			if (Height <= 0 || Width <= 0)
			{
				return;
			}

			DrawingRect rect = new DrawingRect(X, //X
											   Y, //Y 
											   Width , //width
											   Height); //height

			// The brush gets offsets of 0, 0 here, whereas EllipsePrimitive passes its X and Y.
			DrawingBrush brush = drawingEngine.CreatePrimitiveBrush(this, 0, 0);
			DrawingPen pen = drawingEngine.CreateDrawingPen(drawingEngine.CreatePrimitiveColor(this, PenColor), this.PenWidth);

			// This is the same odd-width half-unit shift as the ellipse, with a matching pop after
			// whichever drawing branch runs.
			if (PenWidth % 2 != 0)
			{
				drawingEngine.PushTranslateTransform(0.5d, 0.5d);
			}

			// A radius of 12 draws corners with 12-unit radii on both axes, and 0 falls back to
			// the plain DrawRectangle call.
			if (CornerRadius != 0)
			{
				drawingEngine.DrawRoundedRectangle(brush, pen, rect, CornerRadius, CornerRadius);
			}
			else
			{
				drawingEngine.DrawRectangle(brush, pen, rect);
			}

			if (PenWidth % 2 != 0)
			{
				drawingEngine.PopTransform();
			}
		}

	}
}
