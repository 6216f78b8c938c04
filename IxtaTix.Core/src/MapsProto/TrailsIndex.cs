/*
 * Protobuf-net contract whose single repeated field 1 carries TrailData records. Unknown fields
 * are kept through the extension object.
 */
namespace IxtaTix.Core.MapsProto;

using global::ProtoBuf;
using global::System.ComponentModel;
using global::System.Diagnostics.CodeAnalysis;
using ProtoBuf;
using System.Collections.Generic;

[ProtoContract()]
public class TrailsIndex : IExtensible
{
  private IExtension __pbn__extensionData;
  IExtension IExtensible.GetExtensionObject(bool createIfMissing)
    => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
  /// <summary>
  /// Get-only, so reading input appends into this list.
  /// </summary>
  [global::ProtoBuf.ProtoMember(1, Name = @"Trails")]
  public List<TrailData> Trails { get; } = new List<TrailData>();
}
