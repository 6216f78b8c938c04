/*
 * Strips the "-Advanced" marker from the first DeviceName in the configuration info file, so a
 * device recorded as an advanced variant keeps only its plain name.
 */
namespace IxtaTix.ObjectModel.UpgradeItems.Version29
{
    using IxtaTix.ObjectModel.Framework;

    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;

    public class AdvancedConfigUpgrade : UpgradeMethod
    {
        public AdvancedConfigUpgrade()
            : base("ConfigurationInfo/ConfigurationInfo.xml", 2910999)
        {
        }

        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            // A file with no DeviceName is left unchanged; only the first element is changed.
            XElement hardwareTypeElement = document.Descendants(XName.Get("DeviceName")).FirstOrDefault();
            if (hardwareTypeElement != null && hardwareTypeElement.Value.Contains("-Advanced"))
            {
                // Replace removes every occurrence, so "PV780-Advanced" becomes "PV780", and a
                // value that holds the marker twice loses both.
                hardwareTypeElement.Value = hardwareTypeElement.Value.Replace("-Advanced", string.Empty);
            }
        }
    }
}
