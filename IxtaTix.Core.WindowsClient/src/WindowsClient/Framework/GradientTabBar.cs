using System;
using System.Windows.Forms;

namespace IxtaTix.WindowsClient.Framework
{

    /// <summary>
    /// Summary description for GradientTabBar.
    /// </summary>
    public class GradientTabBar : GradientBar
    {
        /// <summary>
        /// The titles are the keys and must be unique, because AddPage throws on a duplicate title.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, System.Windows.Forms.Control> Pages
        {
            get { return this.pages; }
        } 

        System.Collections.Generic.Dictionary<string, System.Windows.Forms.Control> pages = new System.Collections.Generic.Dictionary<string, System.Windows.Forms.Control>();

        public GradientTabBar()
        {
            this.InitializeComponent();
        }

        public void AddPage(string title, System.Windows.Forms.Control control)
        {
            // This is added before the button is created, so a duplicate title throws and no
            // button is added.
            this.pages.Add(title, control);
            var button = new GradientTabBarButton();

            button.Click += new System.EventHandler(this.button_Click);

            button.Text = title;

            button.BackColor = System.Drawing.Color.Transparent;

            button.AutoSize = true;

            button.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Gray;
            button.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;

            button.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

            button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            // Each new button docks to the right of the earlier ones, so pages appear right to
            // left in the order they are added.
            button.Dock = DockStyle.Right;
        	button.DrawBorder = false;
            button.ForeColor = System.Drawing.Color.WhiteSmoke;
            // The Tag holds the page control, and SelectPage, SetPageVisible and RemovePage find
            // the button through this reference.
            button.Tag = control;

            this.Controls.Add(button);
        }

        public void SelectPage(System.Windows.Forms.Control control)
        {
            foreach(Control button in this.Controls)
            {
                // The page control is matched by reference. Every button whose Tag is this control
                // gets selected.
                if (button.Tag == control)
                {
                    this.button_Click(button, EventArgs.Empty);
                }
            }
        }

        private GradientTabBarButton? lastPageSelected;

        /// <summary>
        /// The previous page is hidden before the new one is shown, so at most one page added
        /// through this bar is visible at a time.
        /// </summary>
        private void button_Click(object? sender, System.EventArgs e)
        {
            // The sender must be a GradientTabBarButton whose Tag is the page control; any other
            // sender causes an exception on the following lines.
            var button = sender as GradientTabBarButton;

            if (this.lastPageSelected != null)
            {
                ((Control)this.lastPageSelected.Tag).Visible = false;
                this.lastPageSelected.Checked = false;
            }

            this.lastPageSelected = button;
            this.lastPageSelected.Checked = true;
            ((Control)this.lastPageSelected.Tag).Visible = true;
            ((Control)this.lastPageSelected.Tag).Focus();
        }

        /// <Summary>
        /// This was provided solely because a panel was hidden from a user while its page was visible on the 
        /// GradientTabBar.  Because the user couldn't select a tab, they couldn't select another panel.
        /// If you call this to hide a panel, the panel for which you are hiding was visible and showOrHide is false, 
        /// another page is then automatically shown on the GradientTabBar
        /// </Summary>
        public void SetPageVisible(System.Windows.Forms.Control panel, bool showOrHide)
        {
            foreach(Control button in this.Controls)
            {
                if (button.Tag == panel)
                {
                    button.Visible = showOrHide;

                    if (showOrHide == false && panel.Visible)
                    {
                        // The first page in dictionary order, other than the page that is being
                        // hidden, is selected.
                        foreach(Control control in this.pages.Values)
                        {
                            if (control == panel)
                            {
                                continue;
                            }
                            this.SelectPage(control);
                            break;
                        }
                    }
                }
            }
        }

        public void RemovePage(System.Windows.Forms.Control panel)
        {
            foreach(System.Windows.Forms.Control button in this.Controls)
            {
                if (button.Tag == panel)
                {
                    // The dictionary entry is removed by the button text, which must still match
                    // the title the page was added with.
                    this.pages.Remove(button.Text);
                    this.Controls.Remove(button);
                    button.Dispose();
                    // Only the first matching button is removed. The page control itself is not
                    // disposed.
                    return;
                }
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        private System.ComponentModel.IContainer? components;
    }
}
