/*
 * Base form with a no-op virtual Initialize hook; on load it takes its window icon from the icon
 * associated with the running executable.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Imaging;

namespace IxtaTix.WindowsClient.Framework
{
    public partial class BaseForm : Form
    {
        public virtual void Initialize(EventArgs arg = null)
        {
        }

        public BaseForm()
        { 
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            this.Icon = System.Drawing.Icon.ExtractAssociatedIcon(Application.ExecutablePath);
        }
    }
}
