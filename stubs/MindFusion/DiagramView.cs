// Stand-in for MindFusion's WinForms DiagramView (see MindFusion.csproj): paints a Diagram (rectangles, texts,
// links), selects and moves items and draws links with the mouse, zooms, scrolls and prints.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;
using MindFusion.Common;

namespace MindFusion.Diagramming.WinForms
{
    public class DiagramView : Control
    {
        private Diagram diagram;
        private float zoomFactor = 100;
        private float scrollX;
        private float scrollY;

        // Mouse state: a move of the selection, or a link being drawn.
        private PointF pressPoint;
        private bool moving;
        private bool moved;
        private Dictionary<DiagramItem, object> moveStart;
        private DiagramNode linkOrigin;
        private PointF linkEnd;

        public DiagramView()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
            Diagram = new Diagram();
        }

        public Behavior Behavior { get; set; } = Behavior.Modify;
        public HandlesStyle ControlHandlesStyle { get; set; }
        public ControlMouseAction ControlMouseAction { get; set; }
        public DelKeyAction DelKeyAction { get; set; }
        public MouseButtonActions MiddleButtonActions { get; set; }
        public MouseButtonActions RightButtonActions { get; set; }
        public ModificationStart ModificationStart { get; set; }
        public SmoothingMode SmoothingMode { get; set; } = SmoothingMode.Default;

        public Diagram Diagram
        {
            get { return diagram; }
            set
            {
                if (diagram != null)
                {
                    diagram.Repaint -= DiagramRepaint;
                }
                diagram = value;
                if (diagram != null)
                {
                    diagram.Repaint += DiagramRepaint;
                }
                Invalidate();
            }
        }

        /// <summary>Zoom in percent (100 shows one document unit at its real size).</summary>
        public float ZoomFactor
        {
            get { return zoomFactor; }
            set { zoomFactor = Math.Max(1, value); Invalidate(); }
        }

        /// <summary>Document position shown at the view's left edge.</summary>
        public float ScrollX
        {
            get { return scrollX; }
            set { scrollX = value; Invalidate(); }
        }

        /// <summary>Document position shown at the view's top edge.</summary>
        public float ScrollY
        {
            get { return scrollY; }
            set { scrollY = value; Invalidate(); }
        }

        public void ScrollTo(float x, float y)
        {
            scrollX = x;
            scrollY = y;
            Invalidate();
        }

        /// <summary>Pixels per document unit at the current zoom.</summary>
        private float Scale
        {
            get { return UnitConverter.Convert(1, diagram.MeasureUnit, GraphicsUnit.Pixel, DeviceDpi) * zoomFactor / 100; }
        }

        public PointF ClientToDoc(Point point)
        {
            return new PointF(point.X / Scale + scrollX, point.Y / Scale + scrollY);
        }

        public RectangleF ClientToDoc(Rectangle rect)
        {
            return new RectangleF(ClientToDoc(rect.Location), new SizeF(rect.Width / Scale, rect.Height / Scale));
        }

        /// <summary>Prints the whole diagram at its real size on the default printer.</summary>
        public void Print()
        {
            using (PrintDocument document = new PrintDocument())
            {
                document.PrintPage += (sender, e) =>
                {
                    e.Graphics.PageUnit = diagram.MeasureUnit == GraphicsUnit.World ? GraphicsUnit.Pixel : diagram.MeasureUnit;
                    e.Graphics.TranslateTransform(-diagram.Bounds.X, -diagram.Bounds.Y);
                    DrawDiagram(e.Graphics);
                };
                document.Print();
            }
        }

        private void DiagramRepaint(object sender, EventArgs e)
        {
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            g.Clear(BackColor);
            if (diagram == null)
            {
                return;
            }
            g.SmoothingMode = SmoothingMode;
            g.ScaleTransform(Scale, Scale);
            g.TranslateTransform(-scrollX, -scrollY);
            DrawDiagram(g);
            if (linkOrigin != null)
            {
                using (Pen pen = new Pen(Color.Gray, 0) { DashStyle = DashStyle.Dash })
                {
                    g.DrawLine(pen, linkOrigin.GetAnchorPosition(-1), linkEnd);
                }
            }
        }

        private void DrawDiagram(Graphics g)
        {
            using (Brush back = diagram.BackBrush != null ? diagram.BackBrush.CreateGdiBrush() : new SolidBrush(Color.White))
            {
                g.FillRectangle(back, diagram.Bounds);
            }
            float fontSize = UnitConverter.Convert(8.25f, GraphicsUnit.Point, diagram.MeasureUnit, DeviceDpi);
            using (Font font = new Font(Font.FontFamily, fontSize, GraphicsUnit.World))
            using (StringFormat centred = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
            {
                foreach (DiagramLink link in diagram.Links)
                {
                    DrawLink(g, link, font, centred);
                }
                foreach (DiagramNode node in diagram.Nodes)
                {
                    // Every node is drawn as a white rectangle outlined with the diagram's
                    // ShapePen, whatever its own shape, brush or pen. MindFusion draws each node
                    // with its own shape and styling.
                    RectangleF r = node.Bounds;
                    g.FillRectangle(Brushes.White, r);
                    using (Pen pen = diagram.ShapePen.CreateGdiPen())
                    {
                        g.DrawRectangle(pen, r.X, r.Y, r.Width, r.Height);
                    }
                    if (!string.IsNullOrEmpty(node.Text))
                    {
                        g.DrawString(node.Text, font, Brushes.Black, r, centred);
                    }
                    diagram.RaiseDrawNode(new DrawNodeEventArgs(g, node));
                }
                foreach (DiagramNode node in diagram.Selection.Nodes)
                {
                    for (int i = 0; node.AnchorPattern != null && i < node.AnchorPattern.Points.Count; i++)
                    {
                        diagram.RaiseDrawAnchorPoint(new DrawAnchorPointEventArgs(g, node, node.AnchorPattern.Points[i], node.GetAnchorPosition(i)));
                    }
                }
                foreach (DiagramItem item in diagram.Selection.Items)
                {
                    if (!diagram.RaiseDrawAdjustmentHandles(new DrawItemEventArgs(g, item)))
                    {
                        RectangleF r = item.GetBounds();
                        using (Pen pen = new Pen(Color.DimGray, 0) { DashStyle = DashStyle.Dash })
                        {
                            g.DrawRectangle(pen, r.X, r.Y, r.Width, r.Height);
                        }
                    }
                }
            }
        }

        private static void DrawLink(Graphics g, DiagramLink link, Font font, StringFormat format)
        {
            if (link.ControlPoints.Count < 2)
            {
                return;
            }
            PointF[] points = link.ControlPoints.ToArray();
            using (Pen pen = link.Pen.CreateGdiPen())
            {
                // A Bezier link is curved only when it has exactly four control points. MindFusion
                // chains several Bezier segments with 3n+1 control points, but this stub draws
                // straight lines through all the points when there are more than four.
                if (link.Style == LinkStyle.Bezier && points.Length == 4)
                {
                    g.DrawBezier(pen, points[0], points[1], points[2], points[3]);
                }
                else
                {
                    g.DrawLines(pen, points);
                }
                PointF tip = points[points.Length - 1], from = points[points.Length - 2];
                double angle = Math.Atan2(tip.Y - from.Y, tip.X - from.X);
                if (link.HeadShape == ArrowHeads.Triangle && (tip.X != from.X || tip.Y != from.Y))
                {
                    float s = link.HeadShapeSize;
                    PointF[] head =
                    {
                        tip,
                        new PointF(tip.X - s * (float)Math.Cos(angle - 0.4), tip.Y - s * (float)Math.Sin(angle - 0.4)),
                        new PointF(tip.X - s * (float)Math.Cos(angle + 0.4), tip.Y - s * (float)Math.Sin(angle + 0.4)),
                    };
                    using (Brush brush = link.HeadBrush != null ? link.HeadBrush.CreateGdiBrush() : new SolidBrush(Color.White))
                    {
                        g.FillPolygon(brush, head);
                    }
                    g.DrawPolygon(pen, head);
                }
            }
            if (!string.IsNullOrEmpty(link.Text))
            {
                PointF mid = points.Length == 4
                    ? new PointF((points[0].X + 3 * points[1].X + 3 * points[2].X + points[3].X) / 8, (points[0].Y + 3 * points[1].Y + 3 * points[2].Y + points[3].Y) / 8)
                    : points[points.Length / 2];
                g.DrawString(link.Text, font, Brushes.DimGray, mid, format);
            }
        }

        private DiagramNode NodeAt(PointF point, float threshold)
        {
            return diagram.Nodes.LastOrDefault(n => n.ContainsPoint(point, threshold));
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            // Only the left button does anything here. MiddleButtonActions and RightButtonActions
            // are stored but have no effect, whereas in MindFusion they can make those buttons pan
            // the view.
            if (diagram == null || e.Button != MouseButtons.Left)
            {
                return;
            }
            PointF point = ClientToDoc(e.Location);
            pressPoint = point;
            DiagramNode node = NodeAt(point, 0);

            // A link starts on a node or within one document unit of its edge (where anchors sit).
            DiagramNode origin = NodeAt(point, 1);
            if ((Behavior == Behavior.LinkTables || Behavior == Behavior.DrawLinks) && origin != null)
            {
                linkOrigin = origin;
                linkEnd = point;
                return;
            }

            // A selected item whose handle (or, through the handler, body) is under the mouse starts a move.
            foreach (DiagramItem item in diagram.Selection.Items)
            {
                HitTestEventArgs hit = new HitTestEventArgs(item, point);
                diagram.RaiseHitTestAdjustmentHandles(hit);
                // With no HitTestAdjustmentHandles handler, HitResult stays -1, so this loop never
                // starts a move and only the item-click path below can. MindFusion hit-tests its
                // own standard handles when the handles style is not Custom.
                if (hit.HitResult >= 0 && Behavior == Behavior.Modify)
                {
                    StartMove();
                    return;
                }
            }

            DiagramItem hitItem = node;
            if (hitItem == null)
            {
                hitItem = diagram.Links.LastOrDefault(l => l.DistanceTo(point) < 2);
            }
            bool wasSelected = hitItem != null && hitItem.Selected;
            if ((ModifierKeys & Keys.Control) == 0 && !wasSelected)
            {
                diagram.Selection.Clear();
            }
            if (hitItem != null)
            {
                hitItem.Selected = true;
                if (Behavior == Behavior.Modify && (wasSelected || ModificationStart == ModificationStart.AutoHandles))
                {
                    StartMove();
                }
            }
        }

        private void StartMove()
        {
            moving = true;
            moved = false;
            moveStart = new Dictionary<DiagramItem, object>();
            foreach (DiagramNode node in diagram.Selection.Nodes)
            {
                moveStart[node] = node.Bounds;
            }
            foreach (DiagramLink link in diagram.Selection.Links)
            {
                moveStart[link] = link.ControlPoints.ToArray();
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (diagram == null)
            {
                return;
            }
            PointF point = ClientToDoc(e.Location);
            if (linkOrigin != null)
            {
                linkEnd = point;
                Invalidate();
            }
            else if (moving)
            {
                // Moves snap to the grid, and stay right of and below the bounds' top left with RestrictItemsToBounds.
                float dx = Snap(point.X - pressPoint.X, diagram.GridSizeX);
                float dy = Snap(point.Y - pressPoint.Y, diagram.GridSizeY);
                foreach (KeyValuePair<DiagramItem, object> start in moveStart)
                {
                    if (start.Key is DiagramNode)
                    {
                        RectangleF r = (RectangleF)start.Value;
                        r.Offset(dx, dy);
                        // InsideOnly holds only at the left and top edges in this stub, so a node
                        // can still be dragged past the right or bottom of Bounds. MindFusion
                        // keeps the whole item inside the bounds.
                        if (diagram.RestrictItemsToBounds == RestrictToBounds.InsideOnly)
                        {
                            r.X = Math.Max(r.X, diagram.Bounds.Left);
                            r.Y = Math.Max(r.Y, diagram.Bounds.Top);
                        }
                        ((DiagramNode)start.Key).Bounds = r;
                    }
                    else
                    {
                        DiagramLink link = (DiagramLink)start.Key;
                        PointF[] points = (PointF[])start.Value;
                        for (int i = 1; i < points.Length - 1 && i < link.ControlPoints.Count - 1; i++)
                        {
                            link.ControlPoints[i] = new PointF(points[i].X + dx, points[i].Y + dy);
                        }
                    }
                }
                moved = moved || dx != 0 || dy != 0;
                Invalidate();
            }
        }

        private static float Snap(float value, float grid)
        {
            return grid > 0 ? (float)Math.Round(value / grid) * grid : value;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (diagram != null && linkOrigin != null)
            {
                PointF point = ClientToDoc(e.Location);
                DiagramNode target = NodeAt(point, 1);
                if (target != null)
                {
                    DiagramLink link = new DiagramLink(diagram, linkOrigin, target)
                    {
                        OriginAnchor = linkOrigin.GetNearestAnchor(pressPoint, true),
                        DestinationAnchor = target.GetNearestAnchor(point, false),
                    };
                    diagram.Links.Add(link);
                    if (diagram.SelectAfterCreate)
                    {
                        diagram.Selection.Clear();
                        link.Selected = true;
                    }
                    diagram.RaiseLinkCreated(link);
                }
                linkOrigin = null;
                Invalidate();
            }
            else if (diagram != null && moving)
            {
                moving = false;
                if (moved)
                {
                    foreach (DiagramItem item in moveStart.Keys)
                    {
                        if (item is DiagramNode)
                        {
                            diagram.RaiseNodeModified((DiagramNode)item);
                        }
                        else
                        {
                            diagram.RaiseLinkModified((DiagramLink)item);
                        }
                    }
                }
            }
            base.OnMouseUp(e);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            ScrollY = Math.Max(0, scrollY - e.Delta / 120f * 10);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (diagram != null && e.KeyCode == Keys.Delete && DelKeyAction == DelKeyAction.DeleteSelectedItems)
            {
                foreach (DiagramItem item in diagram.Selection.Items.ToList())
                {
                    diagram.RemoveItem(item);
                }
            }
        }
    }
}
