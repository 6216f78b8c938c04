/*
 * Declares protobuf-net message contracts for destination details, routes, lane guidance with
 * per-lane entries, and speed-limit information. Every scalar or enum value sits in a nullable
 * backing field with ShouldSerialize and Reset companions, so it reaches the wire only after being
 * assigned. Each class keeps undeclared fields in its extension slot for round trips. Enum and
 * string properties fall back to the value their DefaultValue attribute names when unset, and the
 * lists are getter-only and filled in place on read.
 */
#pragma warning disable CS1591, CS0612, CS3021, IDE1006
using System.Collections.Generic;

namespace IxtaTix.Core.SlippyMapProto
{
    [global::ProtoBuf.ProtoContract()]
    public partial class DestinationInformation : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Slot for fields this contract does not declare, filled on read and written back on the
        /// next serialization.
        /// </summary>
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [global::ProtoBuf.ProtoMember(1)]
        [global::System.ComponentModel.DefaultValue("")]
        public string TripDescription
        {
            // The getter never returns null: an unset description reads as an empty string.
            // Assigning null clears it like ResetTripDescription, while assigning "" counts as
            // set, so an empty string is written as field 1.
            get => __pbn__TripDescription ?? "";
            set => __pbn__TripDescription = value;
        }
        public bool ShouldSerializeTripDescription() => __pbn__TripDescription != null;
        public void ResetTripDescription() => __pbn__TripDescription = null;
        private string __pbn__TripDescription;

        [global::ProtoBuf.ProtoMember(2)]
        public uint Distance
        {
            get => __pbn__Distance ?? default;
            set => __pbn__Distance = value;
        }
        public bool ShouldSerializeDistance() => __pbn__Distance != null;
        public void ResetDistance() => __pbn__Distance = null;
        private uint? __pbn__Distance;

        [global::ProtoBuf.ProtoMember(3)]
        [global::System.ComponentModel.DefaultValue(DistanceTypes.None)]
        public DistanceTypes DistanceType
        {
            // When unset, DistanceType reads as DistanceTypes.None, matching the DefaultValue
            // attribute; assigning None explicitly still marks it as set, so
            // ShouldSerializeDistanceType returns true and field 3 is written.
            get => __pbn__DistanceType ?? DistanceTypes.None;
            set => __pbn__DistanceType = value;
        }
        public bool ShouldSerializeDistanceType() => __pbn__DistanceType != null;
        public void ResetDistanceType() => __pbn__DistanceType = null;
        private DistanceTypes? __pbn__DistanceType;

        [global::ProtoBuf.ProtoMember(4)]
        public uint TimeInSeconds
        {
            // Unsigned varint; an unset time and an explicit 0 both read as 0, and only
            // ShouldSerializeTimeInSeconds separates them.
            get => __pbn__TimeInSeconds ?? default;
            set => __pbn__TimeInSeconds = value;
        }
        public bool ShouldSerializeTimeInSeconds() => __pbn__TimeInSeconds != null;
        public void ResetTimeInSeconds() => __pbn__TimeInSeconds = null;
        private uint? __pbn__TimeInSeconds;
    }

    [global::ProtoBuf.ProtoContract()]
    public partial class Route : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// Each Location is appended in the order it appears in the data, and written back in list
        /// order.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1)]
        public List<Location> Points { get; } = new List<Location>();

    }

    [global::ProtoBuf.ProtoContract()]
    public partial class LaneGuidance : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [global::ProtoBuf.ProtoMember(1)]
        public bool Active
        {
            get => __pbn__Active ?? default;
            set => __pbn__Active = value;
        }
        public bool ShouldSerializeActive() => __pbn__Active != null;
        public void ResetActive() => __pbn__Active = null;
        private bool? __pbn__Active;

        /// <summary>
        /// The Name option gives the schema field the singular name LaneInformation; only field
        /// number 2 reaches the wire, so the plural property name does not affect stored data.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, Name = @"LaneInformation")]
        public List<LaneInformation> LaneInformations { get; } = new List<LaneInformation>();

    }

    [global::ProtoBuf.ProtoContract()]
    public partial class LaneInformation : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [global::ProtoBuf.ProtoMember(1)]
        [global::System.ComponentModel.DefaultValue(CrossingRestriction.NoRestriction)]
        public CrossingRestriction CrossingRestriction
        {
            // Each enum here falls back to the value its DefaultValue attribute names, so a lane
            // whose data omits a field reports that value; only the matching ShouldSerialize
            // method shows whether it was actually sent or assigned.
            get => __pbn__CrossingRestriction ?? CrossingRestriction.NoRestriction;
            set => __pbn__CrossingRestriction = value;
        }
        public bool ShouldSerializeCrossingRestriction() => __pbn__CrossingRestriction != null;
        public void ResetCrossingRestriction() => __pbn__CrossingRestriction = null;
        private CrossingRestriction? __pbn__CrossingRestriction;

        [global::ProtoBuf.ProtoMember(2)]
        [global::System.ComponentModel.DefaultValue(Direction.DirectionUndefined)]
        public Direction Direction
        {
            get => __pbn__Direction ?? Direction.DirectionUndefined;
            set => __pbn__Direction = value;
        }
        public bool ShouldSerializeDirection() => __pbn__Direction != null;
        public void ResetDirection() => __pbn__Direction = null;
        private Direction? __pbn__Direction;

        [global::ProtoBuf.ProtoMember(3)]
        [global::System.ComponentModel.DefaultValue(MarkingType.NotAvailable)]
        public MarkingType MarkingType
        {
            get => __pbn__MarkingType ?? MarkingType.NotAvailable;
            set => __pbn__MarkingType = value;
        }
        public bool ShouldSerializeMarkingType() => __pbn__MarkingType != null;
        public void ResetMarkingType() => __pbn__MarkingType = null;
        private MarkingType? __pbn__MarkingType;

        [global::ProtoBuf.ProtoMember(4)]
        [global::System.ComponentModel.DefaultValue(RecommendationState.NotRecommended)]
        public RecommendationState RecommendationState
        {
            get => __pbn__RecommendationState ?? RecommendationState.NotRecommended;
            set => __pbn__RecommendationState = value;
        }
        public bool ShouldSerializeRecommendationState() => __pbn__RecommendationState != null;
        public void ResetRecommendationState() => __pbn__RecommendationState = null;
        private RecommendationState? __pbn__RecommendationState;
    }

    [global::ProtoBuf.ProtoContract()]
    public partial class SpeedLimitInformation : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [global::ProtoBuf.ProtoMember(1)]
        public bool Visible
        {
            get => __pbn__Visible ?? default;
            set => __pbn__Visible = value;
        }
        public bool ShouldSerializeVisible() => __pbn__Visible != null;
        public void ResetVisible() => __pbn__Visible = null;
        private bool? __pbn__Visible;

        [global::ProtoBuf.ProtoMember(2)]
        public double Speed
        {
            // A double travels as a fixed eight-byte value once set; the number carries no unit
            // itself, which is held separately in Unit.
            get => __pbn__Speed ?? default;
            set => __pbn__Speed = value;
        }
        public bool ShouldSerializeSpeed() => __pbn__Speed != null;
        public void ResetSpeed() => __pbn__Speed = null;
        private double? __pbn__Speed;

        [global::ProtoBuf.ProtoMember(3)]
        [global::System.ComponentModel.DefaultValue(SpeedUnits.Mph)]
        public SpeedUnits Unit
        {
            // Falls back to SpeedUnits.Mph when unset, so a Speed read without field 3 is paired
            // with that unit.
            get => __pbn__Unit ?? SpeedUnits.Mph;
            set => __pbn__Unit = value;
        }
        public bool ShouldSerializeUnit() => __pbn__Unit != null;
        public void ResetUnit() => __pbn__Unit = null;
        private SpeedUnits? __pbn__Unit;

        [global::ProtoBuf.ProtoMember(4)]
        [global::System.ComponentModel.DefaultValue(SpeedLimitSignStyles.RectangularSign)]
        public SpeedLimitSignStyles SignStyle
        {
            // Falls back to SpeedLimitSignStyles.RectangularSign when unset; explicitly assigning
            // that same style still causes field 4 to be written.
            get => __pbn__SignStyle ?? SpeedLimitSignStyles.RectangularSign;
            set => __pbn__SignStyle = value;
        }
        public bool ShouldSerializeSignStyle() => __pbn__SignStyle != null;
        public void ResetSignStyle() => __pbn__SignStyle = null;
        private SpeedLimitSignStyles? __pbn__SignStyle;
    }
}
