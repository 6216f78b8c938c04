/*
 * Defines a gauge container entity with a display name, a drawing size and a collection of
 * positioned children. It can build drawing primitives for given drawing modes and draw itself
 * through a drawing engine.
 */
using IxtaTix.ObjectModel.GaugeInformation.RenderingEngine;
using IxtaTix.ObjectModel.Framework;
using System.Windows;

namespace IxtaTix.ObjectModel.GaugeInformation
{
    public interface IGaugeContainer : IEntity
    {
        string DisplayName
        {
            get;
        }

        EntityCollection<PositionedObject> Children
        {
            get;
        } 

        void Draw(RenderingEngine.DrawingEngine drawingEngine);

        void GenerateDrawingPrimitives(DrawingMode modes);

        Size DrawingSize
        {
            get;
        } 
    }
}
