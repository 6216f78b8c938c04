using IxtaTix.ObjectModel.Framework;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace IxtaTix.ObjectModel.UpgradeItems.Version29
{
    /// <summary>
    /// Moves the PLU event and PLU variable entries of the programming tree into the group of their output.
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
                // The event moves into the group of the event it writes. If no Guid element equals
                // the output object, parent is null and the event keeps its group.
                var parent = document.Descendants("Guid").Where(x => x.Value == pluOutput).FirstOrDefault()?.Parent;
                if (parent != null)
                    pluEvent.Element("GroupName").Value = parent.Element("GroupName").Value;

            }

            foreach (var pluVariable in document.Descendants("ConfigurationEventPLUVariable"))
            {
                // Each PLU variable needs PLUOutputObject and GroupName children.
                string pluOutput = pluVariable.Element("PLUOutputObject").Value;
                // The variable event moves into the group of the variable it writes, as above.
                var parent = document.Descendants("Guid").Where(x => x.Value == pluOutput).FirstOrDefault()?.Parent;
                if (parent != null)
                    pluVariable.Element("GroupName").Value = parent.Element("GroupName").Value;

            }
        }

    }
}
