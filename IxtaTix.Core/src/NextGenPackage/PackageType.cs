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
  // PV1 and PV2 are also the header structure versions (1 and 2). PackageTypeExtensions gives
  // extensions and descriptions.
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
