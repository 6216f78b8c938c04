/*
 * A flat, transparent tab button. Checked draws a white strip near its top, and setting Checked or
 * DrawBorder repaints it. The flat border colour follows a non-transparent parent's background, so
 * the border blends in, and turns light gray only while the mouse is over the button. When the
 * button gets focus it hands focus on and repaints. GradientTabBar creates these buttons, stores
 * each page in Tag and drives Checked through its click handler.
 */
namespace IxtaTix.WindowsClient.Framework
{
    public class GradientTabBarButton : System.Windows.Forms.Button
    {
        public bool DrawBorder
        {
        	get { return this.drawBorder; }
        	set
        	{
        		this.drawBorder = value;
        		this.Invalidate();
        	}
        }
        private bool drawBorder;

        /// <summary>
        /// GradientTabBar sets this on the tab it selects and clears it on the tab that was
        /// selected before.
        /// </summary>
        public bool Checked
        {
            get { return this.buttonChecked; }
            set
            {
                this.buttonChecked = value;
                this.Invalidate();
            }
        }
        bool buttonChecked;

        public GradientTabBarButton()
        {
            this.InitializeComponent();
            this.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BackColor = System.Drawing.Color.Transparent;
            this.FlatAppearance.BorderColor = System.Drawing.Color.LightGray;
            // GradientTabBar.AddPage replaces these two colours with Transparent and Gray for the
            // buttons it creates.
            this.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Linen;
            this.FlatAppearance.MouseOverBackColor = System.Drawing.Color.White;
            this.SetStyle(System.Windows.Forms.ControlStyles.AllPaintingInWmPaint
                | System.Windows.Forms.ControlStyles.OptimizedDoubleBuffer, true);

            this.FlatAppearance.BorderSize = 0;
        }

        protected override void OnEnter(System.EventArgs e)
        {
            base.OnEnter(e);
            IxtaTix.Core.WindowsClient.NativeMethods.MakeActiveInvisible(this);
            IxtaTix.Core.WindowsClient.NativeMethods.MakeFocusInvisible(this);

            // GetNextControl searches from this button in forward tab order; focus moves only if
            // it returns a control.
            System.Windows.Forms.Control? control = this.GetNextControl(this, true);

            if (control != null)
                control.Focus();

            this.Invalidate();
        }

        protected override void OnParentChanged(System.EventArgs e)
        {
            base.OnParentChanged(e);

            if (this.Parent != null)
            {
                // When the parent is transparent the border keeps its earlier colour: LightGray
                // from the constructor, or the colour of a previous parent.
                if (this.Parent.BackColor != System.Drawing.Color.Transparent)
                {
                    this.FlatAppearance.BorderColor = this.Parent.BackColor;
                }
                this.Invalidate();
            }
        }

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs pevent)
        {
            if (pevent == null)
                throw new System.ArgumentNullException(nameof(pevent));

            base.OnPaint(pevent);

            // A checked button gets a white strip three pixels high, starting one pixel below the
            // top and spanning the full width. It is drawn over the base rendering.
            if (this.Checked)
            {
                pevent.Graphics.FillRectangle(System.Drawing.Brushes.White, new System.Drawing.Rectangle(0, 1, this.Width, 3));
            }
        }

        protected override void OnMouseEnter(System.EventArgs e)
        {
            base.OnMouseEnter(e);

            // Only a non-transparent parent changes the border on hover. OnMouseLeave puts back
            // the parent's colour, which OnParentChanged also set.
            if (this.Parent.BackColor != System.Drawing.Color.Transparent)
            {
                this.FlatAppearance.BorderColor = System.Drawing.Color.LightGray;
            }
        }

        protected override void OnMouseLeave(System.EventArgs e)
        {
            base.OnMouseLeave(e);

            if (this.Parent.BackColor != System.Drawing.Color.Transparent)
            {
                this.FlatAppearance.BorderColor = this.Parent.BackColor;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // GradientTabBarButton
            // 
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.ResumeLayout(false);

        }

        private System.ComponentModel.IContainer? components;
    }
}
