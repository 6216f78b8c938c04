/*
 * Removes the media app's key press event: the first ConfigurationEvent whose Name is
 * Media.KeyPressReceived and whose ReceiveDataType is MediaAppKeyPressData is detached, and
 * nothing happens when none matches.
 */
using IxtaTix.ObjectModel.Framework;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace IxtaTix.ObjectModel.UpgradeItems.Version60
{
    public class UpgradeMediaApp : UpgradeMethod
    {
        public UpgradeMediaApp() : base("ProgrammingConfiguration/ProgrammingConfiguration.xml", "6.663") { }

        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            // Both values must match, so an event with the same name but another data type stays.
            var keyPressEvent = document.Descendants("ConfigurationEvent")
                      .FirstOrDefault(x => GetAttributeOrElementValue(x, "Name") == "Media.KeyPressReceived" && GetAttributeOrElementValue(x, "ReceiveDataType") == "MediaAppKeyPressData");
            keyPressEvent?.Remove();
        }
    }
}
