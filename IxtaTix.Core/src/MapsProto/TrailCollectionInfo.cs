/*
 * Protobuf-net contract holding an opaque byte identifier and two 64-bit unsigned times.
 * TrailCollection embeds it and TrailsManifest lists it.
 */
namespace IxtaTix.Core.MapsProto;

using global::ProtoBuf;
using global::System.ComponentModel;
using global::System.Diagnostics.CodeAnalysis;
using ProtoBuf;

[ProtoContract()]
public class TrailCollectionInfo : IExtensible
{
  private IExtension __pbn__extensionData;
  IExtension IExtensible.GetExtensionObject(bool createIfMissing)
    => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
  /// <summary>
  /// The getter returns the stored array reference itself and returns null when absent. Changing
  /// the array's contents afterwards therefore changes what is serialized.
  /// </summary>
  [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"UID")]
  public byte[] Uid { get => __pbn__Uid; set => __pbn__Uid = value; }
  public bool ShouldSerializeUid() => __pbn__Uid != null;
  public void ResetUid() => __pbn__Uid = null;
  private byte[] __pbn__Uid;

  /// <summary>
  /// Reads 0 when absent, and the class applies no unit or epoch. ShouldSerializeCreationTime
  /// separates an explicit 0 from a missing value, and ExpirationTime works the same way.
  /// </summary>
  [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"CreationTime")]
  public ulong CreationTime { get => __pbn__CreationTime ?? default; set => __pbn__CreationTime = value; }
  public bool ShouldSerializeCreationTime() => __pbn__CreationTime != null;
  public void ResetCreationTime() => __pbn__CreationTime = null;
  private ulong? __pbn__CreationTime;

  [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"ExpirationTime")]
  public ulong ExpirationTime { get => __pbn__ExpirationTime ?? default; set => __pbn__ExpirationTime = value; }
  public bool ShouldSerializeExpirationTime() => __pbn__ExpirationTime != null;
  public void ResetExpirationTime() => __pbn__ExpirationTime = null;
  private ulong? __pbn__ExpirationTime;
}
