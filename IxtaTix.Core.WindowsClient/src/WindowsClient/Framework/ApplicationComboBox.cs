/*
 * A ComboBox with list-based autocomplete that starts in editable DropDown style, replacing the
 * DropDownList style set by InitializeComponent. On leaving the control, typed text that exactly
 * matches an item other than the selected one selects an item. Otherwise, in DropDownList style
 * only, bindings are re-read from the data source. Closing the drop-down writes bindings to the
 * data source at once.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace IxtaTix.WindowsClient.Framework
{
    public class ApplicationComboBox : System.Windows.Forms.ComboBox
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
            // ApplicationComboBox
            // 
            this.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ResumeLayout(false);
        }
        #endregion
        /// <summary>
        /// Redeclared so the designer's default is DropDown, which matches what the constructor
        /// sets.
        /// </summary>
        [RefreshProperties(RefreshProperties.Repaint), DefaultValue(System.Windows.Forms.ComboBoxStyle.DropDown), Category("CatAppearance"), Description("ComboBoxStyleDescr")]
        public new System.Windows.Forms.ComboBoxStyle DropDownStyle
        {
            get { return base.DropDownStyle; }
            set { base.DropDownStyle = value; }
        }
        public ApplicationComboBox():base()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
            // Runs after InitializeComponent, so this style replaces the DropDownList style set
            // there.
            DropDownStyle = ComboBoxStyle.DropDown;
        }
        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            // Exact text matching any item, including the first, reselects it.
            // FindString is a prefix match and may pick an earlier item than the exact match.
            if (FindStringExact(Text) >= 0 && FindStringExact(Text) != SelectedIndex)
            {
                // With items "Abcd" then "Abc" and text "Abc", the exact match is index 1, but
                // FindString selects index 0, "Abcd".
                string currentText = Text;
                SelectedIndex = FindString(currentText);
            }
            else
            {
                // Only in DropDownList style are bindings re-read from the data source on leave,
                // skipping those whose update mode is Never.
                if (DropDownStyle == ComboBoxStyle.DropDownList)
                {
                    foreach (Binding binding in DataBindings)
                    {
                        if (binding.DataSourceUpdateMode != DataSourceUpdateMode.Never)
                        {
                            binding.ReadValue();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Pushes the selection to each binding whose update mode is not Never as soon as the list
        /// closes, without waiting for validation.
        /// </summary>
        protected override void OnDropDownClosed(EventArgs e)
        {
            base.OnDropDownClosed(e);
            foreach (Binding binding in DataBindings)
            {
                if (binding.DataSourceUpdateMode != DataSourceUpdateMode.Never)
                {
                    binding.WriteValue();
                }
            }
        }
    }
}
