/*
 * A message with one optional string field, stored in a nullable backing field so an explicit
 * empty string is still written while an unset one is skipped.
 */
namespace IxtaTix.Core.HardwareConfigurationProto;

[global::ProtoBuf.ProtoContractAttribute()]
public class IoConfiguration : global::ProtoBuf.IExtensible
{
  private global::ProtoBuf.IExtension? __pbn__extensionData;
  global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

  [global::ProtoBuf.ProtoMemberAttribute(1)]
  [global::System.ComponentModel.DefaultValue("")]
  public string DriverStartScript
  {
    // When unset this reads as an empty string, which matches the DefaultValue attribute; change
    // the two together so both sides agree on what an absent field means.
    get => __pbn__DriverStartScript ?? "";
    set => __pbn__DriverStartScript = value;
  }
  public bool ShouldSerializeDriverStartScript() => __pbn__DriverStartScript != null;
  public void ResetDriverStartScript() => __pbn__DriverStartScript = null;
  private string? __pbn__DriverStartScript;
}
