/*
 * Renames the first DeviceName element from one hardware model string to the next, applying at
 * most one rename per call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.UpgradeItems.Version30
{
    public class ConvertHardwareDeviceNames359 : UpgradeMethod
    {
        public ConvertHardwareDeviceNames359() : base(@"ConfigurationInfo/ConfigurationInfo.xml", "3.59")
        {
        }

        public override void UpgradeData(XDocument document, Dictionary<string, Object> context)
        {
            // Only the first DeviceName in document order is considered; later ones are left as
            // they are, and a document with none is left untouched.
            XElement componentElement = document.Descendants("DeviceName").FirstOrDefault();
            if (componentElement != null)
            {
                // The return after this rename keeps the second check from chaining: without it,
                // PV780b-5K-T-TIG would become PV780b-5K-T-POL and then PV780b-7K-T-POL in the
                // same call.
                if (componentElement.Value == "PV780b-5K-T-TIG")
                {
                    componentElement.Value = "PV780b-5K-T-POL";
                    return;
                }
                if (componentElement.Value == "PV780b-5K-T-POL")
                {
                    componentElement.Value = "PV780b-7K-T-POL";
                    return;
                }
            }

        }
    }
}
