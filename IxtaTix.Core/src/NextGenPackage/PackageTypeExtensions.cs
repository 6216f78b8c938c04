using System;

namespace IxtaTix.Core.NextGenPackage;

/// <summary>
/// File extensions and dialog descriptions of the package types.
/// </summary>
public static class PackageTypeExtensions
{
  /// <summary>
  /// The extension with its leading dot (".pv1"); with allowUpdate false the dot is left off, the
  /// form a save dialog's DefaultExt takes.
  /// </summary>
  public static string GetFileExtension(this PackageType packageType, bool allowUpdate = true)
  {
    string extension = packageType switch
    {
      PackageType.PV1 or PackageType.Full or PackageType.FullButCpldOnly or PackageType.Firmware or PackageType.BootLoaderPackage => ".pv1",
      PackageType.PV2 or PackageType.PV2_InstallPackage => ".pv2",
      PackageType.PV2Clear or PackageType.PV2_InstallPackageClearFormat => ".pv2clear",
      PackageType.OPV or PackageType.FullPackage => ".opv",
      PackageType.Factory => ".pvfactory",
      PackageType.Application => ".pvapp",
      PackageType.Binary => ".bin",
      PackageType.BinaryUnencrypted => ".ubin",
      PackageType.GCFILE => ".gc",
      PackageType.MURFILE => ".mur",
      _ => string.Empty
    };

    return allowUpdate ? extension : extension.TrimStart('.');
  }

  /// <summary>
  /// The text a file dialog shows for the type.
  /// </summary>
  public static string GetFileDescription(this PackageType packageType) => packageType switch
  {
    PackageType.PV1 or PackageType.Full or PackageType.FullPackage or PackageType.FullButCpldOnly => "Install Package",
    PackageType.PV2 or PackageType.PV2_InstallPackage => "PV2 Install Package",
    PackageType.PV2Clear or PackageType.PV2_InstallPackageClearFormat => "PV2 Clear Install Package",
    PackageType.OPV => "OpenView Package",
    PackageType.Factory => "Factory Install Package",
    PackageType.BootLoaderPackage => "Bootloader Package",
    PackageType.Firmware => "Firmware Package",
    PackageType.Application => "Application Package",
    PackageType.Binary => "Binary File",
    PackageType.BinaryUnencrypted => "Unencrypted Binary File",
    PackageType.GCFILE => "GC File",
    PackageType.MURFILE => "MUR File",
    _ => packageType.ToString()
  };
}
