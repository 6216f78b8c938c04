/*
 * Holds the fixed description of one serial port: its id, name, communication standard, support
 * mode and the baud rates offered for it, all given at construction. ToString returns the name, so
 * the object shows as its name wherever it is turned into text.
 */
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.HardwareDefinitions
{
    public class SerialPortDefinition
    {
        public int SerialPortId { get; set; }

        public string Name { get; set; }

        public SupportMode SupportMode { get; set; }

        public SerialCommunicationStandard CommunicationStandard { get; set; }

        public ConfigListItemCollection BaudRateDropDownList { get; private set; }

        public SerialPortDefinition(int portId, string portName, SerialCommunicationStandard communicationStandard, ConfigListItemCollection supportedBaudRates, SupportMode supportMode)
        {
            SerialPortId = portId;
            Name = portName;
            CommunicationStandard = communicationStandard;
            BaudRateDropDownList = supportedBaudRates;
            SupportMode = supportMode;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
