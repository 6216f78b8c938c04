/*
 * Protobuf enums of a hardware definition and of install package components, written on the wire
 * by number. Most list a zero member that a field never set reads as. In BezelType the unknown
 * value 0 is kept apart from None (1), so a missing bezel field does not read as "no bezel".
 */
using System;
using ProtoBuf;

namespace IxtaTix.Core.HardwareDefinitionProto
{
  [Serializable, ProtoContract()]
  public enum BezelType
  {
    eUnknownBezel = 0,
    None = 1,
    CustomBezel = 2,
    Cm24291 = 3,
    Cm27901 = 4,
  }

  [Serializable, ProtoContract()]
  public enum CanPortIdType
  {
    CANPortNone = 0,
  }

  [Serializable, ProtoContract()]
  public enum CoreCount
  {
    eUnknownCore = 0,
  }

  [Serializable, ProtoContract()]
  public enum CanType
  {
    eCanNone = 0,
  }

  [Serializable, ProtoContract()]
  public enum BluetoothType
  {
    eBluetoothNone = 0,
    RsiBt40TiWL12xx = 1,
    RedpineBlasterBlaster = 2,
    IpadPlus = 3,
    IpadFull = 4,
  }

  /// <summary>
  /// A part of an install package. The numbers a package component (PVComponentType, and the
  /// production test PtswComponentType) also has are kept equal to it; names that mean the same
  /// part share one value.
  /// </summary>
  [Serializable, ProtoContract()]
  public enum ComponentType
  {
    /// <summary>
    /// Zero is the protobuf default, so a component whose type was never set reads as
    /// eUnknownComponentType.
    /// </summary>
    eUnknownComponentType = 0,
    /// <summary>
    /// Values below 100 have gaps (1, 2, 4, 10 and others are not used), so a number can't be taken
    /// as an index into this list.
    /// </summary>
    OS = 3,
    SystemConfiguration = 5,
    BTFirmware = 6,
    /// <summary>
    /// An alias with the same value 6, so both names serialize the same way; Enum.ToString on 6 may
    /// return either name, so compare values, not names.
    /// </summary>
    BluetoothFirmware = BTFirmware,
    PICFirmware = 7,
    /// <summary>
    /// Same number as PICFirmware, in the same way as the Bluetooth alias above.
    /// </summary>
    PicFirmware = PICFirmware,
    IPL = 8,
    TouchFirmware = 9,
    Maps = 11,
    OTP = 13,
    NorImage = 14,
    InternalControllerFirmware = 17,
    BluetoothCypressFirmware = 18,
    InstallerEngine = 19,
    SystemBootstrap = 20,
    SystemPrimaryBootloader = 21,
    HardwareConfigProto = 23,
    TunerFirmware = 24,
    PrepArchive = 25,
    /// <summary>
    /// From 100 on the values run without gaps up to CT_SMC at 138.
    /// </summary>
    ApplicationFileManifest = 100,
    BluetoothConfigurationFile = 101,
    BluetoothSocketService = 102,
    Boot = 103,
    CPLDFirmware = 104,
    ComponentIo = 105,
    ConfigProto = 106,
    FileSystem = 107,
    FileSystemPackage = 108,
    GaugeApplication = 109,
    GaugeApplicationCfg = 110,
    GaugeApplicationCfg2 = 111,
    GaugeApplicationCfg3 = 112,
    GaugeNNGMaps = 113,
    GaugeOs = 114,
    GauginOsCfg = 115,
    HardwareConfig = 116,
    HardwareConfiguration = 117,
    Installer = 118,
    LanbeTroConfiguration = 119,
    LocomotiveFirmware = 120,
    NVDataServerInfo = 121,
    NorOtp = 122,
    OpenPVPackage = 123,
    PICApp = 124,
    PreProgram = 125,
    ReservedPortFirmware = 126,
    SecurityPackageCertificate = 127,
    SecurityPackageHeader = 128,
    SecurityPackageSignature = 129,
    SystemEimOs = 130,
    SystemIplCfg = 131,
    CT_HFRDModule = 132,
    CT_IRModule = 133,
    CT_ImageSensorAndCollector = 134,
    CT_Logo = 135,
    CT_PicoZynq = 136,
    CT_PowerBoardPrimary = 137,
    CT_SMC = 138,
  }
}
