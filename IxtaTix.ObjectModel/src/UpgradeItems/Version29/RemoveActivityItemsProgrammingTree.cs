using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.GaugeInformation;
using IxtaTix.ObjectModel.Programming.Structures;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace IxtaTix.ObjectModel.UpgradeItems.Version29
{
    /// <summary>
    /// Removes every sequential activity whose type is not EmbeddedProgrammingActivity.
    /// </summary>
    public class RemoveActivityItemsProgrammingTree : UpgradeMethod
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public RemoveActivityItemsProgrammingTree()
            : base("ProgrammingConfiguration/ProgrammingConfiguration.xml", 2920099)
        {
        }

        /// <summary>
        /// Upgrades to remove all activities other than embedded programming activities
        /// </summary>
        /// <param name="document">XDocument of the programming configuration file</param>
        /// <param name="context">Dictionary context to convey upgrade data state between Upgrade classes in the same pass</param>
        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            // ToArray takes a snapshot first. Removing nodes while walking the lazy Descendants
            // sequence would end the walk early.
            foreach (var activity in document.Descendants("SequentialActivity").ToArray())
            {
                // Every activity must have an ActivityType child, and the comparison is exact.
                if (activity.Element("ActivityType").Value != "EmbeddedProgrammingActivity")
                {
                    activity.Remove();
                }
            }
        }
    }
}
