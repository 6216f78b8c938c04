/*
 * Draws a straight line from (X1, Y1) to (X2, Y2) with its own pen width and color. It derives
 * straight from ScreenPrimitive, so it carries none of FillPrimitive's fill settings. Its ordinals
 * 200–205 are numbers FillPrimitive also uses, but the two classes are siblings, so the numbers
 * never meet on one object. None of its properties set labels, groups or ranges.
 */
using IxtaTix.ObjectModel.DrawingEngine;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Utility;
using System;

namespace IxtaTix.ObjectModel.GaugeInformation
{
	public class LinePrimitive : ScreenPrimitive
	{
		public static readonly EntityClass LinePrimitiveClass = new EntityClass(nameof(LinePrimitive));
		public static readonly EntityProperty X1Property = new EntityProperty(200, nameof(X1));
		public static readonly EntityProperty Y1Property = new EntityProperty(201, nameof(Y1));
		public static readonly EntityProperty X2Property = new EntityProperty(202, nameof(X2));
		public static readonly EntityProperty Y2Property = new EntityProperty(203, nameof(Y2));

		public static readonly EntityProperty PenWidthProperty = new EntityProperty(204, nameof(PenWidth));
		public static readonly EntityProperty PenColorProperty = new EntityProperty(205, nameof(PenColor));



		public float X1
		{
			get { return GetValue<float>(X1Property); }
			set { SetValue(X1Property, value); }
		}

		public float Y1
		{
			get { return GetValue<float>(Y1Property); }
			set { SetValue(Y1Property, value); }
		}

		public float X2
		{
			get { return GetValue<float>(X2Property); }
			set { SetValue(X2Property, value); }
		}

		public float Y2
		{
			get { return GetValue<float>(Y2Property); }
			set { SetValue(Y2Property, value); }
		}

		public float PenWidth
		{
			get { return GetValue<float>(PenWidthProperty); }
			set { SetValue(PenWidthProperty, value); }
		}

		public System.Drawing.Color PenColor
		{
			get { return GetValue<System.Drawing.Color>(PenColorProperty); }
			set { SetValue(PenColorProperty, value); }
		}

		/// <summary>
		/// Unlike the filled shapes, the line pushes the half-unit translation for every pen width,
		/// even ones included. It pops the translation after the single DrawLine call, so no offset
		/// carries into later primitives.
		/// </summary>
		protected override void OnDraw(IDrawingEngine drawingEngine)
		{
			Arg.ValidateNotNull(nameof(drawingEngine), drawingEngine);

			base.OnDraw(drawingEngine);

			drawingEngine.PushTranslateTransform(0.5d, 0.5d);

			// PenWidth is already a float, so Convert.ToSingle returns the same value.
			DrawingPen pen = drawingEngine.CreateDrawingPen(drawingEngine.CreatePrimitiveColor(this, PenColor), Convert.ToSingle(PenWidth));
			drawingEngine.DrawLine(pen, new DrawingPoint(X1, Y1), new DrawingPoint(X2, Y2));

			drawingEngine.PopTransform();
		}
	}
}
