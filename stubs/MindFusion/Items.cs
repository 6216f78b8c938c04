// Stand-in for MindFusion's diagram items (see MindFusion.csproj): nodes, links, anchors and their collections.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using MindFusion.Common;
using MindFusion.Drawing;
using Brush = MindFusion.Drawing.Brush;
using Pen = MindFusion.Drawing.Pen;
using SolidBrush = MindFusion.Drawing.SolidBrush;

namespace MindFusion.Diagramming
{
    /// <summary>A list that tells its owner when items come and go.</summary>
    public class ItemCollection<T> : Collection<T>
    {
        internal Action<T> Added;
        internal Action<T> Removed;

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            Added?.Invoke(item);
        }

        protected override void SetItem(int index, T item)
        {
            T old = this[index];
            base.SetItem(index, item);
            Removed?.Invoke(old);
            Added?.Invoke(item);
        }

        protected override void RemoveItem(int index)
        {
            T old = this[index];
            base.RemoveItem(index);
            Removed?.Invoke(old);
        }

        protected override void ClearItems()
        {
            List<T> old = this.ToList();
            base.ClearItems();
            foreach (T item in old)
            {
                Removed?.Invoke(item);
            }
        }
    }

    public class DiagramItemCollection : ItemCollection<DiagramItem> { }
    public class DiagramNodeCollection : ItemCollection<DiagramNode> { }
    public class DiagramLinkCollection : ItemCollection<DiagramLink> { }
    public class AnchorPointCollection : List<AnchorPoint> { }
    public class PointCollection : List<PointF> { }

    /// <summary>
    /// A point where links attach to a node, in percent of the node's bounds (0,0 top left; 100,100 bottom right).
    /// </summary>
    public class AnchorPoint
    {
        public AnchorPoint(float x, float y, bool allowIncoming, bool allowOutgoing)
        {
            X = x;
            Y = y;
            AllowIncoming = allowIncoming;
            AllowOutgoing = allowOutgoing;
        }

        public float X { get; set; }
        public float Y { get; set; }
        public bool AllowIncoming { get; set; }
        public bool AllowOutgoing { get; set; }
    }

    /// <summary>The set of anchor points of a node.</summary>
    public class AnchorPattern
    {
        public AnchorPattern(params AnchorPoint[] points)
        {
            Points.AddRange(points);
        }

        public AnchorPointCollection Points { get; } = new AnchorPointCollection();
    }

    /// <summary>Anything placed on a diagram: a node or a link.</summary>
    public abstract class DiagramItem
    {
        internal bool selected;

        public object Tag { get; set; }
        public string Text { get; set; }
        public string ToolTip { get; set; }
        public Diagram Parent { get; internal set; }

        /// <summary>Setting this adds the item to (or removes it from) its diagram's selection.</summary>
        public bool Selected
        {
            get { return selected; }
            set
            {
                if (Parent != null)
                {
                    Parent.SetSelected(this, value);
                }
                else
                {
                    selected = value;
                }
            }
        }

        public abstract RectangleF GetBounds();
    }

    /// <summary>A node: a rectangle in document units with incoming and outgoing links.</summary>
    public abstract class DiagramNode : DiagramItem
    {
        private RectangleF bounds = new RectangleF(0, 0, 30, 20);

        /// <summary>Setting the bounds moves the ends of the node's links along; no event is raised.</summary>
        public RectangleF Bounds
        {
            get { return bounds; }
            set
            {
                bounds = value;
                foreach (DiagramLink link in GetAllLinks())
                {
                    link.UpdateEnds();
                }
                Parent?.OnNodeMoved(this);
            }
        }

        public AnchorPattern AnchorPattern { get; set; }
        public DiagramLinkCollection OutgoingLinks { get; } = new DiagramLinkCollection();
        public DiagramLinkCollection IncomingLinks { get; } = new DiagramLinkCollection();

        public override RectangleF GetBounds()
        {
            return bounds;
        }

        /// <summary>Moves the node; with raiseModified the diagram's NodeModified event fires.</summary>
        public void SetBounds(RectangleF newBounds, bool updateLinks, bool raiseModified)
        {
            if (updateLinks)
            {
                Bounds = newBounds;
            }
            else
            {
                bounds = newBounds;
                Parent?.OnNodeMoved(this);
            }
            if (raiseModified)
            {
                Parent?.RaiseNodeModified(this);
            }
        }

        /// <summary>True when the point lies inside the bounds grown by threshold on every side.</summary>
        public bool ContainsPoint(PointF point, float threshold)
        {
            return RectangleF.Inflate(bounds, threshold, threshold).Contains(point);
        }

        public DiagramLinkCollection GetAllLinks()
        {
            DiagramLinkCollection all = new DiagramLinkCollection();
            foreach (DiagramLink link in IncomingLinks.Concat(OutgoingLinks).Distinct())
            {
                all.Add(link);
            }
            return all;
        }

        /// <summary>Document position of an anchor point, or the centre for an index outside the pattern.</summary>
        public PointF GetAnchorPosition(int index)
        {
            if (AnchorPattern != null && index >= 0 && index < AnchorPattern.Points.Count)
            {
                AnchorPoint p = AnchorPattern.Points[index];
                return new PointF(bounds.X + bounds.Width * p.X / 100, bounds.Y + bounds.Height * p.Y / 100);
            }
            return new PointF(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2);
        }

        /// <summary>Index of the anchor closest to the point among those allowing the direction, or -1.</summary>
        public int GetNearestAnchor(PointF point, bool outgoing)
        {
            int best = -1;
            double bestDistance = double.MaxValue;
            for (int i = 0; AnchorPattern != null && i < AnchorPattern.Points.Count; i++)
            {
                AnchorPoint p = AnchorPattern.Points[i];
                if (outgoing ? p.AllowOutgoing : p.AllowIncoming)
                {
                    PointF pos = GetAnchorPosition(i);
                    double d = Math.Pow(pos.X - point.X, 2) + Math.Pow(pos.Y - point.Y, 2);
                    if (d < bestDistance)
                    {
                        bestDistance = d;
                        best = i;
                    }
                }
            }
            return best;
        }
    }

    /// <summary>A rectangular node showing a text.</summary>
    public class ShapeNode : DiagramNode
    {
        public ShapeNode()
        {
        }

        public ShapeNode(Diagram diagram)
        {
        }

        /// <summary>
        /// Grows the node's height so its text fits at the current width (8.25 pt text, estimated per character
        /// without measuring fonts). OnlyEnlarge never shrinks the node.
        /// </summary>
        public void ResizeToFitText(FitSize fit)
        {
            GraphicsUnit unit = Parent != null ? Parent.MeasureUnit : GraphicsUnit.Millimeter;
            float lineHeight = UnitConverter.Convert(8.25f * 1.2f, GraphicsUnit.Point, unit, 96);
            float charWidth = UnitConverter.Convert(8.25f * 0.55f, GraphicsUnit.Point, unit, 96);
            float width = Math.Max(Bounds.Width - 2 * charWidth, charWidth);
            int lines = 0;
            foreach (string line in (Text ?? string.Empty).Split('\n'))
            {
                lines += Math.Max(1, (int)Math.Ceiling(line.TrimEnd('\r').Length * charWidth / width));
            }
            float height = lines * lineHeight + lineHeight / 2;
            if (height > Bounds.Height)
            {
                Bounds = new RectangleF(Bounds.Location, new SizeF(Bounds.Width, height));
            }
        }
    }

    /// <summary>A link from an origin node to a destination node, drawn through its control points.</summary>
    public class DiagramLink : DiagramItem
    {
        public DiagramLink(Diagram diagram, DiagramNode origin, DiagramNode destination)
        {
            Origin = origin;
            Destination = destination;
            if (diagram != null)
            {
                Pen = new Pen(diagram.LinkPen.Color, diagram.LinkPen.Width);
                HeadBrush = diagram.LinkBrush;
                HeadShape = diagram.LinkHeadShape;
                HeadShapeSize = diagram.LinkHeadShapeSize;
                Style = diagram.LinkStyle;
                Text = diagram.LinkText;
            }
        }

        public DiagramNode Origin { get; set; }
        public DiagramNode Destination { get; set; }
        public int OriginAnchor { get; set; } = -1;
        public int DestinationAnchor { get; set; } = -1;
        public Pen Pen { get; set; } = new Pen(Color.Black, 0);
        public Brush HeadBrush { get; set; }
        public ArrowHeads HeadShape { get; set; } = ArrowHeads.Triangle;
        public float HeadShapeSize { get; set; } = 4;
        public LinkStyle Style { get; set; } = LinkStyle.Bezier;
        public PointCollection ControlPoints { get; } = new PointCollection();

        public override RectangleF GetBounds()
        {
            if (ControlPoints.Count == 0)
            {
                return RectangleF.Empty;
            }
            float left = ControlPoints.Min(p => p.X), top = ControlPoints.Min(p => p.Y);
            return new RectangleF(left, top, ControlPoints.Max(p => p.X) - left, ControlPoints.Max(p => p.Y) - top);
        }

        /// <summary>Lays the link out afresh: four points on the line between its two anchors (a loop for a self link).</summary>
        public void Route()
        {
            PointF a = Origin.GetAnchorPosition(OriginAnchor);
            PointF b = Destination.GetAnchorPosition(DestinationAnchor);
            ControlPoints.Clear();
            ControlPoints.Add(a);
            if (Origin == Destination)
            {
                float h = Origin.Bounds.Height;
                ControlPoints.Add(new PointF(a.X - h, a.Y - h));
                ControlPoints.Add(new PointF(b.X + h, b.Y - h));
            }
            else
            {
                ControlPoints.Add(new PointF(a.X + (b.X - a.X) / 3, a.Y + (b.Y - a.Y) / 3));
                ControlPoints.Add(new PointF(a.X + (b.X - a.X) * 2 / 3, a.Y + (b.Y - a.Y) * 2 / 3));
            }
            ControlPoints.Add(b);
        }

        /// <summary>Moves the end points onto their anchors; a Bezier's inner points move with their ends.</summary>
        internal void UpdateEnds()
        {
            if (ControlPoints.Count < 2 || Origin == null || Destination == null)
            {
                return;
            }
            int last = ControlPoints.Count - 1;
            PointF a = Origin.GetAnchorPosition(OriginAnchor);
            PointF b = Destination.GetAnchorPosition(DestinationAnchor);
            if (ControlPoints.Count == 4)
            {
                ControlPoints[1] = new PointF(ControlPoints[1].X + a.X - ControlPoints[0].X, ControlPoints[1].Y + a.Y - ControlPoints[0].Y);
                ControlPoints[2] = new PointF(ControlPoints[2].X + b.X - ControlPoints[last].X, ControlPoints[2].Y + b.Y - ControlPoints[last].Y);
            }
            ControlPoints[0] = a;
            ControlPoints[last] = b;
        }

        /// <summary>Shortest distance from the point to the polyline through the control points.</summary>
        public float DistanceTo(PointF point)
        {
            double best = double.MaxValue;
            for (int i = 0; i + 1 < ControlPoints.Count; i++)
            {
                PointF a = ControlPoints[i], b = ControlPoints[i + 1];
                double dx = b.X - a.X, dy = b.Y - a.Y, len = dx * dx + dy * dy;
                double t = len == 0 ? 0 : Math.Max(0, Math.Min(1, ((point.X - a.X) * dx + (point.Y - a.Y) * dy) / len));
                best = Math.Min(best, Math.Sqrt(Math.Pow(a.X + t * dx - point.X, 2) + Math.Pow(a.Y + t * dy - point.Y, 2)));
            }
            return (float)best;
        }
    }
}
