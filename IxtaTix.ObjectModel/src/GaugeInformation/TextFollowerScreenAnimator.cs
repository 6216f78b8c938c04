/*
 * Extends the base animator's after-draw step by popping a transform from the drawing engine once
 * the base has run. A transform must therefore already be on the engine's stack for each draw it
 * handles.
 */
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.DrawingEngine;
using IxtaTix.ObjectModel.GaugeInformation;

namespace IxtaTix.ObjectModel.GaugeInformation
{
    public class TextFollowerScreenAnimator : ScreenPrimitiveAnimator
    {
        public static readonly EntityClass TextFollowerScreenAnimatorClass = new EntityClass("TextFollowerScreenAnimator");

        public override void AfterDraw(IDrawingEngine drawingEngine, PositionedObject positionedObject)
        {
            base.AfterDraw(drawingEngine, positionedObject);
            drawingEngine.PopTransform();
        }

    }
}
