/*
 * Rotates the parent ScreenPrimitive about a pin point according to a Gauge's SimulationValue.
 * Before drawing, it runs the base hook and then sets the parent's Rotation to a value between
 * this animator's two angles. It also copies RotationPinX and RotationPinY onto the parent, so the
 * parent turns about this animator's pivot.
 */
using IxtaTix.ObjectModel.DrawingEngine;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.GaugeInformation
{
    public class RotateScreenAnimator : ScreenPrimitiveAnimator
    {
        /// <summary>
        /// Define RotateScreenAnimator Class
        /// </summary>
        public static readonly EntityClass RotateScreenAnimatorClass = new EntityClass("RotateScreenAnimator");

        public static readonly EntityProperty EndAngleProperty = new EntityProperty(102, "EndAngle");

        public static readonly EntityProperty StartAngleProperty = new EntityProperty(103, "StartAngle");

        public static readonly EntityProperty RotationPinXProperty = new EntityProperty(105, "RotationPinX");

        public static readonly EntityProperty RotationPinYProperty = new EntityProperty(106, "RotationPinY");

        public float RotationPinX
        {
            get { return GetValue<float>(RotationPinXProperty); }
            set { SetValue(RotationPinXProperty, value); }
        }

        public float RotationPinY
        {
            get { return GetValue<float>(RotationPinYProperty); }
            set { SetValue(RotationPinYProperty, value); }
        }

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
            base.BeforeDraw(drawingEngine, positionedObject);
            var gauge = positionedObject as Gauge;
            if (gauge != null)
            {
                // Parent must be a ScreenPrimitive when the owner is a Gauge; for any other owner
                // nothing is changed.
                var primitive = Parent as ScreenPrimitive;
                // The rotation runs from EndAngle at SimulationValue 0 to StartAngle at 1, the
                // reverse of DonutStretchScreenAnimator. For example, EndAngle 180, StartAngle 0
                // and a value of 0.25 give 180 + 0.25 * (0 - 180) = 135.
                primitive.Rotation = EndAngle + (float)gauge.SimulationValue * (StartAngle - EndAngle);
                primitive.RotationPinX = RotationPinX;
                primitive.RotationPinY = RotationPinY;
            }
        }
    }
}
