namespace IxtaTix.ObjectModel.UpgradeItems.Version30
{
    using IxtaTix.ObjectModel.Framework;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;

    /// <summary>
    /// Drops the disabled install entries for the NNGMaps and OS components.
    /// </summary>
    public class RemoveNNGComponentUpgrade : UpgradeMethod
    {
        public RemoveNNGComponentUpgrade()
            : base("ProgrammingConfiguration/ProgrammingConfiguration.xml", "3.283")
        {
        }

        /// <summary>
        /// Upgrade method for making changes to a document
        /// </summary>
        /// <param name="document">Xml document to apply upgrades against</param>
        /// <param name="context">Any contextual information required to apply the upgrade against the version</param>
        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            // Only the first matching entry per component type is removed; any duplicates stay.
            document.Descendants("DisabledInstallItem")
                .FirstOrDefault(x => x.Element("ComponentType")?.Value == "NNGMaps")?.Remove();

            document.Descendants("DisabledInstallItem")
                .FirstOrDefault(x => x.Element("ComponentType")?.Value == "OS")?.Remove();
        }
    }
}
