namespace IxtaTix.ObjectModel.UpgradeItems.Version30
{
    using IxtaTix.ObjectModel.DeviceInformation;
    using IxtaTix.ObjectModel.Framework;
    using System.Collections.Generic;
    using System.Xml.Linq;

    /// <summary>
    /// Converts the IsRawBuffer element of FreeFormStringMessage nodes to CanMessageType
    /// </summary>
    public class UpgradeFreeFormStringMessageType : UpgradeMethod
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UpgradeFreeFormStringMessageType"/> class.
        /// </summary>
        public UpgradeFreeFormStringMessageType()
            : base(DeviceConfiguration.DeviceConfigurationPath, "3.46.99999")
        {
        }

        /// <summary>
        /// Upgrade method for making changes to a document
        /// </summary>
        /// <param name="document">Xml document to apply upgrades against</param>
        /// <param name="context">Any contextual information required to apply the upgrade against the version</param>
        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            // Each string message gets a CanMessageType chosen from its IsRawBuffer flag; messages
            // without that flag are left untouched.
            foreach (XElement stringMessage in document.Descendants("FreeFormStringMessage"))
            {
                XElement isRawBufferElement = stringMessage.Element("IsRawBuffer");
                if (isRawBufferElement != null)
                {
                    // Only the exact text "False" maps to a string message; any other value,
                    // including empty, is taken as raw binary.
                    if (isRawBufferElement.Value == "False")
                    {
                        stringMessage.Add(new XElement("CanMessageType", "ExtendedStringMessage"));
                    }
                    else
                    {
                        stringMessage.Add(new XElement("CanMessageType", "ExtendedRawBinaryMessage"));
                    }

                    // RemoveAll empties the IsRawBuffer element but keeps the element itself in
                    // the message.
                    isRawBufferElement.RemoveAll();
                }
            }
        }
    }
}
