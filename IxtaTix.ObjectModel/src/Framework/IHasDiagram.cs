using System.Collections;

namespace IxtaTix.ObjectModel.Framework
{
    /// <summary>
    /// This interface is to be implemented by IScreenComponents and can contain diagrams
    /// quering and gathering information about state frames or internal
    /// graph diagrams.
    /// </summary>
    public interface IHasDiagram : IUndoManager
    {
        /// <summary>
        /// Diagram is typed as object, so callers cast it to the concrete diagram type.
        /// </summary>
        object Diagram { get; set; }
        IList DiagramNodeEntities { get; }
    }
}
