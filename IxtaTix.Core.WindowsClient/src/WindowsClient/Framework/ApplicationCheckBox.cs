/*
 * A CheckBox that does not cause validation and writes Checked to its data binding on every click.
 * The data source is therefore updated at once rather than when validation would commit it.
 */
using System;
using System.Windows.Forms;

namespace IxtaTix.WindowsClient.Framework
{
    public class ApplicationCheckBox : System.Windows.Forms.CheckBox
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ApplicationCheckBox
            // 
            this.CausesValidation = false;
            this.ResumeLayout(false);
        }
        #endregion
        public ApplicationCheckBox()
            : base()
        {
            InitializeComponent();
        }
        protected override void OnClick(EventArgs e)
        {
            // base.OnClick runs first so the CheckBox has already toggled Checked when the binding
            // is written.
            base.OnClick(e);
            foreach (Binding binding in DataBindings)
            {
                if (binding.PropertyName == "Checked")
                {
                    binding.WriteValue();
                }
            }
        }
    }
}
