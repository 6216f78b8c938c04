using System;
using System.Collections.Generic;
using System.Xml.Linq;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.UpgradeItems.Version28
{
    /// <summary>
    /// Validation of unit multipliers in Culture configuration
    /// </summary>
    public class MultiplierValidationCulture28 : UpgradeMethod
    {
        /// <summary>
        /// initializes a new instance of the class
        /// </summary>
        public MultiplierValidationCulture28()
            : base("CultureConfiguration/CultureConfiguration.xml", 2810532)
        {
        }

        /// <summary>
        /// Perform the data upgrade step to the provided xml document.
        /// </summary>
        /// <param name="document"></param>
        /// <param name="context"></param>
        public override void UpgradeData(XDocument document, Dictionary<string, Object> context)
        {
            double multiplier;
            foreach (XElement element in document.Descendants("Multiplier"))
            {
                // Values that hold "∞", fail to parse in the current culture, or parse to zero are
                // all reset to 1.
                if (element.Value.IndexOf("∞") >= 0 || !Double.TryParse(element.Value, out multiplier) || multiplier == 0)
                {
                    // The UnitAbbr is read three levels up, so each Multiplier must sit exactly
                    // that deep under its unit element.
                    string message = $"CULTURE UNITS VALIDATION \"{element.Parent.Parent.Parent.Element("UnitAbbr").Value}\" multiplier: \"{element.Value}\" changed to: \"1.0\"";
                    ConfigurationService.DisplayStatus(0, message);
                    // "1" is stored even though the report says "1.0".
                    element.Value = "1";
                }
            }
        }
    }
}
