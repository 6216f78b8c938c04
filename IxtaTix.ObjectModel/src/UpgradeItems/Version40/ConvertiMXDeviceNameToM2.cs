/*
 * Maps several older PV780 and HV700 device-name variants in the first DeviceName element onto one
 * b-series name each, using exact string matches.
 */
using IxtaTix.ObjectModel.Framework;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace IxtaTix.ObjectModel.UpgradeItems.Version40
{
    public class ConvertiMXDeviceNameToM2 : UpgradeMethod
    {
        public ConvertiMXDeviceNameToM2() : base("ConfigurationInfo/ConfigurationInfo.xml", "4.10") { }
        public override void UpgradeData(XDocument document, Dictionary<string, Object> context)
        {
            // With no DeviceName element the null checks below skip every rename.
            XElement element = document.Descendants("DeviceName").FirstOrDefault();
            // Matches are exact and case-sensitive, so a value with different case or extra spaces
            // falls through every branch unchanged.
            if (element != null && (element.Value == "PV780-10K" || element.Value == "PV780-10K-T"))
            {
                element.Value = "PV780b-10K-T";
                return;
            }
            // Three source names collapse to one target here; HV700-8K-T also becomes
            // HV700b-10K-T.
            if (element != null && (element.Value == "HV700-10K" || element.Value == "HV700-10K-T" || element.Value == "HV700-8K-T"))
            {
                element.Value = "HV700b-10K-T";
                return;
            }
            if (element != null && element.Value == "HV700-1K-T")
            {
                element.Value = "HV700b-1K-T";
                return;
            }
            // None of the new names equals an input of a later branch, so each return just ends
            // the call after its single rename.
            if (element != null && (element.Value == "HV700-14K" || element.Value == "HV700-14K-T"))
            {
                element.Value = "HV700b-14K-T";
                return;
            }
        }
    }
}
