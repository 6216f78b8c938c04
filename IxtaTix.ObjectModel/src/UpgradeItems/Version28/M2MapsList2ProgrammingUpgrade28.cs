/*
 * Deletes the MapFavoriteDestinations list from the programming configuration in two places. It is
 * removed from the ApplicationList entries of the M2MapsApp application information and from every
 * ListDefinition under the root. That is the Map-prefixed name M2MapsListProgrammingUpgrade28
 * gives FavoriteDestinations.
 */
using System.Linq;
using System.Xml.Linq;
using IxtaTix.ObjectModel.Framework;
using System.Collections.Generic;

namespace IxtaTix.ObjectModel.UpgradeItems.Version28
{
    /// <summary>
    /// Removes Map > Favorite Destinations list from all programming configurations
    /// </summary>
    public class M2MapsList2ProgrammingUpgrade28 : UpgradeMethod
    {
        public M2MapsList2ProgrammingUpgrade28()
            : base("ProgrammingConfiguration/ProgrammingConfiguration.xml", 2810310) { }

        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            var root = document.Element("ProgrammingConfiguration");

            // Remove Applicaiton Information > Application List > MapFavoriteDestinations
            var appInformation = root.Descendants("ApplicationInformation").FirstOrDefault(x => x.Element("ApplicationName").Value == "M2MapsApp");
            // Only the first ApplicationInformation named M2MapsApp is used. The search reads
            // ApplicationName from each candidate, so a candidate without one throws.
            if (appInformation != null)
            {
                foreach (var applicationList in appInformation.Descendants("ApplicationList").ToList())
                {
                    var type = applicationList.Element("ListType").Value;

                    if (type == "MapFavoriteDestinations")
                    {
                        applicationList.Remove();
                    }
                }
            }

            // Remove List > List Definition > MapFavoriteDestinations
            foreach (var listDefinition in root.Descendants("ListDefinition").ToList())
            {
                // This pass runs whether or not the M2MapsApp entry exists. The ToList snapshots
                // let Remove run without disturbing the live Descendants enumeration.
                var manager = listDefinition.Element("ListManagerType").Value;
                if (manager == "MapFavoriteDestinations")
                {
                    listDefinition.Remove();
                }
            }
        }
    }
}
