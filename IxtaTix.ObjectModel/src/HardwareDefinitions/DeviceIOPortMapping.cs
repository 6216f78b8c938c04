/*
 * Distinct type for a from/to pairing of input/output port definitions.
 */
using IxtaTix.ObjectModel.DeviceInformation;

namespace IxtaTix.ObjectModel.HardwareDefinitions
{
  public class DeviceIOPortMapping : HardwareMapping<InputOutputPortBase>
  {
  }
}
