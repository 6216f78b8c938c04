using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.UpgradeItems.Version29
{
    /// <summary>
    /// Upgrade method to add the collected container definitions and rename container display names to "Simplified:"
    /// </summary>
    public class SimplifiedContainersUpgrade29 : UpgradeMethod
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public SimplifiedContainersUpgrade29()
            : base("GaugeAppConfiguration/GaugeApp.xml", 2910335)
        {
        }

        /// <summary>
        /// Upgrades the application configuration. This will add the container definitions passed in the context and rename container display names.
        /// </summary>
        /// <param name="document">XDocument of the ConfigurationStore entity file.</param>
        /// <param name="context">Dictionary context to convey upgrade data state between Upgrade classes in the same pass</param>
        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            object upgradeDataObj;
            // The container list comes through the context from an earlier step in the same pass.
            // When it is absent or is not a List<XElement>, only the renaming below runs.
            if (context.TryGetValue("SimplifiedContainerUpgradeData", out upgradeDataObj))
            {
                var upgradeDataContainers = upgradeDataObj as List<XElement>;
                if (upgradeDataContainers != null)
                {
                    // The first ContainerWidgetDefinitions element anywhere in the document is
                    // reused. A new one is created only when none exists.
                    var containerDefinitions = document.Descendants().FirstOrDefault(x => x.Name == "ContainerWidgetDefinitions");
                    if (containerDefinitions == null)
                    {
                        containerDefinitions = new XElement("ContainerWidgetDefinitions");
                        // First() throws if the document has no PageViewConfiguration element.
                        document.Descendants("PageViewConfiguration").First().Add(containerDefinitions);
                    }

                    foreach (var upgradeDataContainer in upgradeDataContainers)
                    {
                        containerDefinitions.Add(upgradeDataContainer);
                    }
                }

            }

            var csContainers = document.Descendants("ContainerWidget");
            foreach (XElement csCont in csContainers)
            {
                var displayName = csCont.Element("DisplayName");
                // Every ContainerWidget needs a DisplayName child. Replace changes every
                // occurrence, so "Container: A Container:" becomes "Simplified: A Simplified:".
                if ( displayName.Value.Contains("Container:")) 
                {
                    displayName.Value = displayName.Value.Replace("Container:", "Simplified:");
                }
            }
        }
    }
}
