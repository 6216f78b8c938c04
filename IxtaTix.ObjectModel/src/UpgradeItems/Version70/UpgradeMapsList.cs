/*
 * Removes the map trails list: the MapTrails ApplicationList inside the M2MapsApp description and
 * the MapTrailsType ListDefinition, each at its first match only.
 */
using IxtaTix.ObjectModel.Framework;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace IxtaTix.ObjectModel.UpgradeItems.Version70
{
    public class UpgradeMapsList : UpgradeMethod
    {
        public UpgradeMapsList() : base("ProgrammingConfiguration/ProgrammingConfiguration.xml", "7.75") { }

        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            var appInfo = document.Descendants("ApplicationInformation")
                      .FirstOrDefault(x => GetAttributeOrElementValue(x, "ApplicationName") == "M2MapsApp");
            if (appInfo != null)
            {
                // Remove the Maps list
                var mapList = appInfo.Descendants("ApplicationList")
                     .FirstOrDefault(x => GetAttributeOrElementValue(x, "ListName") == "MapTrails");
                mapList?.Remove();
            }

            // The list name MapTrails and the definition name MapTrailsType differ, and the
            // definition is removed whether or not the app description exists.
            var mapType = document.Descendants("ListDefinition")
                      .FirstOrDefault(x => GetAttributeOrElementValue(x, "Name") == "MapTrailsType");
            mapType?.Remove();
        }
    }
}
