using IxtaTix.WindowsClient;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace IxtaTix.WindowsClient.Framework
{
    /// <summary>
    /// Base for tool windows with a WhiteSmoke background and centred start. Automatic scaling is
    /// off, so derived windows keep their designer pixel sizes.
    /// </summary>
    public class BaseToolForm : IxtaTix.WindowsClient.Framework.BaseForm
    {
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseToolForm"/> class.
        /// </summary>
        public BaseToolForm()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Refreshes the status.
        /// </summary>
        /// <param name="value">if set to <c>true</c> [value].</param>
        public virtual void RefreshStatus(bool value)
        {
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
            // The container can be null when the designer added no components.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            // This runs even when disposing is false, so the window handle is still released.
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BaseToolForm));

            this.SuspendLayout();
            // 
            // BaseToolForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.ClientSize = new System.Drawing.Size(645, 416);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "BaseToolForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "BaseToolForm";

            this.ResumeLayout(false);
        }
        #endregion
    }
}
