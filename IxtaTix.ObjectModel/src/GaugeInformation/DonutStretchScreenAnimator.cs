/*
 * Makes a parent DonutPrimitive's arc grow with a gauge reading. Before a Gauge is drawn, it sets
 * the parent's EndAngle to a point between this animator's StartAngle and EndAngle, chosen by the
 * gauge's SimulationValue.
 */
using IxtaTix.ObjectModel.DrawingEngine;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.GaugeInformation
{
    public class DonutStretchScreenAnimator : ScreenPrimitiveAnimator
    {
        /// <summary>
        /// Define DonutStretchScreenAnimator Class
        /// </summary>
        public static readonly EntityClass DonutStretchScreenAnimatorClass = new EntityClass("DonutStretchScreenAnimator");

        public static readonly EntityProperty EndAngleProperty = new EntityProperty(102, "EndAngle");

        public static readonly EntityProperty StartAngleProperty = new EntityProperty(103, "StartAngle");

        public float EndAngle
        {
            get { return GetValue<float>(EndAngleProperty); }
            set { SetValue(EndAngleProperty, value); }
        }

        public float StartAngle
        {
            get { return GetValue<float>(StartAngleProperty); }
            set { SetValue(StartAngleProperty, value); }
        }

        public override void BeforeDraw(IDrawingEngine drawingEngine, PositionedObject positionedObject)
        {
            // Only a Gauge owner triggers the update, and Parent must then be a DonutPrimitive.
            // The interpolation is linear: StartAngle 0, EndAngle 270 and SimulationValue 0.5 give
            // 0 + 0.5 * 270 = 135.
            Gauge gauge = positionedObject as Gauge;
            if (gauge != null)
            {
                (Parent as DonutPrimitive).EndAngle = StartAngle + (float)gauge.SimulationValue * (EndAngle - StartAngle);
            }
        }
    }
}
