/*
 * Defines the protobuf-net message classes for a slippy-map state snapshot and the tile and trail
 * lists it carries. MapState is the root: it holds nested Location, NavigationInformation,
 * NextTurnInformation, TileList and TrailList messages plus a few scalar fields. Most scalars sit
 * in a nullable backing field, so the class can tell "never set" apart from "set to the default".
 * The ShouldSerializeX/ResetX pair exposes that presence to the serializer, so only fields that
 * were assigned or read in are written out. Unknown fields read from the wire are kept in each
 * object's extension store.
 */
using System.Collections.Generic;
using global::ProtoBuf;

namespace IxtaTix.Core.SlippyMapProto
{
    [global::ProtoBuf.ProtoContract()]

    public partial class PreferredTileList :  global::ProtoBuf.IExtensible
    {
        #region Inherited Members
        /// <summary>
        /// Filled lazily by protobuf-net with any fields whose tag this class does not declare, so
        /// reading and then writing a message keeps them instead of dropping them.
        /// </summary>
        private global::ProtoBuf.IExtension __pbn__extensionData;
        /// <summary>
        /// Explicit interface member, so it is reached only through IExtensible. With
        /// createIfMissing false it can return null when no unknown fields were read.
        /// </summary>
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        #endregion
        /// <summary>
        /// The list is created once and never replaced. protobuf-net fills it on read by adding
        /// items, so deserializing into an object that already has tiles appends to them rather
        /// than replacing them.
        /// </summary>
        private readonly global::System.Collections.Generic.List<Tile> _tiles = new global::System.Collections.Generic.List<Tile>();
        /// <summary>
        /// Repeated field 1 holding Tile messages. This is the same shape as TileList.Tiles, so
        /// bytes written by one class can be read by the other.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1)]
        public global::System.Collections.Generic.List<Tile> Tiles
        {
            get => _tiles;
        }


    }
    [global::ProtoBuf.ProtoContract()]

    public partial class Tile :  global::ProtoBuf.IExtensible
    {
        #region Inherited Members
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        #endregion

        /// <summary>
        /// A null backing field means "absent". The public getter hides that by returning 0, so
        /// callers who need to tell unset from a real 0 must use ShouldSerializeX.
        /// </summary>
        private uint? __pbn__X;
        [global::ProtoBuf.ProtoMember(1)]
        public uint X
        {
            get => __pbn__X ?? default(uint);
            set => __pbn__X = value;
        }
        /// <summary>
        /// protobuf-net calls this by naming convention and writes field 1 only when it returns
        /// true. Example: X = 0 writes a tag-1 field with value 0, while a fresh Tile writes
        /// nothing for X.
        /// </summary>
        public bool ShouldSerializeX() => __pbn__X != null;
        /// <summary>
        /// Setting the field back to null makes the getter return 0 again and drops the field from
        /// the next serialization.
        /// </summary>
        public void ResetX() => __pbn__X = null;

        private uint? __pbn__Y;
        [global::ProtoBuf.ProtoMember(2)]
        public uint Y
        {
            get => __pbn__Y ?? default(uint);
            set => __pbn__Y = value;
        }
        public bool ShouldSerializeY() => __pbn__Y != null;
        public void ResetY() => __pbn__Y = null;

        private uint? __pbn__Z;
        [global::ProtoBuf.ProtoMember(3)]
        public uint Z
        {
            get => __pbn__Z ?? default(uint);
            set => __pbn__Z = value;
        }
        public bool ShouldSerializeZ() => __pbn__Z != null;
        public void ResetZ() => __pbn__Z = null;


        /// <summary>
        /// Tag 5. The getter falls back to the enum's zero value, which matches the DefaultValue
        /// attribute, so an unset Quality and a Quality set to that value read the same.
        /// </summary>
        private QualityTypes? __pbn__Quality;
        [global::ProtoBuf.ProtoMember(5)]
        [global::System.ComponentModel.DefaultValue(default(QualityTypes))]
        public QualityTypes Quality
        {
            get => __pbn__Quality ?? default(QualityTypes);
            set => __pbn__Quality = value;
        }
        public bool ShouldSerializeQuality() => __pbn__Quality != null;
        public void ResetQuality() => __pbn__Quality = null;

        /// <summary>
        /// The getter turns a null field into "". An explicit empty string still counts as present
        /// and is written, while null is not.
        /// </summary>
        private string __pbn__ScratchFilePath;
        [global::ProtoBuf.ProtoMember(6)]
        [global::System.ComponentModel.DefaultValue("")]
        public string ScratchFilePath
        {
            get => __pbn__ScratchFilePath ?? "";
            set => __pbn__ScratchFilePath = value;
        }
        public bool ShouldSerializeScratchFilePath() => __pbn__ScratchFilePath != null;
        public void ResetScratchFilePath() => __pbn__ScratchFilePath = null;

        /// <summary>
        /// Unsigned 64-bit value, encoded as a varint, with 0 returned when unset. The code here
        /// does not define its unit or epoch.
        /// </summary>
        private ulong? __pbn__ExpirationTime;
        [global::ProtoBuf.ProtoMember(7)]
        public ulong ExpirationTime
        {
            get => __pbn__ExpirationTime ?? default(ulong);
            set => __pbn__ExpirationTime = value;
        }
        public bool ShouldSerializeExpirationTime() => __pbn__ExpirationTime != null;
        public void ResetExpirationTime() => __pbn__ExpirationTime = null;

        /// <summary>
        /// Unlike the other enums, the fallback here is TileSize256 rather than the zero value, and
        /// the DefaultValue attribute states the same value. Changing one without the other would
        /// make the getter and the declared default disagree.
        /// </summary>
        private SlippyMapTileSizes? __pbn__ImageSize;
        [global::ProtoBuf.ProtoMember(8)]
        [global::System.ComponentModel.DefaultValue(SlippyMapTileSizes.TileSize256)]
        public SlippyMapTileSizes ImageSize { get => __pbn__ImageSize ?? SlippyMapTileSizes.TileSize256; set => __pbn__ImageSize = value; }
        public bool ShouldSerializeImageSize() => __pbn__ImageSize != null;
        public void ResetImageSize() => __pbn__ImageSize = null;

        /// <summary>
        /// Tag 4 is declared after tag 8. protobuf matches fields by tag number, not by their order
        /// in the class, so moving members is harmless, but changing a number breaks reading of
        /// existing data.
        /// </summary>
        private ImageTypes? __pbn__ImageType;
        [global::ProtoBuf.ProtoMember(4)]
        [global::System.ComponentModel.DefaultValue(default(ImageTypes))]
        public ImageTypes ImageType
        {
            get => __pbn__ImageType ?? default(ImageTypes);
            set => __pbn__ImageType = value;
        }
        public bool ShouldSerializeImageType() => __pbn__ImageType != null;
        public void ResetImageType() => __pbn__ImageType = null;


    }
    [global::ProtoBuf.ProtoContract()]

    public partial class TileList :  global::ProtoBuf.IExtensible
    {
        #region Inherited Members
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        #endregion
        /// <summary>
        /// Same readonly append-on-read list as in PreferredTileList. MapState refers to this type
        /// for AvailableTiles.
        /// </summary>
        private readonly global::System.Collections.Generic.List<Tile> _tiles = new global::System.Collections.Generic.List<Tile>();
        [global::ProtoBuf.ProtoMember(1)]
        public global::System.Collections.Generic.List<Tile> Tiles
        {
            get => _tiles;
        }

  }

  [global::ProtoBuf.ProtoContract()]

  public partial class TrailFile :  global::ProtoBuf.IExtensible
  {
      #region Inherited Members
      private global::ProtoBuf.IExtension __pbn__extensionData;
      global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
      #endregion
      /// <summary>
      /// The nullable bool lets a reader tell an explicit false from a missing field. The getter
      /// returns false in both cases.
      /// </summary>
      private bool? __pbn__Delete;
      [global::ProtoBuf.ProtoMember(1)]
      public bool Delete
      {
          get => __pbn__Delete ?? default(bool);
          set => __pbn__Delete = value;
      }
      public bool ShouldSerializeDelete() => __pbn__Delete != null;
      public void ResetDelete() => __pbn__Delete = null;

      /// <summary>
      /// Raw bytes with no fallback: unlike the string fields, the getter returns null when unset,
      /// so callers must null-check before using the array.
      /// </summary>
      private byte[] __pbn__Uid;
    /// <summary>
    /// Name only sets the field's name in the schema. The wire still identifies the field by tag 2.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, Name=@"UID")]
    public byte[] Uid
    {
      get => __pbn__Uid;
      set => __pbn__Uid = value;
    }
    /// <summary>
    /// An empty array is non-null, so it is still written as a present, zero-length field.
    /// </summary>
    public bool ShouldSerializeUid() => __pbn__Uid != null;
    public void ResetUid() => __pbn__Uid = null;

    private string __pbn__ScratchFilePath;
    [global::ProtoBuf.ProtoMember(3)]
    [global::System.ComponentModel.DefaultValue("")]
    public string ScratchFilePath
    {
      get => __pbn__ScratchFilePath ?? "";
      set => __pbn__ScratchFilePath = value;
    }
    public bool ShouldSerializeScratchFilePath() => __pbn__ScratchFilePath != null;
    public void ResetScratchFilePath() => __pbn__ScratchFilePath = null;
  }

  [global::ProtoBuf.ProtoContract()]

  public partial class TrailList :  global::ProtoBuf.IExtensible
  {
      #region Inherited Members
      private global::ProtoBuf.IExtension __pbn__extensionData;
      global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
      #endregion
      /// <summary>
      /// A readonly list filled by appending on read. An empty list writes nothing, and reading a
      /// message with no tag-1 entries leaves it empty.
      /// </summary>
      private readonly global::System.Collections.Generic.List<TrailFile> _trails = new global::System.Collections.Generic.List<TrailFile>();
      [global::ProtoBuf.ProtoMember(1)]
      public global::System.Collections.Generic.List<TrailFile> Trails
      {
          get => _trails;
      }

  }

  [global::ProtoBuf.ProtoContract()]

  public partial class MapState :  global::ProtoBuf.IExtensible
  {
      #region Inherited Members
      private global::ProtoBuf.IExtension __pbn__extensionData;
      global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
      #endregion
      /// <summary>
      /// Nested messages are plain auto-properties: null means absent and is not written. After
      /// reading, they stay null unless the message contained them.
      /// </summary>
      [global::ProtoBuf.ProtoMember(1)]
      public Location Location { get; set; }

      [global::ProtoBuf.ProtoMember(2)]
      public NavigationInformation NavigationInformation { get; set; }

      [global::ProtoBuf.ProtoMember(3)]
      public NextTurnInformation NextTurnInformation { get; set; }

      [global::ProtoBuf.ProtoMember(4)]
      public DestinationInformation DestinationInformation { get; set; }
      
      /// <summary>
      /// Holds the tile list by reference. Replacing it swaps the whole TileList, while adding to
      /// AvailableTiles.Tiles changes it in place.
      /// </summary>
      [global::ProtoBuf.ProtoMember(5)]
      public TileList AvailableTiles { get; set; }

      /// <summary>
      /// Same null-to-"" getter pattern as the other string fields. Presence is tracked separately
      /// through ShouldSerializeBaseRoutePath.
      /// </summary>
      private string __pbn__BaseRoutePath;
    [global::ProtoBuf.ProtoMember(6)]
    [global::System.ComponentModel.DefaultValue("")]
    public string BaseRoutePath
    {
      get => __pbn__BaseRoutePath ?? "";
      set => __pbn__BaseRoutePath = value;
    }
    public bool ShouldSerializeBaseRoutePath() => __pbn__BaseRoutePath != null;
    public void ResetBaseRoutePath() => __pbn__BaseRoutePath = null;

    private string __pbn__NextTurnRoutePath;
    [global::ProtoBuf.ProtoMember(7)]
    [global::System.ComponentModel.DefaultValue("")]
    public string NextTurnRoutePath
    {
      get => __pbn__NextTurnRoutePath ?? "";
      set => __pbn__NextTurnRoutePath = value;
    }
    public bool ShouldSerializeNextTurnRoutePath() => __pbn__NextTurnRoutePath != null;
    public void ResetNextTurnRoutePath() => __pbn__NextTurnRoutePath = null;

      /// <summary>
      /// Unsigned 64-bit varint that reads as 0 when unset. Use ShouldSerializeCurrentTime to tell
      /// 0 from "not provided".
      /// </summary>
      private ulong? __pbn__CurrentTime;
      [global::ProtoBuf.ProtoMember(8)]
      public ulong CurrentTime
      {
          get => __pbn__CurrentTime ?? default(ulong);
          set => __pbn__CurrentTime = value;
      }
      public bool ShouldSerializeCurrentTime() => __pbn__CurrentTime != null;
      public void ResetCurrentTime() => __pbn__CurrentTime = null;

      [global::ProtoBuf.ProtoMember(9)]
      public SpeedLimitInformation SpeedLimitInformation { get; set; }

      /// <summary>
      /// Presence matters here: an unset flag and an explicit false both read as false, and only
      /// ShouldSerializeIsTileDownloadingAvailable distinguishes them.
      /// </summary>
      private bool? __pbn__IsTileDownloadingAvailable;
      [global::ProtoBuf.ProtoMember(10)]
      public bool IsTileDownloadingAvailable
      {
          get => __pbn__IsTileDownloadingAvailable ?? default(bool);
          set => __pbn__IsTileDownloadingAvailable = value;
      }
      public bool ShouldSerializeIsTileDownloadingAvailable() => __pbn__IsTileDownloadingAvailable != null;
      public void ResetIsTileDownloadingAvailable() => __pbn__IsTileDownloadingAvailable = null;

      /// <summary>
      /// Tag 11. Like the other nested messages, it is null unless assigned or read from the wire.
      /// </summary>
      [global::ProtoBuf.ProtoMember(11)]
      public TrailList AvailableTrails { get; set; }
  }

  [global::ProtoBuf.ProtoContract()]

  public partial class Location :  global::ProtoBuf.IExtensible
  {
      #region Inherited Members
      private global::ProtoBuf.IExtension __pbn__extensionData;
      global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
      #endregion
      /// <summary>
      /// Doubles are written as 8-byte fixed-width values. Presence tracking lets a real 0.0
      /// latitude be sent and told apart from a missing one.
      /// </summary>
      private double? __pbn__Latitude;
      [global::ProtoBuf.ProtoMember(1)]
      public double Latitude
      {
          get => __pbn__Latitude ?? default(double);
          set => __pbn__Latitude = value;
      }
      public bool ShouldSerializeLatitude() => __pbn__Latitude != null;
      public void ResetLatitude() => __pbn__Latitude = null;

      private double? __pbn__Longitude;
      [global::ProtoBuf.ProtoMember(2)]
      public double Longitude
      {
          get => __pbn__Longitude ?? default(double);
          set => __pbn__Longitude = value;
      }
      public bool ShouldSerializeLongitude() => __pbn__Longitude != null;
      public void ResetLongitude() => __pbn__Longitude = null;

      private double? __pbn__Heading;
      [global::ProtoBuf.ProtoMember(3)]
      public double Heading
      {
          get => __pbn__Heading ?? default(double);
          set => __pbn__Heading = value;
      }
      public bool ShouldSerializeHeading() => __pbn__Heading != null;
      public void ResetHeading() => __pbn__Heading = null;

      /// <summary>
      /// Unsigned 64-bit varint that reads as 0 when unset. This class does not define its unit.
      /// </summary>
      private ulong? __pbn__Timestamp;
      [global::ProtoBuf.ProtoMember(4)]
      public ulong Timestamp
      {
          get => __pbn__Timestamp ?? default(ulong);
          set => __pbn__Timestamp = value;
      }
      public bool ShouldSerializeTimestamp() => __pbn__Timestamp != null;
      public void ResetTimestamp() => __pbn__Timestamp = null;
  }

  [global::ProtoBuf.ProtoContract()]

  public partial class NavigationInformation :  global::ProtoBuf.IExtensible
  {
      #region Inherited Members
      private global::ProtoBuf.IExtension __pbn__extensionData;
      global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
      #endregion
      /// <summary>
      /// Enum field that reads as the enum's zero value when unset, matching its DefaultValue
      /// attribute.
      /// </summary>
      private RouteStates? __pbn__RouteState;
      [global::ProtoBuf.ProtoMember(1)]
      [global::System.ComponentModel.DefaultValue(default(RouteStates))]
      public RouteStates RouteState
      {
          get => __pbn__RouteState ?? default(RouteStates);
          set => __pbn__RouteState = value;
      }
      public bool ShouldSerializeRouteState() => __pbn__RouteState != null;
      public void ResetRouteState() => __pbn__RouteState = null;

      private TurnStates? __pbn__TurnState;
      [global::ProtoBuf.ProtoMember(2)]
      [global::System.ComponentModel.DefaultValue(default(TurnStates))]
      public TurnStates TurnState
      {
          get => __pbn__TurnState ?? default(TurnStates);
          set => __pbn__TurnState = value;
      }
      public bool ShouldSerializeTurnState() => __pbn__TurnState != null;
      public void ResetTurnState() => __pbn__TurnState = null;


      /// <summary>
      /// Tag 4. No member of this class uses tag 3, so a tag-3 field found on the wire would go to
      /// the extension store.
      /// </summary>
      private double? __pbn__ScalePixels;
      [global::ProtoBuf.ProtoMember(4)]
      public double ScalePixels
      {
          get => __pbn__ScalePixels ?? default(double);
          set => __pbn__ScalePixels = value;
      }
      public bool ShouldSerializeScalePixels() => __pbn__ScalePixels != null;
      public void ResetScalePixels() => __pbn__ScalePixels = null;

      /// <summary>
      /// Double with presence tracking. The getter returns 0.0 when unset, so division by Scale
      /// needs a check first.
      /// </summary>
      private double? __pbn__Scale;
      [global::ProtoBuf.ProtoMember(5)]
      public double Scale
      {
          get => __pbn__Scale ?? default(double);
          set => __pbn__Scale = value;
      }
      public bool ShouldSerializeScale() => __pbn__Scale != null;
      public void ResetScale() => __pbn__Scale = null;
  }

  [global::ProtoBuf.ProtoContract()]

  public partial class NextTurnInformation :  global::ProtoBuf.IExtensible
  {
      #region Inherited Members
      private global::ProtoBuf.IExtension __pbn__extensionData;
      global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
      #endregion
      /// <summary>
      /// An unsigned count paired with DistanceType at tag 2. The class does not tie the two
      /// together, so each one can be present or absent on its own.
      /// </summary>
      private uint? __pbn__Distance;
      [global::ProtoBuf.ProtoMember(1)]
      public uint Distance
      {
          get => __pbn__Distance ?? default(uint);
          set => __pbn__Distance = value;
      }
      public bool ShouldSerializeDistance() => __pbn__Distance != null;
      public void ResetDistance() => __pbn__Distance = null;

      private DistanceTypes? __pbn__DistanceType;
      [global::ProtoBuf.ProtoMember(2)]
      [global::System.ComponentModel.DefaultValue(default(DistanceTypes))]
      public DistanceTypes DistanceType
      {
          get => __pbn__DistanceType ?? default(DistanceTypes);
          set => __pbn__DistanceType = value;
      }
      public bool ShouldSerializeDistanceType() => __pbn__DistanceType != null;
      public void ResetDistanceType() => __pbn__DistanceType = null;

      /// <summary>
      /// Unsigned seconds value that reads as 0 when unset.
      /// </summary>
      private uint? __pbn__TimeInSeconds;
      [global::ProtoBuf.ProtoMember(3)]
      public uint TimeInSeconds
      {
          get => __pbn__TimeInSeconds ?? default(uint);
          set => __pbn__TimeInSeconds = value;
      }
      public bool ShouldSerializeTimeInSeconds() => __pbn__TimeInSeconds != null;
      public void ResetTimeInSeconds() => __pbn__TimeInSeconds = null;

      /// <summary>
      /// TurnType (tag 4) and NextTurnType (tag 7) share the TurnIcon enum and default to its zero
      /// value when unset.
      /// </summary>
      private TurnIcon? __pbn__TurnType;
      [global::ProtoBuf.ProtoMember(4)]
      [global::System.ComponentModel.DefaultValue(default(TurnIcon))]
      public TurnIcon TurnType
      {
          get => __pbn__TurnType ?? default(TurnIcon);
          set => __pbn__TurnType = value;
      }
      public bool ShouldSerializeTurnType() => __pbn__TurnType != null;
      public void ResetTurnType() => __pbn__TurnType = null;

      /// <summary>
      /// A plain uint rather than an enum, so any value up to uint.MaxValue is accepted and nothing
      /// here checks its range.
      /// </summary>
      private uint? __pbn__TurnDirection;
      [global::ProtoBuf.ProtoMember(5)]
      public uint TurnDirection
      {
          get => __pbn__TurnDirection ?? default(uint);
          set => __pbn__TurnDirection = value;
      }
      public bool ShouldSerializeTurnDirection() => __pbn__TurnDirection != null;
      public void ResetTurnDirection() => __pbn__TurnDirection = null;

      /// <summary>
      /// Getter returns "" when unset. An explicit "" is still written as a present field.
      /// </summary>
      private string __pbn__TurnDescription;
      [global::ProtoBuf.ProtoMember(6)]
      [global::System.ComponentModel.DefaultValue("")]
      public string TurnDescription
      {
          get => __pbn__TurnDescription ?? "";
          set => __pbn__TurnDescription = value;
      }
      public bool ShouldSerializeTurnDescription() => __pbn__TurnDescription != null;
      public void ResetTurnDescription() => __pbn__TurnDescription = null;

      private TurnIcon? __pbn__NextTurnType;
      [global::ProtoBuf.ProtoMember(7)]
      [global::System.ComponentModel.DefaultValue(default(TurnIcon))]
      public TurnIcon NextTurnType
      {
          get => __pbn__NextTurnType ?? default(TurnIcon);
          set => __pbn__NextTurnType = value;
      }
      public bool ShouldSerializeNextTurnType() => __pbn__NextTurnType != null;
      public void ResetNextTurnType() => __pbn__NextTurnType = null;

      /// <summary>
      /// Nested message with no presence helper. Null is omitted on write and stays null when the
      /// field is absent on read.
      /// </summary>
      [global::ProtoBuf.ProtoMember(8)]
      public LaneGuidance LaneGuidance { get; set; }
  }

}
