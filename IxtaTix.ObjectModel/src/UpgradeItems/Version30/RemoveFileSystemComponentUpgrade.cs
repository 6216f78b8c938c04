/*
 * Removes the FileSystem component's DisabledInstallItem from the programming configuration.
 */
namespace IxtaTix.ObjectModel.UpgradeItems.Version30
{
    using IxtaTix.ObjectModel.Framework;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;

    public class RemoveFileSystemComponentUpgrade : UpgradeMethod
    {
        public RemoveFileSystemComponentUpgrade()
            : base("ProgrammingConfiguration/ProgrammingConfiguration.xml", "3.370")
        {
        }

        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            // Only the first matching entry is removed; a file without one is left as it is,
            // because ?. skips Remove when FirstOrDefault returns null.
            document.Descendants("DisabledInstallItem")
                .FirstOrDefault(x => x.Element("ComponentType")?.Value == "FileSystem")?.Remove();
        }
    }
}
