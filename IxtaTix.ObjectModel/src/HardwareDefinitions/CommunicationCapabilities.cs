using IxtaTix.Core.HardwareDefinitionProto;
using IxtaTix.Core.NextGenPackage;
using IxtaTix.ObjectModel.DeviceInformation;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.HardwareDefinitions
{
    /// <summary>
    /// Describes the communications capabilities of the referenced hardware.
    /// </summary>
    public class CommunicationCapabilities
    {
        /// <summary>
        /// The hardware definition that owns this Capabilities Collection.
        /// </summary>
        public HardwareDefinitionBase ParentDefinition { get; }

        /// <summary>
        /// The IO Configuration Type.
        /// </summary>
        public IOConfigurationType IOConfiguration => ParentDefinition.HardwareModel.CommunicationCapabilities.IOConfiguration;

        /// <summary>
        /// The IO Mode supported by the Hardware.
        /// </summary>
        public IOModeSets IOModeSet => (IOModeSets)ParentDefinition.HardwareModel.CommunicationCapabilities.IOModeSet;

        /// <summary>
        /// The PIC Firmware of the Hardware.
        /// </summary>
        public PICFirmware PICFirmware => (PICFirmware)ParentDefinition.HardwareModel.CommunicationCapabilities.PICFirmware;

        /// <summary>
        /// Returns True if the hardware supports TCP/IP communications.
        /// </summary>
        public bool SupportsTcpIp { get => ParentDefinition.HardwareModel.CommunicationCapabilities.SupportsTcpIp; set => ParentDefinition.HardwareModel.CommunicationCapabilities.SupportsTcpIp = value; }

        /// <summary>
        /// Returns the number of CAN Ports - If zero, then no support.
        /// </summary>
        public int NumberOfCanPorts { get => ParentDefinition.HardwareModel.CommunicationCapabilities.NumberOfCanPorts; set => ParentDefinition.HardwareModel.CommunicationCapabilities.NumberOfCanPorts = value; }

        /// <summary>
        /// Returns the Number of supported RS-485 Ports - If zero then no support.
        /// </summary>
        public int NumberOfRS485Ports { get => ParentDefinition.HardwareModel.CommunicationCapabilities.NumberOfRS485Ports; set => ParentDefinition.HardwareModel.CommunicationCapabilities.NumberOfRS485Ports = value; }

        /// <summary>
        /// Returns a collection of supported BaudRates.
        /// </summary>
        public ConfigListItemCollection SupportedRS485BaudRates { get; set; }

        /// <summary>
        /// Returns the number of RS-232 Ports - If zero then no support.
        /// </summary>
        public int NumberOfRS232Ports { get => ParentDefinition.HardwareModel.CommunicationCapabilities.NumberOfRS232Ports; set => ParentDefinition.HardwareModel.CommunicationCapabilities.NumberOfRS232Ports = value; }

        /// <summary>
        /// Returns a collection of supported BaudRates.
        /// </summary>
        public ConfigListItemCollection SupportedRS232BaudRates { get; set; }

        /// <summary>
        /// The Constructor.
        /// </summary>
        /// <param name="hardwareDefinition"></param>
        public CommunicationCapabilities(HardwareDefinitionBase hardwareDefinition)
        {
            // No null check here, so a null definition fails only when a count or flag is read.
            // Every capability property reads through ParentDefinition.HardwareModel on each
            // access and caches nothing, so its values follow any later change to that model. The
            // two baud-rate collections are not set here and stay null until a caller assigns
            // them.
            ParentDefinition = hardwareDefinition;
        }
    }
}
