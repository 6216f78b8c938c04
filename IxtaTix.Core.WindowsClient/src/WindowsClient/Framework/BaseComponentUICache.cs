/*
 * Holds one BaseComponentUI instance per type in a dictionary and, as a Component, can be added to
 * a container so it is disposed along with it. Disposing detaches each cached control from its
 * parent and disposes it, but only while at least one application form is open.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using IxtaTix.ObjectModel.Framework.Utility;
using System.Windows.Forms;
using IxtaTix.Core.WindowsClient.Framework;

namespace IxtaTix.WindowsClient.Framework
{
    [ToolboxItem(false)]
    public partial class BaseComponentUICache : Component
    {
        /// <summary>
        /// Hidden from designer serialization, so the dictionary is never written into generated
        /// code.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Dictionary<Type, BaseComponentUI> CacheObjects
        {
            get { return cacheObjects; }
            set { cacheObjects = value; }
        }
        private Dictionary<Type, BaseComponentUI> cacheObjects = new Dictionary<Type, BaseComponentUI>();

        public BaseComponentUICache()
        {
            InitializeComponent();
        }

        public BaseComponentUICache(IContainer container)
        {
            Arg.ValidateNotNull("container", container);

            container.Add(this);
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

          
            if (disposing)
            {
                if (Application.OpenForms.Count > 0)
                {
                   
                    foreach (var o in CacheObjects.Values)
                    {
                        
                        if (o.Parent != null)
                            o.Parent.Controls.Remove(o);
                        // Already-disposed controls are skipped, such as ones disposed together
                        // with a form that held them.
                        if (!o.IsDisposed)
                        {
                            o.Dispose();
                        }
                    }
                }
            }
            
            base.Dispose(disposing);
        }
    }
}
