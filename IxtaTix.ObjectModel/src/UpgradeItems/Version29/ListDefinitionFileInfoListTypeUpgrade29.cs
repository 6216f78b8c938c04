using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using System.Linq;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.UpgradeItems.Version29
{
    /// <summary>
    /// Converts FileInfo List Type in ProgrammingConfiguration.xml to FileInformation
    /// </summary>
    public class ListDefinitionFileInfoListTypeUpgrade29 : UpgradeMethod
    {
        /// <summary>
        /// initializes a new instance of the class
        /// </summary>
        public ListDefinitionFileInfoListTypeUpgrade29()
            : base("ProgrammingConfiguration/ProgrammingConfiguration.xml", 2910400)
        {
        }

        /// <summary>
        /// Perform the data upgrade step to the provided xml document.
        /// </summary>
        /// <param name="document"></param>
        /// <param name="context"></param>
        public override void UpgradeData(XDocument document, Dictionary<string, Object> context)
        {
            // Every ListDefinition needs a ListManagerType element. Only the exact value
            // "FileInfo" is renamed.
            foreach (XElement element in document.Descendants("ListDefinition").Where(x => x.Element("ListManagerType").Value == "FileInfo"))
            {
                element.Element("ListManagerType").Value = "FileInformation";
            }
            // Application lists that refer to the type are renamed too, so they keep matching the
            // definitions.
            foreach (XElement element in document.Descendants("ApplicationList").Where(x => x.Element("ListType").Value == "FileInfo"))
            {
                element.Element("ListType").Value = "FileInformation";
            }

        }
    }
}
