/*
 * Numbers the kinds of component a package can hold, each with Description text for display.
 */
using System.ComponentModel;

namespace IxtaTix.Core.NextGenPackage;

public enum PVComponentType
{
  /// <summary>
  /// Members without explicit values count up from Unknown at 0, so Begin is 1 and Touch is 9.
  /// </summary>
  [Description("Unknown Package")] Unknown,
  [Description("Start of Package")] Begin,
  [Description("Legacy Bootstrap")] LegacyBootstrap,
  [Description("OS")] OS,
  [Description("Application")] App,
  [Description("Configuration")] Config,
  [Description("Bluetooth")] BTFirmware,
  [Description("PIC")] PIC,
  [Description("IPL")] Ipl,
  [Description("Touch")] Touch,
  /// <summary>
  /// Pinning 11 leaves 10 unused; End follows as 12 and Otp as 13, through OpvPrep at 25, and
  /// inserting a member above End would shift every later number.
  /// </summary>
  [Description("Maps Engine")] NNGMaps = 11,
  [Description("End of Package")] End,
  [Description("OTP Programming Values")] Otp,
  [Description("NOR Image")] NorImage,
  [Description("Custom Firmware")] CustomFirmware,
  [Description("Spark Log Configuration")] SparkLogConfiguration,
  [Description("Internal Controller")] InternalController,
  [Description("Cypress Bluetooth Module")] Cypress,
  [Description("Install Engine")] InstallEngine,
  [Description("Bootstrap")] Bootstrap,
  [Description("Primary Bootloader")] PrimaryBootloader,
  [Description("Startup Configuration")] StartupConfiguration,
  [Description("HardwareConfigProto File")] HardwareConfigProto,
  [Description("Tuner Firmware")] TunerFirmware,
  [Description("OpenPV Display Prep")] OpvPrep,
}
