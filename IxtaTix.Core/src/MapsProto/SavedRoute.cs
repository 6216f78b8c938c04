/*
 * Protobuf-net contract for one saved route: two optional strings, two optional unsigned integers
 * and a pair of optional floats. Each field keeps a nullable backing value so the serializer can
 * tell an unset field from zero or empty. Its ShouldSerialize/Reset pair decides whether the field
 * is written, and unknown fields are kept for round-tripping.
 */
namespace IxtaTix.Core.MapsProto;

using global::ProtoBuf;
using global::System.ComponentModel;
using global::System.Diagnostics.CodeAnalysis;
using ProtoBuf;
using System;

[ProtoContract()]
public class SavedRoute : IExtensible
{
  private IExtension __pbn__extensionData;
  IExtension IExtensible.GetExtensionObject(bool createIfMissing)
    => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
  /// <summary>
  /// Reads as an empty string when unset, but ShouldSerializeDescription tests the backing field,
  /// so assigning "" explicitly still causes the field to be written. ResetDescription is the way
  /// to leave it out.
  /// </summary>
  [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"Description")]
  [global::System.ComponentModel.DefaultValue("")]
  public string Description { get => __pbn__Description ?? ""; set => __pbn__Description = value; }
  public bool ShouldSerializeDescription() => __pbn__Description != null;
  public void ResetDescription() => __pbn__Description = null;
  private string __pbn__Description;

  [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"FilePath")]
  [global::System.ComponentModel.DefaultValue("")]
  public string FilePath { get => __pbn__FilePath ?? ""; set => __pbn__FilePath = value; }
  public bool ShouldSerializeFilePath() => __pbn__FilePath != null;
  public void ResetFilePath() => __pbn__FilePath = null;
  private string __pbn__FilePath;

  /// <summary>
  /// Reads 0 when absent, so a caller that must tell a missing value from an explicit 0 has to call
  /// ShouldSerializeCount. FilePath, Guid and the two floats follow the same pattern.
  /// </summary>
  [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"Count")]
  public uint Count { get => __pbn__Count ?? default; set => __pbn__Count = value; }
  public bool ShouldSerializeCount() => __pbn__Count != null;
  public void ResetCount() => __pbn__Count = null;
  private uint? __pbn__Count;

  [global::ProtoBuf.ProtoMember(4, IsRequired = false)]
  public uint Guid { get => __pbn__Guid ?? default; set => __pbn__Guid = value; }
  public bool ShouldSerializeGuid() => __pbn__Guid != null;
  public void ResetGuid() => __pbn__Guid = null;
  private uint? __pbn__Guid;

  [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"Latitude")]
  public float Latitude { get => __pbn__Latitude ?? default; set => __pbn__Latitude = value; }
  public bool ShouldSerializeLatitude() => __pbn__Latitude != null;
  public void ResetLatitude() => __pbn__Latitude = null;
  private float? __pbn__Latitude;

  [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name = @"Longitude")]
  public float Longitude { get => __pbn__Longitude ?? default; set => __pbn__Longitude = value; }
  public bool ShouldSerializeLongitude() => __pbn__Longitude != null;
  public void ResetLongitude() => __pbn__Longitude = null;
  private float? __pbn__Longitude;
}
