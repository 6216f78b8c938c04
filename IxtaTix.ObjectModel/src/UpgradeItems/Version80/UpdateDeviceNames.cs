/*
 * Renames known old device names to their firmware names for version 8.10, using the DeviceName
 * attribute on the root element of ConfigurationInfo; any other name is left unchanged.
 */
using IxtaTix.ObjectModel.DeviceInformation;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace IxtaTix.ObjectModel.UpgradeItems.Version80
{
    /// <summary>
    /// Updates from old names to firmware names.
    /// </summary>
    public class UpdateDeviceNames : UpgradeMethod
    {

        public UpdateDeviceNames()
        : base("ConfigurationInfo/ConfigurationInfo.xml", "8.10")
        {
        }

        /// <summary>
        /// change device names to new names
        /// </summary>
        /// <param name="document">document to read in.</param>
        /// <param name="context">a context for the upgrade.</param>
        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            // The first top-level element is the root; First throws on a document with no root,
            // and each check below throws if the root lacks DeviceName.
            XElement xmlnode = document.Elements().First();
            // Each check rereads the current value and compares it exactly and case-sensitively.
            // No new name equals a later old name, so at most one rename happens; e.g.
            // "PV780b-GF-IO" becomes "PV700-GF-IO" and passes the later checks untouched.
            if ((xmlnode.Attribute("DeviceName").Value).Equals("HV1210-GF-T-C"))
            {
                xmlnode.Attribute("DeviceName").Value = "U120-GF-T-C-Prisoner";                
            }
            if ((xmlnode.Attribute("DeviceName").Value).Equals("HV1500-GF-T-C"))
            {
                xmlnode.Attribute("DeviceName").Value = "U150-GF-T-C-Prisoner";                
            }
            if ((xmlnode.Attribute("DeviceName").Value).Equals("PV700c-GF-T-Cosmo"))
            {
                xmlnode.Attribute("DeviceName").Value = "PV70-GF-T-Cosmo";                
            }
            if ((xmlnode.Attribute("DeviceName").Value).Equals("PV780b-GF-T-W"))
            {
                xmlnode.Attribute("DeviceName").Value = "PV700-GF-T-W";                 
            }
            if ((xmlnode.Attribute("DeviceName").Value).Equals("PV780b-GF-IO"))
            {
                xmlnode.Attribute("DeviceName").Value = "PV700-GF-IO";  
            }
            if ((xmlnode.Attribute("DeviceName").Value).Equals("PV780b-GF-T-W-Syvavan"))
            {
                xmlnode.Attribute("DeviceName").Value = "PV700-GF-T-W-Syvavan";                
            }
            // Here the model part stays and only the suffix changes, from MC to RTC.
            if ((xmlnode.Attribute("DeviceName").Value).Equals("HV1100-GF-T-C-MC"))
            {
                xmlnode.Attribute("DeviceName").Value = "HV1100-GF-T-C-RTC";                
            }
            if ((xmlnode.Attribute("DeviceName").Value).Equals("PV400c-GF-T-Talisker"))
            {
                xmlnode.Attribute("DeviceName").Value = "U35-GF-T-Talisker";                
            }
        }
    }
}
