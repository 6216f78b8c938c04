namespace IxtaTix.ObjectModel.UpgradeItems.Version29
{
    using IxtaTix.ObjectModel.Framework;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;

    /// <summary>
    /// Converts the old stating Hardware names
    /// </summary>
    public class ConvertPV780OneKeytoPV780 : UpgradeMethod
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConvertPV780OneKeytoPV780"/> class.
        /// </summary>
        public ConvertPV780OneKeytoPV780()
            : base("ConfigurationInfo/ConfigurationInfo.xml", 2910999)
        {
        }

        /// <summary>
        /// Upgrade method for making changes to a document
        /// </summary>
        /// <param name="document">Xml document to apply upgrades against</param>
        /// <param name="context">Any contextual information required to apply the upgrade against the version</param>
        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            // Only the first DeviceName is read; a file with none is left unchanged.
            XElement hardwareTypeElement = document.Descendants(XName.Get("DeviceName")).FirstOrDefault();
            // "PV7801" becomes "PV780" so the later rename steps treat the one-key model as a
            // plain PV780.
            if (hardwareTypeElement != null && hardwareTypeElement.Value.Contains("PV7801"))
            {
                hardwareTypeElement.Value = hardwareTypeElement.Value.Replace("PV7801", "PV780");
            }
        }
    }
}
