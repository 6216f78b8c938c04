namespace IxtaTix.ObjectModel.UpgradeItems.Version29
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using IxtaTix.ObjectModel.CultureInformation;
    using IxtaTix.ObjectModel.Framework;

    /// <summary>
    /// Collects the culture unit abbreviations used to validate units.
    /// </summary>
    public class UnitsValidationCulture29 : UpgradeMethod
    {
        public UnitsValidationCulture29() : base("CultureConfiguration/CultureConfiguration.xml", 2999999)
        {
        }

        /// <summary>
        /// Collects the culture unit abbreviations used to validate units.
        /// </summary>
        /// <param name="document">Xml document to apply upgrades against</param>
        /// <param name="context">Any contextual information required to apply the upgrade against the version</param>
        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            // Empty abbreviations stay in the list; duplicates are kept as they are.
            string[] unitsArray = document.Descendants("UnitAbbr").Select(x => x.Value).ToArray();
            // UnitsValidationCAN29 reads this array from the context under the same key.
            context["UnitsArray"] = unitsArray;
        }
    }
}
