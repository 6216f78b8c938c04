namespace IxtaTix.Core.NextGenPackage;

/// <summary>
/// Unknown is first so that it is the default zero value.
/// </summary>
public enum PackageType
{
  Unknown,
  PV1,
  PV2,
  PV2Clear,
  OPV
}
