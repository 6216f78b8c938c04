/*
 * Removes the discovered camera list: the DiscoveredCamerasType ApplicationList inside the
 * DigitalVideoApp description and the ListDefinition of the same name, each at its first match
 * only.
 */
using IxtaTix.ObjectModel.Framework;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace IxtaTix.ObjectModel.UpgradeItems.Version70
{
    public class UpgradeDigitalVideo : UpgradeMethod
    {
        public UpgradeDigitalVideo() : base("ProgrammingConfiguration/ProgrammingConfiguration.xml", "7.63") { }

        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            var appInfo = document.Descendants("ApplicationInformation")
                      .FirstOrDefault(x => GetAttributeOrElementValue(x, "ApplicationName") == "DigitalVideoApp");
            // With no DigitalVideoApp description, this step is skipped and nothing fails.
            if (appInfo != null)
            {
                // Remove the camera list
                var camList = appInfo.Descendants("ApplicationList")
                     .FirstOrDefault(x => GetAttributeOrElementValue(x, "ListName") == "DiscoveredCamerasType");
                camList?.Remove();
            }

            // The list definition is removed even when no DigitalVideoApp description exists,
            // since this lookup is outside that check.
            var camType = document.Descendants("ListDefinition")
                      .FirstOrDefault(x => GetAttributeOrElementValue(x, "Name") == "DiscoveredCamerasType");
            camType?.Remove();
        }
    }
}
