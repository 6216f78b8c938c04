using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using IxtaTix.ObjectModel.Framework;


namespace IxtaTix.ObjectModel.UpgradeItems.Version29
{
    /// <summary>
    /// Adds a LampType to lamp elements saved without one.
    /// </summary>
    public class LampElementTypeUpgrade : UpgradeMethod
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public LampElementTypeUpgrade()
            : base("GaugeAppConfiguration/GaugeApp.xml", 2920003)
        {
        }

        /// <summary>
        /// Adds missing LampType element to page view widgets
        /// LampType was added by after CREL1155, but got missed as part of that.
        /// </summary>
        /// <param name="document">XDocument of the configuration file</param>
        /// <param name="context">Dictionary context to convey upgrade data state between Upgrade classes in the same pass</param>
        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            foreach (var lampElement in document.Descendants("LampElement").Where(x => !x.IsEmpty))
            {
                bool hasBinding = false;
                var bindingElements = lampElement.Descendants("ListBinding").Where(x => !x.IsEmpty);

                // Any non-empty ListBinding anywhere under the lamp marks it as list-driven.
                if (bindingElements.Count() > 0)
                {
                    hasBinding = true;
                }

                // An existing LampType at any depth is kept, so running the step again adds
                // nothing.
                if (lampElement.Descendants("LampType").Count() == 0)
                {
                    lampElement.Add(new XElement("LampType", hasBinding ? @"List" : @"Variable"));
                }
            }
        }
    }

}
