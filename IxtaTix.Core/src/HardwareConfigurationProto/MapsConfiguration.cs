/*
 * A message that wraps one nested GpsHardwareConfiguration under field 1; the field stays null
 * until assigned and is omitted while null, and extra wire fields survive in the extension store.
 */
namespace IxtaTix.Core.HardwareConfigurationProto;

[global::ProtoBuf.ProtoContractAttribute()]
public class MapsConfiguration : global::ProtoBuf.IExtensible
{
  private global::ProtoBuf.IExtension? __pbn__extensionData;
  global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

  [global::ProtoBuf.ProtoMemberAttribute(1)]
  public GpsHardwareConfiguration GpsConfig { get; set; }
}
