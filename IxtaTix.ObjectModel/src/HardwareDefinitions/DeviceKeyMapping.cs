/*
 * Distinct type for a from/to pairing of key definitions.
 */
namespace IxtaTix.ObjectModel.HardwareDefinitions
{
  public class DeviceKeyMapping : HardwareMapping<KeyDefinition>
  {
  }
}
