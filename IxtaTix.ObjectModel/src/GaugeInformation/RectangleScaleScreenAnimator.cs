/*
 * Shrinks a parent RectanglePrimitive according to a Gauge's SimulationValue. Before drawing, it
 * takes (1 - SimulationValue) of this animator's Width and Height off the parent's size, so Width
 * and Height are the amounts removed at a value of 0.
 */
using IxtaTix.ObjectModel.DrawingEngine;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.GaugeInformation
{
    public class RectangleScaleScreenAnimator : ScreenPrimitiveAnimator
    {
        /// <summary>
        /// Define RectangleScaleScreenAnimator Class
        /// </summary>
        public static readonly EntityClass RectangleScaleScreenAnimatorClass = new EntityClass("RectangleScaleScreenAnimator");

        public static readonly EntityProperty WidthProperty = new EntityProperty(202, "Width");

        public static readonly EntityProperty HeightProperty = new EntityProperty(203, "Height");

        public float Width
        {
            get { return GetValue<float>(WidthProperty); }
            set { SetValue(WidthProperty, value); }
        }

        public float Height
        {
            get { return GetValue<float>(HeightProperty); }
            set { SetValue(HeightProperty, value); }
        }

        public override void BeforeDraw(IDrawingEngine drawingEngine, PositionedObject positionedObject)
        {
            Gauge gauge = positionedObject as Gauge;
            if (gauge != null)
            {
                // Width 100 and SimulationValue 0.25 give dx = 0.75 * 100 = 75. A value of 1 gives
                // 0, which leaves the rectangle unchanged.
                float dx = (1f - (float)gauge.SimulationValue) * Width;
                float dy = (1f - (float)gauge.SimulationValue) * Height;

                RectanglePrimitive screenPrimitive = Parent as RectanglePrimitive;
                // Parent must be a RectanglePrimitive. The subtraction is applied to the parent's
                // current size each time BeforeDraw runs with a Gauge.
                screenPrimitive.Width -= dx;
                screenPrimitive.Height -= dy;
            }
        }
    }
}
