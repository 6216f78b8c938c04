/*
 * Describes hardware setup as serializable protobuf-net messages: timed register writes, a GPS
 * device, an internal controller with firmware and bootloader settings, and Bluetooth settings
 * that hold a list of per-device entries. Each scalar or string field sits in a nullable backing
 * field, so every object tracks whether a value was ever set as well as what the value is. Getters
 * fall back to a default when the field is unset, ShouldSerializeX tells the serializer whether to
 * write the field, and ResetX returns it to unset. BluetoothHardwareConfiguration holds
 * BluetoothDeviceConfiguration entries through its Devices list; the other classes stand alone.
 * Every class keeps fields it does not declare in an extension object, so incoming data with
 * unknown tags is carried along instead of being lost.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::ProtoBuf;
using scg = global::System.Collections.Generic;
namespace IxtaTix.Core.HardwareConfigurationProto {

  #region Messages
  /// <summary>
  /// One register write with an optional delay, all three values unsigned 32-bit and each tracked
  /// for presence separately. For example, setting only Address = 0x10 and Value = 0 writes tags 1
  /// and 2, and leaves out tag 3 because DelayMs was never assigned.
  /// </summary>
  [global::ProtoBuf.ProtoContract()]
  public class RegisterValue : pb::IExtensible
  {
    /// <summary>
    /// Holds fields read from the wire that match no ProtoMember tag in this class; it stays null
    /// until the serializer or a caller asks for it with createIfMissing set to true.
    /// </summary>
    private pb::IExtension __pbn__extensionData;
    /// <summary>
    /// Explicit interface implementation, so it is reachable only through an IExtensible reference;
    /// the field is passed by ref so the helper can create the extension object and store it back
    /// in place.
    /// </summary>
    pb::IExtension pb::IExtensible.GetExtensionObject(bool createIfMissing)
      => pb::Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

    /// <summary>
    /// Null means the field is absent from the message, which is distinct from an explicit zero.
    /// </summary>
    private uint? __pbn__Address;

    [global::ProtoBuf.ProtoMember(1)]
    public uint Address
    {
      // An unset field reads as 0, so the getter alone cannot tell absent from zero; use
      // ShouldSerializeAddress for that.
      get => __pbn__Address ?? default;
      set => __pbn__Address = value;
    }
    /// <summary>
    /// protobuf-net finds this method by the ShouldSerialize+property-name convention; it returns
    /// true once any value is set, so an explicit Address = 0 is still written as tag 1.
    /// </summary>
    public bool ShouldSerializeAddress() => __pbn__Address != null;
    /// <summary>
    /// After this call Address reads 0 again and tag 1 is left out of the output.
    /// </summary>
    public void ResetAddress() => __pbn__Address = null;

    private uint? __pbn__Value;

    [global::ProtoBuf.ProtoMember(2)]
    public uint Value
    {
      get => __pbn__Value ?? default;
      set => __pbn__Value = value;
    }
    public bool ShouldSerializeValue() => __pbn__Value != null;
    public void ResetValue() => __pbn__Value = null;

    private uint? __pbn__DelayMs;

    [global::ProtoBuf.ProtoMember(3)]
    public uint DelayMs
    {
      get => __pbn__DelayMs ?? default;
      set => __pbn__DelayMs = value;
    }
    public bool ShouldSerializeDelayMs() => __pbn__DelayMs != null;
    public void ResetDelayMs() => __pbn__DelayMs = null;
  }

  /// <summary>
  /// GPS settings made of a device path, a start script, and a reset location given as a 64-bit
  /// address plus a bit number.
  /// </summary>
  [global::ProtoBuf.ProtoContract()]
  public class GpsHardwareConfiguration : pb::IExtensible
  {
    private pb::IExtension __pbn__extensionData;
    pb::IExtension pb::IExtensible.GetExtensionObject(bool createIfMissing)
      => pb::Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

    private string __pbn__DevicePath;

    /// <summary>
    /// The DefaultValue of "" matches the getter's fallback, so the declared default and what an
    /// unset field reads as stay the same.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1)]
    [global::System.ComponentModel.DefaultValue("")]
    public string DevicePath
    {
      // Assigning null through the setter makes the field absent again, just like ResetDevicePath;
      // assigning "" keeps it present, and an empty string is written.
      get => __pbn__DevicePath ?? "";
      set => __pbn__DevicePath = value;
    }
    public bool ShouldSerializeDevicePath() => __pbn__DevicePath != null;
    public void ResetDevicePath() => __pbn__DevicePath = null;

    private string __pbn__DriverStartScript;

    [global::ProtoBuf.ProtoMember(2)]
    [global::System.ComponentModel.DefaultValue("")]
    public string DriverStartScript
    {
      get => __pbn__DriverStartScript ?? "";
      set => __pbn__DriverStartScript = value;
    }
    public bool ShouldSerializeDriverStartScript() => __pbn__DriverStartScript != null;
    public void ResetDriverStartScript() => __pbn__DriverStartScript = null;

    /// <summary>
    /// Addresses in these messages are ulong while pins and bits are uint, so the two halves of
    /// each location pair have different value ranges on the wire.
    /// </summary>
    private ulong? __pbn__ResetAddress;

    [global::ProtoBuf.ProtoMember(3)]
    public ulong ResetAddress
    {
      get => __pbn__ResetAddress ?? default;
      set => __pbn__ResetAddress = value;
    }
    public bool ShouldSerializeResetAddress() => __pbn__ResetAddress != null;
    public void ResetResetAddress() => __pbn__ResetAddress = null;

    private uint? __pbn__ResetBit;

    [global::ProtoBuf.ProtoMember(4)]
    public uint ResetBit
    {
      get => __pbn__ResetBit ?? default;
      set => __pbn__ResetBit = value;
    }
    public bool ShouldSerializeResetBit() => __pbn__ResetBit != null;
    public void ResetResetBit() => __pbn__ResetBit = null;
  }

  /// <summary>
  /// Controller settings using tags 1, 2 and 4 to 14; tag 3 is not declared, so a tag 3 value in
  /// incoming data lands in the extension data rather than in a property.
  /// </summary>
  [global::ProtoBuf.ProtoContract()]
  public class InternalControllerConfiguration : pb::IExtensible
  {
    private pb::IExtension __pbn__extensionData;
    pb::IExtension pb::IExtensible.GetExtensionObject(bool createIfMissing)
      => pb::Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

    private InternalControllerType? __pbn__ControllerType;

    [global::ProtoBuf.ProtoMember(1)]
    [global::System.ComponentModel.DefaultValue(InternalControllerType.E51)]
    public InternalControllerType ControllerType
    {
      // A fresh instance reads E51 while ShouldSerializeControllerType is false, so nothing is
      // written; an explicitly assigned E51 is written, because presence rather than value
      // decides.
      get => __pbn__ControllerType ?? InternalControllerType.E51;
      set => __pbn__ControllerType = value;
    }
    public bool ShouldSerializeControllerType() => __pbn__ControllerType != null;
    public void ResetControllerType() => __pbn__ControllerType = null;

    private byte[] __pbn__FirmwareData;

    [global::ProtoBuf.ProtoMember(2)]
    public byte[] FirmwareData
    {
      // Unlike the string fields, this getter has no fallback and returns null when unset, so
      // callers must check for null. The setter stores the array reference itself, so later
      // changes to that array by the caller show up in this message.
      get => __pbn__FirmwareData;
      set => __pbn__FirmwareData = value;
    }
    /// <summary>
    /// A non-null empty array counts as present, and the field is written with zero length.
    /// </summary>
    public bool ShouldSerializeFirmwareData() => __pbn__FirmwareData != null;
    public void ResetFirmwareData() => __pbn__FirmwareData = null;

    private ulong? __pbn__BootloaderInterruptAddress;

    /// <summary>
    /// Tag 4 follows tag 2 directly; tag numbers identify fields on the wire, so changing one
    /// breaks reading data that was stored under the old number.
    /// </summary>
    [global::ProtoBuf.ProtoMember(4)]
    public ulong BootloaderInterruptAddress
    {
      get => __pbn__BootloaderInterruptAddress ?? default;
      set => __pbn__BootloaderInterruptAddress = value;
    }
    public bool ShouldSerializeBootloaderInterruptAddress() => __pbn__BootloaderInterruptAddress != null;
    public void ResetBootloaderInterruptAddress() => __pbn__BootloaderInterruptAddress = null;

    private uint? __pbn__BootloaderInterruptPin;

    [global::ProtoBuf.ProtoMember(5)]
    public uint BootloaderInterruptPin
    {
      get => __pbn__BootloaderInterruptPin ?? default;
      set => __pbn__BootloaderInterruptPin = value;
    }
    public bool ShouldSerializeBootloaderInterruptPin() => __pbn__BootloaderInterruptPin != null;
    public void ResetBootloaderInterruptPin() => __pbn__BootloaderInterruptPin = null;

    private string __pbn__SystemSetFilePath;

    [global::ProtoBuf.ProtoMember(6)]
    [global::System.ComponentModel.DefaultValue("")]
    public string SystemSetFilePath
    {
      get => __pbn__SystemSetFilePath ?? "";
      set => __pbn__SystemSetFilePath = value;
    }
    public bool ShouldSerializeSystemSetFilePath() => __pbn__SystemSetFilePath != null;
    public void ResetSystemSetFilePath() => __pbn__SystemSetFilePath = null;

    private uint? __pbn__BootloaderVID;

    /// <summary>
    /// The identifier fields are plain uints that read as 0 when unset; check ShouldSerialize
    /// before treating 0 as a real value.
    /// </summary>
    [global::ProtoBuf.ProtoMember(7)]
    public uint BootloaderVID
    {
      get => __pbn__BootloaderVID ?? default;
      set => __pbn__BootloaderVID = value;
    }
    public bool ShouldSerializeBootloaderVID() => __pbn__BootloaderVID != null;
    public void ResetBootloaderVID() => __pbn__BootloaderVID = null;

    private uint? __pbn__BootloaderPID;

    [global::ProtoBuf.ProtoMember(8)]
    public uint BootloaderPID
    {
      get => __pbn__BootloaderPID ?? default;
      set => __pbn__BootloaderPID = value;
    }
    public bool ShouldSerializeBootloaderPID() => __pbn__BootloaderPID != null;
    public void ResetBootloaderPID() => __pbn__BootloaderPID = null;

    private uint? __pbn__ApplicationVID;

    [global::ProtoBuf.ProtoMember(9)]
    public uint ApplicationVID
    {
      get => __pbn__ApplicationVID ?? default;
      set => __pbn__ApplicationVID = value;
    }
    public bool ShouldSerializeApplicationVID() => __pbn__ApplicationVID != null;
    public void ResetApplicationVID() => __pbn__ApplicationVID = null;

    private uint? __pbn__ApplicationPID;

    [global::ProtoBuf.ProtoMember(10)]
    public uint ApplicationPID
    {
      get => __pbn__ApplicationPID ?? default;
      set => __pbn__ApplicationPID = value;
    }
    public bool ShouldSerializeApplicationPID() => __pbn__ApplicationPID != null;
    public void ResetApplicationPID() => __pbn__ApplicationPID = null;

    /// <summary>
    /// This and the next three fields form two location pairs of the same kind: a ulong address
    /// with a uint pin, one pair for reset and one for reset enable. Each half is tracked for
    /// presence on its own, so one half can be set while the other is not.
    /// </summary>
    private ulong? __pbn__ControllerResetAddress;

    [global::ProtoBuf.ProtoMember(11)]
    public ulong ControllerResetAddress
    {
      get => __pbn__ControllerResetAddress ?? default;
      set => __pbn__ControllerResetAddress = value;
    }
    public bool ShouldSerializeControllerResetAddress() => __pbn__ControllerResetAddress != null;
    public void ResetControllerResetAddress() => __pbn__ControllerResetAddress = null;

    private uint? __pbn__ControllerResetPin;

    [global::ProtoBuf.ProtoMember(12)]
    public uint ControllerResetPin
    {
      get => __pbn__ControllerResetPin ?? default;
      set => __pbn__ControllerResetPin = value;
    }
    public bool ShouldSerializeControllerResetPin() => __pbn__ControllerResetPin != null;
    public void ResetControllerResetPin() => __pbn__ControllerResetPin = null;

    private ulong? __pbn__ControllerResetEnableAddress;

    [global::ProtoBuf.ProtoMember(13)]
    public ulong ControllerResetEnableAddress
    {
      get => __pbn__ControllerResetEnableAddress ?? default;
      set => __pbn__ControllerResetEnableAddress = value;
    }
    public bool ShouldSerializeControllerResetEnableAddress() => __pbn__ControllerResetEnableAddress != null;
    public void ResetControllerResetEnableAddress() => __pbn__ControllerResetEnableAddress = null;

    private uint? __pbn__ControllerResetEnablePin;

    [global::ProtoBuf.ProtoMember(14)]
    public uint ControllerResetEnablePin
    {
      get => __pbn__ControllerResetEnablePin ?? default;
      set => __pbn__ControllerResetEnablePin = value;
    }
    public bool ShouldSerializeControllerResetEnablePin() => __pbn__ControllerResetEnablePin != null;
    public void ResetControllerResetEnablePin() => __pbn__ControllerResetEnablePin = null;
  }

  /// <summary>
  /// Bluetooth settings: one optional coprocessor path plus a repeated list of device entries under
  /// tag 2.
  /// </summary>
  [global::ProtoBuf.ProtoContract()]
  public class BluetoothHardwareConfiguration : pb::IExtensible
  {
    private pb::IExtension __pbn__extensionData;
    pb::IExtension pb::IExtensible.GetExtensionObject(bool createIfMissing)
      => pb::Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

    private string __pbn__AuthenticationCoprocessorPath;

    [global::ProtoBuf.ProtoMember(1)]
    [global::System.ComponentModel.DefaultValue("")]
    public string AuthenticationCoprocessorPath
    {
      get => __pbn__AuthenticationCoprocessorPath ?? "";
      set => __pbn__AuthenticationCoprocessorPath = value;
    }
    public bool ShouldSerializeAuthenticationCoprocessorPath() => __pbn__AuthenticationCoprocessorPath != null;
    public void ResetAuthenticationCoprocessorPath() => __pbn__AuthenticationCoprocessorPath = null;

    /// <summary>
    /// The list is created with the object and has no setter, so it is never null, and during
    /// deserialization protobuf-net adds entries to this existing instance. As a repeated field it
    /// has no ShouldSerialize or Reset pair, and an empty list writes nothing.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2)]
    public scg::List<BluetoothDeviceConfiguration> Devices { get; } = new scg::List<BluetoothDeviceConfiguration>();
  }

  /// <summary>
  /// Per-device Bluetooth settings using tags 1 to 10 and 12 to 16; tag 11 is not declared, so
  /// incoming data under that tag goes to the extension data.
  /// </summary>
  [global::ProtoBuf.ProtoContract()]
  public class BluetoothDeviceConfiguration : pb::IExtensible
  {
    private pb::IExtension __pbn__extensionData;
    pb::IExtension pb::IExtensible.GetExtensionObject(bool createIfMissing)
      => pb::Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

    private string __pbn__SerialDriverStartScript;

    [global::ProtoBuf.ProtoMember(1)]
    [global::System.ComponentModel.DefaultValue("")]
    public string SerialDriverStartScript
    {
      get => __pbn__SerialDriverStartScript ?? "";
      set => __pbn__SerialDriverStartScript = value;
    }
    public bool ShouldSerializeSerialDriverStartScript() => __pbn__SerialDriverStartScript != null;
    public void ResetSerialDriverStartScript() => __pbn__SerialDriverStartScript = null;

    private string __pbn__SerialPath;

    [global::ProtoBuf.ProtoMember(2)]
    [global::System.ComponentModel.DefaultValue("")]
    public string SerialPath
    {
      get => __pbn__SerialPath ?? "";
      set => __pbn__SerialPath = value;
    }
    public bool ShouldSerializeSerialPath() => __pbn__SerialPath != null;
    public void ResetSerialPath() => __pbn__SerialPath = null;

    private byte[] __pbn__FirmwareData;

    [global::ProtoBuf.ProtoMember(3)]
    public byte[] FirmwareData
    {
      get => __pbn__FirmwareData;
      set => __pbn__FirmwareData = value;
    }
    public bool ShouldSerializeFirmwareData() => __pbn__FirmwareData != null;
    public void ResetFirmwareData() => __pbn__FirmwareData = null;

    /// <summary>
    /// A second firmware buffer that is independent of FirmwareData, with the same behaviour: null
    /// when unset, and the caller's array reference is stored as given.
    /// </summary>
    private byte[] __pbn__FirmwareMiniDriverData;

    [global::ProtoBuf.ProtoMember(4)]
    public byte[] FirmwareMiniDriverData
    {
      get => __pbn__FirmwareMiniDriverData;
      set => __pbn__FirmwareMiniDriverData = value;
    }
    public bool ShouldSerializeFirmwareMiniDriverData() => __pbn__FirmwareMiniDriverData != null;
    public void ResetFirmwareMiniDriverData() => __pbn__FirmwareMiniDriverData = null;

    /// <summary>
    /// Each location below is a ulong address, and all but this one have a matching uint pin field.
    /// </summary>
    private ulong? __pbn__SerialFunctionAddress;

    [global::ProtoBuf.ProtoMember(5)]
    public ulong SerialFunctionAddress
    {
      get => __pbn__SerialFunctionAddress ?? default;
      set => __pbn__SerialFunctionAddress = value;
    }
    public bool ShouldSerializeSerialFunctionAddress() => __pbn__SerialFunctionAddress != null;
    public void ResetSerialFunctionAddress() => __pbn__SerialFunctionAddress = null;

    private ulong? __pbn__SerialCTSAddress;

    [global::ProtoBuf.ProtoMember(6)]
    public ulong SerialCTSAddress
    {
      get => __pbn__SerialCTSAddress ?? default;
      set => __pbn__SerialCTSAddress = value;
    }
    public bool ShouldSerializeSerialCTSAddress() => __pbn__SerialCTSAddress != null;
    public void ResetSerialCTSAddress() => __pbn__SerialCTSAddress = null;

    private uint? __pbn__SerialCTSPin;

    [global::ProtoBuf.ProtoMember(7)]
    public uint SerialCTSPin
    {
      get => __pbn__SerialCTSPin ?? default;
      set => __pbn__SerialCTSPin = value;
    }
    public bool ShouldSerializeSerialCTSPin() => __pbn__SerialCTSPin != null;
    public void ResetSerialCTSPin() => __pbn__SerialCTSPin = null;

    private ulong? __pbn__DeviceAddress;

    [global::ProtoBuf.ProtoMember(8)]
    public ulong DeviceAddress
    {
      get => __pbn__DeviceAddress ?? default;
      set => __pbn__DeviceAddress = value;
    }
    public bool ShouldSerializeDeviceAddress() => __pbn__DeviceAddress != null;
    public void ResetDeviceAddress() => __pbn__DeviceAddress = null;

    private uint? __pbn__DevicePin;

    [global::ProtoBuf.ProtoMember(9)]
    public uint DevicePin
    {
      get => __pbn__DevicePin ?? default;
      set => __pbn__DevicePin = value;
    }
    public bool ShouldSerializeDevicePin() => __pbn__DevicePin != null;
    public void ResetDevicePin() => __pbn__DevicePin = null;

    private ulong? __pbn__BridgeAddress;

    [global::ProtoBuf.ProtoMember(10)]
    public ulong BridgeAddress
    {
      get => __pbn__BridgeAddress ?? default;
      set => __pbn__BridgeAddress = value;
    }
    public bool ShouldSerializeBridgeAddress() => __pbn__BridgeAddress != null;
    public void ResetBridgeAddress() => __pbn__BridgeAddress = null;

    private uint? __pbn__BridgePin;

    /// <summary>
    /// The tag jumps from 10 to 12 here, so BridgePin is field 12 on the wire even though it
    /// follows BridgeAddress.
    /// </summary>
    [global::ProtoBuf.ProtoMember(12)]
    public uint BridgePin
    {
      get => __pbn__BridgePin ?? default;
      set => __pbn__BridgePin = value;
    }
    public bool ShouldSerializeBridgePin() => __pbn__BridgePin != null;
    public void ResetBridgePin() => __pbn__BridgePin = null;

    private uint? __pbn__BaudRate;

    /// <summary>
    /// Reads 0 when unset; check ShouldSerializeBaudRate before using 0 as an actual rate.
    /// </summary>
    [global::ProtoBuf.ProtoMember(13)]
    public uint BaudRate
    {
      get => __pbn__BaudRate ?? default;
      set => __pbn__BaudRate = value;
    }
    public bool ShouldSerializeBaudRate() => __pbn__BaudRate != null;
    public void ResetBaudRate() => __pbn__BaudRate = null;

    private string __pbn__ApplicationDriverStartScript;

    [global::ProtoBuf.ProtoMember(14)]
    [global::System.ComponentModel.DefaultValue("")]
    public string ApplicationDriverStartScript
    {
      get => __pbn__ApplicationDriverStartScript ?? "";
      set => __pbn__ApplicationDriverStartScript = value;
    }
    public bool ShouldSerializeApplicationDriverStartScript() => __pbn__ApplicationDriverStartScript != null;
    public void ResetApplicationDriverStartScript() => __pbn__ApplicationDriverStartScript = null;

    /// <summary>
    /// The serializer pairs ShouldSerializei2SampleRate and Reseti2SampleRate with the property by
    /// its exact name, so renaming the property without renaming both methods loses presence
    /// tracking for tag 15.
    /// </summary>
    private i2sSampleRate? __pbn__i2SampleRate;

    [global::ProtoBuf.ProtoMember(15)]
    [global::System.ComponentModel.DefaultValue(i2sSampleRate.SampeRate441k)]
    public i2sSampleRate i2SampleRate
    {
      // An unset field reads SampeRate441k, which is also the DefaultValue declared above; as with
      // the other fields, it is written only if it was assigned.
      get => __pbn__i2SampleRate ?? i2sSampleRate.SampeRate441k;
      set => __pbn__i2SampleRate = value;
    }
    public bool ShouldSerializei2SampleRate() => __pbn__i2SampleRate != null;
    public void Reseti2SampleRate() => __pbn__i2SampleRate = null;

    /// <summary>
    /// The property has the same name as its enum type, so inside this class i2sRole.Slave can
    /// refer to either the member or the type; C# resolves that case to the enum, and renaming only
    /// one of the two changes how these lines bind.
    /// </summary>
    private i2sRole? __pbn__i2sRole;

    [global::ProtoBuf.ProtoMember(16)]
    [global::System.ComponentModel.DefaultValue(i2sRole.Slave)]
    public i2sRole i2sRole
    {
      // An unset field reads Slave, the same value as the declared DefaultValue, while
      // ShouldSerializei2sRole stays false until a value is assigned.
      get => __pbn__i2sRole ?? i2sRole.Slave;
      set => __pbn__i2sRole = value;
    }
    public bool ShouldSerializei2sRole() => __pbn__i2sRole != null;
    public void Reseti2sRole() => __pbn__i2sRole = null;
  }

  #endregion

}

#endregion Designer generated code
