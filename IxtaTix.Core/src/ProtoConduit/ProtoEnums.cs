using ProtoBuf;

namespace IxtaTix.Core.ProtoConduit
{
    /// <summary>
    /// The 16-bit type number written before every frame ([int16 type][int32 length][body]). A
    /// receipt is always its request plus 1: 1 to 2, 17 to 18, 65530 to 65531. File messages sit at
    /// the top of the 16-bit range; the block-transfer messages stay below 32768 because ProtoApi
    /// compares them as signed shorts.
    /// </summary>
    [ProtoContract(Name = @"IxtaTixProtoBufferTypes")]
    public enum IxtaTixProtoBufferTypes
    {
        eNoMessage = 0,
        eGetDeviceInfoMessage = 1,
        eGetDeviceInfoMessageReceipt = 2,
        eGetListInfoMessage = 3,
        eGetListInfoMessageReceipt = 4,
        eGetVariableMessage = 5,
        eGetVariableMessageReceipt = 6,
        eSetVariableMessage = 7,
        eSetVariableMessageReceipt = 8,
        eGetListDataMessage = 9,
        eGetListDataMessageReceipt = 10,
        eSetListDataMessage = 11,
        eSetListDataMessageReceipt = 12,
        eGetStringMessage = 13,
        eGetStringMessageReceipt = 14,
        eSetStringMessage = 15,
        eSetStringMessageReceipt = 16,
        eSendEventMessage = 17,
        eSendEventMessageReceipt = 18,
        eDataBlockInfo = 19,
        eDataBlock = 20,
        eAbortTransfer = 21,
        eGetFileListMessage = 65530,
        eGetFileListMessageReceipt = 65531,
        eGetFileMessage = 65532,
        eGetFileMessageReceipt = 65533,
        eSetFileMessage = 65534,
        eSetFileMessageReceipt = 65535,
    }

    /// <summary>
    /// Failure is 0, so default(MessageStatus) and a receipt without Status read as Failure.
    /// </summary>
    [ProtoContract(Name = @"MessageStatus")]
    public enum MessageStatus
    {
        Failure = 0,
        Success = 1,
        /// <summary>Set on receipts built offline from a configuration (device info and list manifests).</summary>
        Processed = 2,
        /// <summary>The requested data has not changed since the last request.</summary>
        MSGS_UNCHANGED = 3,
    }

    /// <summary>
    /// Insert is 0, the default(ListUpdateType) value.
    /// </summary>
    [ProtoContract(Name = @"ListUpdateType")]
    public enum ListUpdateType
    {
        Insert = 0,
        Update = 1,
        Delete = 2
    }

    /// <summary>
    /// Where a file lives on the device. 1 to 5 follow the script API numbering (1=USB, 2=SD,
    /// 3=ScriptFolder, 4=raw path, 5=CustomerExtensions). Starts at 1, so default(FileLocation) is 0
    /// and names no member.
    /// </summary>
    [ProtoContract(Name = @"FileLocation")]
    public enum FileLocation
    {
        eUsbStick = 1,
        eSDCard = 2,
        eScriptFolder = 3,
        RawPath = 4,
        CustomerExtensions = 5,
        TempLocation = 6,
        ExtendedTemporary = 7,
        /// <summary>Not a real file: the device answers or consumes the named item itself (keys, licences, OTP).</summary>
        Virtual = 8,
        FileSystem = 9,
        /// <summary>255 is set apart from the storage locations.</summary>
        eFirmwareLoad = 255
    }

    /// <summary>
    /// What a SendEventMessage asks the device to do. EventKey carries the key code, the packed
    /// touch position or the event id.
    /// </summary>
    [ProtoContract(Name = @"EventMessageTypes")]
    public enum EventMessageTypes
    {
        GeneralPurpose = 0,
        KeyPress = 1,
        KeyRelease = 2,
        TouchDown = 3,
        TouchMove = 4,
        TouchUp = 5,
        MSG_ID_EVENT_REBOOT_VP = 6,
        MSG_ID_EVENT_ENTER_LOADER = 7,
    }

    /// <summary>
    /// What a SetFileMessage does with the named file: WriteFile sends the file data after the
    /// request, DeleteFile sends none.
    /// </summary>
    [ProtoContract(Name = @"SetFileMessageType")]
    public enum SetFileMessageType
    {
        WriteFile = 0,
        DeleteFile = 1,
    }

    /// <summary>
    /// The device list managers. Numbers shared with the object model list types are kept
    /// (None is 0 here); custom lists start at 1000, FileInformation (formerly FileInfo) is 999.
    /// </summary>
    [ProtoContract(Name = @"ListManagerType")]
    public enum ListManagerType
    {
        NoList = -3,
        NotInitialized = -2,
        UnknownListManagerType = -1,
        None = 0,
        BDPhonePriority = 1,
        BDAudioPriority = 2,
        CANAddressInfo = 3,
        BDDataPriority = 4,
        MapsTrackInfo = 5,
        MapTrack0 = 6,
        MapTrack1 = 7,
        MapTrack2 = 8,
        MapTrack3 = 9,
        MapTrack4 = 10,
        MapTrack5 = 11,
        MapTrack6 = 12,
        MapTrack7 = 13,
        MapTrack8 = 14,
        MapTrack9 = 15,
        MapTrack10 = 16,
        MapTrackMax = 17,
        WayPoints = 18,
        PhoneBook = 19,
        IncomingCall = 20,
        OutgoingCall = 21,
        MissedCall = 22,
        BuddyList = 23,
        TextMessage = 24,
        Dm1List = 25,
        Dm2List = 26,
        JensenRadioLineOut = 27,
        JensenRadioAudioProfile = 28,
        JensenRadioMacroPreset = 29,
        JensenRadioUSB = 30,
        JensenRadioAuxillaryInput = 31,
        JensenRadioDataDevice = 32,
        WiFiNetworkList = 33,
        Playlists = 34,
        QueuedSongs = 35,
        Songs = 36,
        MediaSources = 37,
        SongHistory = 38,
        NowPlayingSong = 39,
        SearchHistory = 40,
        Artists = 41,
        Albums = 42,
        Genres = 43,
        DiscoveredStationsAM = 44,
        DiscoveredStationsFM = 45,
        FavoriteStationsAM = 46,
        FavoriteStationsFM = 47,
        EqualizerBands = 48,
        DisplayLines = 49,
        RadioStatus = 50,
        ZoneStatus = 51,
        MapCustomPointsOfInterest = 52,
        MapPointOfInterestCategories = 53,
        MapSearchResults = 54,
        MapPreviousDestinations = 55,
        MapSearchData = 56,
        MapRouteSteps = 57,
        BTDiscoveredDevices = 58,
        BTDiscoveredDevices2 = 59,
        BluetoothAddDeviceList = 60,
        BluetoothDeviceInfo = 61,
        BluetoothDeviceList = 62,
        BluetoothDeviceList2 = 63,
        BluetoothDevicesConnected = 64,
        BluetoothFolderList = 65,
        BluetoothHandsFreeConnnectedList = 66,
        BluetoothHandsFreeNewDevicesList = 67,
        BluetoothHandsFreeSavedDevicesList = 68,
        BluetoothIncomingCall = 69,
        BluetoothMediaAddDeviceList = 70,
        BluetoothMediaConnectedDevicesList = 71,
        BluetoothMediaCoverArtList = 72,
        BluetoothMediaItemList = 73,
        BluetoothMediaNewDevicesList = 74,
        BluetoothMediaPlayerList = 75,
        BluetoothMediaSavedDevicesList = 76,
        BluetoothMissedCall = 77,
        BluetoothOutgoingCall = 78,
        BluetoothPhoneBook = 79,
        BluetoothPhoneBookList = 80,
        BluetoothTextMessageList = 81,
        BluetoothTexts = 82,
        Boolean = 83,
        CANAddressInfoList = 84,
        CloudReleaseInfoList = 85,
        ConfiguredCamera = 86,
        ConnectedDisplay30 = 87,
        ConnectedNetworkInfo = 88,
        ConnectedWiFiNetworkInfoType = 89,
        CustomPOI = 90,
        Device = 91,
        Dm1FaultList = 92,
        Dm2FaultList = 93,
        FOLDER = 94,
        Favorites = 95,
        FavoritesList = 96,
        Ffavorites = 97,
        FileInfoList = 98,
        GoProCameraList = 99,
        GoProFileList = 100,
        GoProVideoList = 101,
        GraphicPath = 102,
        Hardware = 103,
        HeadsetDeviceList = 104,
        HeadsetDeviceList2 = 105,
        HeadsetDiscoveredDevices = 106,
        HeadsetDiscoveredDevices2 = 107,
        History = 108,
        J1939DTCActiveList = 109,
        J1939DTCPreviousList = 110,
        LaneInformation = 111,
        MEDIA_ITEM = 112,
        MapBuddyList = 113,
        MapLaneInformation = 114,
        MapRoutes = 115,
        MapSatellitesInfo = 116,
        MapSearchHistory = 117,
        MapTrailSearchHistory = 118,
        MapTrailSearchResults = 119,
        MapWayPoints = 120,
        MasterAudioType = 121,
        MediaActiveSources = 122,
        MediaAppAlbumListType = 123,
        MediaAppArtistListType = 124,
        MediaAppGenreList = 125,
        MediaAppLongListObjectType = 126,
        MediaAppMasterAudioList = 127,
        MediaAppNowPlayingSongType = 128,
        MediaAppPlayListType = 129,
        MediaAppQueryType = 130,
        MediaAppRadioData = 131,
        MediaAppRadioDiversityData = 132,
        MediaAppSearchResultsType = 133,
        MediaAppSongType = 134,
        MediaAppSongTypeContent = 135,
        MediaAppZoneAudioList = 136,
        NOW_PLAYING = 137,
        Navigation = 138,
        NavigationSatelliteList = 139,
        NewContent = 140,
        PLAYER = 141,
        POICategories = 142,
        POIList = 143,
        PdfOutline = 144,
        PdfOutlineList = 145,
        PdfSearchList = 146,
        PdfSearchResults = 147,
        PhoneBookFavoriteContactList = 148,
        PhoneBookMostRecentList = 149,
        PhoneBookPairedList = 150,
        PhoneBook_Incoming = 151,
        PhoneBook_Missed = 152,
        PhoneBook_Outgoing = 153,
        PlayedTracksNewContent = 154,
        PreferredPlayedTracks = 155,
        PreferredUpcomingTracks = 156,
        PreviousTracks = 157,
        ReadWrite = 158,
        RouteSteps = 159,
        Row = 160,
        SarchResults = 161,
        SavedWifiNetworks = 162,
        SavedWifiNetworksType = 163,
        SearchData = 164,
        TextListString1 = 165,
        TextListString2 = 166,
        TextListString3 = 167,
        TextListString4 = 168,
        TextListString5 = 169,
        TextListString6 = 170,
        TrackInfoList = 171,
        TrackNumbers = 172,
        TrailHead = 173,
        TrailSearchHistory = 174,
        TrailSearchResults = 175,
        Trip = 176,
        TripHistory = 177,
        UDSApprovedIds = 178,
        UdsApprovedNodeList = 179,
        UdsDtcList = 180,
        UdsNodeList = 181,
        UpcomingTracks = 182,
        UsbDevice = 183,
        UsbDevicesType = 184,
        VectorCANDtcs = 185,
        VectorCANNodes = 186,
        WayPointList = 187,
        WiFiNetworksInfoType = 188,
        WiFiServerListData = 189,
        eAlbums = 190,
        eAppleMusic = 191,
        eArtists = 192,
        eDiscoveredStationsAM = 193,
        eDiscoveredStationsDAB = 194,
        eDiscoveredStationsFM = 195,
        eDisplayLines = 196,
        eFavoriteStationsAM = 197,
        eFavoriteStationsDAB = 198,
        eFavoriteStationsFM = 199,
        eMasterAudio = 200,
        eMediaSources = 201,
        eNowPlayingSong = 202,
        ePlaylist = 203,
        ePodcasts = 204,
        eRadioDiversityStatus = 205,
        eRadioStatus = 206,
        eSongHistory = 207,
        eSongQueue = 208,
        eSongs = 209,
        eZoneAudio = 210,
        CustomList = 997,
        CustomMin = 998,
        FileInformation = 999,
        CustomList000 = 1000,
        CustomList001 = 1001,
        CustomList002 = 1002,
        CustomList003 = 1003,
        CustomList004 = 1004,
        CustomList005 = 1005,
        CustomList006 = 1006,
        CustomList007 = 1007,
        CustomList008 = 1008,
        CustomList009 = 1009,
        CustomList010 = 1010,
        CustomList011 = 1011,
        CustomList012 = 1012,
        CustomList013 = 1013,
        CustomList014 = 1014,
        CustomList015 = 1015,
        CustomList016 = 1016,
        CustomList017 = 1017,
        CustomList018 = 1018,
        CustomList019 = 1019,
        CustomMax = 1020
    }
}
