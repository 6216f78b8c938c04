using IxtaTix.Core.WindowsClient.Framework;

namespace IxtaTix.WindowsClient.Framework
{
    partial class DiagramDesigner
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DiagramDesigner));
            this.contextMenuStripMain = new IxtaTix.Core.WindowsClient.Framework.ApplicationContextMenuStrip(this.components);
            this.SelectMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripSeparator();
            this.deleteSelectedItemToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.copySelectedStateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pasteStateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.undoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuFindNext = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStripObjects = new IxtaTix.Core.WindowsClient.Framework.ApplicationContextMenuStrip(this.components);
            this.borderedPanelMain = new IxtaTix.WindowsClient.Framework.BorderedPanel();
            this.borderedPanelDesignSurface = new IxtaTix.WindowsClient.Framework.BorderedPanel();
            this.panelToolBarItems = new System.Windows.Forms.Panel();
            this.diagramView = new MindFusion.Diagramming.WinForms.DiagramView();
            this.diagram1 = new MindFusion.Diagramming.Diagram();
            this.splitterVariables = new System.Windows.Forms.Splitter();
            this.borderedPanelVariables = new IxtaTix.WindowsClient.Framework.BorderedPanel();
            this.borderedPanelToolBar = new IxtaTix.WindowsClient.Framework.BorderedPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.zoomBar1 = new IxtaTix.WindowsClient.Framework.ZoomBar();
            this.applicationFlatButtonPrint = new ApplicationFlatButton();
            this.applicationFlatButtonUndo = new ApplicationFlatButton();
            this.buttonShowActions = new ApplicationFlatButton();
            this.applicationFlatButtonVariables = new ApplicationFlatButton();
            this.gradientLightBar3 = new GradientLightBar();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.labelTitle = new System.Windows.Forms.Label();
            this.baseComponentUICache1 = new IxtaTix.WindowsClient.Framework.BaseComponentUICache(this.components);
            this.toolTipManager1 = new IxtaTix.Core.WindowsClient.Framework.ToolTipManager(this.components);
            this.contextMenuStripMain.SuspendLayout();
            this.borderedPanelMain.SuspendLayout();
            this.borderedPanelDesignSurface.SuspendLayout();
            this.borderedPanelToolBar.SuspendLayout();
            this.panel1.SuspendLayout();
            this.gradientLightBar3.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuStripMain
            // 
            this.contextMenuStripMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.SelectMenuItem,
            this.toolStripMenuItem4,
            this.deleteSelectedItemToolStripMenuItem,
            this.toolStripMenuItem1,
            this.copySelectedStateToolStripMenuItem,
            this.pasteStateToolStripMenuItem,
            this.toolStripMenuItem2,
            this.undoToolStripMenuItem,
            this.toolStripSeparator1,
            this.toolStripMenuItem3,
            this.toolStripMenuFindNext});
            this.contextMenuStripMain.Name = "contextMenuStrip1";
            this.contextMenuStripMain.Size = new System.Drawing.Size(185, 182);
            this.contextMenuStripMain.Opening += new System.ComponentModel.CancelEventHandler(this.GetCursorPosition);
            // 
            // SelectMenuItem
            // 
            this.SelectMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("SelectMenuItem.Image")));
            this.SelectMenuItem.Name = "SelectMenuItem";
            this.SelectMenuItem.Size = new System.Drawing.Size(184, 22);
            this.SelectMenuItem.Text = "Select";
            this.SelectMenuItem.Click += new System.EventHandler(this.SelectTool);
            // 
            // toolStripMenuItem4
            // 
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            this.toolStripMenuItem4.Size = new System.Drawing.Size(181, 6);
            // 
            // deleteSelectedItemToolStripMenuItem
            // 
            this.deleteSelectedItemToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("deleteSelectedItemToolStripMenuItem.Image")));
            this.deleteSelectedItemToolStripMenuItem.Name = "deleteSelectedItemToolStripMenuItem";
            this.deleteSelectedItemToolStripMenuItem.Size = new System.Drawing.Size(184, 22);
            this.deleteSelectedItemToolStripMenuItem.Text = "Delete Selected Item";
            this.deleteSelectedItemToolStripMenuItem.Click += new System.EventHandler(this.DeleteClicked);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(181, 6);
            // 
            // copySelectedStateToolStripMenuItem
            // 
            this.copySelectedStateToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("copySelectedStateToolStripMenuItem.Image")));
            this.copySelectedStateToolStripMenuItem.Name = "copySelectedStateToolStripMenuItem";
            this.copySelectedStateToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.C)));
            this.copySelectedStateToolStripMenuItem.Size = new System.Drawing.Size(184, 22);
            this.copySelectedStateToolStripMenuItem.Text = "Copy Shapes";
            this.copySelectedStateToolStripMenuItem.Click += new System.EventHandler(this.CopyShapes);
            // 
            // pasteStateToolStripMenuItem
            // 
            this.pasteStateToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("pasteStateToolStripMenuItem.Image")));
            this.pasteStateToolStripMenuItem.Name = "pasteStateToolStripMenuItem";
            this.pasteStateToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.V)));
            this.pasteStateToolStripMenuItem.Size = new System.Drawing.Size(184, 22);
            this.pasteStateToolStripMenuItem.Text = "Paste Shapes";
            this.pasteStateToolStripMenuItem.Click += new System.EventHandler(this.PasteClicked);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(181, 6);
            // 
            // undoToolStripMenuItem
            // 
            this.undoToolStripMenuItem.Image = global::IxtaTix.Core.WindowsClient.Properties.Resources.arrow_rotate_anticlockwise;
            this.undoToolStripMenuItem.Name = "undoToolStripMenuItem";
            this.undoToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Z)));
            this.undoToolStripMenuItem.Size = new System.Drawing.Size(184, 22);
            this.undoToolStripMenuItem.Text = "Undo";
            this.undoToolStripMenuItem.Click += new System.EventHandler(this.UndoLastChange);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(181, 6);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F)));
            this.toolStripMenuItem3.Size = new System.Drawing.Size(184, 22);
            this.toolStripMenuItem3.Text = "Find";
            this.toolStripMenuItem3.ToolTipText = "Search for text";
            this.toolStripMenuItem3.Click += new System.EventHandler(this.toolStripMenuFind_Click);
            // 
            // toolStripMenuFindNext
            // 
            this.toolStripMenuFindNext.Name = "toolStripMenuFindNext";
            this.toolStripMenuFindNext.ShortcutKeys = System.Windows.Forms.Keys.F3;
            this.toolStripMenuFindNext.Size = new System.Drawing.Size(184, 22);
            this.toolStripMenuFindNext.Text = "Find Next";
            this.toolStripMenuFindNext.ToolTipText = "Go to next match";
            this.toolStripMenuFindNext.Click += new System.EventHandler(this.toolStripMenuFindNext_Click);
            // 
            // contextMenuStripObjects
            // 
            this.contextMenuStripObjects.Name = "contextMenuStripObjects";
            this.contextMenuStripObjects.Size = new System.Drawing.Size(61, 4);
            // 
            // borderedPanelMain
            // 
            this.borderedPanelMain.BackColor = System.Drawing.Color.White;
            this.borderedPanelMain.Controls.Add(this.borderedPanelDesignSurface);
            this.borderedPanelMain.Controls.Add(this.splitterVariables);
            this.borderedPanelMain.Controls.Add(this.borderedPanelVariables);
            this.borderedPanelMain.Controls.Add(this.borderedPanelToolBar);
            this.borderedPanelMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.borderedPanelMain.Location = new System.Drawing.Point(0, 21);
            this.borderedPanelMain.Name = "borderedPanelMain";
            this.borderedPanelMain.Size = new System.Drawing.Size(772, 387);
            this.borderedPanelMain.TabIndex = 5;
            // 
            // borderedPanelDesignSurface
            // 
            this.borderedPanelDesignSurface.BackColor = System.Drawing.Color.WhiteSmoke;
            this.borderedPanelDesignSurface.Controls.Add(this.panelToolBarItems);
            this.borderedPanelDesignSurface.Controls.Add(this.diagramView);
            this.borderedPanelDesignSurface.Dock = System.Windows.Forms.DockStyle.Fill;
            this.borderedPanelDesignSurface.DrawTop = false;
            this.borderedPanelDesignSurface.Location = new System.Drawing.Point(0, 0);
            this.borderedPanelDesignSurface.Name = "borderedPanelDesignSurface";
            this.borderedPanelDesignSurface.Padding = new System.Windows.Forms.Padding(1, 0, 1, 1);
            this.borderedPanelDesignSurface.Size = new System.Drawing.Size(772, 188);
            this.borderedPanelDesignSurface.TabIndex = 16;
            // 
            // panelToolBarItems
            // 
            this.panelToolBarItems.AutoSize = true;
            this.panelToolBarItems.BackColor = System.Drawing.Color.White;
            this.panelToolBarItems.Location = new System.Drawing.Point(4, 1);
            this.panelToolBarItems.MinimumSize = new System.Drawing.Size(10, 0);
            this.panelToolBarItems.Name = "panelToolBarItems";
            this.panelToolBarItems.Padding = new System.Windows.Forms.Padding(1, 1, 2, 2);
            this.panelToolBarItems.Size = new System.Drawing.Size(36, 128);
            this.panelToolBarItems.TabIndex = 33;
            // 
            // diagramView
            // 
            this.diagramView.AllowDrop = true;
            this.diagramView.Behavior = MindFusion.Diagramming.Behavior.DrawShapes;
            this.diagramView.ContextMenuStrip = this.contextMenuStripMain;
            this.diagramView.ControlHandlesStyle = MindFusion.Diagramming.HandlesStyle.DashFrame;
            this.diagramView.ControlMouseAction = MindFusion.Diagramming.ControlMouseAction.ForwardToControl;
            this.diagramView.DelKeyAction = MindFusion.Diagramming.DelKeyAction.DeleteSelectedItems;
            this.diagramView.Diagram = this.diagram1;
            this.diagramView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.diagramView.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.diagramView.Location = new System.Drawing.Point(1, 0);
            this.diagramView.MiddleButtonActions = MindFusion.Diagramming.MouseButtonActions.None;
            this.diagramView.ModificationStart = MindFusion.Diagramming.ModificationStart.SelectedOnly;
            this.diagramView.Name = "diagramView";
            this.diagramView.RightButtonActions = MindFusion.Diagramming.MouseButtonActions.Context;
            this.diagramView.Size = new System.Drawing.Size(770, 187);
            this.diagramView.TabIndex = 6;
            this.diagramView.Text = "diagramView";
            this.diagramView.DragDrop += new System.Windows.Forms.DragEventHandler(this.diagramView_DragDrop);
            this.diagramView.DragEnter += new System.Windows.Forms.DragEventHandler(this.diagramView_DragEnter);
            this.diagramView.MouseClick += new System.Windows.Forms.MouseEventHandler(this.TriggerTool);
            this.diagramView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.diagramView_MouseDown);
            this.diagramView.MouseUp += new System.Windows.Forms.MouseEventHandler(this.diagramView_MouseUp);
            this.diagramView.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.CheckKey);
            // 
            // splitterVariables
            // 
            this.splitterVariables.BackColor = System.Drawing.Color.WhiteSmoke;
            this.splitterVariables.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.splitterVariables.Location = new System.Drawing.Point(0, 188);
            this.splitterVariables.Name = "splitterVariables";
            this.splitterVariables.Size = new System.Drawing.Size(772, 8);
            this.splitterVariables.TabIndex = 18;
            this.splitterVariables.TabStop = false;
            this.splitterVariables.Visible = false;
            // 
            // borderedPanelVariables
            // 
            this.borderedPanelVariables.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.borderedPanelVariables.Location = new System.Drawing.Point(0, 196);
            this.borderedPanelVariables.Name = "borderedPanelVariables";
            this.borderedPanelVariables.Size = new System.Drawing.Size(772, 156);
            this.borderedPanelVariables.TabIndex = 17;
            this.borderedPanelVariables.Visible = false;
            // 
            // borderedPanelToolBar
            // 
            this.borderedPanelToolBar.BackColor = System.Drawing.Color.WhiteSmoke;
            this.borderedPanelToolBar.Controls.Add(this.panel1);
            this.borderedPanelToolBar.Controls.Add(this.applicationFlatButtonPrint);
            this.borderedPanelToolBar.Controls.Add(this.applicationFlatButtonUndo);
            this.borderedPanelToolBar.Controls.Add(this.buttonShowActions);
            this.borderedPanelToolBar.Controls.Add(this.applicationFlatButtonVariables);
            this.borderedPanelToolBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.borderedPanelToolBar.DrawTop = false;
            this.borderedPanelToolBar.Location = new System.Drawing.Point(0, 352);
            this.borderedPanelToolBar.Name = "borderedPanelToolBar";
            this.borderedPanelToolBar.Padding = new System.Windows.Forms.Padding(5, 3, 5, 5);
            this.borderedPanelToolBar.Size = new System.Drawing.Size(772, 35);
            this.borderedPanelToolBar.TabIndex = 15;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.zoomBar1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(110, 3);
            this.panel1.Name = "panel1";
            this.panel1.Padding = new System.Windows.Forms.Padding(4);
            this.panel1.Size = new System.Drawing.Size(507, 27);
            this.panel1.TabIndex = 32;
            // 
            // zoomBar1
            // 
            this.zoomBar1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.zoomBar1.Location = new System.Drawing.Point(4, 4);
            this.zoomBar1.Name = "zoomBar1";
            this.zoomBar1.Padding = new System.Windows.Forms.Padding(15, 0, 15, 0);
            this.zoomBar1.Size = new System.Drawing.Size(499, 19);
            this.zoomBar1.TabIndex = 29;
            this.zoomBar1.ZoomChanged += new System.EventHandler(this.ChangeZoom);
            // 
            // applicationFlatButtonPrint
            // 
            this.applicationFlatButtonPrint.AutoSize = true;
            this.applicationFlatButtonPrint.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.applicationFlatButtonPrint.BackColor = System.Drawing.Color.Transparent;
            this.applicationFlatButtonPrint.Checked = false;
            this.applicationFlatButtonPrint.Dock = System.Windows.Forms.DockStyle.Right;
            this.applicationFlatButtonPrint.DrawBorder = true;
            this.applicationFlatButtonPrint.FlatAppearance.BorderColor = System.Drawing.Color.WhiteSmoke;
            this.applicationFlatButtonPrint.FlatAppearance.BorderSize = 0;
            this.applicationFlatButtonPrint.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Linen;
            this.applicationFlatButtonPrint.FlatAppearance.MouseOverBackColor = System.Drawing.Color.AliceBlue;
            this.applicationFlatButtonPrint.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.applicationFlatButtonPrint.ForeColor = System.Drawing.Color.DimGray;
            this.applicationFlatButtonPrint.Image = ((System.Drawing.Image)(resources.GetObject("applicationFlatButtonPrint.Image")));
            this.applicationFlatButtonPrint.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.applicationFlatButtonPrint.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.applicationFlatButtonPrint.Location = new System.Drawing.Point(617, 3);
            this.applicationFlatButtonPrint.Name = "applicationFlatButtonPrint";
            this.applicationFlatButtonPrint.Size = new System.Drawing.Size(60, 27);
            this.applicationFlatButtonPrint.TabIndex = 24;
            this.applicationFlatButtonPrint.Text = "  Print";
            this.applicationFlatButtonPrint.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.applicationFlatButtonPrint.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.toolTipManager1.SetToolTipText(this.applicationFlatButtonPrint, "Print the diagram");
            this.toolTipManager1.SetToolTipTitle(this.applicationFlatButtonPrint, "Print");
            this.applicationFlatButtonPrint.UseVisualStyleBackColor = false;
            this.applicationFlatButtonPrint.Click += new System.EventHandler(this.PrintDiagram);
            // 
            // applicationFlatButtonUndo
            // 
            this.applicationFlatButtonUndo.AutoSize = true;
            this.applicationFlatButtonUndo.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.applicationFlatButtonUndo.BackColor = System.Drawing.Color.Transparent;
            this.applicationFlatButtonUndo.Checked = false;
            this.applicationFlatButtonUndo.Dock = System.Windows.Forms.DockStyle.Right;
            this.applicationFlatButtonUndo.DrawBorder = true;
            this.applicationFlatButtonUndo.FlatAppearance.BorderColor = System.Drawing.Color.WhiteSmoke;
            this.applicationFlatButtonUndo.FlatAppearance.BorderSize = 0;
            this.applicationFlatButtonUndo.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Linen;
            this.applicationFlatButtonUndo.FlatAppearance.MouseOverBackColor = System.Drawing.Color.AliceBlue;
            this.applicationFlatButtonUndo.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.applicationFlatButtonUndo.ForeColor = System.Drawing.Color.DimGray;
            this.applicationFlatButtonUndo.Image = global::IxtaTix.Core.WindowsClient.Properties.Resources.arrow_rotate_anticlockwise;
            this.applicationFlatButtonUndo.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.applicationFlatButtonUndo.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.applicationFlatButtonUndo.Location = new System.Drawing.Point(677, 3);
            this.applicationFlatButtonUndo.Name = "applicationFlatButtonUndo";
            this.applicationFlatButtonUndo.Size = new System.Drawing.Size(62, 27);
            this.applicationFlatButtonUndo.TabIndex = 31;
            this.applicationFlatButtonUndo.Text = " Undo";
            this.applicationFlatButtonUndo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.applicationFlatButtonUndo.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.toolTipManager1.SetToolTipText(this.applicationFlatButtonUndo, "Undo the last change");
            this.toolTipManager1.SetToolTipTitle(this.applicationFlatButtonUndo, "Undo");
            this.applicationFlatButtonUndo.UseVisualStyleBackColor = false;
            this.applicationFlatButtonUndo.Click += new System.EventHandler(this.UndoLastChange);
            // 
            // buttonShowActions
            // 
            this.buttonShowActions.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.buttonShowActions.BackColor = System.Drawing.Color.Transparent;
            this.buttonShowActions.Checked = false;
            this.buttonShowActions.Dock = System.Windows.Forms.DockStyle.Right;
            this.buttonShowActions.DrawBorder = true;
            this.buttonShowActions.FlatAppearance.BorderColor = System.Drawing.Color.WhiteSmoke;
            this.buttonShowActions.FlatAppearance.BorderSize = 0;
            this.buttonShowActions.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Linen;
            this.buttonShowActions.FlatAppearance.MouseOverBackColor = System.Drawing.Color.AliceBlue;
            this.buttonShowActions.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonShowActions.ForeColor = System.Drawing.Color.DimGray;
            this.buttonShowActions.Image = ((System.Drawing.Image)(resources.GetObject("buttonShowActions.Image")));
            this.buttonShowActions.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.buttonShowActions.Location = new System.Drawing.Point(739, 3);
            this.buttonShowActions.Name = "buttonShowActions";
            this.buttonShowActions.Size = new System.Drawing.Size(28, 27);
            this.buttonShowActions.TabIndex = 23;
            this.buttonShowActions.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonShowActions.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.toolTipManager1.SetToolTipText(this.buttonShowActions, "Show the actions menu");
            this.toolTipManager1.SetToolTipTitle(this.buttonShowActions, "Actions");
            this.buttonShowActions.UseVisualStyleBackColor = false;
            this.buttonShowActions.Click += new System.EventHandler(this.buttonShowActions_Click);
            // 
            // applicationFlatButtonVariables
            // 
            this.applicationFlatButtonVariables.AutoSize = true;
            this.applicationFlatButtonVariables.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.applicationFlatButtonVariables.BackColor = System.Drawing.Color.Transparent;
            this.applicationFlatButtonVariables.Checked = false;
            this.applicationFlatButtonVariables.Dock = System.Windows.Forms.DockStyle.Left;
            this.applicationFlatButtonVariables.DrawBorder = true;
            this.applicationFlatButtonVariables.FlatAppearance.BorderColor = System.Drawing.Color.WhiteSmoke;
            this.applicationFlatButtonVariables.FlatAppearance.BorderSize = 0;
            this.applicationFlatButtonVariables.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Linen;
            this.applicationFlatButtonVariables.FlatAppearance.MouseOverBackColor = System.Drawing.Color.AliceBlue;
            this.applicationFlatButtonVariables.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.applicationFlatButtonVariables.ForeColor = System.Drawing.Color.DimGray;
            this.applicationFlatButtonVariables.Image = global::IxtaTix.Core.WindowsClient.Properties.Resources.flag_blue;
            this.applicationFlatButtonVariables.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.applicationFlatButtonVariables.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.applicationFlatButtonVariables.Location = new System.Drawing.Point(5, 3);
            this.applicationFlatButtonVariables.Name = "applicationFlatButtonVariables";
            this.applicationFlatButtonVariables.Size = new System.Drawing.Size(105, 27);
            this.applicationFlatButtonVariables.TabIndex = 33;
            this.applicationFlatButtonVariables.Text = "Local Variables";
            this.applicationFlatButtonVariables.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.applicationFlatButtonVariables.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.toolTipManager1.SetToolTipText(this.applicationFlatButtonVariables, "Regenerate the diagram using defaults");
            this.toolTipManager1.SetToolTipTitle(this.applicationFlatButtonVariables, "Regenerate");
            this.applicationFlatButtonVariables.UseVisualStyleBackColor = false;
            this.applicationFlatButtonVariables.Visible = false;
            this.applicationFlatButtonVariables.Click += new System.EventHandler(this.applicationFlatButtonVariables_Click);
            // 
            // gradientLightBar3
            // 
            this.gradientLightBar3.Controls.Add(this.linkLabel1);
            this.gradientLightBar3.Controls.Add(this.labelTitle);
            this.gradientLightBar3.Dock = System.Windows.Forms.DockStyle.Top;
            this.gradientLightBar3.Location = new System.Drawing.Point(0, 0);
            this.gradientLightBar3.Name = "gradientLightBar3";
            this.gradientLightBar3.Padding = new System.Windows.Forms.Padding(0, 0, 4, 0);
            this.gradientLightBar3.Size = new System.Drawing.Size(772, 21);
            this.gradientLightBar3.TabIndex = 24;
            // 
            // linkLabel1
            // 
            this.linkLabel1.ActiveLinkColor = System.Drawing.Color.SteelBlue;
            this.linkLabel1.BackColor = System.Drawing.Color.Transparent;
            this.linkLabel1.Dock = System.Windows.Forms.DockStyle.Right;
            this.linkLabel1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.linkLabel1.LinkColor = System.Drawing.Color.SteelBlue;
            this.linkLabel1.Location = new System.Drawing.Point(464, 0);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new System.Drawing.Size(304, 21);
            this.linkLabel1.TabIndex = 22;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Text = "Select Items";
            this.linkLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.linkLabel1.VisitedLinkColor = System.Drawing.Color.SteelBlue;
            this.linkLabel1.Click += new System.EventHandler(this.ShowItemsClicked);
            // 
            // labelTitle
            // 
            this.labelTitle.AutoSize = true;
            this.labelTitle.BackColor = System.Drawing.Color.Transparent;
            this.labelTitle.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelTitle.Location = new System.Drawing.Point(5, 5);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new System.Drawing.Size(46, 13);
            this.labelTitle.TabIndex = 13;
            this.labelTitle.Text = "Diagram";
            // 
            // DiagramDesigner
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.Controls.Add(this.borderedPanelMain);
            this.Controls.Add(this.gradientLightBar3);
            this.Name = "DiagramDesigner";
            this.Size = new System.Drawing.Size(772, 408);
            this.contextMenuStripMain.ResumeLayout(false);
            this.borderedPanelMain.ResumeLayout(false);
            this.borderedPanelDesignSurface.ResumeLayout(false);
            this.borderedPanelDesignSurface.PerformLayout();
            this.borderedPanelToolBar.ResumeLayout(false);
            this.borderedPanelToolBar.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.gradientLightBar3.ResumeLayout(false);
            this.gradientLightBar3.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
        private BorderedPanel borderedPanelMain;
        private BorderedPanel borderedPanelToolBar;
        private MindFusion.Diagramming.WinForms.DiagramView diagramView;
        private BorderedPanel borderedPanelDesignSurface;
        private ApplicationFlatButton buttonShowActions;
        private ApplicationFlatButton applicationFlatButtonPrint;
        private ZoomBar zoomBar1;
        private ApplicationFlatButton applicationFlatButtonUndo;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panelToolBarItems;
        private Core.WindowsClient.Framework.ApplicationContextMenuStrip contextMenuStripMain;
        private System.Windows.Forms.ToolStripMenuItem SelectMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem4;
        private System.Windows.Forms.ToolStripMenuItem deleteSelectedItemToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem copySelectedStateToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pasteStateToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem undoToolStripMenuItem;
        private GradientLightBar gradientLightBar3;
        private System.Windows.Forms.LinkLabel linkLabel1;
        private System.Windows.Forms.Label labelTitle;
        private Core.WindowsClient.Framework.ApplicationContextMenuStrip contextMenuStripObjects;
        private BaseComponentUICache baseComponentUICache1;
        private Core.WindowsClient.Framework.ToolTipManager toolTipManager1;
        private ApplicationFlatButton applicationFlatButtonVariables;
        private System.Windows.Forms.Splitter splitterVariables;
        private BorderedPanel borderedPanelVariables;
        private MindFusion.Diagramming.Diagram diagram1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem3;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuFindNext;
    }
}
