/*
 * Renames one hardware device: when the configuration root's DeviceName attribute exactly equals
 * PV1025-GF-T-C, it becomes PV1080b-GF-T-CARIBOU.
 */
using IxtaTix.ObjectModel.CANbusInformation;
using IxtaTix.ObjectModel.Framework;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace IxtaTix.ObjectModel.UpgradeItems.Version50
{
    public class ConvertCaribouHardwareDef : UpgradeMethod
    {
        public ConvertCaribouHardwareDef() : base("ConfigurationInfo/ConfigurationInfo.xml", "5.704")
        {
        }

        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            XElement rootNode = document.Elements().First();
            // The root must carry a DeviceName attribute, since its Value is read without a null
            // check; any other device name is left unchanged.
            if (rootNode.Attribute("DeviceName").Value.Equals("PV1025-GF-T-C"))
            {
                rootNode.Attribute("DeviceName").Value = "PV1080b-GF-T-CARIBOU";
            }
        }
    }
}
