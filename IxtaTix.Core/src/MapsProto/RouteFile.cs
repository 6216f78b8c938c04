/*
 * Protobuf-net contract for a message whose only known field, number 20, repeats SavedRoute
 * entries. Unknown fields read from input are kept in the extension object.
 */
namespace IxtaTix.Core.MapsProto;

using global::ProtoBuf;
using global::System.ComponentModel;
using global::System.Diagnostics.CodeAnalysis;
using ProtoBuf;
using System.Collections.Generic;

[ProtoContract()]
public class RouteFile : IExtensible
{
  private IExtension __pbn__extensionData;
  IExtension IExtensible.GetExtensionObject(bool createIfMissing)
    => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
  [global::ProtoBuf.ProtoMember(20, Name = @"Routes")]
  public List<SavedRoute> Routes { get; } = new List<SavedRoute>();
}
