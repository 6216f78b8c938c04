namespace IxtaTix.ObjectModel.UpgradeItems.Version29
{
    using IxtaTix.ObjectModel.Framework;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;

    /// <summary>
    /// Converts the old stating Hardware names
    /// </summary>
    public class ConvertHV700toHV1100 : UpgradeMethod
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConvertHV700toHV1100"/> class.
        /// </summary>
        public ConvertHV700toHV1100()
            : base("ConfigurationInfo/ConfigurationInfo.xml", 2921999)
        {
        }

        /// <summary>
        /// Upgrade method for making changes to a document
        /// </summary>
        /// <param name="document">Xml document to apply upgrades against</param>
        /// <param name="context">Any contextual information required to apply the upgrade against the version</param>
        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            // These names are rewritten into the older names that ConvertHardwareDeviceNames later
            // turns into the GF forms.
            XElement hardwareTypeElement = document.Descendants(XName.Get("DeviceName")).FirstOrDefault();
            if (hardwareTypeElement != null && hardwareTypeElement.Value.Contains("HV700BPBlackLabel"))
            {
                hardwareTypeElement.Value = hardwareTypeElement.Value.Replace("HV700BPBlackLabel", "HV1100BlackLabel");
            }

            // The two checks are independent; a value containing both names would have both
            // replaced.
            if (hardwareTypeElement != null && hardwareTypeElement.Value.Contains("HV700BPSkinnyPeat"))
            {
                hardwareTypeElement.Value = hardwareTypeElement.Value.Replace("HV700BPSkinnyPeat", "PV1200SkinnyPeat");
            }
        }
    }
}
