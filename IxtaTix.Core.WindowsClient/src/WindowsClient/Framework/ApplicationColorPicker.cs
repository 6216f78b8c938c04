/*
 * A flat button whose BackColor is the picked color. Clicking opens ColorPickerForm as a modal
 * dialog seeded with the current color, and confirming with OK copies the chosen color back. Any
 * BackColor change is written straight to a BackColor data binding.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace IxtaTix.WindowsClient.Framework
{
    public class ApplicationColorPicker : ApplicationFlatButton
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
            this.components = new System.ComponentModel.Container();
            this.SuspendLayout();
            // 
            // ApplicationColorPicker
            // 
            this.FlatAppearance.BorderColor = System.Drawing.Color.LightGray;
            this.FlatAppearance.BorderSize = 0;
            this.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Linen;
            this.FlatAppearance.MouseOverBackColor = System.Drawing.Color.AliceBlue;
            this.ResumeLayout(false);
        }
        #endregion
        public ApplicationColorPicker():base()
        {
            InitializeComponent();
        }
        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            ShowDropDown();
        }
        private void ShowDropDown()
        {
            // The dialog is disposed after it closes, and FindForm supplies the owning form. Any
            // result other than OK leaves BackColor untouched.
            using (ColorPickerForm cp = new ColorPickerForm())
            {
                cp.SelectedColor = BackColor;
                if (cp.ShowDialog(FindForm()) == DialogResult.OK)
                {
                    BackColor = cp.SelectedColor;
                }
            }
        }
        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);
            // Runs for every BackColor change, including ones made in code, not only those from
            // the dialog.
            foreach (Binding binding in DataBindings)
            {
                if (binding.PropertyName == "BackColor")
                {
                    binding.WriteValue();
                }
            }
        }
    }
}
