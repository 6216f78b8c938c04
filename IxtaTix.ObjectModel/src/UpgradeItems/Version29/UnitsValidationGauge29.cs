using System;
using System.Collections.Generic;
using System.Xml.Linq;
using IxtaTix.ObjectModel.Framework;
using System.Xml.XPath;
using IxtaTix.ObjectModel.GaugeInformation;
using IxtaTix.ObjectModel.Programming.Structures;

namespace IxtaTix.ObjectModel.UpgradeItems.Version29
{
    /// <summary>
    /// Upgrade method to validate gauge units against the known units
    /// </summary>
    public class UnitsValidationGauge29 : UpgradeMethod
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public UnitsValidationGauge29()
            : base("GaugeAppConfiguration/GaugeApp.xml", 2999999)
        {

        }

        /// <summary>
        /// Upgrades that replace unknown gauge units with "raw" and report each change
        /// </summary>
        /// <param name="document">XDocument of the configuration file</param>
        /// <param name="context">Dictionary context to convey upgrade data state between Upgrade classes in the same pass</param>
        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            object upgradeData;

            // The known units come from the context as a string array. Without it, no gauge units
            // are checked.
            if(context.TryGetValue("UnitsArray", out upgradeData))
            {
                // Validate analog guage units are a valid
                foreach (XElement unitNameElement in document.Descendants("ToUnitName"))
                {

                    // Empty units are accepted. The match is exact and case-sensitive, so "rpm" is
                    // rejected when the list holds only "RPM".
                    if (!string.IsNullOrEmpty(unitNameElement.Value) && Array.IndexOf(upgradeData as string[], unitNameElement.Value) < 0) 
                    { 
                        string message = string.Format("GAUGE UNITS VALIDATION \"{0}\" units: \"{1}\" changed to: \"raw\"", unitNameElement.Parent.Element("DisplayName").Value, unitNameElement.Value);
                        // The report is made before the value changes, so the message shows the
                        // old units.
                        ConfigurationService.DisplayStatus((int)ConfigurationService.StatusCodes.Error, message);
                        unitNameElement.Value = "raw";
                    }

                }
                    
                // Validate smart gauge axis data units are valid
                foreach (XElement dataElement in document.Descendants("GaugeDataUnit"))
                {
                    // DisplayName is read three levels above GaugeDataUnit, and that ancestor must
                    // have one. Empty units are accepted, as above.
                    if (!string.IsNullOrEmpty(dataElement.Value) && Array.IndexOf(upgradeData as string[], dataElement.Value) < 0)
                    {
                        string message = string.Format("SMART GAUGE UNITS VALIDATION \"{0}\" units: \"{1}\" changed to: \"raw\"", dataElement.Parent.Parent.Parent.Element("DisplayName").Value, dataElement.Value);
                        ConfigurationService.DisplayStatus((int)ConfigurationService.StatusCodes.Error, message);
                        dataElement.Value = "raw";
                    }
                }

            }
     

        }
    }
}
