using IxtaTix.ObjectModel.Framework;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace IxtaTix.ObjectModel.UpgradeItems.Version29
{
    /// <summary>
    /// Upgrade method for to change ListBinding BT Priority ListManagerType.
    /// Used to address legacy BT Priority Lists and is necessary per the extended priority functions.
    /// </summary>
    public class ListBindingBluetoothPriorityListTypeUpgrade29 : UpgradeMethod
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ListBindingBluetoothPriorityListTypeUpgrade29()
            :base("GaugeAppConfiguration/GaugeApp.xml", 2910000)
        {
        }

        /// <summary>
        /// Upgrades the application configuration. This will replace BT Priority List binding ListManagerType with empty string
        /// since there is a requirement to address the "Priority" variable within the configuration bindings and remove a deprecated list variable. 
        /// 
        /// Affects List types "BDAudioPriority" and "BDDataPriority"
        /// Affects both List Bindings and List Widgets used in the Page Views.
        /// </summary>
        /// <param name="document">XDocument of the configuration file</param>
        /// <param name="context">Dictionary context to convey upgrade data state between Upgrade classes in the same pass</param>
        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            // replace ListManagerType BDDataPriority each occurance of a ListManagerType == BDDataPriority Type and replace their values with an empty string
            foreach (var listBinding in document.Descendants("ListBinding").Where(x => !x.IsEmpty && x.Element("ListName").Value == "BDDataPriority"))
            {
                // The binding element stays in place with an empty list name. Empty bindings are
                // skipped, and non-empty ones need a ListName child.
                listBinding.Element("ListName").Value = String.Empty;
            }
            foreach (var listWidget in document.Descendants("ListWidget").Where(x => !x.IsEmpty && x.Element("ListType").Value == "BDDataPriority"))
            {
                // Widgets hold the list type in ListType, so they are cleared in a separate pass.
                // Empty widgets are skipped.
                listWidget.Element("ListType").Value = String.Empty;
            }

            // replace ListManagerType BDAudioPriority each occurance of a ListManagerType == BDAudioPriority Type and replace their values with an empty string
            foreach (var listBinding in document.Descendants("ListBinding").Where(x => !x.IsEmpty && x.Element("ListName").Value == "BDAudioPriority"))
            {
                // The match is exact, so only the BDAudioPriority name itself is cleared, while
                // the programming-side removal matches by prefix.
                listBinding.Element("ListName").Value = String.Empty;
            }
            foreach (var listWidget in document.Descendants("ListWidget").Where(x => !x.IsEmpty && x.Element("ListType").Value == "BDAudioPriority"))
            {
                // Widgets pointing at the audio priority list are cleared the same way as the data
                // priority widgets.
                listWidget.Element("ListType").Value = String.Empty;
            }

        }
    }
}
