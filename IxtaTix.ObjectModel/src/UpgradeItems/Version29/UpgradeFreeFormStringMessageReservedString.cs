namespace IxtaTix.ObjectModel.UpgradeItems.Version29
{
    using IxtaTix.ObjectModel.CANbusInformation;
    using IxtaTix.ObjectModel.DeviceInformation;
    using IxtaTix.ObjectModel.Framework;
    using System;
    using System.Collections.Generic;
    using System.Xml.Linq;

    /// <summary>
    /// Converts the MappedString element of FreeFormStringMessage nodes to a reserved string mapping
    /// </summary>
    public class UpgradeFreeFormStringMessageReservedString : UpgradeMethod
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UpgradeFreeFormStringMessageReservedString"/> class.
        /// </summary>
        public UpgradeFreeFormStringMessageReservedString()
            : base(DeviceConfiguration.DeviceConfigurationPath, 2910333)
        {
        }

        /// <summary>
        /// Upgrade method for making changes to a document
        /// </summary>
        /// <param name="document">Xml document to apply upgrades against</param>
        /// <param name="context">Any contextual information required to apply the upgrade against the version</param>
        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            // Each MappedString holding a bare Guid is turned into a reserved string mapping that
            // points at that Guid.
            foreach (XElement stringMessage in document.Descendants("FreeFormStringMessage"))
            {
                XElement mappedStringElem = stringMessage.Element("MappedString");

                if (mappedStringElem != null)
                {
                    // The old Guid is read before RemoveAll clears the element, then kept as
                    // MappedReservedString.
                    string guid = mappedStringElem.Value;
                    mappedStringElem.RemoveAll();
                    // The mapping gets a new Guid of its own each run, so running this step twice
                    // gives different Guids.
                    mappedStringElem.Add(new XElement("Guid", Guid.NewGuid().ToString()));
                    mappedStringElem.Add(new XElement("IgnoreInBinaryFormats", "False"));
                    mappedStringElem.Add(new XElement("ExternalKey"));
                    mappedStringElem.Add(new XElement("MappedReservedString", guid));
                    // OwnsReservedString is False because the mapping only refers to an existing
                    // reserved string.
                    mappedStringElem.Add(new XElement("OwnsReservedString", "False"));
                }
            }
        }
    }
}
