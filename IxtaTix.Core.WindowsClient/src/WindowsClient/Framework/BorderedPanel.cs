using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace IxtaTix.WindowsClient.Framework
{
    /// <summary>
    /// Panel that outlines the chosen edges with a one-pixel dark grey line. It can also keep its
    /// scroll position when a child gets focus.
    /// </summary>
    public class BorderedPanel : Panel
    {
        private bool restrictChildScrolling = false;
        private bool drawTop = true;
        private bool drawBottom = true;
        private bool drawLeft = true;
        private bool drawRight = true;

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// These DefaultValue attributes must match the field initialisers, or the designer will
        /// save or omit values wrongly.
        /// </summary>
        [DefaultValue(false)]
        public bool RestrictScrollingChildControls
        {
            get { return restrictChildScrolling; }
            set { restrictChildScrolling = value; }
        }

        [DefaultValue(true)]
        public bool DrawRight
        {
            get { return this.drawRight; }
            set { drawRight = value; Invalidate(); }
        }
        [DefaultValue(true)]
        public bool DrawLeft
        {
            get { return this.drawLeft; }
            set { drawLeft = value; Invalidate(); }
        }
        [DefaultValue(true)]
        public bool DrawBottom
        {
            get { return this.drawBottom; }
            set { drawBottom = value; Invalidate(); }
        }
        [DefaultValue(true)]
        public bool DrawTop
        {
            get { return this.drawTop; }
            set { drawTop = value; Invalidate(); }
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="BorderedPanel"/> class.
        /// </summary>
        public BorderedPanel()
        {
            InitializeComponent();

            // ResizeRedraw is needed because the right and bottom lines move with the size;
            // without it, old lines stay behind after a resize. The other two styles reduce
            // flicker.
            this.SetStyle(ControlStyles.ResizeRedraw |
                          ControlStyles.OptimizedDoubleBuffer |
                          ControlStyles.AllPaintingInWmPaint, true);
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.Scroll"/> event.
        /// </summary>
        /// <param name="se">A <see cref="T:System.Windows.Forms.ScrollEventArgs"/> that contains the event data.</param>
        protected override void OnScroll(ScrollEventArgs se)
        {
            base.OnScroll(se);
            // Scrolling shifts pixels that are already painted, which would carry the border
            // inward. Repainting draws it at the edges again.
            this.Invalidate();
        }

        /// <summary>
        /// Adjusts the scroll bars to ensure that a particular child control is visible.
        /// <remarks>If <see cref="RestrictScrollingChildControls"/> is true, then the actionScrollToControl is not performed</remarks>
        /// </summary>
        protected override Point ScrollToControl(Control activeControl)
        {
            // Returning the current position means focusing a child never scrolls the panel.
            if (this.restrictChildScrolling)
                return AutoScrollPosition;
            return base.ScrollToControl(activeControl);
        }

        /// <summary>
        /// Paints the background of the panel
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.PaintEventArgs"/>
        /// that contains the event data.</param>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }

            base.OnPaintBackground(e);

            // Subtracting one keeps the lines inside the client area: a 100 by 50 panel draws at x
            // 0 and 99, and at y 0 and 49.
            Rectangle rect = new Rectangle(0, 0, this.Width - 1, this.Height - 1);

            //Top

            if (this.drawTop)
                e.Graphics.DrawLine(Pens.DarkGray, rect.X, rect.Y, rect.Width, rect.Y);

            //Bottom
            if (this.drawBottom)
                e.Graphics.DrawLine(Pens.DarkGray, rect.X, rect.Bottom, rect.Width, rect.Height);

            //Left
            if (this.drawLeft)
                e.Graphics.DrawLine(Pens.DarkGray, rect.X, rect.Y, rect.X, rect.Height);

            //Right
            if (this.drawRight)
                e.Graphics.DrawLine(Pens.DarkGray, rect.Width, rect.Y, rect.Width, rect.Height);
        }

        /// <summary>
        /// Releases the unmanaged resources used by the
        /// <see cref="T:System.Windows.Forms.Control"/> and its child controls and
        /// optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both
        /// managed and unmanaged resources; <c>false</c> to
        /// release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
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
            components = new System.ComponentModel.Container();
        }
        #endregion

    }
}
