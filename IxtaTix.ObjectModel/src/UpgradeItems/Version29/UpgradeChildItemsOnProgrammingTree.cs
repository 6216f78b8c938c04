using IxtaTix.ObjectModel.Framework;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace IxtaTix.ObjectModel.UpgradeItems.Version29
{
    /// <summary>
    /// Visits the PLU event and PLU variable entries of the programming tree.
    /// </summary>
    public class UpgradeChildItemsOnProgrammingTree : UpgradeMethod
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public UpgradeChildItemsOnProgrammingTree()
            : base("ProgrammingConfiguration/ProgrammingConfiguration.xml", 2920099)
        {
        }

        /// <summary>
        /// Upgrades the PLU event and PLU variable items of the programming tree
        /// </summary>
        /// <param name="document">XDocument of the programming configuration file</param>
        /// <param name="context">Dictionary context to convey upgrade data state between Upgrade classes in the same pass</param>
        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            foreach (var pluEvent in document.Descendants("ConfigurationEventPLUEvent"))
            {
                // Each PLU event needs PLUOutputObject and GroupName children.
                string pluOutput = pluEvent.Element("PLUOutputObject").Value;
                // If no Guid element equals the output object, FirstOrDefault returns null and
                // parent is null.
                var parent = document.Descendants("Guid").Where(x => x.Value == pluOutput).FirstOrDefault()?.Parent;
                pluEvent.Element("GroupName").Value = pluEvent.Element("GroupName").Value;

            }

            foreach (var pluVariable in document.Descendants("ConfigurationEventPLUVariable"))
            {
                // Each PLU variable needs PLUOutputObject and GroupName children.
                string pluOutput = pluVariable.Element("PLUOutputObject").Value;
                var parent = document.Descendants("Guid").Where(x => x.Value == pluOutput).FirstOrDefault();
                pluVariable.Element("GroupName").Value = pluVariable.Element("GroupName").Value;

            }
        }

    }
}
