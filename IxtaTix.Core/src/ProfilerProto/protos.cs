#pragma warning disable CS0108, CS1591, CS0612, CS3021, IDE1006
using System.Collections.Generic;

namespace IxtaTix.Core.ProfilerProto
{

    [global::ProtoBuf.ProtoContract()]
    public partial class ProfilerEvent : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Holds incoming fields whose numbers this contract does not declare; protobuf-net writes
        /// them back when the object is serialized again, so a read-modify-write cycle keeps them.
        /// </summary>
        private global::ProtoBuf.IExtension __pbn__extensionData;
        /// <summary>
        /// Explicit IExtensible member the serializer uses to reach that slot; with createIfMissing
        /// false it can return null, so no extension storage is allocated until an unknown field
        /// actually has to be stored.
        /// </summary>
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// IsRequired makes the serializer emit the field even when it holds the default, so an Id
        /// of 0 is still written as field 1 instead of being omitted.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = true)]
        public uint Id { get; set; }

        [global::ProtoBuf.ProtoMember(2, IsRequired = true)]
        public string Name { get; set; }

        /// <summary>
        /// Unsigned varint: a count below 128 takes one value byte, larger counts take more, up to
        /// five for the full uint range.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, IsRequired = true)]
        public uint Count { get; set; }

        /// <summary>
        /// Floats travel as 32-bit fixed values; because the field is required, a duration of 0.0
        /// still costs five bytes on the wire (one tag byte plus four data bytes).
        /// </summary>
        [global::ProtoBuf.ProtoMember(4, IsRequired = true)]
        public float CcmBlockDuration { get; set; }

    }

    [global::ProtoBuf.ProtoContract()]
    public partial class ProfilerProcess : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [global::ProtoBuf.ProtoMember(1, IsRequired = true)]
        public uint Id { get; set; }

        [global::ProtoBuf.ProtoMember(2, IsRequired = true)]
        public string Name { get; set; }

        [global::ProtoBuf.ProtoMember(3, IsRequired = true)]
        public float CpuPercent { get; set; }

        /// <summary>
        /// Also an unsigned varint, so large usage values grow the message by up to five value
        /// bytes; the property does no scaling or unit conversion.
        /// </summary>
        [global::ProtoBuf.ProtoMember(4, IsRequired = true)]
        public uint MemoryUsage { get; set; }

    }

    [global::ProtoBuf.ProtoContract()]
    public partial class SystemProfiler : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// Getter-only lists created with the object: on read, each repeated element is added to
        /// this existing list. An empty list writes no field at all, so a SystemProfiler with no
        /// events and no processes serializes to nothing beyond any extension data.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1)]
        public List<ProfilerEvent> Events { get; } = new List<ProfilerEvent>();

        /// <summary>
        /// Written after Events because of its higher field number; the order of entries within
        /// each list is kept in both directions.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2)]
        public List<ProfilerProcess> Processes { get; } = new List<ProfilerProcess>();

    }

}

#pragma warning restore CS0108, CS1591, CS0612, CS3021, IDE1006

namespace IxtaTix.Core.MapsProto
{
    [global::ProtoBuf.ProtoContract()]
    public partial class TrackInfo : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// Each TrackInfoItem becomes its own length-delimited field-1 entry, written and read back
        /// in list order.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1)]
        public List<TrackInfoItem> Items { get; } = new List<TrackInfoItem>();

    }
    [global::ProtoBuf.ProtoContract()]
    public partial class TrackInfoItem : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// The Name option only sets the schema name UID; the wire uses field number 1 alone, so
        /// renaming the property leaves stored data readable.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"UID")]
        public byte[] Uid
        {
            get => __pbn__Uid;
            set => __pbn__Uid = value;
        }
        /// <summary>
        /// Writing is gated on the backing field, not the contents: Uid is emitted only when a
        /// non-null array was assigned, and assigning null has the same effect as ResetUid.
        /// </summary>
        public bool ShouldSerializeUid() => __pbn__Uid != null;
        public void ResetUid() => __pbn__Uid = null;
        /// <summary>
        /// The setter stores the caller's array reference, so later changes made through that array
        /// show up in this item and in what it serializes.
        /// </summary>
        private byte[] __pbn__Uid;

        [global::ProtoBuf.ProtoMember(2)]
        public uint TrackColor
        {
            // An unset color reads as 0, the same as one set to 0; only ShouldSerializeTrackColor
            // tells them apart. Example: after TrackColor = 0 the item writes field 2 with value
            // 0, but after ResetTrackColor the getter still returns 0 and field 2 is not written.
            get => __pbn__TrackColor ?? default;
            set => __pbn__TrackColor = value;
        }
        public bool ShouldSerializeTrackColor() => __pbn__TrackColor != null;
        public void ResetTrackColor() => __pbn__TrackColor = null;
        private uint? __pbn__TrackColor;

        [global::ProtoBuf.ProtoMember(3)]
        public uint TrackHidden
        {
            get => __pbn__TrackHidden ?? default;
            set => __pbn__TrackHidden = value;
        }
        public bool ShouldSerializeTrackHidden() => __pbn__TrackHidden != null;
        public void ResetTrackHidden() => __pbn__TrackHidden = null;
        private uint? __pbn__TrackHidden;

        [global::ProtoBuf.ProtoMember(4)]
        public byte[] Description
        {
            get => __pbn__Description;
            set => __pbn__Description = value;
        }
        public bool ShouldSerializeDescription() => __pbn__Description != null;
        public void ResetDescription() => __pbn__Description = null;
        private byte[] __pbn__Description;

        /// <summary>
        /// The four bounds are independent fields; the class keeps no relation between them, so
        /// code reading them should check the ShouldSerialize methods to tell a missing bound from
        /// a real 0.0.
        /// </summary>
        [global::ProtoBuf.ProtoMember(5)]
        public float NorthernBound
        {
            get => __pbn__NorthernBound ?? default;
            set => __pbn__NorthernBound = value;
        }
        public bool ShouldSerializeNorthernBound() => __pbn__NorthernBound != null;
        public void ResetNorthernBound() => __pbn__NorthernBound = null;
        private float? __pbn__NorthernBound;

        [global::ProtoBuf.ProtoMember(6)]
        public float SouthernBound
        {
            get => __pbn__SouthernBound ?? default;
            set => __pbn__SouthernBound = value;
        }
        public bool ShouldSerializeSouthernBound() => __pbn__SouthernBound != null;
        public void ResetSouthernBound() => __pbn__SouthernBound = null;
        private float? __pbn__SouthernBound;

        [global::ProtoBuf.ProtoMember(7)]
        public float EasternBound
        {
            get => __pbn__EasternBound ?? default;
            set => __pbn__EasternBound = value;
        }
        public bool ShouldSerializeEasternBound() => __pbn__EasternBound != null;
        public void ResetEasternBound() => __pbn__EasternBound = null;
        private float? __pbn__EasternBound;

        [global::ProtoBuf.ProtoMember(8)]
        public float WesternBound
        {
            get => __pbn__WesternBound ?? default;
            set => __pbn__WesternBound = value;
        }
        public bool ShouldSerializeWesternBound() => __pbn__WesternBound != null;
        public void ResetWesternBound() => __pbn__WesternBound = null;
        private float? __pbn__WesternBound;

        [global::ProtoBuf.ProtoMember(9)]
        public float TrackDistance
        {
            get => __pbn__TrackDistance ?? default;
            set => __pbn__TrackDistance = value;
        }
        public bool ShouldSerializeTrackDistance() => __pbn__TrackDistance != null;
        public void ResetTrackDistance() => __pbn__TrackDistance = null;
        private float? __pbn__TrackDistance;

        [global::ProtoBuf.ProtoMember(10)]
        public float TrackTime
        {
            get => __pbn__TrackTime ?? default;
            set => __pbn__TrackTime = value;
        }
        public bool ShouldSerializeTrackTime() => __pbn__TrackTime != null;
        public void ResetTrackTime() => __pbn__TrackTime = null;
        private float? __pbn__TrackTime;

        [global::ProtoBuf.ProtoMember(11)]
        public uint TrackWidth
        {
            get => __pbn__TrackWidth ?? default;
            set => __pbn__TrackWidth = value;
        }
        public bool ShouldSerializeTrackWidth() => __pbn__TrackWidth != null;
        public void ResetTrackWidth() => __pbn__TrackWidth = null;
        private uint? __pbn__TrackWidth;

        /// <summary>
        /// Stored on its own and not derived from any point list; it reads as 0 until assigned.
        /// </summary>
        [global::ProtoBuf.ProtoMember(12)]
        public uint TrackPointCount
        {
            get => __pbn__TrackPointCount ?? default;
            set => __pbn__TrackPointCount = value;
        }
        public bool ShouldSerializeTrackPointCount() => __pbn__TrackPointCount != null;
        public void ResetTrackPointCount() => __pbn__TrackPointCount = null;
        private uint? __pbn__TrackPointCount;

        /// <summary>
        /// Begin and end selection points are kept separately, with no ordering check between them
        /// or against TrackPointCount.
        /// </summary>
        [global::ProtoBuf.ProtoMember(13)]
        public uint SelectedBeginPoint
        {
            get => __pbn__SelectedBeginPoint ?? default;
            set => __pbn__SelectedBeginPoint = value;
        }
        public bool ShouldSerializeSelectedBeginPoint() => __pbn__SelectedBeginPoint != null;
        public void ResetSelectedBeginPoint() => __pbn__SelectedBeginPoint = null;
        private uint? __pbn__SelectedBeginPoint;

        [global::ProtoBuf.ProtoMember(14)]
        public uint SelectedEndPoint
        {
            get => __pbn__SelectedEndPoint ?? default;
            set => __pbn__SelectedEndPoint = value;
        }
        public bool ShouldSerializeSelectedEndPoint() => __pbn__SelectedEndPoint != null;
        public void ResetSelectedEndPoint() => __pbn__SelectedEndPoint = null;
        private uint? __pbn__SelectedEndPoint;

        [global::ProtoBuf.ProtoMember(15)]
        public uint SelectionColor
        {
            get => __pbn__SelectionColor ?? default;
            set => __pbn__SelectionColor = value;
        }
        public bool ShouldSerializeSelectionColor() => __pbn__SelectionColor != null;
        public void ResetSelectionColor() => __pbn__SelectionColor = null;
        private uint? __pbn__SelectionColor;

        [global::ProtoBuf.ProtoMember(16)]
        public uint DrawTrackStyle
        {
            get => __pbn__DrawTrackStyle ?? default;
            set => __pbn__DrawTrackStyle = value;
        }
        public bool ShouldSerializeDrawTrackStyle() => __pbn__DrawTrackStyle != null;
        public void ResetDrawTrackStyle() => __pbn__DrawTrackStyle = null;
        private uint? __pbn__DrawTrackStyle;

        [global::ProtoBuf.ProtoMember(17)]
        public uint DrawTrackStyleDotSize
        {
            get => __pbn__DrawTrackStyleDotSize ?? default;
            set => __pbn__DrawTrackStyleDotSize = value;
        }
        public bool ShouldSerializeDrawTrackStyleDotSize() => __pbn__DrawTrackStyleDotSize != null;
        public void ResetDrawTrackStyleDotSize() => __pbn__DrawTrackStyleDotSize = null;
        private uint? __pbn__DrawTrackStyleDotSize;

        [global::ProtoBuf.ProtoMember(18)]
        public float TrimmedDistance
        {
            get => __pbn__TrimmedDistance ?? default;
            set => __pbn__TrimmedDistance = value;
        }
        public bool ShouldSerializeTrimmedDistance() => __pbn__TrimmedDistance != null;
        public void ResetTrimmedDistance() => __pbn__TrimmedDistance = null;
        private float? __pbn__TrimmedDistance;

        /// <summary>
        /// A bool travels as a varint 0 or 1; an explicitly assigned false is still written,
        /// because the nullable backing field, not the value, decides whether the field is emitted.
        /// </summary>
        [global::ProtoBuf.ProtoMember(19)]
        public bool Following
        {
            get => __pbn__Following ?? default;
            set => __pbn__Following = value;
        }
        public bool ShouldSerializeFollowing() => __pbn__Following != null;
        public void ResetFollowing() => __pbn__Following = null;
        private bool? __pbn__Following;
    }

    [global::ProtoBuf.ProtoContract()]
    public partial class WayPoints : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [global::ProtoBuf.ProtoMember(1)]
        public List<WayPointItem> Items { get; } = new List<WayPointItem>();

    }

    [global::ProtoBuf.ProtoContract()]
    public partial class WayPointItem : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// Field numbers start at 5; any fields 1 to 4 present in input map to no property, so they
        /// go into the extension slot and are written back as they arrived.
        /// </summary>
        [global::ProtoBuf.ProtoMember(5)]
        public float Latitude
        {
            get => __pbn__Latitude ?? default;
            set => __pbn__Latitude = value;
        }
        public bool ShouldSerializeLatitude() => __pbn__Latitude != null;
        public void ResetLatitude() => __pbn__Latitude = null;
        private float? __pbn__Latitude;

        [global::ProtoBuf.ProtoMember(6)]
        public float Longitude
        {
            get => __pbn__Longitude ?? default;
            set => __pbn__Longitude = value;
        }
        public bool ShouldSerializeLongitude() => __pbn__Longitude != null;
        public void ResetLongitude() => __pbn__Longitude = null;
        private float? __pbn__Longitude;

        /// <summary>
        /// Held as a float like the coordinates, so it travels as a 32-bit fixed field rather than
        /// a varint.
        /// </summary>
        [global::ProtoBuf.ProtoMember(7)]
        public float IconIndex
        {
            get => __pbn__IconIndex ?? default;
            set => __pbn__IconIndex = value;
        }
        public bool ShouldSerializeIconIndex() => __pbn__IconIndex != null;
        public void ResetIconIndex() => __pbn__IconIndex = null;
        private float? __pbn__IconIndex;

        [global::ProtoBuf.ProtoMember(8)]
        public byte[] Description
        {
            get => __pbn__Description;
            set => __pbn__Description = value;
        }
        public bool ShouldSerializeDescription() => __pbn__Description != null;
        public void ResetDescription() => __pbn__Description = null;
        private byte[] __pbn__Description;

        /// <summary>
        /// Held and encoded as a uint varint, so any value, such as 2, round-trips exactly; no
        /// conversion to bool happens here.
        /// </summary>
        [global::ProtoBuf.ProtoMember(9)]
        public uint IsLeaderBool
        {
            get => __pbn__IsLeaderBool ?? default;
            set => __pbn__IsLeaderBool = value;
        }
        public bool ShouldSerializeIsLeaderBool() => __pbn__IsLeaderBool != null;
        public void ResetIsLeaderBool() => __pbn__IsLeaderBool = null;
        private uint? __pbn__IsLeaderBool;

        [global::ProtoBuf.ProtoMember(10)]
        public uint TrackColor
        {
            get => __pbn__TrackColor ?? default;
            set => __pbn__TrackColor = value;
        }
        public bool ShouldSerializeTrackColor() => __pbn__TrackColor != null;
        public void ResetTrackColor() => __pbn__TrackColor = null;
        private uint? __pbn__TrackColor;

        /// <summary>
        /// A ulong varint: any value up to 2^64−1 is accepted and can take up to ten bytes on the
        /// wire.
        /// </summary>
        [global::ProtoBuf.ProtoMember(11)]
        public ulong ExternalId
        {
            get => __pbn__ExternalId ?? default;
            set => __pbn__ExternalId = value;
        }
        public bool ShouldSerializeExternalId() => __pbn__ExternalId != null;
        public void ResetExternalId() => __pbn__ExternalId = null;
        private ulong? __pbn__ExternalId;

        /// <summary>
        /// Name and Description are raw byte arrays; no text encoding is applied on read or write,
        /// so any conversion to text is up to the caller.
        /// </summary>
        [global::ProtoBuf.ProtoMember(12)]
        public byte[] Name
        {
            get => __pbn__Name;
            set => __pbn__Name = value;
        }
        public bool ShouldSerializeName() => __pbn__Name != null;
        public void ResetName() => __pbn__Name = null;
        private byte[] __pbn__Name;

        [global::ProtoBuf.ProtoMember(13)]
        public bool Following
        {
            get => __pbn__Following ?? default;
            set => __pbn__Following = value;
        }
        public bool ShouldSerializeFollowing() => __pbn__Following != null;
        public void ResetFollowing() => __pbn__Following = null;
        private bool? __pbn__Following;
    }

    [global::ProtoBuf.ProtoContract()]
    public partial class TrackFile : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// The track header reuses TrackInfoItem as a nested message under field 1; a null
        /// TrackInfo writes nothing, and on read an instance is created when field 1 appears.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1)]
        public TrackInfoItem TrackInfo { get; set; }

        /// <summary>
        /// Points sits at field 20, so fields 2 to 19 are unmapped and any such input goes to
        /// extension data; each point is a separate field-20 entry kept in list order.
        /// </summary>
        [global::ProtoBuf.ProtoMember(20)]
        public List<TrackPoint> Points { get; } = new List<TrackPoint>();

        /// <summary>
        /// Uses the same nullable gate as the item fields, so a file that never set it omits field
        /// 21 and reads back as false.
        /// </summary>
        [global::ProtoBuf.ProtoMember(21)]
        public bool UserDrawn
        {
            get => __pbn__UserDrawn ?? default;
            set => __pbn__UserDrawn = value;
        }
        public bool ShouldSerializeUserDrawn() => __pbn__UserDrawn != null;
        public void ResetUserDrawn() => __pbn__UserDrawn = null;
        private bool? __pbn__UserDrawn;
    }
}
