/*
 * A panel that paints a white background inside a dark gray outline. It draws all of itself during
 * the paint message with double buffering and repaints on every resize, so the outline follows the
 * current size.
 */
namespace IxtaTix.WindowsClient.Framework
{
    public class GradientLightBar : System.Windows.Forms.Panel
    {
        public GradientLightBar()
        {
            this.InitializeComponent();

            SetStyle(System.Windows.Forms.ControlStyles.AllPaintingInWmPaint
                | System.Windows.Forms.ControlStyles.ResizeRedraw
                | System.Windows.Forms.ControlStyles.OptimizedDoubleBuffer, true);
        }

        protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs e)
        {
            // The argument check comes first so that a null argument fails before the base call
            // uses it.
            if (e == null)
                throw new System.ArgumentNullException(nameof(e));

            base.OnPaintBackground(e);

            // A zero-width bar keeps only the base background and gets no outline.
            if (this.Width == 0)
                return;

            e.Graphics.Clear(System.Drawing.Color.White);

            // Width minus one keeps the right edge of the outline inside the client area.
            e.Graphics.DrawRectangle(System.Drawing.Pens.DarkGray, 0, 0, this.Width - 1, this.Height);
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
            this.components = new System.ComponentModel.Container();
        }

        private System.ComponentModel.IContainer components;
    }
}
