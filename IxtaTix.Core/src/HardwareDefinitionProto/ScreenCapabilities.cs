/*
 * Describes a unit's display: the touch firmware, LCD and bezel kinds as enums, plus the I2C
 * address and port of an ambient light sensor. Enum fields fall back to their DefaultValue member
 * when unset, and the two sensor fields fall back to 0. The ShouldSerialize methods let the
 * serializer skip anything that was never assigned.
 */
namespace IxtaTix.Core.HardwareDefinitionProto;

[global::ProtoBuf.ProtoContractAttribute()]
public class ScreenCapabilities : global::ProtoBuf.IExtensible
{
  private global::ProtoBuf.IExtension? __pbn__extensionData;
  global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

  [global::ProtoBuf.ProtoMemberAttribute(1)]
  [global::System.ComponentModel.DefaultValue(CustomTouchFirmwareType.TouchNone)]
  public CustomTouchFirmwareType CustomTouchFirmware
  {
    // TouchNone is both the fallback and the DefaultValue; assigning TouchNone still marks the
    // field as present and causes it to be written.
    get => __pbn__CustomTouchFirmware ?? CustomTouchFirmwareType.TouchNone;
    set => __pbn__CustomTouchFirmware = value;
  }
  public bool ShouldSerializeCustomTouchFirmware() => __pbn__CustomTouchFirmware != null;
  public void ResetCustomTouchFirmware() => __pbn__CustomTouchFirmware = null;
  private CustomTouchFirmwareType? __pbn__CustomTouchFirmware;

  /// <summary>
  /// Name = LCD sets the field's name in generated schema and text forms to LCD, while the property
  /// is Lcd; the binary wire format uses only number 2.
  /// </summary>
  [global::ProtoBuf.ProtoMemberAttribute(2, Name = @"LCD")]
  [global::System.ComponentModel.DefaultValue(LCDType.eUnknownLCD)]
  public LCDType Lcd
  {
    get => __pbn__Lcd ?? LCDType.eUnknownLCD;
    set => __pbn__Lcd = value;
  }
  public bool ShouldSerializeLcd() => __pbn__Lcd != null;
  public void ResetLcd() => __pbn__Lcd = null;
  private LCDType? __pbn__Lcd;

  [global::ProtoBuf.ProtoMemberAttribute(3)]
  [global::System.ComponentModel.DefaultValue(BezelType.eUnknownBezel)]
  public BezelType Bezel
  {
    get => __pbn__Bezel ?? BezelType.eUnknownBezel;
    set => __pbn__Bezel = value;
  }
  public bool ShouldSerializeBezel() => __pbn__Bezel != null;
  public void ResetBezel() => __pbn__Bezel = null;
  private BezelType? __pbn__Bezel;

  [global::ProtoBuf.ProtoMemberAttribute(4)]
  public uint AmbientLightSensorAddress
  {
    // An unset address reads as 0 and can be told apart from an assigned 0 only through
    // ShouldSerializeAmbientLightSensorAddress. The address and the port are independent fields,
    // and nothing here requires both to be set together.
    get => __pbn__AmbientLightSensorAddress ?? default;
    set => __pbn__AmbientLightSensorAddress = value;
  }
  public bool ShouldSerializeAmbientLightSensorAddress() => __pbn__AmbientLightSensorAddress != null;
  public void ResetAmbientLightSensorAddress() => __pbn__AmbientLightSensorAddress = null;
  private uint? __pbn__AmbientLightSensorAddress;

  [global::ProtoBuf.ProtoMemberAttribute(5)]
  public uint AmbientLightSensorI2CPort
  {
    get => __pbn__AmbientLightSensorI2CPort ?? default;
    set => __pbn__AmbientLightSensorI2CPort = value;
  }
  public bool ShouldSerializeAmbientLightSensorI2CPort() => __pbn__AmbientLightSensorI2CPort != null;
  public void ResetAmbientLightSensorI2CPort() => __pbn__AmbientLightSensorI2CPort = null;
  private uint? __pbn__AmbientLightSensorI2CPort;
}
