/*
 * Base UserControl whose public Initialize and ShowErrorItem forward to overridable hooks, and
 * which replaces any font assigned to it with the system message-box font.
 */
using System.Windows.Forms;
using IxtaTix.ObjectModel.Framework;
using System;

namespace IxtaTix.WindowsClient.Framework
{
    public partial class BaseControl : UserControl
    {
        public BaseControl()
        {
            InitializeComponent();
        }

        public void Initialize()
        {
            OnInitialize();
        }

        protected virtual void OnInitialize()
        {
        }

        public void ShowErrorItem(ValidationError errorItem)
        {
            OnShowErrorItem(errorItem);
        }

        protected override void OnFontChanged(EventArgs e)
        {
            //Do not auto scale fonts and use what is in the OS
            base.OnFontChanged(e);

            // Reassigning Font here means a font set by a designer or parent does not stay; the
            // control uses the system message-box font.
            Font = System.Drawing.SystemFonts.MessageBoxFont;
        }

        public virtual void OnShowErrorItem(ValidationError errorItem)
        {
        }

        public virtual void RefreshStatus(bool value)
        {
        }
    }
}
