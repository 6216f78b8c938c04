using System;
using System.Collections.Generic;
using System.Xml.Linq;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.Core;

namespace IxtaTix.ObjectModel.UpgradeItems.Version28
{
    /// <summary>
    /// Validation of system units in CAN configuration
    /// </summary>
    public class UnitsValidationCAN28 : UpgradeMethod
    {
        /// <summary>
        /// initializes a new instance of the class
        /// </summary>
        public UnitsValidationCAN28()
            : base(CANbusInformation.CANConfiguration.CANConfigFilePath, 2899999)
        {
        }

        /// <summary>
        /// Perform the data upgrade step to the provided xml document.
        /// </summary>
        /// <param name="document"></param>
        /// <param name="context"></param>
        public override void UpgradeData(XDocument document, Dictionary<string, Object> context)
        {
            // The "UnitsArray" entry is written by UnitsValidationCulture28. When it is absent, no
            // ParmUnit is checked or changed.
            if (context.TryGetValue("UnitsArray", out Object unitsArray))
            {
                foreach (XElement element in document.Descendants("ParmUnit"))
                {
                    // Empty units are left as they are; only named units are checked against the
                    // list.
                    if (!string.IsNullOrEmpty(element.Value))
                    {
                        // The match is an exact, case-sensitive string comparison, so a unit
                        // spelled differently from its UnitAbbr is reset.
                        if (Array.IndexOf(unitsArray as string[], element.Value) < 0)
                        {
                            // The report names the signal by the LongName sibling of the ParmUnit
                            // element.
                            string message = $"CAN UNITS VALIDATION \"{element.Parent.Element("LongName").Value}\" units: \"{element.Value}\" changed to: \"raw\"";
                            ConfigurationService.DisplayStatus(0, message);
                            element.Value = "raw";
                        }
                    }
                }
            }
        }
    }
}
