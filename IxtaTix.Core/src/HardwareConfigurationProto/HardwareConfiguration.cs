/*
 * A top-level protobuf-net message that groups five nested sub-configurations under field numbers
 * 1 to 5. Each one stays null until it is assigned, and a null member is left out when the message
 * is written.
 */
namespace IxtaTix.Core.HardwareConfigurationProto;

[global::ProtoBuf.ProtoContractAttribute()]
public class HardwareConfiguration : global::ProtoBuf.IExtensible
{
  private global::ProtoBuf.IExtension? __pbn__extensionData;
  global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

  /// <summary>
  /// Members are identified on the wire by field number, not property name, so renumbering one
  /// breaks the reading of existing data.
  /// </summary>
  [global::ProtoBuf.ProtoMemberAttribute(1)]
  public BluetoothHardwareConfiguration BluetoothConfig { get; set; }

  [global::ProtoBuf.ProtoMemberAttribute(2)]
  public InternalControllerConfiguration InternalControllerConfig { get; set; }

  [global::ProtoBuf.ProtoMemberAttribute(3)]
  public MapsConfiguration MapsConfig { get; set; }

  [global::ProtoBuf.ProtoMemberAttribute(4)]
  public IoConfiguration IoConfig { get; set; }

  [global::ProtoBuf.ProtoMemberAttribute(5)]
  public AudioConfiguration AudioConfiguration { get; set; }
}
