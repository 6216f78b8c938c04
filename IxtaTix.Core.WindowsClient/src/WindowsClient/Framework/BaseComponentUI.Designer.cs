namespace IxtaTix.WindowsClient.Framework
{
    partial class BaseComponentUI
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BaseComponentUI));
            this.borderedPanelEditArea = new IxtaTix.WindowsClient.Framework.BorderedPanel();
            this.textBoxName = new IxtaTix.WindowsClient.Framework.ApplicationTextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.borderedPanelEditArea.SuspendLayout();
            this.SuspendLayout();
            // 
            // borderedPanelEditArea
            // 
            this.borderedPanelEditArea.BackColor = System.Drawing.Color.White;
            this.borderedPanelEditArea.Controls.Add(this.textBoxName);
            this.borderedPanelEditArea.Controls.Add(this.label1);
            resources.ApplyResources(this.borderedPanelEditArea, "borderedPanelEditArea");
            this.borderedPanelEditArea.Name = "borderedPanelEditArea";
            // 
            // textBoxName
            // 
            this.textBoxName.EmptyValueString = "";
            resources.ApplyResources(this.textBoxName, "textBoxName");
            this.textBoxName.Name = "textBoxName";
            this.textBoxName.Validated += new System.EventHandler(this.RaiseNameChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // BaseComponentUI
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.borderedPanelEditArea);
            this.Name = "BaseComponentUI";
            this.borderedPanelEditArea.ResumeLayout(false);
            this.borderedPanelEditArea.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        protected IxtaTix.WindowsClient.Framework.BorderedPanel borderedPanelEditArea;
        protected IxtaTix.WindowsClient.Framework.ApplicationTextBox textBoxName;
        protected System.Windows.Forms.Label label1;
    }
}
