/*
 * A protobuf-net message with one repeated field of I2CPortCommands entries; any unrecognized
 * fields read from the wire are kept in the IExtensible store.
 */
namespace IxtaTix.Core.HardwareConfigurationProto;

[global::ProtoBuf.ProtoContractAttribute()]
public class AudioConfiguration : global::ProtoBuf.IExtensible
{
  private global::ProtoBuf.IExtension? __pbn__extensionData;
  global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

  /// <summary>
  /// The schema name stays DACInitialization while the property is plural; the list is created up
  /// front, so it is never null, and an empty list writes nothing.
  /// </summary>
  [global::ProtoBuf.ProtoMemberAttribute(1, Name = @"DACInitialization")]
  public global::System.Collections.Generic.List<I2CPortCommands> DACInitializations { get; } = new global::System.Collections.Generic.List<I2CPortCommands>();
}
