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
    /// Remove Map Track lists referenced in Programming Configuration
    /// Needed because the gauge app is removing these from the static applicationconfig
    /// </summary>
    public class RemoteTrackListsProgrammingUpgrade29 : UpgradeMethod
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public RemoteTrackListsProgrammingUpgrade29() : 
            base("ProgrammingConfiguration/ProgrammingConfiguration.xml", 2910339)
        {
        }

        /// <summary>
        /// Removes the Map Track lists in the Programming Configuration
        /// </summary>
        /// <param name="document">XmlNode for a specified Data Entity Configuration File</param>
        /// <param name="context">Dictionary context to convey upgrade data state between Upgrade classes in the same pass</param>
        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            // ToArray takes a snapshot before removal. Any type starting with MapTrack is removed.
            foreach (XElement element in document.Descendants("ListDefinition").Where(x => x.Element("ListManagerType").Value.StartsWith("MapTrack")).ToArray())
            {
                element.Remove();
            }

            // Each ApplicationList must have a ListType child. Matching uses the same MapTrack
            // prefix as above.
            foreach (XElement element in document.Descendants("ApplicationList").Where(x => x.Element("ListType").Value.StartsWith("MapTrack")).ToArray())
            {
                element.Remove();
            }
        }
    }
}
