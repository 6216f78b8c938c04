// Stand-in for MindFusion's AnnealLayout (see MindFusion.csproj): a plain layered arrangement, not simulated annealing.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace MindFusion.Diagramming.Layout
{
    /// <summary>
    /// Places the nodes in columns by their link distance from Root (the first node when unset), each column a
    /// stack of nodes, with Margins around and between them. With SplitGraph each unconnected group is laid out on
    /// its own, one group below another. Links are then routed afresh between their kept anchors.
    /// </summary>
    public class AnnealLayout : IDisposable
    {
        public SizeF Margins { get; set; } = new SizeF(10, 10);
        public bool SplitGraph { get; set; }
        public DiagramNode Root { get; set; }
        public MultipleGraphsPlacement MultipleGraphsPlacement { get; set; }
        public Anchoring Anchoring { get; set; }

        public bool Arrange(Diagram diagram)
        {
            List<DiagramNode> pending = diagram.Nodes.ToList();
            if (Root != null && pending.Remove(Root))
            {
                pending.Insert(0, Root);
            }
            float top = diagram.Bounds.Top + Margins.Height;
            Dictionary<DiagramNode, int> level = new Dictionary<DiagramNode, int>();
            while (pending.Count > 0)
            {
                // Breadth-first over links in both directions from the first pending node.
                List<DiagramNode> group = new List<DiagramNode>();
                Queue<DiagramNode> queue = new Queue<DiagramNode>();
                level[pending[0]] = 0;
                queue.Enqueue(pending[0]);
                while (queue.Count > 0)
                {
                    DiagramNode node = queue.Dequeue();
                    group.Add(node);
                    pending.Remove(node);
                    foreach (DiagramLink link in node.GetAllLinks())
                    {
                        DiagramNode next = link.Origin == node ? link.Destination : link.Origin;
                        if (!level.ContainsKey(next) && (SplitGraph || pending.Contains(next)))
                        {
                            level[next] = level[node] + 1;
                            queue.Enqueue(next);
                        }
                    }
                    if (!SplitGraph && queue.Count == 0 && pending.Count > 0)
                    {
                        level[pending[0]] = 0;
                        queue.Enqueue(pending[0]);
                    }
                }
                float left = diagram.Bounds.Left + Margins.Width;
                float bottom = top;
                foreach (IGrouping<int, DiagramNode> column in group.GroupBy(n => level[n]).OrderBy(c => c.Key))
                {
                    float y = top;
                    foreach (DiagramNode node in column)
                    {
                        node.SetBounds(new RectangleF(left, y, node.Bounds.Width, node.Bounds.Height), false, false);
                        y += node.Bounds.Height + Margins.Height;
                    }
                    left += column.Max(n => n.Bounds.Width) + Margins.Width;
                    bottom = Math.Max(bottom, y);
                }
                top = bottom;
            }
            foreach (DiagramLink link in diagram.Links)
            {
                link.Route();
            }
            diagram.Invalidate();
            return true;
        }

        public void Dispose()
        {
        }
    }
}
