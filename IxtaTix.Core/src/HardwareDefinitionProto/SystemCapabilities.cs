/*
 * A feature matrix for a hardware unit: seventeen boolean capability flags plus a user disk limit
 * and a data logger instance limit, numbered 1 to 19 on the wire. Every field stores a nullable
 * value, so a capability left out of the message reads as false or 0 but can still be told apart
 * from an explicit false through its ShouldSerialize method. The Reset methods return a field to
 * the unset state, so it is dropped on the next write. Unrecognized fields are kept in the
 * extension object and are preserved when the message is written again.
 */
namespace IxtaTix.Core.HardwareDefinitionProto;

[global::ProtoBuf.ProtoContractAttribute()]
public class SystemCapabilities : global::ProtoBuf.IExtensible
{
  /// <summary>
  /// This stays null until an unknown field arrives or GetExtensionObject is called with
  /// createIfMissing true; the explicit interface implementation keeps that method off the class's
  /// public surface.
  /// </summary>
  private global::ProtoBuf.IExtension? __pbn__extensionData;
  global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

  /// <summary>
  /// Field numbers 1 to 19 are the wire contract. A new capability needs an unused number, because
  /// reusing a number would make existing data decode into the wrong flag.
  /// </summary>
  [global::ProtoBuf.ProtoMemberAttribute(1)]
  public bool SupportsLegacyBluetooth
  {
    // Returns false when the flag was never set, so a message that lacks this field reports the
    // capability as unsupported.
    get => __pbn__SupportsLegacyBluetooth ?? default;
    set => __pbn__SupportsLegacyBluetooth = value;
  }
  public bool ShouldSerializeSupportsLegacyBluetooth() => __pbn__SupportsLegacyBluetooth != null;
  /// <summary>
  /// After ResetSupportsLegacyBluetooth the getter still returns false, but the field is no longer
  /// written; setting the property to false instead writes an explicit false.
  /// </summary>
  public void ResetSupportsLegacyBluetooth() => __pbn__SupportsLegacyBluetooth = null;
  private bool? __pbn__SupportsLegacyBluetooth;

  [global::ProtoBuf.ProtoMemberAttribute(2)]
  public bool SupportsBluetoothFeatures
  {
    get => __pbn__SupportsBluetoothFeatures ?? default;
    set => __pbn__SupportsBluetoothFeatures = value;
  }
  public bool ShouldSerializeSupportsBluetoothFeatures() => __pbn__SupportsBluetoothFeatures != null;
  public void ResetSupportsBluetoothFeatures() => __pbn__SupportsBluetoothFeatures = null;
  private bool? __pbn__SupportsBluetoothFeatures;

  [global::ProtoBuf.ProtoMemberAttribute(3)]
  public bool SupportsLegacyRadioFeatures
  {
    get => __pbn__SupportsLegacyRadioFeatures ?? default;
    set => __pbn__SupportsLegacyRadioFeatures = value;
  }
  public bool ShouldSerializeSupportsLegacyRadioFeatures() => __pbn__SupportsLegacyRadioFeatures != null;
  public void ResetSupportsLegacyRadioFeatures() => __pbn__SupportsLegacyRadioFeatures = null;
  private bool? __pbn__SupportsLegacyRadioFeatures;

  [global::ProtoBuf.ProtoMemberAttribute(4)]
  public bool SupportsMapsFeatures
  {
    get => __pbn__SupportsMapsFeatures ?? default;
    set => __pbn__SupportsMapsFeatures = value;
  }
  public bool ShouldSerializeSupportsMapsFeatures() => __pbn__SupportsMapsFeatures != null;
  public void ResetSupportsMapsFeatures() => __pbn__SupportsMapsFeatures = null;
  private bool? __pbn__SupportsMapsFeatures;

  [global::ProtoBuf.ProtoMemberAttribute(5)]
  public bool SupportsAdvancedCruise
  {
    get => __pbn__SupportsAdvancedCruise ?? default;
    set => __pbn__SupportsAdvancedCruise = value;
  }
  public bool ShouldSerializeSupportsAdvancedCruise() => __pbn__SupportsAdvancedCruise != null;
  public void ResetSupportsAdvancedCruise() => __pbn__SupportsAdvancedCruise = null;
  private bool? __pbn__SupportsAdvancedCruise;

  [global::ProtoBuf.ProtoMemberAttribute(6)]
  public bool SupportsActionCameraFeatures
  {
    get => __pbn__SupportsActionCameraFeatures ?? default;
    set => __pbn__SupportsActionCameraFeatures = value;
  }
  /// <summary>
  /// Each flag has its own nullable field, so setting one never affects another, and a message can
  /// carry any subset of the seventeen flags.
  /// </summary>
  public bool ShouldSerializeSupportsActionCameraFeatures() => __pbn__SupportsActionCameraFeatures != null;
  public void ResetSupportsActionCameraFeatures() => __pbn__SupportsActionCameraFeatures = null;
  private bool? __pbn__SupportsActionCameraFeatures;

  [global::ProtoBuf.ProtoMemberAttribute(7)]
  public bool SupportsCloudFeatures
  {
    get => __pbn__SupportsCloudFeatures ?? default;
    set => __pbn__SupportsCloudFeatures = value;
  }
  public bool ShouldSerializeSupportsCloudFeatures() => __pbn__SupportsCloudFeatures != null;
  public void ResetSupportsCloudFeatures() => __pbn__SupportsCloudFeatures = null;
  private bool? __pbn__SupportsCloudFeatures;

  [global::ProtoBuf.ProtoMemberAttribute(8)]
  public bool SupportsMedia
  {
    get => __pbn__SupportsMedia ?? default;
    set => __pbn__SupportsMedia = value;
  }
  public bool ShouldSerializeSupportsMedia() => __pbn__SupportsMedia != null;
  public void ResetSupportsMedia() => __pbn__SupportsMedia = null;
  private bool? __pbn__SupportsMedia;

  [global::ProtoBuf.ProtoMemberAttribute(9)]
  public bool SupportsDigitalVideoFeatures
  {
    get => __pbn__SupportsDigitalVideoFeatures ?? default;
    set => __pbn__SupportsDigitalVideoFeatures = value;
  }
  public bool ShouldSerializeSupportsDigitalVideoFeatures() => __pbn__SupportsDigitalVideoFeatures != null;
  public void ResetSupportsDigitalVideoFeatures() => __pbn__SupportsDigitalVideoFeatures = null;
  private bool? __pbn__SupportsDigitalVideoFeatures;

  [global::ProtoBuf.ProtoMemberAttribute(10)]
  public bool SupportsVectorCAN
  {
    get => __pbn__SupportsVectorCAN ?? default;
    set => __pbn__SupportsVectorCAN = value;
  }
  public bool ShouldSerializeSupportsVectorCAN() => __pbn__SupportsVectorCAN != null;
  public void ResetSupportsVectorCAN() => __pbn__SupportsVectorCAN = null;
  private bool? __pbn__SupportsVectorCAN;

  [global::ProtoBuf.ProtoMemberAttribute(11)]
  public bool SupportsConnectedFeatures
  {
    get => __pbn__SupportsConnectedFeatures ?? default;
    set => __pbn__SupportsConnectedFeatures = value;
  }
  public bool ShouldSerializeSupportsConnectedFeatures() => __pbn__SupportsConnectedFeatures != null;
  public void ResetSupportsConnectedFeatures() => __pbn__SupportsConnectedFeatures = null;
  private bool? __pbn__SupportsConnectedFeatures;

  [global::ProtoBuf.ProtoMemberAttribute(12)]
  public bool SupportsOnRoadMaps
  {
    get => __pbn__SupportsOnRoadMaps ?? default;
    set => __pbn__SupportsOnRoadMaps = value;
  }
  public bool ShouldSerializeSupportsOnRoadMaps() => __pbn__SupportsOnRoadMaps != null;
  public void ResetSupportsOnRoadMaps() => __pbn__SupportsOnRoadMaps = null;
  private bool? __pbn__SupportsOnRoadMaps;

  [global::ProtoBuf.ProtoMemberAttribute(13)]
  public bool SupportsInternalController
  {
    // Nothing in these classes links this flag to HardwareConfiguration.InternalControllerConfig,
    // so a configuration can be present while this flag reads false.
    get => __pbn__SupportsInternalController ?? default;
    set => __pbn__SupportsInternalController = value;
  }
  public bool ShouldSerializeSupportsInternalController() => __pbn__SupportsInternalController != null;
  public void ResetSupportsInternalController() => __pbn__SupportsInternalController = null;
  private bool? __pbn__SupportsInternalController;

  /// <summary>
  /// This value is unsigned and not validated; when unset it reads as 0, so code cannot tell a
  /// missing limit from a limit of 0 without ShouldSerializeUserDiskLimit.
  /// </summary>
  [global::ProtoBuf.ProtoMemberAttribute(14)]
  public uint UserDiskLimit
  {
    get => __pbn__UserDiskLimit ?? default;
    set => __pbn__UserDiskLimit = value;
  }
  public bool ShouldSerializeUserDiskLimit() => __pbn__UserDiskLimit != null;
  public void ResetUserDiskLimit() => __pbn__UserDiskLimit = null;
  private uint? __pbn__UserDiskLimit;

  /// <summary>
  /// Unlike UserDiskLimit, this limit is a signed int, so negative values are accepted and
  /// serialized, and a negative value takes ten bytes on the wire as a plain varint; when unset it
  /// reads as 0.
  /// </summary>
  [global::ProtoBuf.ProtoMemberAttribute(15)]
  public int DataLoggerInstanceLimit
  {
    get => __pbn__DataLoggerInstanceLimit ?? default;
    set => __pbn__DataLoggerInstanceLimit = value;
  }
  public bool ShouldSerializeDataLoggerInstanceLimit() => __pbn__DataLoggerInstanceLimit != null;
  public void ResetDataLoggerInstanceLimit() => __pbn__DataLoggerInstanceLimit = null;
  private int? __pbn__DataLoggerInstanceLimit;

  [global::ProtoBuf.ProtoMemberAttribute(16)]
  public bool SupportsIMU
  {
    // Flags 16 to 19 follow the same rule as the earlier flags: an unset flag reads as false, and
    // only ShouldSerialize reveals whether the flag was actually sent.
    get => __pbn__SupportsIMU ?? default;
    set => __pbn__SupportsIMU = value;
  }
  public bool ShouldSerializeSupportsIMU() => __pbn__SupportsIMU != null;
  public void ResetSupportsIMU() => __pbn__SupportsIMU = null;
  private bool? __pbn__SupportsIMU;

  [global::ProtoBuf.ProtoMemberAttribute(17)]
  public bool SupportsUSBLoadShedding
  {
    get => __pbn__SupportsUSBLoadShedding ?? default;
    set => __pbn__SupportsUSBLoadShedding = value;
  }
  public bool ShouldSerializeSupportsUSBLoadShedding() => __pbn__SupportsUSBLoadShedding != null;
  public void ResetSupportsUSBLoadShedding() => __pbn__SupportsUSBLoadShedding = null;
  private bool? __pbn__SupportsUSBLoadShedding;

  [global::ProtoBuf.ProtoMemberAttribute(18)]
  public bool SupportsALS
  {
    get => __pbn__SupportsALS ?? default;
    set => __pbn__SupportsALS = value;
  }
  public bool ShouldSerializeSupportsALS() => __pbn__SupportsALS != null;
  public void ResetSupportsALS() => __pbn__SupportsALS = null;
  private bool? __pbn__SupportsALS;

  /// <summary>
  /// This is the highest field number in use, so the next capability added must take a number that
  /// is still free, such as 20.
  /// </summary>
  [global::ProtoBuf.ProtoMemberAttribute(19)]
  public bool SupportsA2B
  {
    get => __pbn__SupportsA2B ?? default;
    set => __pbn__SupportsA2B = value;
  }
  public bool ShouldSerializeSupportsA2B() => __pbn__SupportsA2B != null;
  public void ResetSupportsA2B() => __pbn__SupportsA2B = null;
  private bool? __pbn__SupportsA2B;
}
