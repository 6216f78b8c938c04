/*
 * Applies the same Map renaming, and the same removal of Countries, States, Cities and Streets
 * lists, to the programming configuration. Inside the first ApplicationInformation named M2MapsApp
 * it updates or deletes ApplicationList entries. It then updates or deletes ListDefinition
 * elements anywhere under the root. Both passes loop over snapshot lists so Remove can be called
 * while iterating.
 */
using System.Linq;
using System.Xml.Linq;
using IxtaTix.ObjectModel.Framework;
using System.Collections.Generic;

namespace IxtaTix.ObjectModel.UpgradeItems.Version28
{
    /// <summary>
    /// Adds 'Map' to list types and removed unused list types that are in the ProgrammingConfiguration file.
    /// </summary>
    public class M2MapsListProgrammingUpgrade28 : UpgradeMethod
    {
        public M2MapsListProgrammingUpgrade28()
            : base("ProgrammingConfiguration/ProgrammingConfiguration.xml", 2810299) { }

        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            var root = document.Element("ProgrammingConfiguration");

            var appInformation = root.Descendants("ApplicationInformation").FirstOrDefault(x => x.Element("ApplicationName").Value == "M2MapsApp");
            if (appInformation != null)
            {
                foreach (var applicationList in appInformation.Descendants("ApplicationList").ToList())
                {
                    var listType = applicationList.Element("ListType");
                    var type = listType.Value;
                    var listName = applicationList.Element("ListName");

                    if (type == "FavoriteDestinations" || type == "PointOfInterestCategories" || type == "SearchResults" || type == "PreviousDestinations" || type == "SearchData" || type == "RouteSteps")
                    {
                        // The chained assignment writes one string into both elements. A ListType
                        // of RouteSteps makes ListType and ListName both MapRouteSteps, whatever
                        // ListName held before. ListName must exist for these six types.
                        listType.Value = listName.Value = listType.Value.Insert(0, "Map");

                    }
                    else if (type == "Countries" || type == "States" || type == "Cities" || type == "Streets")
                    {
                        applicationList.Remove();
                    }
                }

                // This pass sits inside the M2MapsApp check, so without that application
                // information no list definition is touched.
                foreach (var listDefinition in root.Descendants("ListDefinition").ToList())
                {
                    var listMangerType = listDefinition.Element("ListManagerType");
                    var manager = listMangerType.Value;
                    var name = listDefinition.Element("Name");
                    if (manager == "FavoriteDestinations" || manager == "PointOfInterestCategories" || manager == "SearchResults" || manager == "PreviousDestinations" || manager == "SearchData" || manager == "RouteSteps")
                    {
                        listMangerType.Value = listMangerType.Value.Insert(0, "Map");
                        // ListManagerType and Name are prefixed separately, so Name keeps its own
                        // text after Map. Both children are required for these six types.
                        name.Value = name.Value.Insert(0, "Map");
                    }
                    else if (manager == "Countries" || manager == "States" || manager == "Cities" || manager == "Streets")
                    {
                        listDefinition.Remove();
                    }
                }
            }
        }
    }
}
