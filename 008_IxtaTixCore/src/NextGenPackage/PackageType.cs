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
  OPV,
  // PV1 and PV2 are also the header structure versions (1 and 2), so the names callers use for
  // those headers share their values. PackageTypeExtensions gives extensions and descriptions.
  IxtaTixPackage = PV1,
  IxtaTixPackageV2 = PV2,
  HeaderV2 = PV2,
  Full = 5,
  Factory,
  FullPackage,
  FullButCpldOnly,
  BootLoaderPackage,
  Firmware,
  Application,
  Binary,
  BinaryUnencrypted,
  PV2_InstallPackage,
  PV2_InstallPackageClearFormat,
  GCFILE,
  MURFILE,
}
