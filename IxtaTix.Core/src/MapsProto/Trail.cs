/*
 * Protobuf-net contract for one trail: TrailType, Distance, Color, Hidden and TrailWidth as
 * optional scalars, an opaque byte Description, and a repeated TrackPoint list. Optional scalars
 * read their default when unset. The point list is created up front and filled in place by the
 * deserializer.
 */
namespace IxtaTix.Core.MapsProto;

using global::ProtoBuf;
using global::System.ComponentModel;
using global::System.Diagnostics.CodeAnalysis;
using ProtoBuf;
using System.Collections.Generic;

[ProtoContract()]
public class Trail : IExtensible
{
  private IExtension __pbn__extensionData;
  IExtension IExtensible.GetExtensionObject(bool createIfMissing)
    => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
  [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"TrailType")]
  [global::System.ComponentModel.DefaultValue(TrailType.Unknown)]
  public TrailType TrailType { get => __pbn__TrailType ?? TrailType.Unknown; set => __pbn__TrailType = value; }
  public bool ShouldSerializeTrailType() => __pbn__TrailType != null;
  public void ResetTrailType() => __pbn__TrailType = null;
  private TrailType? __pbn__TrailType;

  [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"Distance")]
  public float Distance { get => __pbn__Distance ?? default; set => __pbn__Distance = value; }
  public bool ShouldSerializeDistance() => __pbn__Distance != null;
  public void ResetDistance() => __pbn__Distance = null;
  private float? __pbn__Distance;

  [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"Color")]
  public uint Color { get => __pbn__Color ?? default; set => __pbn__Color = value; }
  public bool ShouldSerializeColor() => __pbn__Color != null;
  public void ResetColor() => __pbn__Color = null;
  private uint? __pbn__Color;

  /// <summary>
  /// Hidden is an unsigned integer, not a bool, so any value is carried through unchanged. This
  /// class gives no meaning to particular values.
  /// </summary>
  [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"Hidden")]
  public uint Hidden { get => __pbn__Hidden ?? default; set => __pbn__Hidden = value; }
  public bool ShouldSerializeHidden() => __pbn__Hidden != null;
  public void ResetHidden() => __pbn__Hidden = null;
  private uint? __pbn__Hidden;

  /// <summary>
  /// Kept as raw bytes with no text encoding applied. Unlike the string fields of SavedRoute, this
  /// getter returns null, not an empty value, when the field is absent.
  /// </summary>
  [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"Description")]
  public byte[] Description { get => __pbn__Description; set => __pbn__Description = value; }
  public bool ShouldSerializeDescription() => __pbn__Description != null;
  public void ResetDescription() => __pbn__Description = null;
  private byte[] __pbn__Description;

  [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name = @"TrailWidth")]
  public uint TrailWidth { get => __pbn__TrailWidth ?? default; set => __pbn__TrailWidth = value; }
  public bool ShouldSerializeTrailWidth() => __pbn__TrailWidth != null;
  public void ResetTrailWidth() => __pbn__TrailWidth = null;
  private uint? __pbn__TrailWidth;

  /// <summary>
  /// Field 6 is declared after field 7, but only the field numbers fix the wire format. The list is
  /// get-only, so callers clear or append to it rather than replace it.
  /// </summary>
  [global::ProtoBuf.ProtoMember(6, Name = @"Points")]
  public List<TrackPoint> Points { get; } = new List<TrackPoint>();
}
