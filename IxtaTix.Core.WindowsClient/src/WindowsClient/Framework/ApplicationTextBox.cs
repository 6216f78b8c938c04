/*
 * Shows placeholder text over an empty TextBox by docking a disabled Label that fills the box and
 * carries EmptyValueString. The label is hidden on entering the box. It shows again on leaving, or
 * when the text changes while the box is unfocused, as long as the text is empty.
 */
using System;
using System.Windows.Forms;
using Label = System.Windows.Forms.Label;
using System.ComponentModel;

namespace IxtaTix.WindowsClient.Framework
{
    public class ApplicationTextBox : TextBox
    {
        private IContainer components;
        Label label = new Label();


        [DefaultValue("Empty")]
        public string EmptyValueString
        { get { return label.Text; }set { label.Text = value; } }

        public ApplicationTextBox()
        {
            InitializeComponent();

            label.Enabled = false;
            label.AutoEllipsis = true;
            label.Dock = DockStyle.Fill;
            label.AutoSize = false;
            label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            Controls.Add(label);
        }

        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);

            label.Visible = false;
        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            if (String.IsNullOrEmpty(this.Text))
            {
                label.Visible = String.IsNullOrEmpty(this.Text);
            }
        }
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);

            // While the box has focus, text changes leave the label hidden; only changes made
            // without focus, such as from code, show or hide it.
            if (!ContainsFocus)
            {
                label.Visible = String.IsNullOrEmpty(this.Text);
            }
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
            components = new Container();
        }
    }
}
