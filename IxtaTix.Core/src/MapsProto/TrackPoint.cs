/*
 * Protobuf-net contract for a single point: two coordinate floats, a PointType marker, two
 * unsigned integers and a float. Trail lists these and TrailData embeds one. Every field is
 * optional with a nullable backing value, and the paired ShouldSerialize/Reset methods decide
 * whether it is written.
 */
namespace IxtaTix.Core.MapsProto;

using global::ProtoBuf;
using global::System.ComponentModel;
using global::System.Diagnostics.CodeAnalysis;
using ProtoBuf;

[ProtoContract()]
public class TrackPoint : ProtoBuf.IExtensible
{
  private ProtoBuf.IExtension __pbn__extensionData;
  IExtension IExtensible.GetExtensionObject(bool createIfMissing)
    => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
  [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"Latitude")]
  public float Latitude { get => __pbn__Latitude ?? default; set => __pbn__Latitude = value; }
  public bool ShouldSerializeLatitude() => __pbn__Latitude != null;
  public void ResetLatitude() => __pbn__Latitude = null;
  private float? __pbn__Latitude;

  [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"Longitude")]
  public float Longitude { get => __pbn__Longitude ?? default; set => __pbn__Longitude = value; }
  public bool ShouldSerializeLongitude() => __pbn__Longitude != null;
  public void ResetLongitude() => __pbn__Longitude = null;
  private float? __pbn__Longitude;

  /// <summary>
  /// An unset marker reads as PointType.Start, matching the DefaultValue attribute. Assigning Start
  /// explicitly still marks the field present, because ShouldSerializeStartStop only tests for
  /// null.
  /// </summary>
  [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"StartStop")]
  [global::System.ComponentModel.DefaultValue(PointType.Start)]
  public PointType StartStop { get => __pbn__StartStop ?? PointType.Start; set => __pbn__StartStop = value; }
  public bool ShouldSerializeStartStop() => __pbn__StartStop != null;
  public void ResetStartStop() => __pbn__StartStop = null;
  private PointType? __pbn__StartStop;

  /// <summary>
  /// Stored as an unsigned integer, so negative values cannot be represented. An absent field reads
  /// 0, the same as an explicit 0 unless ShouldSerializeTime is checked, and Altitude behaves
  /// alike.
  /// </summary>
  [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"Time")]
  public uint Time { get => __pbn__Time ?? default; set => __pbn__Time = value; }
  public bool ShouldSerializeTime() => __pbn__Time != null;
  public void ResetTime() => __pbn__Time = null;
  private uint? __pbn__Time;

  [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"Altitude")]
  public uint Altitude { get => __pbn__Altitude ?? default; set => __pbn__Altitude = value; }
  public bool ShouldSerializeAltitude() => __pbn__Altitude != null;
  public void ResetAltitude() => __pbn__Altitude = null;
  private uint? __pbn__Altitude;

  [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name = @"Heading")]
  public float Heading { get => __pbn__Heading ?? default; set => __pbn__Heading = value; }
  public bool ShouldSerializeHeading() => __pbn__Heading != null;
  public void ResetHeading() => __pbn__Heading = null;
  private float? __pbn__Heading;
}
