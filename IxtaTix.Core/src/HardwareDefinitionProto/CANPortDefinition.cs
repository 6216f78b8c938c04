/*
 * Describes one CAN port by id, name and support mode. Each field has a nullable backing value, a
 * getter that falls back to the value in its DefaultValue attribute, and a ShouldSerialize/Reset
 * pair, so fields that were never set are not written.
 */
namespace IxtaTix.Core.HardwareDefinitionProto;

[global::ProtoBuf.ProtoContractAttribute()]
public class CANPortDefinition : global::ProtoBuf.IExtensible
{
  private global::ProtoBuf.IExtension? __pbn__extensionData;
  global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

  [global::ProtoBuf.ProtoMemberAttribute(1)]
  [global::System.ComponentModel.DefaultValue(CanPortIdType.CANPortNone)]
  public CanPortIdType CanPortId
  {
    // When unset this reads as CANPortNone, but ShouldSerializeCanPortId becomes true once any
    // value is assigned, including CANPortNone itself.
    get => __pbn__CanPortId ?? CanPortIdType.CANPortNone;
    set => __pbn__CanPortId = value;
  }
  public bool ShouldSerializeCanPortId() => __pbn__CanPortId != null;
  public void ResetCanPortId() => __pbn__CanPortId = null;
  private CanPortIdType? __pbn__CanPortId;

  [global::ProtoBuf.ProtoMemberAttribute(2)]
  [global::System.ComponentModel.DefaultValue("")]
  public string Name
  {
    get => __pbn__Name ?? "";
    set => __pbn__Name = value;
  }
  public bool ShouldSerializeName() => __pbn__Name != null;
  public void ResetName() => __pbn__Name = null;
  private string? __pbn__Name;

  [global::ProtoBuf.ProtoMemberAttribute(3)]
  [global::System.ComponentModel.DefaultValue(SupportModeType.Supported)]
  public SupportModeType SupportMode
  {
    // An absent SupportMode reads as Supported, so only ShouldSerializeSupportMode shows whether
    // Supported was stated explicitly or merely assumed.
    get => __pbn__SupportMode ?? SupportModeType.Supported;
    set => __pbn__SupportMode = value;
  }
  public bool ShouldSerializeSupportMode() => __pbn__SupportMode != null;
  public void ResetSupportMode() => __pbn__SupportMode = null;
  private SupportModeType? __pbn__SupportMode;
}
