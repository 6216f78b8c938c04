/*
 * Tracks every context menu built with the parameterless constructor in a static list, so
 * ClearAllMenus can dispose all of them in one call. Each menu removes itself from that list in
 * Dispose, and ClearAllMenus then empties the list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace IxtaTix.Core.WindowsClient.Framework
{
    public class ApplicationContextMenuStrip : ContextMenuStrip
    {
        private static List<ApplicationContextMenuStrip> contextMenus = new List<ApplicationContextMenuStrip>();
        private System.ComponentModel.IContainer components;
        public ApplicationContextMenuStrip()
            : base()
        {
            contextMenus.Add(this);

            InitializeComponent();
        }
        /// <summary>
        /// Menus made through this constructor are never added to contextMenus, so ClearAllMenus
        /// does not reach them.
        /// </summary>
        public ApplicationContextMenuStrip(System.ComponentModel.IContainer container)
            : base(container)
        {
        }
        public static void ClearAllMenus()
        {
            // Iterates a copy because each Dispose removes the menu from contextMenus, and
            // changing the live list during a foreach would throw.
            foreach (ApplicationContextMenuStrip menu in contextMenus.ToArray())
            {
                if (menu != null)
                {
                    menu.Dispose();
                }
            }
            contextMenus.Clear();
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            contextMenus.Remove(this);
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
        }
    }
}
