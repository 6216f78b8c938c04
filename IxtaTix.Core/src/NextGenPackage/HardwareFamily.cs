/*
 * Gives package code its own names for the hardware-family values of the proto HardwareFamilyType
 * enum.
 */
using IxtaTix.Core.HardwareDefinitionProto;

namespace IxtaTix.Core.NextGenPackage
{
  public enum HardwareFamily
  {
    /// <summary>
    /// Each member takes the proto member's number, so a cast either way keeps the same family.
    /// </summary>
    Unknown = HardwareFamilyType.eFamilyUnknown,
    M2Default = HardwareFamilyType.eFamilyM2Default,
    M2Furious = HardwareFamilyType.eFamilyFurious,
    E2Default = HardwareFamilyType.eFamilyE2Default,
    LowCost = HardwareFamilyType.eFamilyLowCost,
    MidCost = HardwareFamilyType.eFamilyMidCost,
    E2PV2_256MB = HardwareFamilyType.eFamilyE2PV2_256MB,
    M2PV1280BSOTR = HardwareFamilyType.eFamilyM2PV1280BSOTR,
    E2PV2 = HardwareFamilyType.eFamilyE2PV2
  }
}
