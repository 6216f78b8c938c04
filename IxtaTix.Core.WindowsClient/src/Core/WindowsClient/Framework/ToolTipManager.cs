/*
 * A designer extender that gives each Control ToolTipText and ToolTipTitle properties. It keeps
 * per-control values in two dictionaries and shows them through one owned ToolTip. Texts are
 * stored and shown with two leading spaces, which the getter trims off. Titles are applied just
 * before each popup because the ToolTip has a single title shared by all controls. Every instance
 * is recorded in a static list so ClearAllTips can dispose them all. AddToolTip requires the
 * container to be set first, through the container constructor or Initialize.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;

namespace IxtaTix.Core.WindowsClient.Framework
{
    [
ProvideProperty("ToolTipText",typeof(Control)),
ProvideProperty("ToolTipTitle",typeof(Control))
    ]
    public class ToolTipManager : System.ComponentModel.Component, System.ComponentModel.IExtenderProvider
    {
        /// <summary>
        /// Holds every constructed manager. Entries are removed in Dispose, and ClearAllTips reads
        /// the list.
        /// </summary>
        private static List<ToolTipManager> toolTipManagers = new List<ToolTipManager>();
        private System.ComponentModel.IContainer parentContainer = null;
        private Dictionary<Control, string> titleList = new Dictionary<Control, string>();
        private Dictionary<Control, string> toolTipTextList = new Dictionary<Control, string>();
        private System.ComponentModel.IContainer components;
        private ToolTip toolTip1;

        /// <summary>
        /// Returns an empty string for controls with no title, which matches the DefaultValue given
        /// to the designer.
        /// </summary>
        [DefaultValue("")]
        public string GetToolTipTitle(Control control)
        {
            if (titleList.ContainsKey(control))
            {
                return titleList[control];
            }
            else
            {
                return string.Empty;
            }
        }

        public void SetToolTipTitle(Control control, string titleText)
        {
            // Null and empty both remove the entry, so no control keeps an empty title.
            if (titleText == null) titleText = string.Empty;

            if (titleText.Length == 0)
            {
                titleList.Remove(control);
            }
            else
            {
                titleList[control] = titleText;
            }
        }
        [DefaultValue("")]
        public string GetToolTipText(Control control)
        {
            if (toolTipTextList.ContainsKey(control))
            {
                // TrimStart strips the two padding spaces added by SetToolTipText, along with any
                // leading spaces the caller supplied.
                return toolTipTextList[control].TrimStart();
            }
            else
            {
                return string.Empty;
            }
        }

        public void SetToolTipText(Control control, string tipText)
        {
            if (tipText == null) tipText = string.Empty;

            if (tipText.Length == 0)
            {
                toolTipTextList.Remove(control);
            }
            else
            {
                // we add two space here for offsetting title
                toolTipTextList[control] = "  " + tipText;
            }
            // we add two space here for offsetting title
            toolTip1.SetToolTip(control, "  " + tipText);
        }

        public ToolTipManager()
            : base()
        {
            toolTipManagers.Add(this);
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
            // Hooked after InitializeComponent because toolTip1 is created there.
            toolTip1.Popup += new PopupEventHandler(toolTip1_Popup);
        }
        
        /// <summary>
        /// Swaps the shared ToolTipTitle in for each control as its tip opens. When the control has
        /// no title entry, the title is left as it was.
        /// </summary>
        void toolTip1_Popup(object sender, PopupEventArgs e)
        {
            if (titleList.ContainsKey(e.AssociatedControl))
            {
                toolTip1.ToolTipTitle = titleList[e.AssociatedControl];
            }
        }
        /// <summary>
        /// Chains to the parameterless constructor first, so toolTip1 exists before it is added to
        /// the container.
        /// </summary>
        public ToolTipManager(System.ComponentModel.IContainer container):this()
        {
            // parentContainer is kept only when container is a Container. For other IContainer
            // types it stays null, and AddToolTip then throws.
            parentContainer = container as System.ComponentModel.Container;
            container.Add(this);
            container.Add(toolTip1);
        }

        /// <summary>
        /// This method is used for designer, do not call it
        /// </summary>
        /// <param name="container">the parent container of this form, this component, and the ToolTip component, which will be automatically initialized in InitializeComponent().</param>
        public void Initialize(System.ComponentModel.IContainer container)
        {
            parentContainer = container;
            container.Add(this);
            container.Add(toolTip1);
        }

        public void AddToolTip(Control control, string title, string text)
        {
            // Neither the container constructor nor Initialize has run yet.
            if (parentContainer == null)
            {
                throw new ArgumentNullException("Container not initialized");
            }
            // Text is set before title. Each setter removes its entry when given null or empty.
            SetToolTipText(control, text);
            SetToolTipTitle(control, title);
        }
        /// <summary>
        /// Only controls receive the extender properties.
        /// </summary>
        public bool CanExtend(object extendee)
        {
            if (extendee is Control)
            {
                return true;
            }
            return false;
        }


        public static void ClearAllTips()
        {
            // Iterates a copy because each Dispose removes the manager from toolTipManagers.
            foreach (ToolTipManager manager in toolTipManagers.ToArray())
            {
                if (manager != null)
                {
                    manager.Dispose();
                    manager.toolTip1.RemoveAll();
                }
            }
            toolTipManagers.Clear();
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            // The ToolTip cleanup and the removal from the static list run whether disposing is
            // true or false.
            if (toolTip1 != null)
            {
                toolTip1.RemoveAll();
                toolTip1.Dispose();
                toolTipManagers.Remove(this);
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
        }
        #endregion
    }
}
