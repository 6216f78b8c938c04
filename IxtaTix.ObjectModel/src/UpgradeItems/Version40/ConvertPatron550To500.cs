/*
 * Rewrites the first DeviceName element so that a PV550 or HV550 model code inside it becomes
 * PV500 or HV500.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.UpgradeItems.Version40
{
    public class ConvertPatron550To500 : UpgradeMethod
    {
        public ConvertPatron550To500():base("ConfigurationInfo/ConfigurationInfo.xml", "4.432")
        {
            
        }

        public override void UpgradeData(XDocument document, Dictionary<string, Object> context)
        {
            XElement componentElement = document.Descendants("DeviceName").FirstOrDefault();
            // Contains plus Replace swaps every occurrence and keeps the surrounding text, so
            // PV550-10K-T becomes PV500-10K-T. When both codes appear, only PV550 is replaced,
            // because the return skips the HV branch.
            if (componentElement != null && componentElement.Value.Contains("PV550"))
            {
                componentElement.Value = componentElement.Value.Replace("PV550", "PV500");
                return;
            }
            if (componentElement != null && componentElement.Value.Contains("HV550"))
            {
                componentElement.Value = componentElement.Value.Replace("HV550", "HV500");
                return;
            }
        }
    }
}
