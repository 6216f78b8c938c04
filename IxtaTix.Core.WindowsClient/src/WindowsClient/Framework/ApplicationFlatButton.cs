/*
 * Draws a flat button that blends into its parent. Its border color copies the parent's background
 * unless that is transparent, turns light gray on hover and goes back on leave. Painting clips the
 * button to a region inset by one pixel, then draws a blue rectangle when Checked or a gray one
 * when DrawBorder is set. The image is resized once on the first paint, and entering the button
 * passes focus on to the next control.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using IxtaTix.Core.WindowsClient;
using IxtaTix.Core.WindowsClient.Framework;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.WindowsClient.Framework
{
    public class ApplicationFlatButton : Button
    {
        private bool buttonChecked;
        private bool drawBorder;
        private bool scaled;
        private System.ComponentModel.IContainer components;

        public bool DrawBorder
        {
            get { return drawBorder; }
            set { drawBorder = value; Invalidate(); }
        }
        /// <summary>
        /// Checked takes precedence over DrawBorder in OnPaint; both setters invalidate so the
        /// rectangle is redrawn right away.
        /// </summary>
        public bool Checked
        {
            get { return buttonChecked; }
            set
            {
                buttonChecked = value;
                this.Invalidate();
            }
        }
        public ApplicationFlatButton()
        {
            InitializeComponent();

            this.FlatStyle = FlatStyle.Flat;
            this.BackColor = Color.Transparent;
            this.FlatAppearance.BorderColor = Color.LightGray;
            this.FlatAppearance.MouseDownBackColor = Color.Linen;
            this.FlatAppearance.MouseOverBackColor = Color.AliceBlue;
            // Double buffering with all painting done in WM_PAINT reduces flicker from the
            // rectangles drawn over the base paint.
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
            this.FlatAppearance.BorderSize = 0;
        }
        
        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            //remove active/focus rectangle
            NativeMethods.MakeActiveInvisible(this); 
            NativeMethods.MakeFocusInvisible(this);
            //set focus to the next control
            var nextControl = this.GetNextControl(this, true);
            // With no next control the button keeps focus.
            if (nextControl != null)
            {
                nextControl.Focus();
            }
            this.Invalidate();
        }
        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            if (this.Parent != null)
            {
                //to make the border invisible when the background color is white
                if (this.Parent.BackColor != Color.Transparent)
                {
                    this.FlatAppearance.BorderColor = this.Parent.BackColor;
                }
                 


                this.Invalidate();
            }
        }
        protected override void OnPaint(PaintEventArgs pevent)
        {
            if (pevent == null)
                throw new ArgumentNullException("pevent");
            //scale the icon for first time that buttons are generated
            if (!DesignMode && this.Image != null && NativeMethods.GetSystemDpiScale().X != 96 && scaled == false)
            {
                // Setting scaled before replacing Image ensures the already resized image is never
                // resized again on later paints.
                scaled = true;
                this.Image = IxtaTix.WindowsClient.Framework.ImageExtensionMethods.Resize(this.Image, (int)(this.Image.Width * NativeMethods.GetSystemDpiScale().X), (int)(this.Image.Height * NativeMethods.GetSystemDpiScale().Y));

            }
            // Clips away the outer one-pixel ring; for example, a 75x23 button gets region
            // (1,1,73,21). A new Region is built on every paint.
            this.Region = new Region(new Rectangle(1, 1, this.Width - 2, this.Height - 2));
            
            //bug of .net sometimes during wizard, flat buttons will throw an exception NullReference that 
            //it cannot locate the parent form to get the system style of painting XPStyleRenderer
            try{ 
                base.OnPaint(pevent);

            }
            catch { }
            // The 2-pixel inset keeps the outline inside the clip region: on a 75-pixel-wide
            // button it spans x 2 to 73, within the region's 1 to 73.
            if (this.Checked)
            {
                pevent.Graphics.DrawRectangle(Pens.DodgerBlue, new Rectangle(2, 2, this.Width - 4, this.Height - 4));
            }
            else if (!this.Checked && drawBorder == true)
            {
                pevent.Graphics.DrawRectangle(Pens.LightGray, new Rectangle(2, 2, this.Width - 4, this.Height - 4));
            }

        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            //show the border while the mouse is over the button
            if (this.Parent.BackColor != Color.Transparent)
            {
                this.FlatAppearance.BorderColor = Color.LightGray;
            } 
        }
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            //to make the border invisible when the background color is white
            if (this.Parent.BackColor != Color.Transparent)
            {
                this.FlatAppearance.BorderColor = this.Parent.BackColor;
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
            components = new System.ComponentModel.Container();
        }

    }
}
