/*
 * Pairs a trackbar (0–24, starting at 6) with a read-only numeric box (50–300, starting at 100).
 * When the trackbar moves, ChangeZoom sets the box from it. The box's ValueChanged then raises
 * ZoomChanged, so listeners read ZoomLevel from the box. ZoomIn and ZoomOut move the trackbar one
 * step, staying within its range.
 */
using System;
using System.ComponentModel;

namespace IxtaTix.WindowsClient.Framework
{
    /// <summary>
    /// UserControl
    /// </summary>
    [System.ComponentModel.ToolboxItem(true)]
    public partial class ZoomBar : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// get zoom level
        /// </summary>
        public decimal ZoomLevel
        {
            get
            {
                // Always equals the box value that ChangeZoom derived from the trackbar.
                return applicationNumericUpDown1.Value;
            }
        }

        /// <summary>
        /// Event handler for zoom change
        /// </summary>
        public event EventHandler ZoomChanged;


        /// <summary>
        /// Standard Constructor
        /// </summary>
        public ZoomBar()
            : base()                                                    // Call to UserControl constructor
        {
            InitializeComponent();                                      // Initialize UI-elements
        }
        
        #region Restricted Methods
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Fits the trackbar into the space to the left of the box, which is docked on the
            // right.
            this.trackBar1.Width = this.applicationNumericUpDown1.Left;
        }
        #endregion
        public void ZoomIn()
        {
            if (trackBar1.Value < trackBar1.Maximum)
                trackBar1.Value += 1;
            ChangeZoom(new object(), new EventArgs());
            
        }

        public void ZoomOut()
        {
            if (trackBar1.Value > trackBar1.Minimum)
                trackBar1.Value -= 1;
            ChangeZoom(new object(), new EventArgs());
        }
        private void ChangeZoom(object sender, EventArgs e)
        {
            // Trackbar 6 gives 6*10+40 = 100, and 24 gives 280. Trackbar 0 gives 40, which is
            // raised to the box minimum of 50.
            applicationNumericUpDown1.Value = Math.Max(applicationNumericUpDown1.Minimum, trackBar1.Value * 10 + 40);
        }
        private void ChangeZoomEdit(object sender, EventArgs e)
        {
            // The null check covers the case where no listener is attached; the box is passed on
            // as sender.
            if (ZoomChanged != null)
            {
                ZoomChanged(sender, e);
            }
        }

    }
    
}
