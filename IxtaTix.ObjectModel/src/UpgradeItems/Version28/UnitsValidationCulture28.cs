using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Linq;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.UpgradeItems.Version28
{
    /// <summary>
    /// Validation of system units in Culture configuration
    /// </summary>
    public class UnitsValidationCulture28 : UpgradeMethod
    {
        /// <summary>
        /// initializes a new instance of the class
        /// </summary>
        public UnitsValidationCulture28()
            : base("CultureConfiguration/CultureConfiguration.xml", 2899999)
        {
        }

        /// <summary>
        /// Perform the data upgrade step to the provided xml document.
        /// </summary>
        /// <param name="document"></param>
        /// <param name="context"></param>
        public override void UpgradeData(XDocument document, Dictionary<string, Object> context)
        {
            // Every UnitAbbr text is collected, duplicates included. If there are none, the array
            // is empty, and the later units checks reset every non-empty unit to "raw".
            string[] units = document.Descendants("UnitAbbr").Select(x => x.Value).ToArray();

            // The indexer replaces any earlier value, so the latest culture file read sets the
            // list used by the CAN and programming checks.
            context["UnitsArray"] = units;
        }
    }
}
