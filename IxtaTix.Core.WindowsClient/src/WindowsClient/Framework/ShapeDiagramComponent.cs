using System.Drawing;
using System.Windows.Forms;
using IxtaTix.ObjectModel.Framework;
using MindFusion.Diagramming;

namespace IxtaTix.WindowsClient.Framework
{
    /// <summary>
    /// A palette tool for one kind of shape entity (its ComponentType equals CommonName). A click on the canvas
    /// makes a new entity there; the node's position is written back to the entity's Location.
    /// </summary>
    public abstract class ShapeDiagramComponent : DiagramComponent
    {
        protected ShapeDiagramComponent(IDiagramView view) : base(view)
        {
            ShapeSize = new SizeF(30, 15);
        }

        /// <summary>The size of new nodes, in document units.</summary>
        public SizeF ShapeSize { get; protected set; }

        /// <summary>The anchor points given to the nodes (null for none).</summary>
        public AnchorPattern AnchorPattern { get; protected set; }

        /// <summary>Makes a new entity of this component's kind and adds it to the owner's DiagramNodeEntities.</summary>
        protected abstract IDiagramShapeEntity CreateEntity(IHasDiagram diagramOwner);

        public override EntityBase TriggerTool(IHasDiagram diagramOwner)
        {
            IDiagramShapeEntity entity = CreateEntity(diagramOwner);
            if (entity == null)
            {
                return null;
            }
            (diagramOwner.Diagram as Diagram).Nodes.Add(CreateShape(entity, true));
            return entity as EntityBase;
        }

        /// <summary>
        /// Makes the node of a shape entity. A new entity is placed under the mouse and takes that Location;
        /// an existing one keeps its Location.
        /// </summary>
        public virtual ShapeNode CreateShape(IDiagramShapeEntity shape, bool newShape)
        {
            if (newShape)
            {
                shape.Location = View.DiagramView.ClientToDoc(View.DiagramView.PointToClient(Cursor.Position));
            }
            ShapeNode node = new ShapeNode();
            node.Bounds = new RectangleF(shape.Location, ShapeSize);
            node.AnchorPattern = AnchorPattern;
            node.Tag = shape;
            node.Text = shape.Name;
            return node;
        }

        /// <summary>Writes a node's position back to its entity, for this component's nodes only.</summary>
        public virtual void UpdateShapeInformation(ShapeNode node)
        {
            IDiagramShapeEntity shape = node == null ? null : node.Tag as IDiagramShapeEntity;
            if (shape != null && shape.ComponentType == CommonName)
            {
                shape.Location = node.Bounds.Location;
            }
        }

        /// <summary>Extra drawing for this component's nodes; the view has drawn the plain node.</summary>
        public virtual void DrawCustomShape(DrawNodeEventArgs e)
        {
        }

        /// <summary>Extra drawing for the anchor points of this component's nodes.</summary>
        public virtual void DrawCustomAnchor(DrawAnchorPointEventArgs e)
        {
        }

        public override void ToolSelected()
        {
            View.DiagramView.Behavior = Behavior.SelectOnly;
        }
    }
}
