/*
 * Adds hertz units to the culture configuration document. When no UnitAbbr element reads "Hz",
 * every child of the NewUnitsHz resource's root element is appended to the first Units element.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Utility;
using IxtaTix.ObjectModel.Programming;
using IxtaTix.ObjectModel.Properties;

namespace IxtaTix.ObjectModel.UpgradeItems
{
    public class AddRadioUnitzUpgrade25 : UpgradeMethod
    {
        public AddRadioUnitzUpgrade25() : base("CultureConfiguration/CultureConfiguration.xml", 2510133) { }

        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            Arg.ValidateNotNull("document", document);

            // The match is exact and case-sensitive, so "hz" does not count as present.
            if (document.Descendants("UnitAbbr").Where(x => x.Value == "Hz").Count() == 0)
            {
                // First throws if the document has no Units element.
                var parent = document.Descendants("Units").First();
                var newUnitDoc = XElement.Parse(Resources.NewUnitsHz);
                foreach (var element in newUnitDoc.Elements())
                    parent.Add(element);
            }
        }
    }
}
