using System;
using System.Collections.Generic;
using System.Xml.Linq;
using IxtaTix.ObjectModel.Framework;
using System.Linq;

namespace IxtaTix.ObjectModel.UpgradeItems.Version28
{
    /// <summary>
    /// 8.0.28.0 update to validate all Gauge Units based on data that was passed into context
    /// </summary>
    public class UnitsValidationGauge28 : UpgradeMethod
    {
        /// <summary>
        /// Used to upgrade Version Update Items up to the keyDate
        /// </summary>
        public UnitsValidationGauge28()
            : base("GaugeAppConfiguration/GaugeApp.xml", 2899999) { }

        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            // Take the units from the SmartUnits Xml doc, check
            // any "Unit" element; also need to check SmartGauges for the gauges ToUnits
            object value;
            // Without "UnitsArray" in the context, no units are checked.
            if (context.TryGetValue("UnitsArray", out value))
            {
                foreach (XElement gaugeElement in document.Descendants("ToUnitName"))
                {
                    // Empty units are accepted. Any unit not in the array is reported as an error
                    // and replaced with "raw".
                    if ((!String.IsNullOrEmpty(gaugeElement.Value)) && (Array.IndexOf<string>(value as string[], gaugeElement.Value) < 0))
                    {
                        string message = string.Format("GAUGE UNITS VALIDATION \"{0}\" units: \"{1}\" changed to: \"raw\"", gaugeElement.Parent.Element("DisplayName").Value, gaugeElement.Value);
                        ConfigurationService.DisplayStatus((int)ConfigurationService.StatusCodes.Error, message);
                        gaugeElement.Value = "raw";
                    }
                }
                foreach (XElement gaugeElement in document.Descendants("GaugeDataUnit"))
                {
                    if ((!String.IsNullOrEmpty(gaugeElement.Value)) && (Array.IndexOf<string>(value as string[], gaugeElement.Value) < 0))
                    {
                        // For smart gauges, the DisplayName is read three levels above
                        // GaugeDataUnit.
                        string message = string.Format("SMART GAUGE UNITS VALIDATION \"{0}\" units: \"{1}\" changed to: \"raw\"", gaugeElement.Parent.Parent.Parent.Element("DisplayName").Value, gaugeElement.Value);
                        ConfigurationService.DisplayStatus((int)ConfigurationService.StatusCodes.Error, message);

                        gaugeElement.Value = "raw";
                    }
                }
            }
        }
    }
}
