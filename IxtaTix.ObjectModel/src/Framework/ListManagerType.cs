/*
 * Numbers the kinds of list a list manager can hold. None is -1, so the zero value and
 * default(ListManagerType) is BluetoothDevice. MapTrack0 to MapTrack10 run 6 to 16 in step, so a
 * track index is the value minus 6, and MapTrackMax at 17 is one past the last track. CustomList0
 * to CustomList9 run 1000 to 1009, so a custom list index is the value minus 1000.
 */
namespace IxtaTix.ObjectModel.Framework
{
    public enum ListManagerType
    {
        None = -1,
        BluetoothDevice = 0,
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
        /// <summary>
        /// Because FileInformation shares the value 999, ToString on this value may give either
        /// name, while parsing either name gives 999.
        /// </summary>
        FileInfo = 999,
        // The name list files use since FileInfo was renamed.
        FileInformation = FileInfo,

        CustomList0 = 1000,
        CustomList1 = 1001,
        CustomList2 = 1002,
        CustomList3 = 1003,
        CustomList4 = 1004,
        CustomList5 = 1005,
        CustomList6 = 1006,
        CustomList7 = 1007,
        CustomList8 = 1008,
        CustomList9 = 1009

    };
}
