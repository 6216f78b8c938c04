using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.UpgradeItems.Version29
{
    /// <summary>
    /// Upgrade Application configuration with the name change of SystemSData IgnitionOffPowerDownMinutes to IgnitionOffPowerDownSeconds
    /// </summary>
    public class SystemShutdownProgrammingUpgrade29 : UpgradeMethod
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public SystemShutdownProgrammingUpgrade29()
            : base("ProgrammingConfiguration/ProgrammingConfiguration.xml", 2910157)
        {
        }

        /// <summary>
        /// Upgrades the application configuration. This will update the name change for the System Data in the Programming Configuration
        /// </summary>
        /// <param name="document">XDocument of the programming configuration file</param>
        /// <param name="context">Dictionary context to convey upgrade data state between Upgrade classes in the same pass</param>
        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            // Only the first ApplicationDataEntity whose type attribute is SystemData is upgraded.
            var systemData = document.Descendants("ApplicationDataEntity").FirstOrDefault(x => x.Attribute("type") != null && x.Attribute("type").Value == "SystemData");

            if (systemData == null) 
            {
                return;
            }

            var ignitionShutOff = systemData.Element("IgnitionOffPowerDownMinutes");

            // If the element is missing, nothing changes. If the value is not an integer, the old
            // name and value are kept.
            if (ignitionShutOff != null) 
            {
                int value = 0;

                if (int.TryParse(ignitionShutOff.Value, out value)) 
                {
                    ignitionShutOff.Name = "IgnitionOffPowerDownSeconds";
                    // Minutes become seconds, capped at 10800. For example, 30 becomes 1800 and
                    // 200 becomes 10800; negative values stay negative.
                    ignitionShutOff.Value = Math.Min(3 * 60 * 60, value * 60).ToString(); // max is 3 hours
                }
            }
        }
    }
}
