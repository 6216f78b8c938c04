namespace IxtaTix.ObjectModel.UpgradeItems.Version29
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Linq;
    using IxtaTix.ObjectModel.CANbusInformation;
    using IxtaTix.ObjectModel.Framework;

    /// <summary>
    /// Validation units to 8.10, sets ParmUnit to raw if not valid.
    /// </summary>
    public class UnitsValidationCAN29 : UpgradeMethod
    {
        public UnitsValidationCAN29() : base(CANConfiguration.CANConfigFilePath, 2999999)
        {
        }

        /// <summary>
        /// Validation units to 8.10, sets ParmUnit to raw if not valid.
        /// </summary>
        /// <param name="document">Xml document to apply upgrades against</param>
        /// <param name="context">Any contextual information required to apply the upgrade against the version</param>
        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            // Relies on UnitsValidationCulture29 having put the culture's unit abbreviations into
            // the context under "UnitsArray".
            object contextObject;

            if (context.TryGetValue("UnitsArray", out contextObject))
            {
                // Without that context entry no units are checked.
                foreach (var node in document.Descendants("ParmUnit"))
                {
                    // "Empty" units in the CultureConfiguration result as an empty element in the UnitAbbr node.
                    if (string.IsNullOrEmpty(node.Value) == false)
                    {
                        var unitsArray = contextObject as string[];
                        // The match is exact and case sensitive; any ParmUnit not in the list
                        // becomes "raw" and a warning is shown.
                        if (Array.IndexOf(unitsArray, node.Value) < 0)
                        {
                            // Assumes each ParmUnit sits beside a LongName element; a missing one
                            // throws.
                            var name = node.Parent.Element("LongName").Value;
                            string msg = $"CAN UNITS VALIDATION \"{name}\" units: \"{node.Value}\" changed to: \"raw\"";
                            ConfigurationService.DisplayStatus((int)ConfigurationService.StatusCodes.Warning, msg);
                            node.Value = "raw";
                        }
                    }
                }
            }
        }
    }
}
