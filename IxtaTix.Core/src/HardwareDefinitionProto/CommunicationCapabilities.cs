/*
 * Records what a hardware unit offers for communication. It holds four enum selections (I/O
 * configuration, mode set, PIC firmware and pinout), a TCP/IP flag, and counts of CAN, RS232 and
 * RS485 ports. Every scalar uses the same pattern: a nullable backing field, a getter that
 * substitutes a default when the field is unset, and ShouldSerialize/Reset methods that
 * protobuf-net consults so only assigned fields are written. Unknown fields from other writers are
 * held in the extension object and written back when the message is serialized again.
 */
namespace IxtaTix.Core.HardwareDefinitionProto;

[global::ProtoBuf.ProtoContractAttribute()]
public class CommunicationCapabilities : global::ProtoBuf.IExtensible
{
  private global::ProtoBuf.IExtension? __pbn__extensionData;
  /// <summary>
  /// The extension store is created only when createIfMissing is true, so a message without unknown
  /// fields carries no extra object.
  /// </summary>
  global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

  [global::ProtoBuf.ProtoMemberAttribute(1)]
  [global::System.ComponentModel.DefaultValue(IOConfigurationType.HV700Configuration)]
  public IOConfigurationType IOConfiguration
  {
    // Both the fallback here and the DefaultValue attribute name HV700Configuration; keep them in
    // step when the default changes, so an omitted field reads the same to the getter and to the
    // serializer.
    get => __pbn__IOConfiguration ?? IOConfigurationType.HV700Configuration;
    set => __pbn__IOConfiguration = value;
  }
  public bool ShouldSerializeIOConfiguration() => __pbn__IOConfiguration != null;
  public void ResetIOConfiguration() => __pbn__IOConfiguration = null;
  private IOConfigurationType? __pbn__IOConfiguration;

  [global::ProtoBuf.ProtoMemberAttribute(2)]
  [global::System.ComponentModel.DefaultValue(IOModeSetType.PV780Modes)]
  public IOModeSetType IOModeSet
  {
    // Same rule as IOConfiguration: an unset mode set reads as PV780Modes, not as the enum's first
    // member.
    get => __pbn__IOModeSet ?? IOModeSetType.PV780Modes;
    set => __pbn__IOModeSet = value;
  }
  public bool ShouldSerializeIOModeSet() => __pbn__IOModeSet != null;
  public void ResetIOModeSet() => __pbn__IOModeSet = null;
  private IOModeSetType? __pbn__IOModeSet;

  [global::ProtoBuf.ProtoMemberAttribute(3)]
  [global::System.ComponentModel.DefaultValue(PICFirmwareType.None)]
  public PICFirmwareType PICFirmware
  {
    get => __pbn__PICFirmware ?? PICFirmwareType.None;
    set => __pbn__PICFirmware = value;
  }
  public bool ShouldSerializePICFirmware() => __pbn__PICFirmware != null;
  public void ResetPICFirmware() => __pbn__PICFirmware = null;
  private PICFirmwareType? __pbn__PICFirmware;

  [global::ProtoBuf.ProtoMemberAttribute(4)]
  [global::System.ComponentModel.DefaultValue(HardwarePinoutType.HardwarePinoutNone)]
  public HardwarePinoutType HardwarePinout
  {
    // HardwarePinoutNone is returned both when the pinout was never set and when it was set to
    // that value; ShouldSerializeHardwarePinout tells the two apart.
    get => __pbn__HardwarePinout ?? HardwarePinoutType.HardwarePinoutNone;
    set => __pbn__HardwarePinout = value;
  }
  public bool ShouldSerializeHardwarePinout() => __pbn__HardwarePinout != null;
  public void ResetHardwarePinout() => __pbn__HardwarePinout = null;
  private HardwarePinoutType? __pbn__HardwarePinout;

  [global::ProtoBuf.ProtoMemberAttribute(5)]
  public bool SupportsTcpIp
  {
    // An unset flag reads as false, the same as an explicit false; check
    // ShouldSerializeSupportsTcpIp when the difference matters.
    get => __pbn__SupportsTcpIp ?? default;
    set => __pbn__SupportsTcpIp = value;
  }
  public bool ShouldSerializeSupportsTcpIp() => __pbn__SupportsTcpIp != null;
  public void ResetSupportsTcpIp() => __pbn__SupportsTcpIp = null;
  private bool? __pbn__SupportsTcpIp;

  [global::ProtoBuf.ProtoMemberAttribute(6)]
  public int NumberOfCanPorts
  {
    // This is a signed int with no range check, so negative counts are accepted and serialized;
    // when unset it reads as 0, the same as a unit declared with no CAN ports.
    get => __pbn__NumberOfCanPorts ?? default;
    set => __pbn__NumberOfCanPorts = value;
  }
  public bool ShouldSerializeNumberOfCanPorts() => __pbn__NumberOfCanPorts != null;
  public void ResetNumberOfCanPorts() => __pbn__NumberOfCanPorts = null;
  private int? __pbn__NumberOfCanPorts;

  [global::ProtoBuf.ProtoMemberAttribute(7)]
  public int NumberOfRS232Ports
  {
    get => __pbn__NumberOfRS232Ports ?? default;
    set => __pbn__NumberOfRS232Ports = value;
  }
  public bool ShouldSerializeNumberOfRS232Ports() => __pbn__NumberOfRS232Ports != null;
  public void ResetNumberOfRS232Ports() => __pbn__NumberOfRS232Ports = null;
  private int? __pbn__NumberOfRS232Ports;

  [global::ProtoBuf.ProtoMemberAttribute(8)]
  public int NumberOfRS485Ports
  {
    // As with the other two port counts, an unset value and an explicit 0 look the same through
    // the property, and only the ShouldSerialize method separates them.
    get => __pbn__NumberOfRS485Ports ?? default;
    set => __pbn__NumberOfRS485Ports = value;
  }
  public bool ShouldSerializeNumberOfRS485Ports() => __pbn__NumberOfRS485Ports != null;
  public void ResetNumberOfRS485Ports() => __pbn__NumberOfRS485Ports = null;
  private int? __pbn__NumberOfRS485Ports;
}
