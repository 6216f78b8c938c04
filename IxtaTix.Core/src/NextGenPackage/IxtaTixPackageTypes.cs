using System.ComponentModel;

namespace IxtaTix.Core.NextGenPackage
{
  /// <summary>
  /// The kinds of install package a hardware definition can build; Description is the name shown
  /// to the user. BootLoader and Bootloader are the same package.
  /// </summary>
  public enum IxtaTixPackageTypes
  {
    [Description("Invalid")] Invalid = -1,
    [Description("Full")] Full = 0,
    [Description("Configuration")] Configuration,
    [Description("Configuration Full")] ConfigurationFull,
    [Description("Bootloader")] BootLoader,
    [Description("Factory")] Factory,
    [Description("Full (CPLD Only)")] FullButCpldOnly,
    [Description("Prep")] Prep,
    [Description("Production")] Production,
    [Description("PV2 Support")] PV2Support,
    [Description("Nios II QSPI Flash")] NiosIIQspiFlash,
    [Description("Power Tools Software")] PowerToolsSoftware,
    [Description("Boot Configuration Update")] BootConfigUpdate,
    [Description("Binary")] Binary,
    [Description("Binary Unencrypted")] BinaryUnencrypted,
    [Description("Drive Unit (Rev M2 or greater)")] DriveUnit_Rev_M2_or_greater,
    [Description("Firmware")] IxtaTixFirmware,
    [Description("HFRD Firmware")] IxtaTixHFRDFirmware,
    [Description("M2 Firmware")] IxtaTixM2Firmware,
    [Description("Tech Scanner Firmware")] IxtaTixTechScannerFirmware,
  }
}
