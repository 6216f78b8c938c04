/*
 * Protobuf-net contract for a trail summary record: two byte fields, four bounds, Distance and
 * TrailType, an embedded TrackPoint, two unsigned integers, three 64-bit times and a bool.
 * TrailsIndex holds a list of these. Every scalar is optional with a nullable backing value. Reads
 * return defaults when a field is absent, while the ShouldSerialize methods report whether it is
 * really present.
 */
namespace IxtaTix.Core.MapsProto;

using global::ProtoBuf;
using global::System.ComponentModel;
using global::System.Diagnostics.CodeAnalysis;
using ProtoBuf;

[ProtoContract()]
public class TrailData : IExtensible
{
  private IExtension __pbn__extensionData;
  IExtension IExtensible.GetExtensionObject(bool createIfMissing)
    => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
  /// <summary>
  /// A raw byte array returned by reference, and null when absent. No length or format is checked.
  /// </summary>
  [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"CollectionID")]
  public byte[] CollectionID { get => __pbn__CollectionID; set => __pbn__CollectionID = value; }
  public bool ShouldSerializeCollectionID() => __pbn__CollectionID != null;
  public void ResetCollectionID() => __pbn__CollectionID = null;
  private byte[] __pbn__CollectionID;

  /// <summary>
  /// Like Trail.Description this holds opaque bytes, not a string, so the caller decides how to
  /// decode them.
  /// </summary>
  [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"TrailDescription")]
  public byte[] TrailDescription { get => __pbn__TrailDescription; set => __pbn__TrailDescription = value; }
  public bool ShouldSerializeTrailDescription() => __pbn__TrailDescription != null;
  public void ResetTrailDescription() => __pbn__TrailDescription = null;
  private byte[] __pbn__TrailDescription;

  /// <summary>
  /// The four bounds are independent floats with no ordering check, so a northern value below the
  /// southern one is stored and written as given.
  /// </summary>
  [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"NorthernBound")]
  public float NorthernBound { get => __pbn__NorthernBound ?? default; set => __pbn__NorthernBound = value; }
  public bool ShouldSerializeNorthernBound() => __pbn__NorthernBound != null;
  public void ResetNorthernBound() => __pbn__NorthernBound = null;
  private float? __pbn__NorthernBound;

  [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"SouthernBound")]
  public float SouthernBound { get => __pbn__SouthernBound ?? default; set => __pbn__SouthernBound = value; }
  public bool ShouldSerializeSouthernBound() => __pbn__SouthernBound != null;
  public void ResetSouthernBound() => __pbn__SouthernBound = null;
  private float? __pbn__SouthernBound;

  [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"EasternBound")]
  public float EasternBound { get => __pbn__EasternBound ?? default; set => __pbn__EasternBound = value; }
  public bool ShouldSerializeEasternBound() => __pbn__EasternBound != null;
  public void ResetEasternBound() => __pbn__EasternBound = null;
  private float? __pbn__EasternBound;

  [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name = @"WesternBound")]
  public float WesternBound { get => __pbn__WesternBound ?? default; set => __pbn__WesternBound = value; }
  public bool ShouldSerializeWesternBound() => __pbn__WesternBound != null;
  public void ResetWesternBound() => __pbn__WesternBound = null;
  private float? __pbn__WesternBound;

  /// <summary>
  /// Field 7 reads 0 when absent. ShouldSerializeDistance tells that case apart from a distance
  /// explicitly set to 0.
  /// </summary>
  [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name = @"Distance")]
  public float Distance { get => __pbn__Distance ?? default; set => __pbn__Distance = value; }
  public bool ShouldSerializeDistance() => __pbn__Distance != null;
  public void ResetDistance() => __pbn__Distance = null;
  private float? __pbn__Distance;

  /// <summary>
  /// Falls back to TrailType.Unknown both when the field never arrived and when ResetTrailType has
  /// cleared it. Assigning Unknown explicitly still makes ShouldSerializeTrailType return true, so
  /// the field is written.
  /// </summary>
  [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name = @"TrailType")]
  [global::System.ComponentModel.DefaultValue(TrailType.Unknown)]
  public TrailType TrailType { get => __pbn__TrailType ?? TrailType.Unknown; set => __pbn__TrailType = value; }
  public bool ShouldSerializeTrailType() => __pbn__TrailType != null;
  public void ResetTrailType() => __pbn__TrailType = null;
  private TrailType? __pbn__TrailType;

  /// <summary>
  /// A nested TrackPoint with no presence methods. When it is null, field 9 is skipped on write,
  /// and it stays null after reading input without that field. The point's own fields track their
  /// own presence.
  /// </summary>
  [global::ProtoBuf.ProtoMember(9, Name = @"InitialPoint")]
  public TrackPoint InitialPoint { get; set; }

  /// <summary>
  /// TrailPointCount and TrailPointer are plain unsigned integers. This class keeps no relation
  /// between them and does not compare either against any list.
  /// </summary>
  [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name = @"TrailPointCount")]
  public uint TrailPointCount { get => __pbn__TrailPointCount ?? default; set => __pbn__TrailPointCount = value; }
  public bool ShouldSerializeTrailPointCount() => __pbn__TrailPointCount != null;
  public void ResetTrailPointCount() => __pbn__TrailPointCount = null;
  private uint? __pbn__TrailPointCount;

  [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name = @"TrailPointer")]
  public uint TrailPointer { get => __pbn__TrailPointer ?? default; set => __pbn__TrailPointer = value; }
  public bool ShouldSerializeTrailPointer() => __pbn__TrailPointer != null;
  public void ResetTrailPointer() => __pbn__TrailPointer = null;
  private uint? __pbn__TrailPointer;

  /// <summary>
  /// The three 64-bit times share one pattern: each reads 0 when absent. The class gives them no
  /// unit and checks no ordering among creation, expiration and access.
  /// </summary>
  [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name = @"CreationTime")]
  public ulong CreationTime { get => __pbn__CreationTime ?? default; set => __pbn__CreationTime = value; }
  public bool ShouldSerializeCreationTime() => __pbn__CreationTime != null;
  public void ResetCreationTime() => __pbn__CreationTime = null;
  private ulong? __pbn__CreationTime;

  [global::ProtoBuf.ProtoMember(13, IsRequired = false, Name = @"ExpirationTime")]
  public ulong ExpirationTime { get => __pbn__ExpirationTime ?? default; set => __pbn__ExpirationTime = value; }
  public bool ShouldSerializeExpirationTime() => __pbn__ExpirationTime != null;
  public void ResetExpirationTime() => __pbn__ExpirationTime = null;
  private ulong? __pbn__ExpirationTime;

  [global::ProtoBuf.ProtoMember(14, IsRequired = false, Name = @"AccessTime")]
  public ulong AccessTime { get => __pbn__AccessTime ?? default; set => __pbn__AccessTime = value; }
  public bool ShouldSerializeAccessTime() => __pbn__AccessTime != null;
  public void ResetAccessTime() => __pbn__AccessTime = null;
  private ulong? __pbn__AccessTime;

  /// <summary>
  /// An unset field reads false, so an explicit false can be told apart only through
  /// ShouldSerializeFollowing.
  /// </summary>
  [global::ProtoBuf.ProtoMember(15, IsRequired = false, Name = @"Following")]
  public bool Following { get => __pbn__Following ?? default; set => __pbn__Following = value; }
  public bool ShouldSerializeFollowing() => __pbn__Following != null;
  public void ResetFollowing() => __pbn__Following = null;
  private bool? __pbn__Following;
}
