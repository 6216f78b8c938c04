using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.IO;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.UpgradeItems.Version29
{
    /// <summary>
    /// Remove Telematics FileInfo Lists referenced in Programming Configuration.
    /// </summary>
    public class TelematicsListRemoveUpgrade29 : UpgradeMethod
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public TelematicsListRemoveUpgrade29() : 
            base("ProgrammingConfiguration/ProgrammingConfiguration.xml", 2921000)
        {
        }

        /// <summary>
        /// Removes the Telematics FileInfo lists in the Programming Configuration
        /// </summary>
        /// <param name="document">XmlNode for a specified Data Entity Configuration File</param>
        /// <param name="context">Dictionary context to convey upgrade data state between Upgrade classes in the same pass</param>
        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            // Extension Remove takes a snapshot of the matches before removing them. The prefix
            // match drops every type starting with TelematicsFileInfo, and each element must have
            // the child being tested.
            document.Descendants("ListDefinition").Where(x => x.Element("ListManagerType").Value.StartsWith("TelematicsFileInfo")).Remove();
            document.Descendants("ApplicationList").Where(x => x.Element("ListType").Value.StartsWith("TelematicsFileInfo")).Remove();
            // file info too 
            document.Descendants("ListDefinition").Where(x => x.Element("ListManagerType").Value.StartsWith("TelematicsFileInfo")).Remove();
            document.Descendants("ApplicationList").Where(x => x.Element("ListType").Value.StartsWith("TelematicsFileInfo")).Remove();
        }
    }
}
