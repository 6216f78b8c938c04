/*
 * Distinct type for a from/to pairing of serial port definitions.
 */
using IxtaTix.ObjectModel.DeviceInformation;

namespace IxtaTix.ObjectModel.HardwareDefinitions
{
  public class DeviceSerialPortMapping : HardwareMapping<SerialPortDefinition>
  {
  }
}
