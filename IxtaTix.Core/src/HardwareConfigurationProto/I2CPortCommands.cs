/*
 * One I2C target, given as a port and an address, plus its list of register defaults; nullable
 * backing fields let the serializer tell an unset value from an explicit 0.
 */
namespace IxtaTix.Core.HardwareConfigurationProto;

[global::ProtoBuf.ProtoContractAttribute()]
public class I2CPortCommands : global::ProtoBuf.IExtensible
{
  private global::ProtoBuf.IExtension? __pbn__extensionData;
  global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

  [global::ProtoBuf.ProtoMemberAttribute(1)]
  public uint I2CPort
  {
    get => __pbn__I2CPort ?? default;
    set => __pbn__I2CPort = value;
  }
  /// <summary>
  /// Only a non-null backing value is written: after I2CPort = 0 the field is sent, and after
  /// ResetI2CPort it is left out, yet the getter returns 0 in both cases.
  /// </summary>
  public bool ShouldSerializeI2CPort() => __pbn__I2CPort != null;
  public void ResetI2CPort() => __pbn__I2CPort = null;
  private uint? __pbn__I2CPort;

  [global::ProtoBuf.ProtoMemberAttribute(2)]
  public uint I2CAddress
  {
    get => __pbn__I2CAddress ?? default;
    set => __pbn__I2CAddress = value;
  }
  public bool ShouldSerializeI2CAddress() => __pbn__I2CAddress != null;
  public void ResetI2CAddress() => __pbn__I2CAddress = null;
  private uint? __pbn__I2CAddress;

  /// <summary>
  /// The list is created empty and has only a getter, so it is never null; deserialization appends
  /// entries in wire order.
  /// </summary>
  [global::ProtoBuf.ProtoMemberAttribute(3)]
  public global::System.Collections.Generic.List<RegisterValue> RegisterDefaults { get; } = new global::System.Collections.Generic.List<RegisterValue>();
}
