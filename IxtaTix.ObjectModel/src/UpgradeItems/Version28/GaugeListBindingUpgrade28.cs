/*
 * Changes the ListColumnType of each ListBinding in the gauge application file from Integer to
 * Integer32.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.UpgradeItems.Version28
{
    /// <summary>
    /// Updates gauge application configuration list binding to account for Integer32 changes
    /// </summary>
    public class GaugeListBindingUpgrade28 : UpgradeMethod
    {
        public GaugeListBindingUpgrade28()
            : base("GaugeAppConfiguration/GaugeApp.xml", 2810009) { }

        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            var listBindingList = (document.Descendants("ListBinding")).ToList();
            foreach (XElement listBinding in listBindingList) {
                // Bindings without ListColumnType are skipped, and only the exact text Integer is
                // changed. Integer32 and other types stay as they are, so a second run changes
                // nothing.
                if (listBinding.Element("ListColumnType") != null) {

                    if (listBinding.Element("ListColumnType").Value == "Integer")
                    {
                        listBinding.Element("ListColumnType").Value = "Integer32";
                    }

                }

            }
        }
    }
}
