namespace IxtaTix.ObjectModel.UpgradeItems.Version29
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Linq;
    using IxtaTix.ObjectModel.CultureInformation;
    using IxtaTix.ObjectModel.Framework;

    /// <summary>
    /// Validates unit multipliers, sets Multiplier to 1 if not valid.
    /// </summary>
    public class MultiplierValidationCulture29 : UpgradeMethod
    {
        public MultiplierValidationCulture29() : base("CultureConfiguration/CultureConfiguration.xml", 2910326)
        {
        }

        /// <summary>
        /// Validates unit multipliers, sets Multiplier to 1 if not valid.
        /// </summary>
        /// <param name="document">Xml document to apply upgrades against</param>
        /// <param name="context">Any contextual information required to apply the upgrade against the version</param>
        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            // A multiplier with "∞", text that does not parse as a double, or zero is reset to 1
            // and a warning is shown.
            foreach (var node in document.Descendants("Multiplier"))
            {
                // "Empty" Multipliers in the CultureConfiguration, can sometimes be "∞" can a lead to an invalid multiplier
                if (node.Value.IndexOf("∞") >= 0 || !double.TryParse(node.Value, out var result) || result == 0)
                {
                    // Assumes the unit abbreviation sits three levels above the Multiplier;
                    // another layout throws on a null parent.
                    var unitAbbrNode = node.Parent.Parent.Parent.Element("UnitAbbr");
                    string msg = $"CULTURE UNITS VALIDATION \"{unitAbbrNode.Value}\" multiplier: \"{node.Value}\" changed to: \"1.0\"";
                    ConfigurationService.DisplayStatus((int)ConfigurationService.StatusCodes.Warning, msg);
                    node.Value = "1";
                }
            }
        }
    }
}
