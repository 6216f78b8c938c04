/*
 * Protobuf-net contract for a bundle of trails: a nested TrailCollectionInfo, four bounding
 * floats, an opaque byte description, and repeated Trail and WayPointItem entries. The two lists
 * start empty and are filled in place on read. Info stays null until it is assigned or read from
 * input.
 */
namespace IxtaTix.Core.MapsProto;

using global::ProtoBuf;
using global::System.ComponentModel;
using global::System.Diagnostics.CodeAnalysis;
using ProtoBuf;
using System.Collections.Generic;

[ProtoContract()]
public class TrailCollection : IExtensible
{
  private IExtension __pbn__extensionData;
  IExtension IExtensible.GetExtensionObject(bool createIfMissing)
    => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
  /// <summary>
  /// A nested message with no ShouldSerialize pair. A null reference leaves field 1 out, and after
  /// reading input without that field Info remains null, so callers must check it before use.
  /// </summary>
  [global::ProtoBuf.ProtoMember(1, Name = @"Info")]
  public TrailCollectionInfo Info { get; set; }

  /// <summary>
  /// Each bound reads 0 when absent, so a missing edge looks the same as one at 0 unless the
  /// matching ShouldSerialize method is checked.
  /// </summary>
  [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"NorthernBound")]
  public float NorthernBound { get => __pbn__NorthernBound ?? default; set => __pbn__NorthernBound = value; }
  public bool ShouldSerializeNorthernBound() => __pbn__NorthernBound != null;
  public void ResetNorthernBound() => __pbn__NorthernBound = null;
  private float? __pbn__NorthernBound;

  [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"SouthernBound")]
  public float SouthernBound { get => __pbn__SouthernBound ?? default; set => __pbn__SouthernBound = value; }
  public bool ShouldSerializeSouthernBound() => __pbn__SouthernBound != null;
  public void ResetSouthernBound() => __pbn__SouthernBound = null;
  private float? __pbn__SouthernBound;

  [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"EasternBound")]
  public float EasternBound { get => __pbn__EasternBound ?? default; set => __pbn__EasternBound = value; }
  public bool ShouldSerializeEasternBound() => __pbn__EasternBound != null;
  public void ResetEasternBound() => __pbn__EasternBound = null;
  private float? __pbn__EasternBound;

  [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"WesternBound")]
  public float WesternBound { get => __pbn__WesternBound ?? default; set => __pbn__WesternBound = value; }
  public bool ShouldSerializeWesternBound() => __pbn__WesternBound != null;
  public void ResetWesternBound() => __pbn__WesternBound = null;
  private float? __pbn__WesternBound;

  [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name = @"Description")]
  public byte[] Description { get => __pbn__Description; set => __pbn__Description = value; }
  public bool ShouldSerializeDescription() => __pbn__Description != null;
  public void ResetDescription() => __pbn__Description = null;
  private byte[] __pbn__Description;

  /// <summary>
  /// Repeated fields 7 and 8 have no presence methods. An empty list writes nothing, and reading
  /// input appends elements in their encoded order.
  /// </summary>
  [global::ProtoBuf.ProtoMember(7, Name = @"Trails")]
  public List<Trail> Trails { get; } = new List<Trail>();

  [global::ProtoBuf.ProtoMember(8, Name = @"Waypoints")]
  public List<WayPointItem> Waypoints { get; } = new List<WayPointItem>();
}
