/*
 * Slides a parent rectangle or image according to a Gauge's SimulationValue. Before drawing, it
 * adds (1 - SimulationValue) of this animator's X and Y to the parent's position. X and Y are
 * therefore the full offset at a value of 0, and there is no offset at a value of 1.
 */
using IxtaTix.ObjectModel.DrawingEngine;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.GaugeInformation
{
    public class RectangleTranslateScreenAnimator : ScreenPrimitiveAnimator
    {
        /// <summary>
        /// Define RectangleTranslateScreenAnimator Class
        /// </summary>
        public static readonly EntityClass RectangleTranslateScreenAnimatorClass = new EntityClass("RectangleTranslateScreenAnimator");

        public static readonly EntityProperty XProperty = new EntityProperty(202, "X");

        public static readonly EntityProperty YProperty = new EntityProperty(203, "Y");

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

        public override void BeforeDraw(IDrawingEngine drawingEngine, PositionedObject positionedObject)
        {
            Gauge gauge = positionedObject as Gauge;
            if (gauge != null)
            {
                // X = 40 with SimulationValue 0.5 gives dx = 0.5 * 40 = 20.
                float dx = (1f - (float)gauge.SimulationValue) * X;
                float dy = (1f - (float)gauge.SimulationValue) * Y;

                // Both type checks run, so a RectanglePrimitive or an ImagePrimitive parent is
                // moved and any other parent type is left as it is. The offset is added to the
                // parent's current position on each call.
                RectanglePrimitive screenPrimitive = Parent as RectanglePrimitive;
                if (screenPrimitive != null)
                {
                    screenPrimitive.X += dx;
                    screenPrimitive.Y += dy;
                }
                ImagePrimitive image = Parent as ImagePrimitive;
                if (image != null)
                {
                    image.X += dx;
                    image.Y += dy;
                }
            }
        }
    }
}
