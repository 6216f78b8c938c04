using System.Collections;
using System.Drawing;

namespace IxtaTix.ObjectModel.Framework
{
    /// <summary>
    /// A shape on a diagram that has a name, a position and the transitions attached to it.
    /// </summary>
    public interface IDiagramShapeEntity : IHasName, IEntity, IDiagramItem
    {
        PointF Location { get; set; }

        /// <summary>
        /// This property retrieves an array containing all IDiagramObject's that originate
        /// from or terminate at this shape. Typically this would contain three IDiagramObject's
        /// that are transitions as well as the input and output connection end-points of
        /// DiagramTransitionEntity.
        /// </summary>
        IList AllTransitions { get; }

        /// <summary>
        /// Removes all references to a transition from all connected shapes.
        /// </summary>
        void RemoveTransition(object data);
    }
}
