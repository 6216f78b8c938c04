
namespace IxtaTix.WindowsClient.Framework
{
    public partial class ZoomBar
    {
        #region Private Variables
        private System.ComponentModel.IContainer components = null;
        private ApplicationNumericUpDown applicationNumericUpDown1;
        private System.Windows.Forms.TrackBar trackBar1;
        #endregion

        // <summary> Clean up any resources being used. </ summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Initializes UI-elements int ZoomBar.
        /// </summary>
        private void InitializeComponent()
        {
            this.trackBar1 = new System.Windows.Forms.TrackBar();
            this.applicationNumericUpDown1 = new IxtaTix.WindowsClient.Framework.ApplicationNumericUpDown();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.applicationNumericUpDown1)).BeginInit();
            this.SuspendLayout();
            // 
            // trackBar1
            // 
            this.trackBar1.AutoSize = false;
            this.trackBar1.LargeChange = 1;
            this.trackBar1.Location = new System.Drawing.Point(0, -1);
            this.trackBar1.Maximum = 24;
            this.trackBar1.Name = "trackBar1";
            this.trackBar1.Size = new System.Drawing.Size(232, 23);
            this.trackBar1.TabIndex = 0;
            this.trackBar1.TickFrequency = 2;
            this.trackBar1.TickStyle = System.Windows.Forms.TickStyle.None;
            this.trackBar1.Value = 6;
            this.trackBar1.ValueChanged += new System.EventHandler(this.ChangeZoom);
            this.applicationNumericUpDown1.Dock = System.Windows.Forms.DockStyle.Right;
            this.applicationNumericUpDown1.HideSelection = false;
            this.applicationNumericUpDown1.Increment = new decimal(new int[] {10,
            0,
            0,
            0});
            this.applicationNumericUpDown1.Location = new System.Drawing.Point(233, 0);
            this.applicationNumericUpDown1.Maximum = new decimal(new int[] {300,
            0,
            0,
            0});
            this.applicationNumericUpDown1.Minimum = new decimal(new int[] {50,
            0,
            0,
            0});
            this.applicationNumericUpDown1.Name = "applicationNumericUpDown1";
            this.applicationNumericUpDown1.OverrideFormat = "";
            this.applicationNumericUpDown1.ReadOnly = true;
            this.applicationNumericUpDown1.ShortcutsEnabled = false;
            this.applicationNumericUpDown1.Size = new System.Drawing.Size(32, 20);
            this.applicationNumericUpDown1.TabIndex = 39;
            this.applicationNumericUpDown1.Text = "100";
            this.applicationNumericUpDown1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.applicationNumericUpDown1.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.applicationNumericUpDown1.ValueChanged += new System.EventHandler(this.ChangeZoomEdit);
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.trackBar1);
            this.Controls.Add(this.applicationNumericUpDown1);
            this.Name = "ZoomBar";
            this.Padding = new System.Windows.Forms.Padding(15, 0, 15, 0);
            this.Size = new System.Drawing.Size(280, 22);
            ((System.ComponentModel.ISupportInitialize)(this.trackBar1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.applicationNumericUpDown1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
