// Stand-in for MindFusion's Diagram (see MindFusion.csproj): holds nodes and links, the selection, the document
// bounds, the style settings new links take, and the events a view raises.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using MindFusion.Drawing;
using Brush = MindFusion.Drawing.Brush;
using Pen = MindFusion.Drawing.Pen;
using SolidBrush = MindFusion.Drawing.SolidBrush;

namespace MindFusion.Diagramming
{
    public class RoutingOptions
    {
        public bool SmartPolylineEnds { get; set; }
        public Anchoring Anchoring { get; set; }
    }

    /// <summary>The selected items of a diagram; the last selected one is the diagram's ActiveItem.</summary>
    public class Selection
    {
        private readonly Diagram diagram;

        internal Selection(Diagram diagram)
        {
            this.diagram = diagram;
        }

        public DiagramNodeCollection Nodes { get; } = new DiagramNodeCollection();
        public DiagramLinkCollection Links { get; } = new DiagramLinkCollection();

        public IEnumerable<DiagramItem> Items
        {
            get { return Nodes.Cast<DiagramItem>().Concat(Links); }
        }

        /// <summary>Deselects every item and raises SelectionChanged once.</summary>
        public void Clear()
        {
            diagram.ClearSelection();
        }
    }

    public class DrawItemEventArgs : EventArgs
    {
        public DrawItemEventArgs(Graphics graphics, DiagramItem item)
        {
            Graphics = graphics;
            Item = item;
        }

        public Graphics Graphics { get; private set; }
        public DiagramItem Item { get; private set; }
    }

    public class DrawNodeEventArgs : EventArgs
    {
        public DrawNodeEventArgs(Graphics graphics, DiagramNode node)
        {
            Graphics = graphics;
            Node = node;
        }

        public Graphics Graphics { get; private set; }
        public DiagramNode Node { get; private set; }
        public RectangleF Bounds { get { return Node.Bounds; } }
    }

    public class DrawAnchorPointEventArgs : EventArgs
    {
        public DrawAnchorPointEventArgs(Graphics graphics, DiagramNode node, AnchorPoint anchorPoint, PointF location)
        {
            Graphics = graphics;
            Node = node;
            AnchorPoint = anchorPoint;
            Location = location;
        }

        public Graphics Graphics { get; private set; }
        public DiagramNode Node { get; private set; }
        public AnchorPoint AnchorPoint { get; private set; }
        public PointF Location { get; private set; }
    }

    /// <summary>
    /// Asked for each selected item when the mouse is pressed: a handler sets HitResult to the index of the handle
    /// under the mouse (8 moves the item); -1 means no handle.
    /// </summary>
    public class HitTestEventArgs : EventArgs
    {
        public HitTestEventArgs(DiagramItem item, PointF mousePosition)
        {
            Item = item;
            MousePosition = mousePosition;
        }

        public DiagramItem Item { get; private set; }
        public PointF MousePosition { get; private set; }
        public int HitResult { get; set; } = -1;
    }

    public class LinkEventArgs : EventArgs
    {
        public LinkEventArgs(DiagramLink link)
        {
            Link = link;
        }

        public DiagramLink Link { get; private set; }
    }

    public class NodeEventArgs : EventArgs
    {
        public NodeEventArgs(DiagramNode node)
        {
            Node = node;
        }

        public DiagramNode Node { get; private set; }
    }

    /// <summary>A diagram: nodes and links in document units (MeasureUnit) inside Bounds.</summary>
    public class Diagram
    {
        private bool selectionBatch;

        public Diagram()
        {
            Selection = new Selection(this);
            Nodes.Added = node =>
            {
                node.Parent = this;
                if (node.selected)
                {
                    node.selected = false;
                    SetSelected(node, true);
                }
                Invalidate();
            };
            Nodes.Removed = node =>
            {
                foreach (DiagramLink link in node.GetAllLinks())
                {
                    Links.Remove(link);
                }
                SetSelected(node, false);
                node.Parent = null;
                Invalidate();
            };
            Links.Added = link =>
            {
                link.Parent = this;
                link.Origin.OutgoingLinks.Add(link);
                link.Destination.IncomingLinks.Add(link);
                if (link.ControlPoints.Count < 2)
                {
                    link.Route();
                }
                if (link.selected)
                {
                    link.selected = false;
                    SetSelected(link, true);
                }
                Invalidate();
            };
            Links.Removed = link =>
            {
                link.Origin.OutgoingLinks.Remove(link);
                link.Destination.IncomingLinks.Remove(link);
                SetSelected(link, false);
                link.Parent = null;
                Invalidate();
            };
        }

        public DiagramNodeCollection Nodes { get; } = new DiagramNodeCollection();
        public DiagramLinkCollection Links { get; } = new DiagramLinkCollection();
        public Selection Selection { get; private set; }
        public DiagramItem ActiveItem { get; set; }

        /// <summary>A snapshot of all nodes, then all links; removing from it removes the item from the diagram.</summary>
        public DiagramItemCollection Items
        {
            get
            {
                DiagramItemCollection items = new DiagramItemCollection();
                foreach (DiagramItem item in Nodes.Cast<DiagramItem>().Concat(Links))
                {
                    items.Add(item);
                }
                items.Removed = RemoveItem;
                return items;
            }
        }

        public RectangleF Bounds { get; set; } = new RectangleF(0, 0, 210, 297);
        public GraphicsUnit MeasureUnit { get; set; } = GraphicsUnit.Millimeter;
        public AutoResize AutoResize { get; set; }
        public RestrictToBounds RestrictItemsToBounds { get; set; }
        public float GridSizeX { get; set; } = 4;
        public float GridSizeY { get; set; } = 4;
        public float MergeThreshold { get; set; }
        public bool SelectAfterCreate { get; set; } = true;
        public bool DynamicLinks { get; set; }
        public bool EnableShadowEffects { get; set; }
        public ShadowsStyle ShadowsStyle { get; set; }
        public RoutingOptions RoutingOptions { get; } = new RoutingOptions();
        public Brush BackBrush { get; set; } = new SolidBrush(Color.White);
        public Pen ShapePen { get; set; } = new Pen(Color.Black, 0);
        public Pen LinkPen { get; set; } = new Pen(Color.Black, 0);
        public Brush LinkBrush { get; set; } = new SolidBrush(Color.White);
        public ArrowHeads LinkHeadShape { get; set; } = ArrowHeads.Triangle;
        public float LinkHeadShapeSize { get; set; } = 4;
        public HandlesStyle LinkHandlesStyle { get; set; }
        public LinkStyle LinkStyle { get; set; } = LinkStyle.Bezier;
        public Orientation LinkCascadeOrientation { get; set; }
        public string LinkText { get; set; } = string.Empty;
        public LinkTextStyle LinkTextStyle { get; set; }

        public event EventHandler<DrawAnchorPointEventArgs> DrawAnchorPoint;
        public event EventHandler<DrawNodeEventArgs> DrawNode;
        public event EventHandler<DrawItemEventArgs> DrawAdjustmentHandles;
        public event EventHandler<HitTestEventArgs> HitTestAdjustmentHandles;
        public event EventHandler<LinkEventArgs> LinkCreated;
        public event EventHandler<LinkEventArgs> LinkModified;
        public event EventHandler<NodeEventArgs> NodeModified;
        public event EventHandler SelectionChanged;

        /// <summary>Raised when the picture changes, so views repaint.</summary>
        internal event EventHandler Repaint;

        /// <summary>Sets Bounds to the union of all item bounds grown by margin on every side.</summary>
        public void ResizeToFitItems(float margin)
        {
            List<RectangleF> all = Nodes.Cast<DiagramItem>().Concat(Links).Select(i => i.GetBounds()).ToList();
            if (all.Count > 0)
            {
                RectangleF r = all.Aggregate(RectangleF.Union);
                Bounds = RectangleF.Inflate(r, margin, margin);
                Invalidate();
            }
        }

        internal void RemoveItem(DiagramItem item)
        {
            if (item is DiagramNode)
            {
                Nodes.Remove((DiagramNode)item);
            }
            else if (item is DiagramLink)
            {
                Links.Remove((DiagramLink)item);
            }
        }

        internal void SetSelected(DiagramItem item, bool value)
        {
            if (item.selected == value)
            {
                return;
            }
            item.selected = value;
            if (value)
            {
                if (item is DiagramNode) Selection.Nodes.Add((DiagramNode)item); else Selection.Links.Add((DiagramLink)item);
                ActiveItem = item;
            }
            else
            {
                if (item is DiagramNode) Selection.Nodes.Remove((DiagramNode)item); else Selection.Links.Remove((DiagramLink)item);
                if (ActiveItem == item)
                {
                    ActiveItem = Selection.Items.LastOrDefault();
                }
            }
            if (!selectionBatch)
            {
                SelectionChanged?.Invoke(this, EventArgs.Empty);
            }
            Invalidate();
        }

        internal void ClearSelection()
        {
            List<DiagramItem> selected = Selection.Items.ToList();
            selectionBatch = true;
            foreach (DiagramItem item in selected)
            {
                SetSelected(item, false);
            }
            selectionBatch = false;
            if (selected.Count > 0)
            {
                SelectionChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>Keeps a moved node inside the bounds, growing them right and down when AutoResize allows.</summary>
        internal void OnNodeMoved(DiagramNode node)
        {
            RectangleF r = node.GetBounds();
            // Only RightAndDown grows the bounds in this stub, and only to the right and down.
            // AllDirections leaves them unchanged here, while in MindFusion it also grows them to
            // the left and up to follow the node.
            if (AutoResize == AutoResize.RightAndDown && (r.Right > Bounds.Right || r.Bottom > Bounds.Bottom))
            {
                Bounds = RectangleF.FromLTRB(Bounds.Left, Bounds.Top, Math.Max(Bounds.Right, r.Right), Math.Max(Bounds.Bottom, r.Bottom));
            }
            Invalidate();
        }

        internal void Invalidate()
        {
            Repaint?.Invoke(this, EventArgs.Empty);
        }

        internal void RaiseNodeModified(DiagramNode node) { NodeModified?.Invoke(this, new NodeEventArgs(node)); }
        internal void RaiseLinkCreated(DiagramLink link) { LinkCreated?.Invoke(this, new LinkEventArgs(link)); }
        internal void RaiseLinkModified(DiagramLink link) { LinkModified?.Invoke(this, new LinkEventArgs(link)); }
        internal void RaiseDrawNode(DrawNodeEventArgs e) { DrawNode?.Invoke(this, e); }
        internal void RaiseDrawAnchorPoint(DrawAnchorPointEventArgs e) { DrawAnchorPoint?.Invoke(this, e); }
        /// <summary>
        /// In this stub DrawAdjustmentHandles fires for every selected item whatever the handles
        /// style, and any handler replaces the default dashed frame. MindFusion raises it only for
        /// items whose handles style is Custom and otherwise draws its standard handles.
        /// </summary>
        internal bool RaiseDrawAdjustmentHandles(DrawItemEventArgs e) { DrawAdjustmentHandles?.Invoke(this, e); return DrawAdjustmentHandles != null; }
        internal void RaiseHitTestAdjustmentHandles(HitTestEventArgs e) { HitTestAdjustmentHandles?.Invoke(this, e); }
    }
}
