/*
 * Describes a diagram connection as an entity: four settable PointF control points, settable
 * integer anchors at each end, and a read-only destination string.
 */
using System.Drawing;

namespace IxtaTix.ObjectModel.Framework
{
    public interface IDiagramTransitionEntity : IEntity, IDiagramItem
    {
        PointF ControlPoint1
        { get; set; }

        PointF ControlPoint2
        { get; set; }

        PointF ControlPoint3
        { get; set; }

        PointF ControlPoint4
        { get; set; }

        string Destination
        { get; }

        int OriginAnchor
        { get; set; }

        int DestinationAnchor
        { get; set; }
    }
}
