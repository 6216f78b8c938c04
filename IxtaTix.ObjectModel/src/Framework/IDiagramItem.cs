using System;

namespace IxtaTix.ObjectModel.Framework
{
    /// <summary>
    /// This interface is implemented by all items displayed on a diagram.
    /// </summary>
    public interface IDiagramItem
    {
        /// <summary>
        /// Returns the name of the Diagram Type (State Diagram or Graph Diagram) that can contain this item.
        /// </summary>
        string ComponentType { get; }
    }
}
