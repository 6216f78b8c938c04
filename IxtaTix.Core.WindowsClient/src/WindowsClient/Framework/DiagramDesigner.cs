/*
 * Hosts a MindFusion diagram inside a WinForms control and routes edits between the diagram and
 * pluggable DiagramComponent tools. Initialize registers the tools, turning each into a toolbar
 * button and, for shape and link tools, a "New ..." context-menu entry. SetDiagramOwner then binds
 * an owner's Diagram, hooks the diagram's events and selects the default select tool. From there,
 * drawing, selection, modification and link events are forwarded to every matching component, and
 * edits open action sets in the owner's UndoManager. Many members read currentDiagram or
 * currentDiagramOwner, so they expect SetDiagramOwner to have run first; BuildDiagramItems and
 * ShowEditor also rely on the components registered by Initialize.
 */
using MindFusion.Common;
using MindFusion.Diagramming;
using MindFusion.Diagramming.WinForms;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.Core.WindowsClient.Framework;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using MindFusion.Drawing;
using System.Drawing;

namespace IxtaTix.WindowsClient.Framework
{
    public partial class DiagramDesigner : UserControl, IDiagramView
    {
        /// <summary>
        /// Default tool, built in the constructor with this control. Initialize appends it after
        /// the supplied components, and SetDiagramOwner, DeSelectTool and the "Select" menu item
        /// all return to it.
        /// </summary>
        public SelectComponent SelectComponent;

        /// <summary>
        /// Editor most recently returned by ShowEditor; RefreshEditor reloads it from its own
        /// EntityObject.
        /// </summary>
        private BaseComponentUI currentEditor;
        /// <summary>
        /// Owner bound by SetDiagramOwner; its UndoManager receives every AddUserActionSet and Undo
        /// call made here.
        /// </summary>
        private IHasDiagram currentDiagramOwner;
        /// <summary>
        /// Same Diagram instance that SetDiagramOwner assigns to diagramView.Diagram; ConnectEvents
        /// and DisconnectEvents attach to and detach from this instance.
        /// </summary>
        private Diagram currentDiagram;
        /// <summary>
        /// Component whose button is checked. TriggerTool runs it on a click in the view and then
        /// falls back to SelectComponent.
        /// </summary>
        private DiagramComponent activeTool;
        /// <summary>
        /// Registered tools in registration order, with SelectComponent last. Lookups match on
        /// CommonName and act on every match, so two components sharing a name both act; for
        /// example, BuildDiagramItems would create two shapes for one entity.
        /// </summary>
        private List<DiagramComponent> diagramToolComponents = new List<DiagramComponent>();
        /// <summary>
        /// Point.Empty means no button press is pending. box_MouseDown records the press point, and
        /// box_MouseMove clears it again once a drag starts.
        /// </summary>
        private Point dragStartPoint = Point.Empty;
        /// <summary>
        /// Starts true and is set true again when a press lands on a free anchor; while it is true,
        /// diagramView_MouseUp puts the view back into Modify behavior.
        /// </summary>
        private bool dragLinkEnabled = true;

        /// <summary>
        /// Raised by the Copy Shapes menu item with that item as sender; subscribers do the
        /// copying.
        /// </summary>
        public event EventHandler CopyRequested;
        /// <summary>
        /// Raised by the Paste Shapes menu item; subscribers do the pasting.
        /// </summary>
        public event EventHandler PasteRequested;

        /// <summary>
        /// Text of the header label at the top of the control.
        /// </summary>
        public string TitleText
        {
            get { return labelTitle.Text; }
            set { labelTitle.Text = value; }
        }
        /// <summary>
        /// Text of the header link that opens the object list built by ShowItemsClicked.
        /// </summary>
        public string SelectorText
        {
            get { return linkLabel1.Text; }
            set { linkLabel1.Text = value; }
        }
        /// <summary>
        /// Returns the live list rather than a copy, so anything added through it takes part in
        /// every later name lookup.
        /// </summary>
        public List<DiagramComponent> DiagramToolComponents
        {
            get { return this.diagramToolComponents; }
        }

        /// <summary>
        /// Hidden from the designer's property grid; gives callers direct access to the hosted
        /// view.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public DiagramView DiagramView
        {
            get
            {
                return this.diagramView;
            }
        }
        /// <summary>
        /// Holds at most one entry, the diagram's ActiveItem. The list is empty when there is no
        /// active item or it has no Tag, and it holds null when the Tag is not an EntityBase.
        /// </summary>
        public List<EntityBase> SelectedItems
        {
            get
            {
                List<EntityBase> entities = new List<EntityBase>();

                // Dereferences currentDiagram, so reading this before SetDiagramOwner fails.
                if (currentDiagram.ActiveItem != null && currentDiagram.ActiveItem.Tag != null)
                {
                    entities.Add(currentDiagram.ActiveItem.Tag as EntityBase);
                }
                return entities;
            }
        }
        /// <summary>
        /// Unlike SelectedItems, collects every selected item in Items order. An item whose Tag is
        /// not an EntityBase contributes a null entry.
        /// </summary>
        public List<EntityBase> HighlightedItems
        {
            get
            {
                List<EntityBase> enityBases = new List<EntityBase>();
                foreach (DiagramItem item in currentDiagram.Items)
                {
                    if (item.Selected)
                    {
                        enityBases.Add(item.Tag as EntityBase);
                    }
                }
                return enityBases;
            }
        }

        /// <summary>
        /// Raised at the end of currentDiagram_SelectionChanged, after link colors are updated,
        /// with the diagram's original sender and arguments.
        /// </summary>
        public event EventHandler SelectedItemsChanged;

        /// <summary>
        /// InitializeComponent must run first because the fields used below, such as diagramView,
        /// are created there. The find state starts with index 0 and empty text, so FindNext does
        /// nothing until Find has run.
        /// </summary>
        public DiagramDesigner()
        {
            InitializeComponent();
            this.SelectComponent = new SelectComponent(this);
            diagramView.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            FindNodeIndex = 0;
            TextToSearch = String.Empty;
        }

        /// <summary>
        /// Registers tools and builds their UI. Each component gets a 31x31 image-only button
        /// docked to the top of panelToolBarItems, with click, drag and tooltip handlers attached.
        /// The component keeps a back reference to its button through Button.
        /// </summary>
        public void Initialize(params DiagramComponent[] components)
        {
            diagramToolComponents.AddRange(components);

            // Added after the supplied components, so SelectComponent is always the last entry and
            // gets the last button.
            diagramToolComponents.Add(this.SelectComponent);

            foreach (DiagramComponent component in diagramToolComponents)
            {
                ApplicationFlatButton box = new ApplicationFlatButton();
                box.Tag = component;
                component.Button = box;
                box.Image = component.ComponentImage;
                box.Click += ToolButtonClicked;
                box.DrawBorder = true;
                box.MouseDown += box_MouseDown;
                box.MouseMove += box_MouseMove;
                box.MouseUp += box_MouseUp;
                box.QueryContinueDrag += LabelDrag_QueryContinueDrag;
                box.Dock = DockStyle.Top;
                box.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
                box.ImageAlign = ContentAlignment.MiddleLeft;
                box.TextImageRelation = TextImageRelation.ImageBeforeText;
                box.ForeColor = System.Drawing.Color.DimGray;
                this.toolTipManager1.AddToolTip(box, component.CommonName, component.ToolTipText);
                box.AutoSize = false;
                box.Size = new System.Drawing.Size(31, 31);
                box.Text = "";
                box.ImageAlign = ContentAlignment.MiddleCenter;
                // Only shape and link tools get a context-menu entry. A shape named "State" would
                // produce "New State Shape", and a link named "Transition" would produce "New
                // Transition".
                if (component is ShapeDiagramComponent || component is LinkDiagramComponent)
                {
                    ToolStripMenuItem menuItem = new ToolStripMenuItem("New " + component.CommonName, component.ComponentImage);
                    menuItem.Click += ToolMenuClicked;
                    component.MenuItem = menuItem;
                    menuItem.Tag = component;
                    if (component is ShapeDiagramComponent)
                    {
                        menuItem.Text += " Shape";
                    }
                    // Index 1 is just below the "Select" item. Each later insert pushes earlier
                    // ones down, so these entries appear in reverse registration order.
                    this.contextMenuStripMain.Items.Insert(1, menuItem);
                }
                this.panelToolBarItems.Controls.Add(box);
                box.SendToBack();
            }
        }

        /// <summary>
        /// Fills the owner's Diagram from its entities in two passes. All nodes are created first
        /// so that the link pass can find both ends of every transition. The method expects
        /// diagramOwner.Diagram to already hold a Diagram, such as one produced by CreateDiagram.
        /// </summary>
        public void BuildDiagramItems(IHasDiagram diagramOwner)
        {
            Diagram diagram = diagramOwner.Diagram as Diagram;

            foreach (IDiagramShapeEntity shape in diagramOwner.DiagramNodeEntities)
            {
                foreach (DiagramComponent component in diagramToolComponents)
                {
                    // A shape is created by each ShapeDiagramComponent whose CommonName equals the
                    // entity's ComponentType. An entity with no matching component gets no node,
                    // and its transitions are skipped later because no origin node is found.
                    if (component.CommonName == shape.ComponentType && component is ShapeDiagramComponent)
                    {
                        ShapeNode sn = (component as ShapeDiagramComponent).CreateShape(shape, false);
                        diagram.Nodes.Add(sn);
                    }
                }
            }
            // Second pass. For each transition, the origin node is the one whose Tag has the
            // owning entity's GuidAsString, and the destination is the one whose Tag GuidAsString
            // equals link.Destination. For example, a transition on A whose Destination is B's
            // guid links A's node to B's node.
            foreach (IDiagramShapeEntity shape in diagramOwner.DiagramNodeEntities)
            {
                foreach (IDiagramTransitionEntity link in shape.AllTransitions)
                {
                    if (link != null)
                    {
                        DiagramNode destNode = null;
                        DiagramNode originNode = null;

                        foreach (DiagramNode node in diagram.Nodes)
                        {
                            // Assumes every node's Tag is an IDiagramShapeEntity, as the first
                            // pass produces.
                            IDiagramShapeEntity shapeInfo = node.Tag as IDiagramShapeEntity;
                            if (shapeInfo.GuidAsString == shape.GuidAsString)
                            {
                                originNode = node;
                            }
                            if (shapeInfo.GuidAsString == link.Destination)
                            {
                                destNode = node;
                            }
                        }
                        // Transitions whose destination has no node are dropped without a link.
                        if (originNode != null && destNode != null)
                        {
                            foreach (DiagramComponent component in diagramToolComponents)
                            {
                                if (component.CommonName == link.ComponentType)
                                {
                                    if (component is LinkDiagramComponent)
                                    {
                                        DiagramLink diagramLink = (component as LinkDiagramComponent).CreateLink(link, originNode, destNode, diagram);
                                        diagram.Links.Add(diagramLink);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Binds a new owner. The order matters: detach from the old diagram first, so its handlers
        /// stop firing; swap the diagram; size its bounds; scroll home; then attach events to the
        /// new diagram before selecting the tool and refreshing text. The setup runs while the
        /// owner's undo tracking is suspended.
        /// </summary>
        public void SetDiagramOwner(IHasDiagram diagramOwner)
        {
            if (currentDiagram != null)
            {
                DisconnectEvents();
            }
            currentDiagramOwner = diagramOwner;

            currentDiagramOwner.UndoManager.SuspendUndoTracking = true;

            // Sets both the view's diagram and currentDiagram in one statement, so ConnectEvents
            // attaches to the diagram now shown.
            this.diagramView.Diagram = this.currentDiagram = diagramOwner.Diagram as Diagram;
            // The extents start at 0, and only maxX and maxY feed the new bounds, which always
            // start at the origin. For example, items reaching right 120 and bottom 80 give bounds
            // (0, 0, 130, 90), and an empty diagram gives 10 by 10.
            float minY = 0;
            float maxX = 0;
            float minX = 0;
            float maxY = 0;
            foreach (DiagramItem item in this.diagramView.Diagram.Items)
            {
                var bounds = item.GetBounds();
                if (bounds.Top < minY)
                {
                    minY = bounds.Top;
                }
                if (bounds.Left < minX)
                {
                    minX = bounds.Left;
                }
                if (bounds.Right > maxX)
                {
                    maxX = bounds.Right;
                }
                if (bounds.Bottom > maxY)
                {
                    maxY = bounds.Bottom;
                }
            }
            this.diagramView.Diagram.Bounds = new RectangleF(0, 0, maxX + 10, maxY + 10);

            this.diagramView.ScrollX = 0;
            this.diagramView.ScrollY = 0;

            ConnectEvents();
            // Resets any tool left active from the previous owner and rechecks the select button.
            SelectTool(SelectComponent);
            UpdateTextValues();

            currentDiagramOwner.UndoManager.SuspendUndoTracking = false;
        }

        /// <summary>
        /// Returns the diagram's live node collection, so it only covers nodes and not links.
        /// </summary>
        public MindFusion.Diagramming.DiagramNodeCollection GetNodes()
        {
            return this.currentDiagram.Nodes;
        }
        /// <summary>
        /// Any handler added here must also be removed in DisconnectEvents, or it stays attached to
        /// a diagram after the owner changes.
        /// </summary>
        private void ConnectEvents()
        {
            currentDiagram.DrawAnchorPoint += DrawCustomAnchor;
            currentDiagram.DrawNode += DrawCustomShape;
            currentDiagram.DrawAdjustmentHandles += DrawSelection;
            currentDiagram.HitTestAdjustmentHandles += MoveHitTest;
            currentDiagram.LinkCreated += currentDiagram_LinkCreated;
            currentDiagram.LinkModified += currentDiagram_LinkModified;
            currentDiagram.NodeModified += CurrentDiagram_NodeModified;
            currentDiagram.SelectionChanged += currentDiagram_SelectionChanged;
        }
        private void DisconnectEvents()
        {
            currentDiagram.DrawAnchorPoint -= DrawCustomAnchor;
            currentDiagram.DrawAdjustmentHandles -= DrawSelection;
            currentDiagram.DrawNode -= DrawCustomShape;
            currentDiagram.HitTestAdjustmentHandles -= MoveHitTest;
            currentDiagram.LinkCreated -= currentDiagram_LinkCreated;
            currentDiagram.LinkModified -= currentDiagram_LinkModified;
            currentDiagram.NodeModified -= CurrentDiagram_NodeModified;
            currentDiagram.SelectionChanged -= currentDiagram_SelectionChanged;
        }
        /// <summary>
        /// Ends an anchor drag started in diagramView_MouseDown by returning the view to Modify
        /// behavior.
        /// </summary>
        private void diagramView_MouseUp(object sender, MouseEventArgs e)
        {
            if (dragLinkEnabled)
            {
                diagramView.Behavior = Behavior.Modify;
            }
        }
        /// <summary>
        /// Converts the press from client pixels to document units. If the press lands on a free
        /// outgoing anchor, the view switches to LinkTables so the drag draws a new link.
        /// </summary>
        private void diagramView_MouseDown(object sender, MouseEventArgs e)
        {
            System.Drawing.PointF pt = diagramView.ClientToDoc(e.Location);
            AnchorPoint ap = GetAnchorAt(pt);
            if (ap != null)
            {
                diagramView.Behavior = Behavior.LinkTables;
                dragLinkEnabled = true;
            }
        }
        /// <summary>
        /// Scans nodes within 10 document units of the point that have an anchor pattern. Anchor X
        /// and Y are percentages of the node bounds: for bounds (10, 20, 40, 30), an anchor at (50,
        /// 100) sits at (30, 50). The anchor is returned when the point is within 1 unit of it, it
        /// allows outgoing links, and it is not marked in use.
        /// </summary>
        AnchorPoint GetAnchorAt(PointF point)
        {
            foreach (DiagramNode node in currentDiagram.Nodes)
            {
                if (node.ContainsPoint(point, 10) && node.AnchorPattern != null)
                {
                    int index = 0;
                    foreach (AnchorPoint p in node.AnchorPattern.Points)
                    {
                        bool anchorInUse = false;
                        // Only the first outgoing link leaving from this anchor index is checked.
                        // The anchor counts as in use only when that link is currently selected.
                        foreach (DiagramLink link in node.OutgoingLinks)
                        {
                            if (link.OriginAnchor == index)
                            {
                                anchorInUse = link.Selected;
                                break;
                            }
                        }
                        if (p.AllowOutgoing && !anchorInUse)
                        {
                            RectangleF r = node.Bounds;
                            PointF ctr = new PointF(r.Width * p.X / 100 + r.X, r.Height * p.Y / 100 + r.Y);
                            if (ComputeDistance(ctr, point) < 1f)
                            {
                                return p;
                            }
                        }
                        // index counts every anchor point, including skipped ones, so it stays
                        // aligned with OriginAnchor.
                        index++;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Plain Euclidean distance; for example, (0,0) to (3,4) gives 5.
        /// </summary>
        static double ComputeDistance(PointF start, PointF end)
        {
            return Math.Sqrt(Math.Pow(end.X - start.X, 2) + Math.Pow(end.Y - start.Y, 2));
        }
        /// <summary>
        /// Recolors links on every selection change. All links are first reset to a thin gray pen.
        /// Then incoming links of each selected node turn LightSalmon and outgoing links turn
        /// DodgerBlue. A link joining two selected nodes keeps the color applied last in selection
        /// order.
        /// </summary>
        private void currentDiagram_SelectionChanged(object sender, EventArgs e)
        {
            foreach (DiagramLink link in currentDiagram.Links)
            {
                link.Pen = new MindFusion.Drawing.Pen(System.Drawing.Color.Gray, 0);
                link.HeadBrush = new MindFusion.Drawing.SolidBrush(System.Drawing.Color.WhiteSmoke);
            }
            foreach (ShapeNode node in currentDiagram.Selection.Nodes)
            {
                foreach (DiagramLink link in node.IncomingLinks)
                {
                    link.Pen = new MindFusion.Drawing.Pen(System.Drawing.Color.LightSalmon, 0.5f);
                    link.HeadBrush = new MindFusion.Drawing.SolidBrush(System.Drawing.Color.LightSalmon);
                }
                foreach (DiagramLink link in node.OutgoingLinks)
                {
                    link.Pen = new MindFusion.Drawing.Pen(System.Drawing.Color.DodgerBlue, 0.5f);
                    link.HeadBrush = new MindFusion.Drawing.SolidBrush(System.Drawing.Color.DodgerBlue);
                }
            }
            if (this.SelectedItemsChanged != null)
                this.SelectedItemsChanged(sender, e);
        }
        /// <summary>
        /// Draws its own selection frame from the item's bounds, truncated to whole units. The
        /// active item gets a half-transparent DodgerBlue frame and other selected items a
        /// half-transparent gray one.
        /// </summary>
        private void DrawSelection(object sender, MindFusion.Diagramming.DrawItemEventArgs e)
        {
            RectangleF r = e.Item.GetBounds();

            if (e.Item == currentDiagram.ActiveItem)
            {
                e.Graphics.DrawRectangle(new System.Drawing.Pen(new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(128, System.Drawing.Color.DodgerBlue)), 1), new Rectangle((int)r.X, (int)r.Y, (int)r.Width, (int)r.Height));
            }
            else
            {
                e.Graphics.DrawRectangle(new System.Drawing.Pen(new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(128, System.Drawing.Color.Gray)), 1), new Rectangle((int)r.X, (int)r.Y, (int)r.Width, (int)r.Height));
            }
        }
        /// <summary>
        /// Sets HitResult to 0x8 for any mouse position inside a shape node's bounds. Other items,
        /// and points outside the bounds, keep the result the diagram computed.
        /// </summary>
        private void MoveHitTest(object sender, HitTestEventArgs e)
        {
            ShapeNode node = e.Item as ShapeNode;
            if (node != null)
            {
                if (node.Bounds.Contains(e.MousePosition))
                {
                    e.HitResult = 0x8;
                }
            }
        }
        /// <summary>
        /// Every ShapeDiagramComponent receives every anchor-draw event, so any filtering by node
        /// type is left to the component.
        /// </summary>
        private void DrawCustomAnchor(object sender, DrawAnchorPointEventArgs e)
        {
            foreach (DiagramComponent component in diagramToolComponents)
            {
                if (component is ShapeDiagramComponent)
                {
                    (component as ShapeDiagramComponent).DrawCustomAnchor(e);
                }
            }
        }
        /// <summary>
        /// Same dispatch as DrawCustomAnchor: every shape component sees every node drawn.
        /// </summary>
        private void DrawCustomShape(object sender, DrawNodeEventArgs e)
        {
            foreach (DiagramComponent component in diagramToolComponents)
            {
                if (component is ShapeDiagramComponent)
                {
                    (component as ShapeDiagramComponent).DrawCustomShape(e);
                }
            }
        }

        /// <summary>
        /// Selects the item tagged with the entity. When no item carries it, nothing changes, and
        /// the existing selection is not cleared either.
        /// </summary>
        public void ChangeSelection(EntityBase entity, bool clearSelection)
        {
            DiagramItem selectedNode = GetDiagramNode(entity);

            if (selectedNode != null)
            {
                if (clearSelection)
                {
                    foreach (DiagramItem node in currentDiagram.Items)
                    {
                        node.Selected = false;
                    }
                }
                selectedNode.Selected = true;
            }
        }
        /// <summary>
        /// Compares Tag by reference and searches nodes before links. It returns the first match,
        /// or null when the entity has no item.
        /// </summary>
        public DiagramItem GetDiagramNode(EntityBase entityBase)
        {
            foreach (DiagramNode shape in diagramView.Diagram.Nodes)
            {
                if (shape.Tag == entityBase)
                {
                    return shape;
                }
            }
            foreach (DiagramLink shape in diagramView.Diagram.Links)
            {
                if (shape.Tag == entityBase)
                {
                    return shape;
                }
            }
            return null;
        }
        /// <summary>
        /// Handles MouseClick on the view. Every click opens a new undo action set, even when the
        /// tool creates nothing. The active tool runs against the owner, any entity it returns
        /// becomes the sole selection, and the tool reverts to SelectComponent. After a revert
        /// activeTool is SelectComponent, so ordinary clicks also reach
        /// SelectComponent.TriggerTool.
        /// </summary>
        private void TriggerTool(Object sender, MouseEventArgs e)
        {
            currentDiagramOwner.UndoManager.AddUserActionSet();

            if (activeTool != null)
            {
                var entityBase = activeTool.TriggerTool(currentDiagramOwner);
                if (entityBase != null)
                {
                    ChangeSelection(entityBase, true);
                }
                DeSelectTool();
            }
        }
        /// <summary>
        /// Opens an action set and then lets each link component judge the change. A component that
        /// accepts it writes the link back into its data; one that rejects it restores the link
        /// from its data. Every LinkDiagramComponent is asked, not just the one that made the link.
        /// </summary>
        private void currentDiagram_LinkModified(object sender, MindFusion.Diagramming.LinkEventArgs e)
        {
            currentDiagramOwner.UndoManager.AddUserActionSet();
            foreach (DiagramComponent component in diagramToolComponents)
            {
                if (component is LinkDiagramComponent)
                {
                    if ((component as LinkDiagramComponent).ProcessLinkChange(e.Link))
                    {
                        (component as LinkDiagramComponent).UpdateLinkData(e.Link);
                    }
                    else
                    {
                        (component as LinkDiagramComponent).RestoreLinkData(e.Link);
                    }
                }
            }
        }
        /// <summary>
        /// Time of the last NodeModified event, used to group rapid modifications into one undo
        /// step.
        /// </summary>
        private DateTime lastUndoTime = DateTime.Now;

        /// <summary>
        /// A new action set starts only when more than 500 ms have passed since the previous
        /// NodeModified. Because the time is refreshed on every call, events at 0, 300 and 700 ms
        /// share one set, and one at 1300 ms starts a new set. Shape components then update the
        /// node's data, and link components update every link attached to it.
        /// </summary>
        private void CurrentDiagram_NodeModified(object sender, MindFusion.Diagramming.NodeEventArgs e)
        {
            if ((DateTime.Now - lastUndoTime).TotalMilliseconds > 500)
            {
                currentDiagramOwner.UndoManager.AddUserActionSet();
            }
            lastUndoTime = DateTime.Now;

            if (e.Node != null)
            {
                // A node that is not a ShapeNode becomes null here and is passed on as null.
                ShapeNode node = e.Node as ShapeNode;
                foreach (DiagramComponent component in diagramToolComponents)
                {
                    if (component is ShapeDiagramComponent)
                    {
                        (component as ShapeDiagramComponent).UpdateShapeInformation(node);
                    }
                }
                foreach (DiagramComponent component in diagramToolComponents)
                {
                    if (component is LinkDiagramComponent)
                    {
                        foreach (DiagramLink link in node.GetAllLinks())
                        {
                            (component as LinkDiagramComponent).UpdateLinkData(link);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Each link component initializes a newly drawn link, inside a fresh action set.
        /// </summary>
        private void currentDiagram_LinkCreated(object sender, MindFusion.Diagramming.LinkEventArgs e)
        {
            currentDiagramOwner.UndoManager.AddUserActionSet();
            foreach (DiagramComponent component in diagramToolComponents)
            {
                if (component is LinkDiagramComponent)
                {
                    (component as LinkDiagramComponent).InitializeLink(e.Link);
                }
            }
        }

        /// <summary>
        /// Removes the first item tagged with the entity. First every component of the matching
        /// kind is asked through DeleteItem: shape components for nodes, link components for links.
        /// If any of them returns false, the method returns and the item stays in the diagram.
        /// </summary>
        public void DeleteObject(EntityBase objectToDelete)
        {
            foreach (DiagramItem shape in currentDiagram.Items)
            {
                if (shape.Tag == objectToDelete)
                {
                    foreach (DiagramComponent component in diagramToolComponents)
                    {
                        if (shape is DiagramNode && component is ShapeDiagramComponent)
                        {
                            if (!component.DeleteItem(shape))
                            {
                                return;
                            }
                        }
                        else if (shape is DiagramLink && component is LinkDiagramComponent)
                        {
                            if (!component.DeleteItem(shape))
                            {
                                return;
                            }
                        }
                    }
                    this.currentDiagram.Items.Remove(shape);
                    // Stops the enumeration right after the removal, so Items is not iterated
                    // after it has changed.
                    break;
                }
            }
        }

        /// <summary>
        /// Records where the press started on a tool button so box_MouseMove can tell a drag from a
        /// click.
        /// </summary>
        private void box_MouseDown(object sender, MouseEventArgs e)
        {
            dragStartPoint = e.Location;
        }
        /// <summary>
        /// Starts a drag once the pointer has moved more than 5 pixels from the press; for example,
        /// (10,10) to (14,14) is about 5.66. The drag data is the tool's CommonName as text. The
        /// start point is cleared afterwards so one press starts only one drag.
        /// </summary>
        private void box_MouseMove(object sender, MouseEventArgs e)
        {
            if (dragStartPoint != Point.Empty &&
              Math.Sqrt(Math.Pow(e.X - dragStartPoint.X, 2) + Math.Pow(e.Y - dragStartPoint.Y, 2)) > 5)
            {
                Control ctrl = sender as Button;
                DiagramComponent component = ctrl.Tag as DiagramComponent;
                ctrl.DoDragDrop(component.CommonName, DragDropEffects.Copy);
                dragStartPoint = Point.Empty;
            }
        }
        /// <summary>
        /// Releasing without dragging clears the pending press, and the Click handler then handles
        /// the button.
        /// </summary>
        private void box_MouseUp(object sender, MouseEventArgs e)
        {
            dragStartPoint = Point.Empty;
        }

        /// <summary>
        /// Accepts a copy only when the dragged text equals the CommonName of a
        /// ShapeDiagramComponent. Otherwise the effect is left as it was, so link tools and foreign
        /// text are refused.
        /// </summary>
        private void diagramView_DragEnter(object sender, DragEventArgs e)
        {
            foreach (DiagramComponent component in diagramToolComponents)
            {
                if (e.Data.GetDataPresent(DataFormats.Text) && e.Data.GetData(DataFormats.Text).ToString().Equals(component.CommonName) && component is ShapeDiagramComponent)
                {
                    e.Effect = DragDropEffects.Copy;
                }
            }
        }

        /// <summary>
        /// Finds the dropped tool by name and its button among the toolbar buttons. It then selects
        /// the tool as if its button were clicked and immediately runs TriggerTool, which creates
        /// the item and reverts to the select tool. Neither handler reads the event args built
        /// here.
        /// </summary>
        private void diagramView_DragDrop(object sender, DragEventArgs e)
        {
            foreach (DiagramComponent component in diagramToolComponents)
            {
                if (e.Data.GetData(DataFormats.Text).ToString().Equals(component.CommonName))
                {
                    foreach (Control ctrl in panelToolBarItems.Controls)
                    {
                        if (ctrl == component.Button)
                        {
                            ToolButtonClicked(ctrl, new MouseEventArgs(MouseButtons, 0, MousePosition.X, MousePosition.Y, 0));
                            TriggerTool(ctrl, new MouseEventArgs(MouseButtons, 0, MousePosition.X, MousePosition.Y, 0));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// During a tool-button drag, once the left button is no longer held while the pointer lies
        /// inside the button's Location and Size rectangle, measured against borderedPanelToolBar
        /// client coordinates, the drag is cancelled and handled as a button click.
        /// </summary>
        private void LabelDrag_QueryContinueDrag(object sender, QueryContinueDragEventArgs e)
        {
            Control ctrl = sender as Control;
            Rectangle dragBounds = new Rectangle(ctrl.Location, new Size(ctrl.Width, ctrl.Height));
            if (MouseButtons != System.Windows.Forms.MouseButtons.Left && dragBounds.Contains(borderedPanelToolBar.PointToClient(MousePosition)))
            {
                e.Action = DragAction.Cancel;
                ToolButtonClicked(sender, new MouseEventArgs(MouseButtons, 0, MousePosition.X, MousePosition.Y, 0));
            }
        }
        /// <summary>
        /// The zoom bar's level is converted to a whole number before becoming the view's
        /// ZoomFactor.
        /// </summary>
        private void ChangeZoom(object sender, EventArgs e)
        {
            this.DiagramView.ZoomFactor = Convert.ToInt32(this.zoomBar1.ZoomLevel);
        }

        private void PrintDiagram(object sender, EventArgs e)
        {
            this.diagramView.Print();
        }

        /// <summary>
        /// Opens the main menu under the actions button. The Opening handler then sees the cursor
        /// outside the view and stores the fallback point, so shapes created from this menu land
        /// near the view's top-left.
        /// </summary>
        private void buttonShowActions_Click(object sender, EventArgs e)
        {
            this.contextMenuStripMain.Show(this.buttonShowActions, new Point(0, this.buttonShowActions.Height));
        }

        /// <summary>
        /// Lays out the whole diagram again after a Yes answer, and does nothing when the owner has
        /// no entities. AnnealLayout is rooted at the first entity's node and keeps anchors. Then
        /// every link is restyled and written back through each link component, every shape's data
        /// is updated, and the diagram is resized to fit with a margin of 20.
        /// </summary>
        private void RecreateDiagram(object sender, EventArgs e)
        {
            if (System.Windows.Forms.MessageBox.Show("Are you sure you want to re-layout the diagram", "Layout", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
            {
                if (currentDiagramOwner.DiagramNodeEntities.Count > 0)
                {
                    using (MindFusion.Diagramming.Layout.AnnealLayout layout = new MindFusion.Diagramming.Layout.AnnealLayout { Margins = new System.Drawing.SizeF(20, 20), SplitGraph = true })
                    {
                        layout.Root = (DiagramNode)GetDiagramNode(currentDiagramOwner.DiagramNodeEntities[0] as EntityBase);
                        layout.MultipleGraphsPlacement = MindFusion.Diagramming.Layout.MultipleGraphsPlacement.MinimalArea;
                        layout.Anchoring = Anchoring.Keep;

                        layout.Arrange(currentDiagram);

                        foreach (DiagramComponent component in diagramToolComponents)
                        {
                            if (component is LinkDiagramComponent)
                            {
                                foreach (DiagramLink link in currentDiagram.Links)
                                {
                                    (component as LinkDiagramComponent).SetLinkStyle(link);
                                    (component as LinkDiagramComponent).UpdateLinkData(link);
                                }
                            }
                        }
                        foreach (DiagramComponent component in diagramToolComponents)
                        {
                            if (component is ShapeDiagramComponent)
                            {
                                foreach (ShapeNode node in currentDiagram.Nodes)
                                {
                                    (component as ShapeDiagramComponent).UpdateShapeInformation(node);
                                }
                            }
                        }
                        currentDiagram.ResizeToFitItems(20);
                    }
                }
            }
        }
        /// <summary>
        /// Deletes all selected items as one undo step. Entities are collected first because
        /// DeleteObject removes items from Items, which cannot change while it is being enumerated.
        /// Items without an EntityBase tag are skipped. A deletion refused by a component does not
        /// stop the rest.
        /// </summary>
        public void DeleteItems()
        {
            currentDiagramOwner.UndoManager.AddUserActionSet();
            List<EntityBase> toDelete = new List<EntityBase>();
            foreach (DiagramItem item in currentDiagram.Items)
            {
                if (item.Selected)
                {
                    EntityBase entityToDelete = item.Tag as EntityBase;
                    toDelete.Add(entityToDelete);
                }
            }
            foreach (EntityBase objectToDelete in toDelete)
            {
                if (objectToDelete != null)
                {
                    DeleteObject(objectToDelete);
                }
            }
        }

        /// <summary>
        /// Sets SelectOnly before ToolSelected, so the component can switch the view to its own
        /// behavior. The previous tool's button is unchecked and the new one checked when it has a
        /// button.
        /// </summary>
        public void SelectTool(DiagramComponent component)
        {
            DiagramView.Behavior = Behavior.SelectOnly;

            if (activeTool != null)
            {
                activeTool.Button.Checked = false;
            }
            activeTool = component;
            if (activeTool != null && activeTool.Button != null)
            {
                activeTool.Button.Checked = true;
            }
            // Called without a null check, so a null component fails here.
            component.ToolSelected();
        }
        /// <summary>
        /// Returns to the default select tool, as done after each tool use.
        /// </summary>
        public void DeSelectTool()
        {
            SelectTool(SelectComponent);
        }

        /// <summary>
        /// Handles a click on a tool button, whose Tag holds its component. The loop clears Checked
        /// only on flat buttons directly inside the bottom toolbar panel; the previously active
        /// tool's button is unchecked by SelectTool.
        /// </summary>
        public void ToolButtonClicked(Object sender, EventArgs e)
        {
            ApplicationFlatButton button = sender as ApplicationFlatButton;

            DiagramComponent component = button.Tag as DiagramComponent;

            foreach (Control item in this.borderedPanelToolBar.Controls)
            {
                if (item is ApplicationFlatButton)
                {
                    (item as ApplicationFlatButton).Checked = false;
                }
            }
            button.Checked = true;

            SelectTool(component);
        }

        /// <summary>
        /// Undoes the owner's last change; shared by the toolbar button and the Ctrl+Z menu item.
        /// </summary>
        private void UndoLastChange(object sender, EventArgs e)
        {
            this.currentDiagramOwner.UndoManager.Undo();
        }
        /// <summary>
        /// Copies entity text onto items. A node shows its Name and uses its Description as a
        /// tooltip. A tag whose type name starts with "Note" shows the whole description, grows to
        /// fit it and is at least 15 high. Any other tag with a description shows its first 32
        /// characters instead of the name; a 50-character description shows characters 0 to 31.
        /// </summary>
        public void UpdateTextValues()
        {
            if (currentDiagram != null)
            {
                foreach (ShapeNode node in currentDiagram.Nodes)
                {
                    IHasName hasName = node.Tag as IHasName;
                    if (hasName != null)
                    {
                        node.Text = hasName.Name;
                    }
                    IHasDescription hasDesc = node.Tag as IHasDescription;
                    if (hasDesc != null)
                    {
                        node.ToolTip = hasDesc.Description;
                        if (node.Tag.GetType().Name.StartsWith("Note") && !string.IsNullOrEmpty(hasDesc.Description))
                        {
                            node.Text = hasDesc.Description;
                            node.ResizeToFitText(FitSize.OnlyEnlarge);
                            if (node.Bounds.Height < 15)
                            {
                                node.Bounds = new System.Drawing.RectangleF(node.Bounds.Location, new System.Drawing.SizeF(node.Bounds.Width, 15));
                            }
                        }
                        else if (!string.IsNullOrEmpty(hasDesc.Description))
                        {
                            // Replaces the name set above, so for tags with both a name and a
                            // description, the description wins.
                            node.Text = hasDesc.Description.Substring(0, Math.Min(32, hasDesc.Description.Length));
                        }
                    }
                }
                // Links only get a name; descriptions are not shown on links.
                foreach (DiagramLink link in currentDiagram.Links)
                {
                    IHasName hasName = link.Tag as IHasName;
                    if (hasName != null && link.Tag != null)
                    {
                        link.Text = hasName.Name;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the owner's existing diagram unchanged. Otherwise it creates one, stores it on
        /// the owner and applies the defaults below. Measurements use millimeters, so the head size
        /// of 4, the pen width of 0.2 and the 1x1 grid are in millimeters. The diagram grows right
        /// and down, and items are kept inside its bounds.
        /// </summary>
        public Diagram CreateDiagram(IHasDiagram diagramOwner)
        {
            if (diagramOwner.Diagram != null)
            {
                return diagramOwner.Diagram as Diagram;
            }

            Diagram diagram = new Diagram();
            diagramOwner.Diagram = diagram;

            diagram.RoutingOptions.SmartPolylineEnds = true;
            diagram.RoutingOptions.Anchoring = Anchoring.Keep;
            diagram.DynamicLinks = true;
            diagram.EnableShadowEffects = false;
            diagram.ShadowsStyle = ShadowsStyle.OneLevel;

            diagram.BackBrush = new MindFusion.Drawing.SolidBrush(System.Drawing.Color.White);

            diagram.ShapePen.Color = System.Drawing.Color.LightGray;
            diagram.SelectAfterCreate = true;

            diagram.MergeThreshold = 5;
            diagram.GridSizeX = 1;
            diagram.GridSizeY = 1;

            diagram.LinkHeadShape = ArrowHeads.Triangle;
            diagram.LinkHeadShapeSize = 4;
            diagram.LinkHandlesStyle = HandlesStyle.ColorMarker;
            diagram.LinkStyle = LinkStyle.Bezier;
            diagram.LinkCascadeOrientation = MindFusion.Diagramming.Orientation.Auto;
            diagram.LinkText = "New State Transition";
            diagram.LinkTextStyle = LinkTextStyle.Rotated;
            diagram.LinkPen.Width = 0.2f;
            diagram.LinkPen.Brush = new MindFusion.Drawing.SolidBrush(System.Drawing.Color.Gray);
            diagram.LinkPen.Color = System.Drawing.Color.LightGray;
            diagram.LinkBrush = new MindFusion.Drawing.SolidBrush(System.Drawing.Color.WhiteSmoke);

            diagram.AutoResize = AutoResize.RightAndDown;
            diagram.RestrictItemsToBounds = RestrictToBounds.InsideOnly;
            diagram.MeasureUnit = System.Drawing.GraphicsUnit.Millimeter;

            return diagram;
        }
        #region ContextMenuEventHandlers
        /// <summary>
        /// Context-menu Delete, which deletes every selected item as one undo step.
        /// </summary>
        private void DeleteClicked(object sender, EventArgs e)
        {
            DeleteItems();
        }

        /// <summary>
        /// Context-menu Select, which takes the control back to the default tool.
        /// </summary>
        private void SelectTool(object sender, EventArgs e)
        {
            SelectTool(SelectComponent);
        }
        /// <summary>
        /// A shape tool creates its item at once and moves it to where the menu was opened. A link
        /// tool only becomes the active tool.
        /// </summary>
        private void ToolMenuClicked(object sender, EventArgs e)
        {
            DiagramComponent component = (sender as ToolStripMenuItem).Tag as DiagramComponent;

            if (component is ShapeDiagramComponent)
            {
                EntityBase entityBase = component.TriggerTool(currentDiagramOwner);
                ShapeNode sn = GetDiagramNode(entityBase) as ShapeNode;

                if (sn != null)
                {
                    // The menu's Tag holds the screen point stored by GetCursorPosition. It is
                    // converted to view client pixels and then to document units before becoming
                    // the shape's top-left corner, and the new bounds are then pushed back into
                    // the shape's data.
                    System.Drawing.Point point = DiagramView.PointToClient((Point)this.contextMenuStripMain.Tag);
                    System.Drawing.PointF pt = DiagramView.ClientToDoc(point);
                    sn.Bounds = new RectangleF(pt, sn.Bounds.Size);
                    (component as ShapeDiagramComponent).UpdateShapeInformation(sn);
                    ChangeSelection(entityBase, true);
                }
            }
            else if (component is LinkDiagramComponent)
            {
                SelectTool(component);
            }
        }

        /// <summary>
        /// Runs as the main menu opens. It stores the click point in screen coordinates for
        /// ToolMenuClicked, using a point 45,45 inside the view when the cursor is outside it.
        /// </summary>
        private void GetCursorPosition(object sender, System.ComponentModel.CancelEventArgs e)
        {
            Rectangle r = this.diagramView.ClientRectangle;
            if (!r.Contains(this.diagramView.PointToClient(Cursor.Position)))
            {
                this.contextMenuStripMain.Tag = DiagramView.PointToScreen(new Point(45, 45));
            }
            else
            {
                this.contextMenuStripMain.Tag = Cursor.Position;
            }

            // Copy and Delete are enabled only when some node is selected; GetNodes excludes
            // links, so a lone selected link leaves both disabled.
            this.copySelectedStateToolStripMenuItem.Enabled = false;
            foreach (DiagramItem item in this.GetNodes())
            {
                if (item.Selected)
                    this.copySelectedStateToolStripMenuItem.Enabled = true;
            }

            this.deleteSelectedItemToolStripMenuItem.Enabled = false;
            foreach (DiagramItem item in this.GetNodes())
            {
                if (item.Selected)
                    this.deleteSelectedItemToolStripMenuItem.Enabled = true;
            }
        }
        private void CopyShapes(object sender, EventArgs e)
        {
            if (this.CopyRequested != null)
                this.CopyRequested(sender, e);
        }
        private void PasteClicked(object sender, EventArgs e)
        {
            if (this.PasteRequested != null)
                this.PasteRequested(sender, e);
        }
        /// <summary>
        /// Handles Delete and the arrow keys on the view. Each arrow moves selected items by 0.25
        /// document units, or 2.5 with Shift. With CreateDiagram's millimeter units, Shift+Right
        /// moves a node whose left edge is at 10 to 12.5.
        /// </summary>
        private void CheckKey(object sender, PreviewKeyDownEventArgs e)
        {
            float h = 0.25f;
            if (e.Modifiers.HasFlag(Keys.Shift))
            {
                h *= 10;
            }
            if (e.KeyCode == Keys.Delete)
            {
                DeleteItems();
            }
            else if (e.KeyCode == Keys.Up)
            {
                foreach (DiagramNode n in currentDiagram.Selection.Nodes)
                {
                    RectangleF r1 = n.GetBounds();
                    r1 = new RectangleF(r1.Left, r1.Top - h, r1.Width, r1.Height);
                    n.SetBounds(r1, true, true);
                }
                foreach (DiagramLink link in currentDiagram.Selection.Links)
                {
                    // Moves only inner control points. The first and last points stay where they
                    // are because they sit at the attached nodes.
                    for (int i = 1; i < link.ControlPoints.Count - 1; i++)
                    {
                        PointF pt = link.ControlPoints[i];
                        pt.Y -= h;
                        link.ControlPoints[i] = pt;
                    }
                }
                // Repaints at once so the nudged items show their new positions.
                this.diagramView.Refresh();
            }
            else if (e.KeyCode == Keys.Down)
            {
                foreach (DiagramNode n in currentDiagram.Selection.Nodes)
                {
                    RectangleF r1 = n.GetBounds();
                    r1 = new RectangleF(r1.Left, r1.Top + h, r1.Width, r1.Height);
                    n.SetBounds(r1, true, true);
                }
                foreach (DiagramLink link in currentDiagram.Selection.Links)
                {
                    for (int i = 1; i < link.ControlPoints.Count - 1; i++)
                    {
                        PointF pt = link.ControlPoints[i];
                        pt.Y += h;
                        link.ControlPoints[i] = pt;
                    }
                }
                this.diagramView.Refresh();
            }
            else if (e.KeyCode == Keys.Left)
            {
                foreach (DiagramNode n in currentDiagram.Selection.Nodes)
                {
                    RectangleF r1 = n.GetBounds();
                    r1 = new RectangleF(r1.Left - h, r1.Top, r1.Width, r1.Height);
                    n.SetBounds(r1, true, true);
                }
                foreach (DiagramLink link in currentDiagram.Selection.Links)
                {
                    for (int i = 1; i < link.ControlPoints.Count - 1; i++)
                    {
                        PointF pt = link.ControlPoints[i];
                        pt.X -= h;
                        link.ControlPoints[i] = pt;
                    }
                }
                this.diagramView.Refresh();
            }
            else if (e.KeyCode == Keys.Right)
            {
                foreach (DiagramNode n in currentDiagram.Selection.Nodes)
                {
                    RectangleF r1 = n.GetBounds();
                    r1 = new RectangleF(r1.Left + h, r1.Top, r1.Width, r1.Height);
                    n.SetBounds(r1, true, true);
                }
                foreach (DiagramLink link in currentDiagram.Selection.Links)
                {
                    for (int i = 1; i < link.ControlPoints.Count - 1; i++)
                    {
                        PointF pt = link.ControlPoints[i];
                        pt.X += h;
                        link.ControlPoints[i] = pt;
                    }
                }
                this.diagramView.Refresh();
            }
        }
        /// <summary>
        /// Rebuilds the object list each time it opens. Shapes come first, sorted by name. Then,
        /// after a separator when any exist, come the named transitions, also sorted. Each menu
        /// entry carries its entity in Tag and the icon of the last component with a matching name.
        /// </summary>
        private void ShowItemsClicked(object sender, EventArgs e)
        {
            LinkLabel linkLabel = sender as LinkLabel;
            this.contextMenuStripObjects.Items.Clear();

            ToolStripMenuItem toolStripMenuItem = null;
            List<IDiagramTransitionEntity> alltransitions = new List<IDiagramTransitionEntity>();

            // The entity list is wrapped as an ArrayList so LINQ can sort it. Sorting casts each
            // entity to IHasName.
            foreach (IDiagramShapeEntity entity in (System.Collections.ArrayList.Adapter(this.currentDiagramOwner.DiagramNodeEntities).ToArray()).OrderBy(shape => { return ((IHasName)shape).Name; }))
            {
                toolStripMenuItem = new ToolStripMenuItem(entity.Name);
                toolStripMenuItem.Name = entity.GuidAsString;
                toolStripMenuItem.Tag = entity;
                foreach (DiagramComponent component in diagramToolComponents)
                {
                    if (component.CommonName == entity.ComponentType)
                    {
                        toolStripMenuItem.Image = component.ComponentImage;
                    }
                }
                toolStripMenuItem.Click += SelectItemViaMenu;
                this.contextMenuStripObjects.Items.Add(toolStripMenuItem);
                foreach (IDiagramTransitionEntity transition in entity.AllTransitions)
                {
                    if (transition is IHasName)
                    {
                        alltransitions.Add(transition);
                    }
                }
            }
            if (alltransitions.Count > 0)
            {
                this.contextMenuStripObjects.Items.Add(new ToolStripSeparator());
            }
            foreach (IDiagramTransitionEntity transition in alltransitions.OrderBy(transitem => { return ((IHasName)transitem).Name; }))
            {
                toolStripMenuItem = new ToolStripMenuItem(((IHasName)transition).Name);
                toolStripMenuItem.Name = transition.GuidAsString;
                toolStripMenuItem.Tag = transition;
                foreach (DiagramComponent component in diagramToolComponents)
                {
                    if (component.CommonName == (transition).ComponentType)
                    {
                        toolStripMenuItem.Image = component.ComponentImage;
                    }
                }
                toolStripMenuItem.Click += SelectItemViaMenu;
                this.contextMenuStripObjects.Items.Add(toolStripMenuItem);
            }
            // Opens the menu right-aligned under the link, offset left by the menu's width.
            this.contextMenuStripObjects.Show(linkLabel, new Point(linkLabel.Width - this.contextMenuStripObjects.Width, linkLabel.Height));
        }
        /// <summary>
        /// Makes the chosen entity the only selection; an entity with no diagram item changes
        /// nothing.
        /// </summary>
        void SelectItemViaMenu(object sender, EventArgs e)
        {
            ToolStripMenuItem toolStripMenuItem = sender as ToolStripMenuItem;
            ChangeSelection(toolStripMenuItem.Tag as EntityBase, true);
        }
        #endregion

        /// <summary>
        /// Shows one cached editor per entity runtime type. All cached editors are validated and
        /// hidden first. On first use, the editor type is taken from the component whose CommonName
        /// matches the entity's ComponentType and created with Activator. Two entities of the same
        /// class share one editor, which is reloaded with each entity.
        /// </summary>
        public BaseComponentUI ShowEditor(EntityBase entityBase, Control parentControl)
        {
            foreach (BaseComponentUI ui in this.baseComponentUICache1.CacheObjects.Values)
            {
                ui.Validate();
                ui.Visible = false;
            }
            if (!this.baseComponentUICache1.CacheObjects.ContainsKey(entityBase.GetType()))
            {
                DiagramComponent component = null;
                if (entityBase is IDiagramItem)
                {
                    component = this.DiagramToolComponents.FirstOrDefault(x => x.CommonName == (entityBase as IDiagramItem).ComponentType);

                }
                this.baseComponentUICache1.CacheObjects[entityBase.GetType()] = Activator.CreateInstance(component.ComponentEditor) as BaseComponentUI;
            }
            this.currentEditor = this.baseComponentUICache1.CacheObjects[entityBase.GetType()];

            // Null when the created instance is not a BaseComponentUI.
            if (currentEditor == null)
            {
                return null;
            }
            // The editor is added to its parent only once and fills it.
            if (!parentControl.Controls.Contains(currentEditor))
            {
                parentControl.Controls.Add(currentEditor);
                currentEditor.Dock = DockStyle.Fill;
            }
            currentEditor.SetEntityObject(entityBase);
            currentEditor.Visible = true;

            return currentEditor;
        }
        #region Variables Stuff

        /// <summary>
        /// One assignment flips the splitter's visibility and copies the new value to the panel and
        /// to the button's checked state.
        /// </summary>
        private void applicationFlatButtonVariables_Click(object sender, EventArgs e)
        {
            this.applicationFlatButtonVariables.Checked = this.borderedPanelVariables.Visible = this.splitterVariables.Visible = !this.splitterVariables.Visible;
        }

        /// <summary>
        /// Panel below the diagram that callers fill with variable UI; it starts hidden.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public BorderedPanel VariablePanel
        {
            get { return this.borderedPanelVariables; }
        }
        /// <summary>
        /// The variables button starts hidden, so the panel stays unreachable until this is called.
        /// </summary>
        public void EnableVariablePanel()
        {
            this.applicationFlatButtonVariables.Visible = true;
        }
        #endregion
        /// <summary>
        /// Reloads the current editor only when its entity is still among the owner's node
        /// entities. It returns whether the reload happened, so an editor showing a transition
        /// returns false.
        /// </summary>
        public bool RefreshEditor()
        {
            if (this.currentEditor != null && this.currentDiagramOwner.DiagramNodeEntities.Contains(this.currentEditor.EntityObject))
            {
                this.currentEditor.SetEntityObject(this.currentEditor.EntityObject);
                return true;
            }
            return false;
        }

        #region Find

        /// <summary>
        /// Built by Find and walked by FindNext. It is not rebuilt by FindNext, so items added
        /// later are not found until Find runs again.
        /// </summary>
        private List<KeyValuePair<string, DiagramItem>> findResults;
        /// <summary>
        /// Index in findResults of the last shown match; FindNext resumes after it.
        /// </summary>
        private int FindNodeIndex;
        /// <summary>
        /// Last accepted search text; it prefills the dialog, and while it is empty FindNext does
        /// nothing.
        /// </summary>
        private string TextToSearch;

        /// <summary>
        /// Adds a description entry and then a name entry for each item, so one item can appear
        /// twice in a row. After each item, UpdateFindList lets subscribers add more entries to the
        /// same list.
        /// </summary>
        private void FillNodes(List<KeyValuePair<string, DiagramItem>> list)
        {
            foreach (DiagramItem o in this.currentDiagram.Items)
            {
                IHasDescription hasDesc = o.Tag as IHasDescription;
                if (hasDesc != null && !string.IsNullOrWhiteSpace(hasDesc.Description))
                {
                    list.Add(new KeyValuePair<string, DiagramItem>(hasDesc.Description, o));
                }
                IHasName hasName = o.Tag as IHasName;
                if (hasName != null && !string.IsNullOrWhiteSpace(hasName.Name))
                {
                    list.Add(new KeyValuePair<string, DiagramItem>(hasName.Name, o));
                }
                if (this.UpdateFindList != null)
                {
                    FindListEventArgs findEvent = new FindListEventArgs()
                    {
                        FindList = list,
                        DiagramItem = o,
                    };
                    this.UpdateFindList(this, findEvent);
                }
            }
        }

        /// <summary>
        /// Raised once for each item during FindNodes, with the shared list so handlers can append
        /// more searchable text.
        /// </summary>
        public event EventHandler<FindListEventArgs> UpdateFindList;

        /// <summary>
        /// Event to handle when Find is clicked
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event argument.</param>
        private void toolStripMenuFind_Click(object sender, EventArgs e)
        {
            // Asks for search text prefilled with the last text; a cancel or an empty entry does
            // nothing. The search is case-insensitive through ToUpperInvariant. The first match
            // becomes the only selection, is scrolled into view and sets FindNodeIndex.
            using (RenameDialog dlg = new RenameDialog())
            {
                dlg.Text = "Enter a Text to Search";
                dlg.NewLabel = "Text:";
                dlg.NewName = TextToSearch;
                if (dlg.ShowDialog() == DialogResult.OK && dlg.NewName.Length > 0)
                {
                    TextToSearch = dlg.NewName;
                    this.findResults = new List<KeyValuePair<string, DiagramItem>>();
                    this.FillNodes(this.findResults);
                    foreach (KeyValuePair<string, DiagramItem> x in this.findResults)
                    {
                        if (x.Key != null && x.Key.ToUpperInvariant().Contains(this.TextToSearch.ToUpperInvariant()))
                        {
                            this.FindNodeIndex = this.findResults.IndexOf(x);
                            this.currentDiagram.Selection.Clear();
                            x.Value.Selected = true;
                            this.BringIntoView(x.Value);
                            return;
                        }
                    }
                    MessageBox.Show("No Matches Found.");
                }


            }
        }


        /// <summary>
        /// Continues from the entry after the last match and does not wrap. At the end it reports
        /// no matches and leaves the index alone, so pressing F3 again shows the message again. An
        /// item matching on both its name and its description is selected twice in a row.
        /// </summary>
        private void toolStripMenuFindNext_Click(object sender, EventArgs e)
        {
            if (TextToSearch.Length == 0)
            {
                return;
            }
            if (this.findResults == null)
            {
                return;
            }
            for (int i = FindNodeIndex + 1; i < findResults.Count; i++)
            {
                KeyValuePair<string, DiagramItem> x = this.findResults[i];
                if (x.Key.ToUpperInvariant().Contains(TextToSearch.ToUpperInvariant()))
                {
                    this.FindNodeIndex = i;
                    this.currentDiagram.Selection.Clear();
                    x.Value.Selected = true;
                    this.BringIntoView(x.Value);
                    return;
                }
            }
            MessageBox.Show("End of Search.  No Matches Found.");
        }

        /// <summary>
        /// Scrolls only when the item lies wholly outside the visible area, which is this control's
        /// client rectangle converted to document units.
        /// </summary>
        public void BringIntoView(DiagramItem item)
        {
            if (item != null)
            {
                RectangleF r = diagramView.ClientToDoc(ClientRectangle);

                RectangleF b = item.GetBounds();
                if (!r.IntersectsWith(b))
                {
                    // Top-left that centers the item: with a visible width of 100 and an item
                    // spanning 300 to 340, cx is (640 - 100) / 2 = 270, so the view runs from 270
                    // to 370.
                    float cx = (b.Left + b.Right - r.Width) / 2f;
                    float cy = (b.Top + b.Bottom - r.Height) / 2f;

                    // Keeps the view inside the document; in the example above, a document right
                    // edge of 350 clamps cx to 250.
                    RectangleF docBounds = currentDiagram.Bounds;
                    if (cx < docBounds.Left)
                    {
                        cx = docBounds.Left;
                    }
                    else if (cx > docBounds.Right - r.Width)
                    {
                        cx = docBounds.Right - r.Width;
                    }
                    if (cy < docBounds.Top)
                    {
                        cy = docBounds.Top;
                    }
                    else if (cy > docBounds.Bottom - r.Height)
                    {
                        cy = docBounds.Bottom - r.Height;
                    }
                    diagramView.ScrollTo(cx, cy);
                }
            }
        }
        #endregion
    }
}
