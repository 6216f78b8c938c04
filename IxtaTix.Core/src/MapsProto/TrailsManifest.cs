/*
 * Protobuf-net contract whose single repeated field 1 lists TrailCollectionInfo entries. An empty
 * list serializes to no field at all.
 */
namespace IxtaTix.Core.MapsProto;

using global::ProtoBuf;
using global::System.ComponentModel;
using global::System.Diagnostics.CodeAnalysis;
using ProtoBuf;
using System.Collections.Generic;

[ProtoContract()]
public class TrailsManifest : IExtensible
{
  private IExtension __pbn__extensionData;
  IExtension IExtensible.GetExtensionObject(bool createIfMissing)
    => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
  /// <summary>
  /// Get-only, so deserialization fills it in place.
  /// </summary>
  [global::ProtoBuf.ProtoMember(1, Name = @"Items")]
  public List<TrailCollectionInfo> Items { get; } = new List<TrailCollectionInfo>();
}
