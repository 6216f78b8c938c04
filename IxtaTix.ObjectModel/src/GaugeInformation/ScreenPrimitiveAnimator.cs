/*
 * Base for animators attached to a screen primitive. Both hooks are empty here, so subclasses
 * override only the one they need.
 */
using IxtaTix.ObjectModel.DrawingEngine;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.GaugeInformation
{
    /// <summary>
    /// 表盘图元的动画控制器
    /// </summary>
    public abstract class ScreenPrimitiveAnimator : EntityBase
    {
        public virtual void AfterDraw(IDrawingEngine drawingEngine, PositionedObject positionedObject)
        {
        }

        public virtual void BeforeDraw(IDrawingEngine drawingEngine, PositionedObject positionedObject)
        {
        }
    }
}
