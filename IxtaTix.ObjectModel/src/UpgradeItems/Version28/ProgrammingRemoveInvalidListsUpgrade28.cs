/*
 * Deletes every list definition under the Lists container of the programming configuration whose
 * ListManagerType is exactly ShutdownLoggerLog.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using System.Linq;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.UpgradeItems.Version28
{
    /// <summary>
    /// Removes lists that are no longer valid
    /// Removing ShutdownLogger lists
    /// </summary>
    public class ProgrammingRemoveInvalidListsUpgrade28 : UpgradeMethod
    {
        public ProgrammingRemoveInvalidListsUpgrade28()
            : base("ProgrammingConfiguration/ProgrammingConfiguration.xml", 2810000) { }

        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            // ToList snapshots the children so they can be removed while looping. The root, Lists
            // and each ListManagerType must exist, or the lookups throw.
            foreach (XElement listDefinition in document.Element("ProgrammingConfiguration").Element("Lists").Elements().ToList())
            {
                if (listDefinition.Element("ListManagerType").Value == "ShutdownLoggerLog")
                {
                    listDefinition.Remove();
                }
            }
        }
    }
}
