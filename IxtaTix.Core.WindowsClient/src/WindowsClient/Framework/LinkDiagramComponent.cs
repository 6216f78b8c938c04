using System.Drawing;
using IxtaTix.ObjectModel.Framework;
using MindFusion.Diagramming;

namespace IxtaTix.WindowsClient.Framework
{
    /// <summary>
    /// A palette tool for one kind of transition entity (its ComponentType equals CommonName). A link drawn on the
    /// canvas becomes a new transition; its control points and anchors are kept in the entity.
    /// </summary>
    public abstract class LinkDiagramComponent : DiagramComponent
    {
        protected LinkDiagramComponent(IDiagramView view) : base(view)
        {
        }

        /// <summary>Makes a new transition of this kind from origin to destination, or null to refuse.</summary>
        protected abstract IDiagramTransitionEntity CreateTransition(IDiagramShapeEntity origin, IDiagramShapeEntity destination);

        private bool IsMine(DiagramLink link)
        {
            IDiagramTransitionEntity transition = link.Tag as IDiagramTransitionEntity;
            return transition != null && transition.ComponentType == CommonName;
        }

        /// <summary>Makes the link of a transition entity between two existing nodes.</summary>
        public virtual DiagramLink CreateLink(IDiagramTransitionEntity link, DiagramNode originNode, DiagramNode destNode, Diagram diagram)
        {
            DiagramLink diagramLink = new DiagramLink(diagram, originNode, destNode);
            diagramLink.Tag = link;
            diagramLink.OriginAnchor = link.OriginAnchor;
            diagramLink.DestinationAnchor = link.DestinationAnchor;
            if (link.ControlPoint1 != PointF.Empty || link.ControlPoint4 != PointF.Empty)
            {
                diagramLink.ControlPoints.AddRange(new[] { link.ControlPoint1, link.ControlPoint2, link.ControlPoint3, link.ControlPoint4 });
            }
            SetLinkStyle(diagramLink);
            return diagramLink;
        }

        /// <summary>A new link with no entity yet gets one from this component, when its ends are shapes.</summary>
        public virtual void InitializeLink(DiagramLink link)
        {
            IDiagramShapeEntity origin = link.Origin.Tag as IDiagramShapeEntity;
            IDiagramShapeEntity destination = link.Destination.Tag as IDiagramShapeEntity;
            if (link.Tag != null || origin == null || destination == null)
            {
                return;
            }
            IDiagramTransitionEntity transition = CreateTransition(origin, destination);
            if (transition != null)
            {
                link.Tag = transition;
                SetLinkStyle(link);
                UpdateLinkData(link);
            }
        }

        /// <summary>
        /// False when an edit moved one of this component's links onto other shapes: a transition's ends can't
        /// change, so the link is put back.
        /// </summary>
        public virtual bool ProcessLinkChange(DiagramLink link)
        {
            if (!IsMine(link))
            {
                return true;
            }
            IDiagramTransitionEntity transition = (IDiagramTransitionEntity)link.Tag;
            IDiagramShapeEntity origin = link.Origin.Tag as IDiagramShapeEntity;
            IDiagramShapeEntity destination = link.Destination.Tag as IDiagramShapeEntity;
            return origin != null && origin.AllTransitions.Contains(transition) && destination != null && destination.GuidAsString == transition.Destination;
        }

        /// <summary>Stores a link's control points and anchors in its transition.</summary>
        public virtual void UpdateLinkData(DiagramLink link)
        {
            if (!IsMine(link) || link.ControlPoints.Count < 4)
            {
                return;
            }
            IDiagramTransitionEntity transition = (IDiagramTransitionEntity)link.Tag;
            int last = link.ControlPoints.Count - 1;
            transition.ControlPoint1 = link.ControlPoints[0];
            transition.ControlPoint2 = link.ControlPoints[1];
            transition.ControlPoint3 = link.ControlPoints[last - 1];
            transition.ControlPoint4 = link.ControlPoints[last];
            transition.OriginAnchor = link.OriginAnchor;
            transition.DestinationAnchor = link.DestinationAnchor;
        }

        /// <summary>Puts a link back where its transition says.</summary>
        public virtual void RestoreLinkData(DiagramLink link)
        {
            if (!IsMine(link))
            {
                return;
            }
            IDiagramTransitionEntity transition = (IDiagramTransitionEntity)link.Tag;
            link.OriginAnchor = transition.OriginAnchor;
            link.DestinationAnchor = transition.DestinationAnchor;
            link.ControlPoints.Clear();
            link.ControlPoints.AddRange(new[] { transition.ControlPoint1, transition.ControlPoint2, transition.ControlPoint3, transition.ControlPoint4 });
        }

        /// <summary>Gives this component's links their look: a Bezier curve showing the transition's name.</summary>
        public virtual void SetLinkStyle(DiagramLink link)
        {
            if (!IsMine(link))
            {
                return;
            }
            link.Style = LinkStyle.Bezier;
            IHasName named = link.Tag as IHasName;
            link.Text = named != null ? named.Name : string.Empty;
        }

        public override void ToolSelected()
        {
            View.DiagramView.Behavior = Behavior.LinkTables;
        }
    }
}
