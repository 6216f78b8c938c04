using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.IO;
using IxtaTix.ObjectModel.Framework;
using static System.Diagnostics.Activity;

namespace IxtaTix.ObjectModel.UpgradeItems.Version29
{
    /// <summary>
    /// Remove Bluetooth Priority Lists referenced in Programming Configuration.
    /// Needed because of conversion to the extended priority lists.
    /// </summary>
    public class BluetoothPriorityListsProgrammingUpgrade29 : UpgradeMethod
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public BluetoothPriorityListsProgrammingUpgrade29() : 
            base("ProgrammingConfiguration/ProgrammingConfiguration.xml", 2910390)
        {
        }

        /// <summary>
        /// Removes the Bluetooth Priority lists in the Programming Configuration
        /// </summary>
        /// <param name="document">XmlNode for a specified Data Entity Configuration File</param>
        /// <param name="context">Dictionary context to convey upgrade data state between Upgrade classes in the same pass</param>
        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            // The prefix match also removes any type whose name only begins with BDAudioPriority.
            // Each ListDefinition must have a ListManagerType child.
            document.Descendants("ListDefinition").Where(x => x.Element("ListManagerType").Value.StartsWith("BDAudioPriority")).Remove();
            document.Descendants("ApplicationList").Where(x => x.Element("ListType").Value.StartsWith("BDAudioPriority")).Remove();
            // The same rule covers the data priority lists, and each ApplicationList must have a
            // ListType child.
            document.Descendants("ListDefinition").Where(x => x.Element("ListManagerType").Value.StartsWith("BDDataPriority")).Remove();
            document.Descendants("ApplicationList").Where(x => x.Element("ListType").Value.StartsWith("BDDataPriority")).Remove();
        }
    }
}
