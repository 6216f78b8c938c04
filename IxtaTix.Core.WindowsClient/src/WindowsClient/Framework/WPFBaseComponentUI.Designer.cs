namespace IxtaTix.WindowsClient.Framework
{
    public partial class WPFBaseComponentUI
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Integration.ElementHost elementHost1;

        // <summary> Clean up any resources being used. </ summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WPFBaseComponentUI));
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.borderedPanelEditArea.SuspendLayout();
            this.SuspendLayout();
            // 
            // borderedPanelEditArea
            // 
            resources.ApplyResources(this.borderedPanelEditArea, "borderedPanelEditArea");
            // 
            // elementHost1
            // 
            resources.ApplyResources(this.elementHost1, "elementHost1");
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Child = null;
            // 
            // WPFBaseComponentUI
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.elementHost1);
            this.Name = "WPFBaseComponentUI";
            this.Controls.SetChildIndex(this.borderedPanelEditArea, 0);
            this.Controls.SetChildIndex(this.elementHost1, 0);
            this.borderedPanelEditArea.ResumeLayout(false);
            this.borderedPanelEditArea.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
