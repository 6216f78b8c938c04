/*
 * Extends the grid with row drag-and-drop and a copy-link-text menu for link cells, and applies a
 * fixed look once the grid is first laid out inside a parent. Dragging runs through the mouse and
 * drag overrides in order. Mouse-down records the pressed row and a drag box. Mouse-move starts
 * DoDragDrop once the pointer leaves that box. Drag-over accepts only grid rows, and drop
 * hit-tests the target and raises RowDragComplete with both indexes. Reordering is left to
 * RowDragComplete handlers, and a right-click on a link cell stores its text for the copy item's
 * click handler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using IxtaTix.Core.WindowsClient.Framework;

namespace IxtaTix.WindowsClient.Framework
{
    public class ApplicationDataGridView : DataGridView
    {
        /// <summary>
        /// Client-coordinate box of SystemInformation.DragSize centered on the mouse-down point;
        /// Rectangle.Empty when the press missed every row, which blocks dragging.
        /// </summary>
        private Rectangle dragBoxFromMouseDown;
        /// <summary>
        /// Row under the last mouse-down, or -1 when no row was hit or after a data rebind; used at
        /// drop time as the source index.
        /// </summary>
        private int rowIndexFromMouseDown;
        /// <summary>
        /// Target row computed in OnDragDrop and passed straight on to OnRowDragComplete.
        /// </summary>
        private int rowIndexOfItemUnderMouseToDrop;
        /// <summary>
        /// Set once the grid has been laid out with a parent, so SetDefaults runs at most once.
        /// </summary>
        private bool firstLayout;
        private bool dragAndDropRows;
        private ApplicationContextMenuStrip contextMenuStripLink;
        private ToolStripMenuItem toolStripMenuItemCopyLinkText;
        private ToolStripSeparator linkContextMenuSeparator;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Raised synchronously from OnDragDrop through OnRowDragComplete; the indexes refer to the
        /// current Rows collection and the grid does not move the row itself.
        /// </summary>
        public event EventHandler<RowDragEventArgs> RowDragComplete;

        [DefaultValue(false)]
        public Boolean AllowUserToDragAndDropRows
        {
            get { return dragAndDropRows; }
            set
            {
                // AllowDrop must follow this flag: without it Windows Forms never raises DragOver
                // or DragDrop on the grid, so drops would not be handled.
                this.AllowDrop = (dragAndDropRows = value);
            }
        }
        
        private bool defaultColorsAndSettings = true;
        private string hyperlinkText = String.Empty;
        public ApplicationDataGridView()
        {
            InitializeComponent();
            // Cells enter edit mode as soon as they are selected, and copying cells to the
            // clipboard with Ctrl+C is turned off.
            base.EditMode = DataGridViewEditMode.EditOnEnter;
            base.ClipboardCopyMode = DataGridViewClipboardCopyMode.Disable;

            //context menu for links
            contextMenuStripLink = new ApplicationContextMenuStrip();
            toolStripMenuItemCopyLinkText = new ToolStripMenuItem();
            linkContextMenuSeparator = new ToolStripSeparator();

            //add menu item
            toolStripMenuItemCopyLinkText.Text = "Copy Link Text";
            toolStripMenuItemCopyLinkText.Image = Core.WindowsClient.Properties.Resources.page_copy;
            toolStripMenuItemCopyLinkText.Click += new EventHandler(toolStripMenuItemCopyLinkText_Click);
            // The copy item starts out in the grid's own link menu; the CellMouseUp handler may
            // instead add it to an assigned ContextMenuStrip.
            contextMenuStripLink.Items.Add(toolStripMenuItemCopyLinkText);
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            // Layout passes that happen before the grid has a parent leave firstLayout false, so
            // the defaults are applied on the first layout after it is placed in a container;
            // values given to these properties earlier, such as by a designer, are overwritten
            // then.
            if (!firstLayout)
            {
                if (Parent != null)
                {
                    firstLayout = true;
                    if (defaultColorsAndSettings)
                    {
                        SetDefaults();
                    }
                }
            }
        }

        private void SetDefaults()
        {
            base.AllowUserToAddRows = false;
            base.AllowUserToDeleteRows = false;
            base.AllowUserToResizeRows = false;
            base.BackgroundColor = Color.White;
            base.BorderStyle = BorderStyle.None;
            base.CellBorderStyle = DataGridViewCellBorderStyle.None;
            base.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            base.GridColor = Color.White;
            base.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            base.ShowEditingIcon = false;
            base.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            // Selected rows draw as black text on light gray instead of the system highlight
            // colors.
            base.RowsDefaultCellStyle.SelectionBackColor = Color.Gainsboro;
            base.RowsDefaultCellStyle.SelectionForeColor = Color.Black;


        }
        protected override void OnDataError(bool displayErrorDialogIfNoHandler, DataGridViewDataErrorEventArgs e)
        {
            if (e == null)
                throw new ArgumentNullException("e");

            //suppress the error dialog, catch it in the event handler for indications
            base.OnDataError(false, e);

            // Cleared after the handlers run, so even if a DataError handler sets ThrowException
            // to true, the exception is not rethrown.
            e.ThrowException = false;
        }
        protected override void OnDataBindingComplete(DataGridViewBindingCompleteEventArgs e)
        {
            // Row indexes recorded before a rebind may not refer to the same rows afterwards, so a
            // pending drag is cancelled until the next mouse-down.
            rowIndexFromMouseDown = -1;
            base.OnDataBindingComplete(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (e  == null)
                throw new ArgumentNullException("e");
            
            // Every condition must hold: dragging enabled, left button held, a row was pressed,
            // and the pointer has left the drag box. Example with a 4x4 drag size: a press at
            // (100,50) gives box (98,48,4,4); a move to (101,50) stays inside, while (102,50) is
            // outside because Contains excludes the right edge, so the drag starts.
            if (dragAndDropRows &&
                ((e.Button & MouseButtons.Left) == MouseButtons.Left) &&
                (dragBoxFromMouseDown != Rectangle.Empty) &&
                (!dragBoxFromMouseDown.Contains(e.X, e.Y)) &&
                (rowIndexFromMouseDown != -1))
            {
                //start execute drag
                base.DoDragDrop(Rows[rowIndexFromMouseDown], DragDropEffects.Move);
               
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e == null)
                throw new ArgumentNullException("e");
            // HitTest returns -1 for headers and empty space, which leaves the drag box empty so
            // no drag can start from there.
            rowIndexFromMouseDown = this.HitTest(e.X, e.Y).RowIndex;
            if (rowIndexFromMouseDown != -1)
            {
                Size dragSize = SystemInformation.DragSize;
                // Centering the box on the press point means the pointer must move about half the
                // drag size in any direction before a drag starts.
                dragBoxFromMouseDown = new Rectangle(new Point(e.X - (dragSize.Width / 2), e.Y - (dragSize.Height / 2)), dragSize);
            }
            else
                dragBoxFromMouseDown = Rectangle.Empty;
            base.OnMouseDown(e);
        }

        protected override void OnDragOver(DragEventArgs drgevent)
        {
            if (drgevent == null)
                throw new ArgumentNullException("drgevent");

            // Only data carrying a DataGridViewRow is accepted; for anything else the effect is
            // left unchanged and base.OnDragOver is skipped, so DragOver handlers are not called.
            if (drgevent.Data.GetDataPresent(typeof(DataGridViewRow)))
            {
                drgevent.Effect = DragDropEffects.Move;
                base.OnDragOver(drgevent);
            }
        }
        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            if (drgevent == null)
                throw new ArgumentNullException("drgevent");
            // DragEventArgs carries screen coordinates, so they are converted to client
            // coordinates before hit-testing.
            Point clientPoint = this.PointToClient(new Point(drgevent.X, drgevent.Y));
            // A drop outside any row becomes the last row: with 10 rows, index 9; with an empty
            // grid, -1.
            rowIndexOfItemUnderMouseToDrop = this.HitTest(clientPoint.X, clientPoint.Y).RowIndex;

            //if mouse is outside grid area (not on a row). drag to the last row in the grid
            if (rowIndexOfItemUnderMouseToDrop == -1)
                rowIndexOfItemUnderMouseToDrop = this.Rows.Count - 1;
            
            //if move, call events to handle it later
            if (drgevent.Effect == DragDropEffects.Move)
            {
                // The dragged row is read back from the data object and is null if it does not
                // hold a DataGridViewRow; the source index comes from this grid's last mouse-down,
                // not from the data.
                var rowToMove = drgevent.Data.GetData(typeof(DataGridViewRow)) as DataGridViewRow;
                OnRowDragComplete(rowIndexFromMouseDown, rowIndexOfItemUnderMouseToDrop, rowToMove);
            }
            base.OnDragDrop(drgevent);
        }

        /// <summary>
        /// Protected virtual so a subclass can intercept or replace the event; it runs before
        /// base.OnDragDrop raises the standard DragDrop event.
        /// </summary>
        protected virtual void OnRowDragComplete(int fromRowIndex, int toRowIndex, DataGridViewRow rowToMove)
        {
            if(RowDragComplete != null)
                RowDragComplete(this, new RowDragEventArgs(fromRowIndex, toRowIndex, rowToMove));
        }
        /// <summary>
        /// Right-clicks on data cells of a link column expose the copy item; any other mouse-up,
        /// including a left click on a link, removes it again from an assigned ContextMenuStrip, so
        /// it appears only for links.
        /// </summary>
        private void ApplicationDataGridView_CellMouseUp(object sender, DataGridViewCellMouseEventArgs e)
        {
            //handle right clicks on a link column
            if (e.Button == MouseButtons.Right &&
                e.ColumnIndex >= 0 && e.RowIndex >= 0 &&
                this.Columns[e.ColumnIndex] is DataGridViewLinkColumn)
            {
                // Convert.ToString turns a null cell value into an empty string, which the copy
                // handler then ignores.
                hyperlinkText = Convert.ToString(Rows[e.RowIndex].Cells[e.ColumnIndex].Value);
                //attach context menu if needed
                if (this.ContextMenuStrip != null)
                {
                    //add link items
                    if (!this.ContextMenuStrip.Items.Contains(linkContextMenuSeparator))
                        this.ContextMenuStrip.Items.Add(linkContextMenuSeparator);
                    // The Contains checks keep repeated right-clicks from adding the separator and
                    // item more than once.
                    if (!this.ContextMenuStrip.Items.Contains(toolStripMenuItemCopyLinkText))
                        this.ContextMenuStrip.Items.Add(toolStripMenuItemCopyLinkText);
                }
                else
                {
                    // Without an assigned menu the grid pops up its own link menu near the click.
                    contextMenuStripLink.Show(this.PointToScreen(e.Location));
                }
            }
            else//otherwise, remove link items
            {
                if (this.ContextMenuStrip != null)
                {
                    if (this.ContextMenuStrip.Items.Contains(linkContextMenuSeparator))
                        this.ContextMenuStrip.Items.Remove(linkContextMenuSeparator);
                    if (this.ContextMenuStrip.Items.Contains(toolStripMenuItemCopyLinkText))
                        this.ContextMenuStrip.Items.Remove(toolStripMenuItemCopyLinkText);
                }
            }
        }
        private void toolStripMenuItemCopyLinkText_Click(object sender, EventArgs e)
        {
            // Clipboard.SetText throws on null or empty text, so a missing link text leaves the
            // clipboard untouched.
            if (!String.IsNullOrEmpty(hyperlinkText))
                Clipboard.SetText(hyperlinkText);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The link menu is disposed whether disposing is true or not, and the assigned
            // ContextMenuStrip is only detached, not disposed.
            contextMenuStripLink.Dispose();
            contextMenuStripLink = null;
            this.ContextMenuStrip = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Attaches the CellMouseUp handler that drives the link menu.
        /// </summary>
        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            this.CellMouseUp += new DataGridViewCellMouseEventHandler(this.ApplicationDataGridView_CellMouseUp);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
        }
       
    }

    /// <summary>
    /// Carries a drag's source and target indexes and the dragged row; only FromRowIndex can be
    /// changed after construction.
    /// </summary>
    public class RowDragEventArgs : EventArgs
    {
        private int fromRowIndex;
        private int toRowIndex;
        private DataGridViewRow rowToMove;

        public DataGridViewRow RowToMove
        {
            get { return rowToMove; }
        }

        public Int32 ToRowIndex
        {
            get { return toRowIndex; }
        }
        public Int32 FromRowIndex
        {
            get { return fromRowIndex; }
            set { fromRowIndex = value; }
        }

        public RowDragEventArgs(int fromRowIndex, int toRowIndex, DataGridViewRow rowToMove)
        {
            this.rowToMove = rowToMove;
            this.fromRowIndex = fromRowIndex;
            this.toRowIndex = toRowIndex;
        }
    }
}
