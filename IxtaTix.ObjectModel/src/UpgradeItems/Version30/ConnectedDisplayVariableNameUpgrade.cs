/*
 * Renames two ConnectedDisplay application items in the programming configuration. It finds the
 * application's ApplicationInformation, follows its LastHttpCode variable mapping to the Variable
 * with that Guid, and follows its LastHttpError reserved-string mapping to the ReservedString with
 * that Guid. It then rewrites Name and NameIdentifier on each target. Any lookup that finds
 * nothing skips that rename without error.
 */
namespace IxtaTix.ObjectModel.UpgradeItems.Version30
{
    using System.Linq;
    using System.Xml.Linq;

    using IxtaTix.ObjectModel.Framework;
    using IxtaTix.ObjectModel.Programming;

    public class ConnectedDisplayVariableNameUpgrade : UpgradeMethod
    {
        public ConnectedDisplayVariableNameUpgrade()
            : base("ProgrammingConfiguration/ProgrammingConfiguration.xml", "3.130")
        {
        }

        public override void UpgradeData(XDocument document, System.Collections.Generic.Dictionary<string, object> context)
        {
            var cd = document.Descendants("ApplicationInformation").FirstOrDefault(x => x.Element("ApplicationName")?.Value == "ConnectedDisplay");
            if (cd != null)
            {
                // Searched only under the ConnectedDisplay element, and only the first matching
                // ApplicationVariable is used.
                var httpCodeVar = cd.Descendants("ApplicationVariable").FirstOrDefault(x => x.Element("VariableDeviceName")?.Value == "ConnectedDisplay.LastHttpCode");
                if (httpCodeVar != null)
                {
                    var variableGuid = httpCodeVar.Element("MappedVariable")?.Value;
                    var variableNode = document.Descendants("Variable").FirstOrDefault(x => x.Element("Guid")?.Value == variableGuid);
                    if (variableNode != null)
                    {
                        variableNode.Element("Name").Value = "ConnectedDisplay.HttpCode";
                        // NameIdentifier is rebuilt from the new name through
                        // Script.CreateIdentifier rather than set by hand, so it stays derived
                        // from Name.
                        variableNode.Element("NameIdentifier").Value = Script.CreateIdentifier("ConnectedDisplay.HttpCode");
                    }
                }

                var httpCodeDescriptionVar = cd.Descendants("ApplicationReservedString").FirstOrDefault(x => x.Element("ReservedStringDeviceName")?.Value == "ConnectedDisplay.LastHttpError");
                if (httpCodeDescriptionVar != null)
                {
                    var variableGuid = httpCodeDescriptionVar.Element("ReservedString")?.Value;
                    // This lookup covers the whole document, so the ReservedString may lie outside
                    // the ConnectedDisplay element; only the first one with that Guid is renamed.
                    var variableNode = document.Descendants("ReservedString").FirstOrDefault(x => x.Element("Guid")?.Value == variableGuid);
                    if (variableNode != null)
                    {
                        variableNode.Element("Name").Value = "ConnectedDisplay.HttpCodeDescription";
                        variableNode.Element("NameIdentifier").Value = Script.CreateIdentifier("ConnectedDisplay.HttpCodeDescription");
                    }
                }
            }
        }
    }
}
