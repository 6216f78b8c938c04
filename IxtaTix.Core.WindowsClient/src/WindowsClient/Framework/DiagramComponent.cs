using System;
using System.Drawing;
using System.Windows.Forms;
using IxtaTix.ObjectModel.Framework;
using MindFusion.Diagramming;

namespace IxtaTix.WindowsClient.Framework
{
    /// <summary>
    /// One tool of a DiagramDesigner palette. The designer gives it a button (and a menu item for shapes and links),
    /// matches entities to it by CommonName = ComponentType, and opens ComponentEditor for its entities.
    /// </summary>
    public abstract class DiagramComponent
    {
        protected DiagramComponent(IDiagramView view)
        {
            View = view;
        }

        /// <summary>The view this tool works on.</summary>
        public IDiagramView View { get; private set; }

        public string CommonName { get; protected set; }
        public string ToolTipText { get; protected set; }
        public Image ComponentImage { get; protected set; }

        /// <summary>The BaseComponentUI type that edits this component's entities.</summary>
        public Type ComponentEditor { get; protected set; }

        public ApplicationFlatButton Button { get; set; }
        public ToolStripMenuItem MenuItem { get; set; }

        /// <summary>Called when the tool is chosen; sets how the view reacts to the mouse.</summary>
        public virtual void ToolSelected()
        {
        }

        /// <summary>Runs the tool on a click of the canvas; returns the entity it made, or null.</summary>
        public virtual EntityBase TriggerTool(IHasDiagram diagramOwner)
        {
            return null;
        }

        /// <summary>Removes the item's entity from the model; false keeps the item.</summary>
        public virtual bool DeleteItem(DiagramItem item)
        {
            return true;
        }
    }
}
