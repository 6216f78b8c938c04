/*
 * Distinct type for a from/to pairing of CAN port definitions.
 */
using IxtaTix.ObjectModel.DeviceInformation;

namespace IxtaTix.ObjectModel.HardwareDefinitions
{
  public class DeviceCanPortMapping : HardwareMapping<CANPortDefinition>
  {
  }
}
