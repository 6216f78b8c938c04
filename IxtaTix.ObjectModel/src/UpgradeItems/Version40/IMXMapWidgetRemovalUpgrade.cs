/*
 * Deletes every MapWidget element, at any depth, from the document.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.UpgradeItems.Version40
{
    public class IMXMapWidgetRemovalUpgrade : UpgradeMethod
    {
        /// <summary>
        /// Removes all Map Widgets
        /// </summary>
        public IMXMapWidgetRemovalUpgrade() : base(@"GaugeAppConfiguration/GaugeApp.xml", "4.10") { }

        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            // ToArray takes the matches first, because removing nodes during a lazy Descendants
            // walk could end that walk early and skip elements.
            var mapElements = document.Descendants("MapWidget").ToArray();
            foreach (var item in mapElements)
            {
                item.Remove();
            }
        }
    }
}
