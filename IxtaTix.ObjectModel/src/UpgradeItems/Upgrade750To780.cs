/*
 * Updates the device recorded in the configuration info. Every DeviceName element holding either
 * of the two older names checked below is set to the single newer name, and other values are left
 * alone.
 */
using System.Collections.Generic;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Utility;
using System.Xml.Linq;
using ICSharpCode.SharpZipLib.Zip;

namespace IxtaTix.ObjectModel.UpgradeItems
{
    public class Upgrade750To780 : UpgradeMethod
    {
        public Upgrade750To780()
            : base("ConfigurationInfo/ConfigurationInfo.xml", 2599999)
        {
        }

        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            Arg.ValidateNotNull("document", document);

            foreach (var deviceNameElement in document.Descendants("DeviceName"))
            {
                if (deviceNameElement.Value == "PV750")
                    deviceNameElement.Value = "PV780";

                // This check sees the value left by the first one. Because the new name matches
                // neither check, no element is rewritten twice.
                if (deviceNameElement.Value == "HV700C")
                    deviceNameElement.Value = "PV780";
            }
        }
    }
}
