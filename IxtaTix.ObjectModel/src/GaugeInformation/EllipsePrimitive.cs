/*
 * Draws a filled, outlined ellipse whose X and Y give the lower-left corner of its bounding box,
 * with XRadius and YRadius as half its width and height. Fill and outline styling come from
 * FillPrimitive. BuildPrimitive adds a 50-unit default radius to the base defaults. OnDraw turns
 * the corner position into the center point and radii that the drawing engine takes.
 */
using IxtaTix.ObjectModel.DrawingEngine;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Utility;

namespace IxtaTix.ObjectModel.GaugeInformation
{
	public class EllipsePrimitive : FillPrimitive
	{
		public static readonly EntityClass EllipsePrimitiveClass = new EntityClass(nameof(EllipsePrimitive));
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
		public static readonly EntityProperty XRadiusProperty = new EntityProperty(302, nameof(XRadius))
		{
			DisplayOrdinal = 302,
			Group = "(Position)",
			HelpText = "X Radius",
			DecimalPlaces = 0,
			MaxValue = 9999,
			MinValue = 0,
		};
		public static readonly EntityProperty YRadiusProperty = new EntityProperty(303, nameof(YRadius))
		{
			DisplayOrdinal = 303,
			Group = "(Position)",
			HelpText = "Y Radius",
			DecimalPlaces = 0,
			MaxValue = 9999,
			MinValue = 0,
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

		public float XRadius
		{
			get { return GetValue<float>(XRadiusProperty); }
			set { SetValue(XRadiusProperty, value); }
		}

		public float YRadius
		{
			get { return GetValue<float>(YRadiusProperty); }
			set { SetValue(YRadiusProperty, value); }
		}

		/// <summary>
		/// Base defaults are applied first and the radius is set afterwards, so a new ellipse is a
		/// 100 by 100 circle.
		/// </summary>
		public override void BuildPrimitive()
		{
			base.BuildPrimitive();

			this.XRadius = this.YRadius = 50;
		}


		protected override void OnDraw(IDrawingEngine drawingEngine)
		{
			Arg.ValidateNotNull(nameof(drawingEngine), drawingEngine);

			base.OnDraw(drawingEngine);

			// Zero radii pass this check and are still drawn, whereas RectanglePrimitive also
			// skips a zero size.
			if (XRadius < 0 || YRadius < 0)
			{
				return; //cant draw with negative radius
			}

			DrawingRect rect = new DrawingRect(X, //X
											   Y, //Y 
											   XRadius * 2, //width
											   YRadius * 2); //height


			// Worked example: X=10, Y=20 and both radii 50 give the bounding rect (10, 20, 100,
			// 100) and a center at (60, 70), and the radii come back out as 100/2 = 50 each.
			DrawingPoint origin = new DrawingPoint(XRadius + X, YRadius + Y);

			DrawingBrush brush = drawingEngine.CreatePrimitiveBrush(this, this.X, this.Y);
			DrawingPen pen = drawingEngine.CreateDrawingPen(drawingEngine.CreatePrimitiveColor(this, PenColor), this.PenWidth);


			// An odd pen width such as 1 or 3 is drawn shifted by half a unit, and so is a
			// fractional one like 1.5, since PenWidth is a float. The same test runs again after
			// drawing, so the pushed transform is always popped.
			if (PenWidth % 2 != 0)
			{
				drawingEngine.PushTranslateTransform(0.5d, 0.5d);
			}
			drawingEngine.DrawEllipse(brush, pen, origin, rect.Width / 2d, rect.Height / 2d);
			if (PenWidth % 2 != 0)
			{
				drawingEngine.PopTransform();
			}
		}
	}
}
