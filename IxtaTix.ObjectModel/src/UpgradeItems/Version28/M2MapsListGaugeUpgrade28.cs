/*
 * Adds a Map prefix to six map list types in the gauge application file and drops the Countries,
 * States, Cities and Streets types. ListBinding elements are matched on ListName and ListWidget
 * elements on ListType. Both loops go through snapshot lists so elements can be removed while
 * looping.
 */
using System.Linq;
using System.Xml.Linq;
using IxtaTix.ObjectModel.Framework;
using System.Collections.Generic;

namespace IxtaTix.ObjectModel.UpgradeItems.Version28
{
    /// <summary>
    /// Adds 'Map' to list types and removed unused list types that are in the GaugeApp files.
    /// </summary>
    public class M2MapsListGaugeUpgrade28 : UpgradeMethod
    {
        public M2MapsListGaugeUpgrade28()
            : base("GaugeAppConfiguration/GaugeApp.xml", 2810299) { }

        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            foreach (var listBinding in document.Descendants("ListBinding").ToList())
            {
                var listName = listBinding.Element("ListName");
                // Bindings without ListName are left alone. An already prefixed value such as
                // MapSearchData matches neither set, so nothing is prefixed twice.
                if (listName != null)
                {
                    var name = listName.Value;
                    if (name == "FavoriteDestinations" || name == "PointOfInterestCategories" || name == "SearchResults" || name == "PreviousDestinations" || name == "SearchData" || name == "RouteSteps")
                    {
                        listName.Value = listName.Value.Insert(0, "Map");

                    }
                    else if (name == "Countries" || name == "States" || name == "Cities" || name == "Streets")
                    {
                        // For bindings the whole ListBinding is removed, for example one bound to
                        // Cities.
                        listBinding.Remove();
                    }
                }
            }

            foreach (var listWidget in document.Descendants("ListWidget").ToList())
            {
                var listType = listWidget.Element("ListType");
                var type = listType.Value;
                if (type == "FavoriteDestinations" || type == "PointOfInterestCategories" || type == "SearchResults" || type == "PreviousDestinations" || type == "SearchData" || type == "RouteSteps")
                {
                    listType.Value = listType.Value.Insert(0, "Map");
                }
                else if (type == "Countries" || type == "States" || type == "Cities" || type == "Streets")
                {
                    // For widgets only the ListType child is removed and the ListWidget stays.
                    // Every ListWidget must have a ListType, or reading its value throws.
                    listType.Remove();
                }
            }
        }
    }
}
