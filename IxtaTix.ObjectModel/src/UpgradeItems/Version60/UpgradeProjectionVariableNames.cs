/*
 * Renames a projection reserved string in ProgrammingConfiguration.xml during the upgrade to the
 * version passed below, so older projects use the manufacturer name that the projection
 * application now registers.
 */
using System.Collections.Generic;
using System.Linq;
using IxtaTix.ObjectModel;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;
using System.Xml.Linq;

namespace IxtaTix.ObjectModel.UpgradeItems.Version60
{
    public class UpgradeProjectionVariableNames : UpgradeMethod
    {
        public UpgradeProjectionVariableNames()
            : base("ProgrammingConfiguration/ProgrammingConfiguration.xml", "6.395")
        {
        }

        public override void UpgradeData(System.Xml.Linq.XDocument document, Dictionary<string, object> context)
        {
            // Only the first ReservedString named Projection.IosAppManufacturer that also has a
            // non-empty Owner is taken. Name and Owner may be stored as either an attribute or an
            // element.
            var iosManufacturerElement = document.Descendants("ReservedString").FirstOrDefault(
                x => GetAttributeOrElementValue(x, "Name") == "Projection.IosAppManufacturer" &&
                     !string.IsNullOrEmpty(GetAttributeOrElementValue(x, "Owner")));

            // With no match the document is left unchanged, so running this step twice changes
            // nothing.
            if (iosManufacturerElement != null)
            {
                SetAttributeOrElementValue(
                    iosManufacturerElement, "Name", "Projection.ManufacturerName");
            }
        }
    }
}
