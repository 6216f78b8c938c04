/*
 * Marks pages and their direct children in GaugeApp.xml with an IncludeInProgramming element when
 * programming refers to them. An object counts as referenced in either of two cases. The first is
 * when its Guid is the data of a state action or configuration event action belonging to the
 * Screen application. The second is when the comment-free text of the scripts contains
 * "ScreenObjectIDs." followed by its identifier. Both sources are gathered in full before the
 * document is walked. Nothing is marked when there is no Screen application.
 */
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace IxtaTix.ObjectModel.UpgradeItems.Version27
{
    internal class UpgradeProgrammingGaugeItems : UpgradeMethod
    {
        public UpgradeProgrammingGaugeItems() : base("GaugeAppConfiguration/GaugeApp.xml", 2710218) { }

        public override void UpgradeData(System.Xml.Linq.XDocument document, System.Collections.Generic.Dictionary<string, object> context)
        {
            StringBuilder scriptBuilder = new StringBuilder();

            foreach (var x in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Scripts)
            {
                // Scripts are joined one per line into a single text, so each screen object needs
                // one search rather than one per script.
                scriptBuilder.AppendLine(x.ScriptTextWithoutComments);
            }

            var scriptText = scriptBuilder.ToString();
            var includedGuids = new System.Collections.Generic.List<string>();
            var screenApplication = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Applications.FirstOrDefault(x => x.Name == HardwareDefinitions.ApplicationTypes.Screen.ToString());
            if (screenApplication == null) return;
            var applicationGuid = screenApplication.GuidAsString;

            foreach (var entity in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.GatherEntities<Programming.StateAction>(false, false))
            {
                if (entity.ActionApplication == applicationGuid)
                {
                    includedGuids.Add(entity.ActionData);

                    // For a screen animation, the id of the animated object is also collected, so
                    // the target of the animation counts as referenced too.
                    if (entity.ActionDataEntity != null && entity.ActionDataEntity is Applications.ScreenAnimationBase sab)
                        includedGuids.Add(sab.ScreenObjectId);
                }
            }
            foreach (var entity in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.GatherEntities<Programming.ConfigurationEventAction>(false, false))
            {
                if (entity.ActionApplication == applicationGuid)
                {
                    includedGuids.Add(entity.ActionData);

                    if (entity.ActionDataEntity != null && entity.ActionDataEntity is Applications.ScreenAnimationBase sab)
                        includedGuids.Add(sab.ScreenObjectId);
                }
            }

            foreach (var x in document.Descendants("Pages").Elements())
            {
                var guid = x.Element("Guid").Value;
                var identifier = Programming.Script.CreateIdentifier(x.Element("DisplayName").Value);

                // The identifier is built from DisplayName with Script.CreateIdentifier. The Guid
                // test needs no name, and either test alone marks the page.
                if (includedGuids.Contains(guid) || scriptText.Contains("ScreenObjectIDs." + identifier))
                    x.Add(new XElement("IncludeInProgramming") { Value = bool.TrueString });

                // Only the immediate Children of each page are checked in the same way, and deeper
                // descendants are not visited.
                foreach (var c in x.Element("Children").Elements())
                {
                    guid = c.Element("Guid").Value;
                    identifier = Programming.Script.CreateIdentifier(c.Element("DisplayName").Value);

                    if (includedGuids.Contains(guid) || scriptText.Contains("ScreenObjectIDs." + identifier))
                        c.Add(new XElement("IncludeInProgramming") { Value = bool.TrueString });
                }
            }
        }
    }
}
