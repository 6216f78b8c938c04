/*
 * Two optional media flags, each backed by a nullable bool, so an explicit false is written while
 * an unset flag is skipped.
 */
namespace IxtaTix.Core.HardwareDefinitionProto;

[global::ProtoBuf.ProtoContractAttribute()]
public class MediaCapabilities : global::ProtoBuf.IExtensible
{
  private global::ProtoBuf.IExtension? __pbn__extensionData;
  global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

  [global::ProtoBuf.ProtoMemberAttribute(1)]
  public bool SupportsBluetoothMedia
  {
    // An unset flag reads as false, so code that checks only the property treats a missing flag as
    // no support; use ShouldSerializeSupportsBluetoothMedia to detect that the flag is absent.
    get => __pbn__SupportsBluetoothMedia ?? default;
    set => __pbn__SupportsBluetoothMedia = value;
  }
  public bool ShouldSerializeSupportsBluetoothMedia() => __pbn__SupportsBluetoothMedia != null;
  public void ResetSupportsBluetoothMedia() => __pbn__SupportsBluetoothMedia = null;
  private bool? __pbn__SupportsBluetoothMedia;

  [global::ProtoBuf.ProtoMemberAttribute(2)]
  public bool SupportsUSBMedia
  {
    get => __pbn__SupportsUSBMedia ?? default;
    set => __pbn__SupportsUSBMedia = value;
  }
  public bool ShouldSerializeSupportsUSBMedia() => __pbn__SupportsUSBMedia != null;
  public void ResetSupportsUSBMedia() => __pbn__SupportsUSBMedia = null;
  private bool? __pbn__SupportsUSBMedia;
}
