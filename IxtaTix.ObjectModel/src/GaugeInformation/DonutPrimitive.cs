/*
 * Draws a filled, outlined ring segment centred at X,Y between InnerRadius and OuterRadius,
 * running from StartAngle to EndAngle. Each setting is kept in the entity's property store through
 * GetValue/SetValue, keyed by the static EntityProperty descriptors; DonutStretchScreenAnimator
 * writes EndAngle there before a draw. OnDraw pushes a half-unit translate transform and turns the
 * settings into an arc path. A temporary PathPrimitive then does the fill and stroke, and the
 * transform is popped.
 */
using IxtaTix.ObjectModel.DrawingEngine;
using static IxtaTix.ObjectModel.DrawingEngine.DrawingServices;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Utility;
using System.Drawing;

namespace IxtaTix.ObjectModel.GaugeInformation
{
    public class DonutPrimitive : ScreenPrimitive
    {
        /// <summary>
        /// Define DonutPrimitive Class
        /// </summary>
        public static readonly EntityClass DonutPrimitiveClass = new EntityClass("DonutPrimitive");

        public static readonly EntityProperty XProperty = new EntityProperty(200, "X");

        public static readonly EntityProperty YProperty = new EntityProperty(201, "Y");

        public static readonly EntityProperty FillColorProperty = new EntityProperty(301, "FillColor");

        public static readonly EntityProperty PenColorProperty = new EntityProperty(302, "PenColor");

        /// <summary>
        /// The radius and angle descriptors declare ranges of 0 to 999 and -360 to 360; the setters
        /// here pass values through unchanged.
        /// </summary>
        public static readonly EntityProperty InnerRadiusProperty = new EntityProperty(305, "InnerRadius")
        {
            MinValue = decimal.Zero,
            MaxValue = 999M
        };

        public static readonly EntityProperty OuterRadiusProperty = new EntityProperty(306, "OuterRadius")
        {
            MinValue = decimal.Zero,
            MaxValue = 999M
        };

        public static readonly EntityProperty StartAngleProperty = new EntityProperty(307, "StartAngle")
        {
            MinValue = -360M,
            MaxValue = 360M
        };

        public static readonly EntityProperty EndAngleProperty = new EntityProperty(308, "EndAngle")
        {
            MinValue = -360M,
            MaxValue = 360M
        };

        public Color FillColor
        {
            get { return GetValue<Color>(FillColorProperty); }
            set { SetValue(FillColorProperty, value); }
        }

        public Color PenColor
        {
            get { return GetValue<Color>(PenColorProperty); }
            set { SetValue(PenColorProperty, value); }
        }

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

        public float InnerRadius
        {
            get { return GetValue<float>(InnerRadiusProperty); }
            set { SetValue(InnerRadiusProperty, value); }
        }

        public float OuterRadius
        {
            get { return GetValue<float>(OuterRadiusProperty); }
            set { SetValue(OuterRadiusProperty, value); }
        }

        public float StartAngle
        {
            get { return GetValue<float>(StartAngleProperty); }
            set { SetValue(StartAngleProperty, value); }
        }

        public float EndAngle
        {
            get { return GetValue<float>(EndAngleProperty); }
            set { SetValue(EndAngleProperty, value); }
        }

        protected override void OnDraw(IDrawingEngine drawingEngine)
        {
            Arg.ValidateNotNull(nameof(drawingEngine), drawingEngine);
            base.OnDraw(drawingEngine);
            _ = drawingEngine.CreateDrawingBrush(drawingEngine.CreatePrimitiveColor(this, FillColor));
            _ = drawingEngine.CreateDrawingPen(drawingEngine.CreatePrimitiveColor(this, PenColor), 1);
            // Shifts all drawing that follows by half a unit on each axis. The PopTransform at the
            // end of the method undoes it, so later primitives are not offset.
            drawingEngine.PushTranslateTransform(0.5, 0.5);
            // Builds the bounding squares of the outer and inner circles. Each value is truncated
            // to int on its own before they are combined: X=10.7 and OuterRadius=5.9 give left
            // 10-5=5 and width 5*2=10, so fractions are dropped rather than rounded.
            DrawingRect rect1 = new DrawingRect((int)X - (int)OuterRadius, (int)Y - (int)OuterRadius, (int)OuterRadius * 2, (int)OuterRadius * 2);
            DrawingRect rect2 = new DrawingRect((int)X - (int)InnerRadius, (int)Y - (int)InnerRadius, (int)InnerRadius * 2, (int)InnerRadius * 2);
            // Only the transform push and pop happen if the outer square has no positive size (an
            // OuterRadius below 1 truncates to 0) or if the two angles are equal, which would give
            // a zero sweep.
            if (rect1.Height > 0.0 && rect1.Width > 0.0 && (double)StartAngle != EndAngle)
            {
                // The arc starts at StartAngle and sweeps by EndAngle minus StartAngle, so the
                // sign of the sweep sets the direction: StartAngle 90 and EndAngle 30 give a sweep
                // of -60.
                DrawingPath geometry = Builders.CreateArcPath(rect2, rect1, StartAngle, (float)(EndAngle - (double)StartAngle));
                // The painting uses a solid fill with the same begin and end colour, a pen 1 unit
                // wide, and this primitive's DrawingMode and BlendColor.
                new PathPrimitive()
                {
                    DrawingMode = DrawingMode,
                    BlendColor = BlendColor,
                    Filled = true,
                    FillColorBegin = FillColor,
                    FillColorEnd = FillColor,
                    FillBrushStyle = BrushType.Solid,
                    PenColor = PenColor,
                    PenWidth = 1f,
                    Stroked = true,
                    PathData = Builders.CreateDrawingPathInfo(geometry).PathData
                }.Draw(drawingEngine, DrawingMode);
            }
            drawingEngine.PopTransform();
        }
    }
}
