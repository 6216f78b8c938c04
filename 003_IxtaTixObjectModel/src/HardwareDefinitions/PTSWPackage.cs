using IxtaTix.Core.NextGenPackage;

using System;
using System.Collections.Generic;
using System.IO;

namespace IxtaTix.ObjectModel.HardwareDefinitions
{
  /// <summary>
  /// Values are the implicit int positions starting at zero, so inserting or reordering members
  /// shifts every later number; INVALID stays last.
  /// </summary>
  public enum PtswComponentType : int
  {
	P6_6E51_INSTALLER,
	TUNERCHIP_SW_FW,
	PCIE_SW_FW,
	AUDIO_SW_FW,
	PIC16_SW_FW,
	PIC16_P6E51_SW_UPDATE,
	CYPRESS_TOUCH_FW,
	CYPRESS_DOWNLOADER_FW,
	E51EXEC_INSTALLER,
	EPHEMERAL_EMRAM_TOOLHEXFILE,
	UBOOT,
	OSBIN,
	TOUCH_CONFIG,
	TOUCH_TUNE,
	FORMAT_UTILITY_SERIAL_MAC,
	FORMAT_UTILITY_YAFFS,
	FORMAT_UTILITY_FAT32,
	INSTALL_ENGINE_UTILITY,
	BACKUP_RECOVERY,
	IPL,
	BOOTSTRAP,
	CUSTOM_FW,
	APP,
	OTP_BIN,
	FILESYSTEM,
	SOFTMON_FW,
  UPDATER_SOFTMON_FW,
  LOG_CONFIGURATION,
  LOG_TOOL,
  PROCMGT_INSTALLER,
	INVALID
  }

 
  /// <summary>
  /// Container class for a single package component.
  /// </summary>
  public class PtswComponent
  {
    /// <summary>
    /// The PTSWInstallComponent
    /// </summary>
    public IInstallComponent InstallComponent { get; set; }

    /// <summary>
    /// Memory stream containing the component binary data.
    /// </summary>
    public Stream ComponentData { get; set; }

  }

  /// <summary>
  /// Container class for the entire package.
  /// </summary>
	public class PtswPackage
  {
	  /// <summary>
	  /// Product Code
	  /// </summary>
	  public int PartNumber { get; set; }

	  /// <summary>
	  /// Serial number
	  /// </summary>
	  public int SerialNumber { get; set; }

	  /// <summary>
	  /// Mac Address
	  /// </summary>
	  public ulong MacAddress { get; set; }

	  /// <summary>
	  /// Manufacture date YYYYMMDD)
	  /// </summary>
	  public UInt32 ManufactureDate { get; set; }

	  /// <summary>
	  /// Host section of package. This is used by the host to communicate host and target specific information.
	  /// </summary>
    public RevisionRecord RevisionRecord { get; set; }

    /// <summary>Virtual component filename to ComponentData </summary>
    public Dictionary<PtswComponentType, PtswComponent> Components { get; set; } = new Dictionary<PtswComponentType, PtswComponent>();


  }
}
