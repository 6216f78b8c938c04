/*
 * A PictureBox that only adds double buffering with all painting done in WM_PAINT, which reduces
 * flicker on redraw; Dispose releases the components container if one exists.
 */
using System.Windows.Forms;

namespace IxtaTix.WindowsClient.Framework
{
    public class ApplicationPictureBox : PictureBox
    {
        private System.ComponentModel.IContainer components;

        public ApplicationPictureBox()
        {
            InitializeComponent();

            this.SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.ResumeLayout(false);
        }
        
    }
}
