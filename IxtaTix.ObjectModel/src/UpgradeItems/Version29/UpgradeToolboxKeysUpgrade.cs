namespace IxtaTix.ObjectModel.UpgradeItems.Version29
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using IxtaTix.ObjectModel.Framework;

    /// <summary>
    /// Regenerate Toolbox keys using a new .Net guid generation schema
    /// </summary>
    public class UpgradeToolboxKeysUpgrade : UpgradeMethod
    {
        /// <summary>
        /// Gives every Guid under the first ContainerWidgetDefinitions a new value.
        /// </summary>
        public UpgradeToolboxKeysUpgrade() : base("GaugeAppConfiguration/GaugeApp.xml", 2920010)
        {
        }

        /// <summary>
        /// Regenerate Toolbox keys using a new .Net guid generation schema
        /// </summary>
        /// <param name="document">Xml document to apply upgrades against</param>
        /// <param name="context">Any contextual information required to apply the upgrade against the version</param>
        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            var toolbox = document.Descendants().FirstOrDefault(x => x.Name == "ContainerWidgetDefinitions");
            if (toolbox != null)
            {
                // Guid references elsewhere that pointed at the old values are not updated here.
                foreach (var toolboxGuid in toolbox.Descendants().Where(x => x.Name == "Guid"))
                {
                    toolboxGuid.Value = Guid.NewGuid().ToString();
                }
            }
        }
    }
}
