/*
 * Clears the content of the first Children element under each ListWidget, leaving the empty
 * element in place.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.UpgradeItems.Version40
{
    public class ListWidgetVariableNameUpgrade : UpgradeMethod
    {
        /// <summary>
        /// Upgrades 4.0 configurations so Children in ListWidgets becomes a blank value
        /// </summary>
        public ListWidgetVariableNameUpgrade() : base(@"GaugeAppConfiguration/GaugeApp.xml", "4.0") { }

        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            var listElements = document.Descendants("ListWidget");
            foreach (var item in listElements)
            {
                // blank the children element
                var variableElement = item.Descendants("Children").FirstOrDefault();
                if (variableElement != null)
                {
                    // Setting Value to an empty string removes any child elements or text of
                    // Children but keeps the element itself.
                    variableElement.Value = string.Empty;
                }
            }
        }
    }
}
