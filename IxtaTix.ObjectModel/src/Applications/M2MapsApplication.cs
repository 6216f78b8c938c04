/*
 * Describes the mapping application to the configuration tool. The constructor fills the inherited
 * Actions, Events, Variables, ReservedStrings, Lists and programming collections, and gives each
 * action a data type string that GetActionList later turns into an option list. GetActionList
 * builds the string option list from the current configuration and caches it in a static field
 * shared by all instances. Initialize swaps an empty data placeholder for an M2MapData and adds
 * missing waypoint icons to the shared image cache. Validate and GatherFonts later fetch and cast
 * that data, so they depend on Initialize having run for the entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.ComponentModel;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Utility;
using IxtaTix.Core.ProtoConduit;
using IxtaTix.ObjectModel.Properties;
using IxtaTix.ObjectModel.Programming;
using IxtaTix.ObjectModel.GaugeInformation;
using IxtaTix.ObjectModel.CultureInformation;
using IxtaTix.ObjectModel.HardwareDefinitions;

namespace IxtaTix.ObjectModel.Applications
{
    /// <summary>
    /// A class that describes a m2 maps application.
    /// </summary>
    public class M2MapsApplication : HardwareApplication
    {
        /// <summary>
        /// The static caches
        /// </summary>
        private static CachedObject cachedStringList = new CachedObject(null);
        
        /// <summary>
        /// The type string used to identify a action that accepts a string variable as data.
        /// </summary>
        public const string StringType = "StringIDs";
        /// <summary>
        /// Name of the maps application
        /// </summary>
        public const string MapsApplicationName = "M2MapsApp";
        /// <summary>
        /// A type describing screen pan map data.
        /// </summary>
        public const string ScreenPanMapDataData = "ScreenPanMapData";
        /// <summary>
        /// A type describing track information.
        /// </summary>
        public const string TrackInfoData = "TrackInfo";

        /// <summary>
        /// A type describing a waypoint.
        /// </summary>
        public const string WaypointData = "WayPoint";

        /// <summary>
        /// The type string used to identify a action that accepts a search type as data.
        /// </summary>
        public const string SearchType = "SearchType";
        /// <summary>
        /// The type string used to identify a action that accepts a start trip type as data.
        /// </summary>
        public const string StartTripType = "StartTripType";
        /// <summary>
        /// The type string used to identify a action that accepts a calculate source type as data.
        /// </summary>
        public const string CalculateSourceType = "CalculateSource";
        /// <summary>
        /// The type string used to identify a action that accepts a save trip source type as data.
        /// </summary>
        public const string SaveTripSource = "SaveTripSource";
        /// <summary>
        /// The type string used to identify a action that accepts a end trip type as data.
        /// </summary>
        public const string EndTripType = "EndTripType";
        /// <summary>
        /// The type string used to identify a action that accepts a destination type as data.
        /// </summary>
        public const string DestinationType = "DestinationType";

        /// <summary>
        /// Initializes a new m2 maps application object
        /// </summary>
        public M2MapsApplication()
            : base(MapsApplicationName, "Mapping Application")
        {
            RequiresLegacyFileSupport = false;
            OnlyInAllInstallation = true;
            // Add actions.
            Actions.Add(new HardwareAction("PanMap", ScreenPanMapDataData, string.Empty) { ActionDataHelpText = "Pan the map.", ActionDataType = typeof(ScreenPanMapData) });
            // The second argument is the data type string that GetActionList switches on.
            // EMPTY_TYPE matches no branch there and falls through to the base list, as does the
            // ScreenPanMapData type of PanMap above. StringType actions such as AddTrack below get
            // the cached reserved-string list instead.
            Actions.Add(new HardwareAction("ZoomIn", EMPTY_TYPE, string.Empty));
            Actions.Add(new HardwareAction("ZoomOut", EMPTY_TYPE, string.Empty));
            // AddTrack, AddWaypoint and LoadMapData take StringType data, so the designer offers
            // every reserved string of the current configuration, sorted by name, as their
            // argument.
            Actions.Add(new HardwareAction("AddTrack", StringType, string.Empty));
            Actions.Add(new HardwareAction("AddWaypoint", StringType, string.Empty));
            Actions.Add(new HardwareAction("RemoveSelectedTrack", EMPTY_TYPE, string.Empty));
            Actions.Add(new HardwareAction("RemoveSelectedWaypoint", EMPTY_TYPE, string.Empty));
            Actions.Add(new HardwareAction("ClearCurrentTrack", EMPTY_TYPE, string.Empty));
            Actions.Add(new HardwareAction("AddTrackSlot", EMPTY_TYPE, string.Empty));
            Actions.Add(new HardwareAction("LoadMapData", StringType, string.Empty));
            Actions.Add(new HardwareAction("SelectWaypoint", EMPTY_TYPE, string.Empty));
            Actions.Add(new HardwareAction("DeSelectWaypoint", EMPTY_TYPE, string.Empty));
            // The trip, search and destination actions from here on each use one of the fixed
            // option lists built in GetActionList. For example, NNGStartTrip offers Start New Trip
            // (0) or Restart Trip (1), and NNGEndTrip offers End Current Trip Segment (0) or End
            // Entire Trip (1).
            Actions.Add(new HardwareAction("NNGStartTrip", StartTripType, string.Empty));
            Actions.Add(new HardwareAction("NNGEndTrip", EndTripType, string.Empty));
            // The three search actions and NNGSelectSearchResult share SearchType, so all four
            // offer the same choices: Search Address (0), Search POI Near Current (1) and
            // SearchGasStationNearby (2). Only the help text tells them apart in the designer.
            Actions.Add(new HardwareAction("NNGPrepareFilter", SearchType, string.Empty) { ActionDataHelpText = "Copy search data filter column text to filter string variable." });
            Actions.Add(new HardwareAction("NNGSearch", SearchType, string.Empty) { ActionDataHelpText = "Copy filter string variable text to search data filter column and perform search." });
            Actions.Add(new HardwareAction("NNGSearchStartsWith", SearchType, string.Empty) { ActionDataHelpText = "Copy filter string variable text to search data filter column and perform search." });
            Actions.Add(new HardwareAction("NNGCalculateTrip", EMPTY_TYPE, string.Empty));
            Actions.Add(new HardwareAction("NNGSelectSearchResult", SearchType, string.Empty) { ActionDataHelpText = "Copy search result text to search data filter column." });
            Actions.Add(new HardwareAction("NNGClearSearchResults", EMPTY_TYPE, string.Empty) { ActionDataHelpText = "Clear search result list." });
            Actions.Add(new HardwareAction("NNGPauseTrip", EMPTY_TYPE, string.Empty));
            Actions.Add(new HardwareAction("NNGUnPauseTrip", EMPTY_TYPE, string.Empty));
            Actions.Add(new HardwareAction("NNGUpdateSelectedWaypoint", StringType, string.Empty));
            // NNGAddWaypoint, NNGAddToTrip and NNGInsertToTrip share CalculateSourceType. Each
            // picks its source from Search Results, Favorites, History, TouchGeo or NewRoute,
            // numbered 0 to 4 in that order.
            Actions.Add(new HardwareAction("NNGAddWaypoint", CalculateSourceType, string.Empty));
            Actions.Add(new HardwareAction("NNGRemovePreviousDestination", EMPTY_TYPE, string.Empty));
            Actions.Add(new HardwareAction("NNGGenerateUpdateFingerprint", EMPTY_TYPE, string.Empty));
            Actions.Add(new HardwareAction("NNGSelectVisiblePOI", EMPTY_TYPE, string.Empty));
            Actions.Add(new HardwareAction("NNGSwapSearchResults", EMPTY_TYPE, string.Empty));
            Actions.Add(new HardwareAction("NNGGetTripDistanceAndTime", EMPTY_TYPE, string.Empty));
            Actions.Add(new HardwareAction("NNGPickLocation", EMPTY_TYPE, string.Empty));
            Actions.Add(new HardwareAction("NNGClearNewTrip", EMPTY_TYPE, string.Empty));
            // NNGSaveTrip is the only action that uses SaveTripSource, choosing Save Current Trip
            // (0) or Save New Trip (1).
            Actions.Add(new HardwareAction("NNGSaveTrip", SaveTripSource, string.Empty));
            Actions.Add(new HardwareAction("NNGAddToTrip", CalculateSourceType, string.Empty));
            Actions.Add(new HardwareAction("NNGPrepareEditTrip", EMPTY_TYPE, string.Empty));
            Actions.Add(new HardwareAction("NNGPromoteTrip", EMPTY_TYPE, string.Empty));
            Actions.Add(new HardwareAction("NNGDemoteTrip", EMPTY_TYPE, string.Empty));
            // NNGImportRoute, and NNGGetCurrentFavoriteName further down, take StringType data
            // like AddTrack, so they draw on the same static string cache.
            Actions.Add(new HardwareAction("NNGImportRoute", StringType, string.Empty));
            Actions.Add(new HardwareAction("NNGExportRoute", EMPTY_TYPE, string.Empty));
            Actions.Add(new HardwareAction("NNGExportAllRoutes", EMPTY_TYPE, string.Empty));
            Actions.Add(new HardwareAction("NNGUpdateRouteModeCurrent", EMPTY_TYPE, string.Empty));
            Actions.Add(new HardwareAction("NNGUpdateRouteModeAll", EMPTY_TYPE, string.Empty));
            Actions.Add(new HardwareAction("NNGGetCurrentFavoriteName", StringType, string.Empty));
            Actions.Add(new HardwareAction("AssignSelectedLeader", EMPTY_TYPE, string.Empty));
            Actions.Add(new HardwareAction("ClearLeader", EMPTY_TYPE, string.Empty));
            Actions.Add(new HardwareAction("NNGSelectVisibleFavorites", EMPTY_TYPE, string.Empty));
            Actions.Add(new HardwareAction("NNGRemoveFromTrip", EMPTY_TYPE, string.Empty));
            Actions.Add(new HardwareAction("NNGClearSearchData", EMPTY_TYPE, string.Empty) { ActionDataHelpText = "Clear search data from current until last row." });
            Actions.Add(new HardwareAction("NNGInsertToTrip", CalculateSourceType, string.Empty));
            Actions.Add(new HardwareAction("NNGReserved", EMPTY_TYPE, string.Empty));
            // NNGSetDestinationType is the only action using DestinationType: Hard Destination
            // (0), Soft Destination (1) or Toggle (2). The first two share their numbers with the
            // NNGDestinationType variable table registered further down.
            Actions.Add(new HardwareAction("NNGSetDestinationType", DestinationType, string.Empty));
            Actions.Add(new HardwareAction("NNGSkipDestination", EMPTY_TYPE, string.Empty));
            // Add events.
            Events.Add("Screen.TrackSlotReady", new HardwareEvent("Screen.TrackSlotReady"));
            // Each event is stored under a dictionary key and is also given a hardware name. For
            // most entries these two strings are the same.
            Events.Add("Screen.TrackFull", new HardwareEvent("Screen.TrackFull"));
            Events.Add("Maps.BeginRenderScene", new HardwareEvent("Maps.BeginRenderScene"));
            Events.Add("Maps.EndRenderScene", new HardwareEvent("Maps.EndRenderScene"));
            Events.Add("Maps.LoadBegin", new HardwareEvent("Maps.LoadBegin"));
            Events.Add("Maps.LoadCompleted", new HardwareEvent("Maps.LoadCompleted"));
            Events.Add("Maps.RouteCalculateBegin", new HardwareEvent("Maps.RouteCalculateBegin"));
            Events.Add("Maps.RouteCalculateEnd", new HardwareEvent("Maps.RouteCalculateEnd"));
            Events.Add("Maps.RouteDestinationInfoUpdated", new HardwareEvent("Maps.RouteDestinationInfoUpdated"));
            Events.Add("Maps.RouteTurnInfoUpdated", new HardwareEvent("Maps.RouteTurnInfoUpdated"));
            Events.Add("Maps.RouteApproachingTurn", new HardwareEvent("Maps.RouteApproachingTurn"));
            Events.Add("Maps.RouteTurnComplete", new HardwareEvent("Maps.RouteTurnComplete"));
            Events.Add("Maps.RouteDestinationReached", new HardwareEvent("Maps.RouteDestinationReached"));
            Events.Add("Maps.BeginSearch", new HardwareEvent("Maps.BeginSearch"));
            Events.Add("Maps.EndSearch", new HardwareEvent("Maps.EndSearch"));
            // Here the key and the hardware name differ: the entry is found in Events as
            // Maps.Ready, while the HardwareEvent itself carries Maps.NNGMapsReady. The four route
            // import and export events below follow the same pattern, with the extra prefix only
            // in the hardware name.
            Events.Add("Maps.Ready", new HardwareEvent("Maps.NNGMapsReady"));
            Events.Add("Maps.RouteStopReached", new HardwareEvent("Maps.RouteStopReached"));
            Events.Add("Maps.ImportRouteComplete", new HardwareEvent("Maps.NNGImportRouteComplete"));
            Events.Add("Maps.ImportRouteError", new HardwareEvent("Maps.NNGImportRouteError"));
            Events.Add("Maps.ExportRouteComplete", new HardwareEvent("Maps.NNGExportRouteComplete"));
            Events.Add("Maps.ExportRouteError", new HardwareEvent("Maps.NNGExportRouteError"));
            // Add variables.
            Variables.Add("scalePixels", new HardwareVariable("Maps.ScalePixels", 100d, true, "raw"));
            // Variables map a short key, such as lat, to a hardware variable name, such as
            // Maps.Latitude. The constructors in this block take one of these argument sets: a
            // name alone; a name and a flag; a name and a number; a name, number and flag; or
            // those three plus a unit string such as raw, m, sec or da.
            Variables.Add("lat", new HardwareVariable("Maps.Latitude", true));
            Variables.Add("lon", new HardwareVariable("Maps.Longitude", true));
            Variables.Add("opMode", new HardwareVariable("Maps.OpMode", true));
            Variables.Add("panlat", new HardwareVariable("Maps.PanningLatitude", false));
            Variables.Add("panlon", new HardwareVariable("Maps.PanningLongitude", false));
            Variables.Add("status", new HardwareVariable("Maps.Status", false));
            Variables.Add("cog", new HardwareVariable("Maps.COG", 0d, false, "raw"));
            Variables.Add("mode", new HardwareVariable("Maps.Mode", 1d, true));
            Variables.Add("trackPointsPerPath", new HardwareVariable("Maps.PointsPerTrackPath", 500d, true, "raw"));
            Variables.Add("trackWidth", new HardwareVariable("Maps.TrackWidth", 2d, true, "raw"));
            Variables.Add("trackMinimumDistance", new HardwareVariable("Maps.TrackMinimumDistance", 5d, true, "m"));
            Variables.Add("zoomLevel", new HardwareVariable("Maps.ZoomLevel", 13d, true, "raw"));
            Variables.Add("maximumerror", new HardwareVariable("Maps.MaximumError", 1.5, true, "m"));
            Variables.Add("trackFullPoints", new HardwareVariable("Maps.TrackFullPoints", 9900d, true, "raw"));
            // The trails and maps dates are each held as three separate variables, year, month and
            // day, and each is passed 0 and the raw unit.
            Variables.Add("trailsYear", new HardwareVariable("Maps.TrailsYear", 0d, false, "raw"));
            Variables.Add("trailsMonth", new HardwareVariable("Maps.TrailsMonth", 0d, false, "raw"));
            Variables.Add("trailsDay", new HardwareVariable("Maps.TrailsDay", 0d, false, "raw"));
            Variables.Add("mapsYear", new HardwareVariable("Maps.MapsYear", 0d, false, "raw"));
            Variables.Add("mapsMonth", new HardwareVariable("Maps.MapsMonth", 0d, false, "raw"));
            Variables.Add("mapsDay", new HardwareVariable("Maps.MapsDay", 0d, false, "raw"));
            Variables.Add("altitude", new HardwareVariable("Maps.Altitude", 0d, false, "m"));
            Variables.Add("mapsDate", new HardwareVariable("Maps.Date", 0d, false, "da"));
            Variables.Add("mapsTime", new HardwareVariable("Maps.Time", 0d, false, "sec"));
            // A variable that carries an enumeration is built into a local first, added to
            // Variables, and then given its EnumerationValues table through that local.
            HardwareVariable standard = new HardwareVariable("Maps.Standard", 4d, true);
            Variables.Add("std", standard);
            // The 4 passed to the constructor above is the InternationalDay entry of this table.
            standard.EnumerationValues.Add(1, "UsNight");
            standard.EnumerationValues.Add(2, "UsDay");
            standard.EnumerationValues.Add(3, "InternationalNight");
            standard.EnumerationValues.Add(4, "InternationalDay");
            Variables.Add("grid", new HardwareVariable("Maps.ShowGrids", 0d, true));
            Variables.Add("text", new HardwareVariable("Maps.ShowText", 1d, true));
            Variables.Add("wpt", new HardwareVariable("Maps.ShowWaypoint", 1d, true));
            Variables.Add("trk", new HardwareVariable("Maps.ShowTrack", 1d, true));
            Variables.Add("aids", new HardwareVariable("Maps.ShowNavAids", 1d, true));
            Variables.Add("wptName", new HardwareVariable("Maps.ShowWaypointName", 1d, true));
            Variables.Add("contour", new HardwareVariable("Maps.SafetyContour", 2d, true));
            Variables.Add("depthContour", new HardwareVariable("Maps.DepthContour", 5d, true));
            Variables.Add("lockedLat", new HardwareVariable("Maps.LockedLatitude"));
            Variables.Add("lockedLon", new HardwareVariable("Maps.LockedLongitude"));
            Variables.Add("lockedMin", new HardwareVariable("Maps.LockedMinimum", 2d));
            Variables.Add("extraData", new HardwareVariable("Maps.HasExtraData"));
            Variables.Add("trackResolution", new HardwareVariable("Maps.TrackResolution", 0.001));
            Variables.Add("mediaPriority", new HardwareVariable("Maps.MediaPriority", false));
            Variables.Add("showMapsRegion", new HardwareVariable("Maps.ShowMapRegions", 0d, false, "raw"));
            Variables.Add("mapsFramesPerSecond", new HardwareVariable("Maps.FramesPerSecond", 0d, false, "raw"));
            Variables.Add("scale", new HardwareVariable("Maps.Scale", 4096d, true, "m"));
            // This variable is registered under the System prefix rather than Maps, yet it is part
            // of this application's variable set.
            Variables.Add("ignitionstatus", new HardwareVariable("System.IgnitionStatus", 0d, true, "raw"));
            Variables.Add("LoadPercentComplete", new HardwareVariable("Maps.LoadPercentComplete", 0d, true));
            // The load-state table runs from 0, NotLoading, to 4, LoadNeedsFirmwareUpdate. The
            // number passed to the constructor, 0, is the NotLoading entry.
            HardwareVariable LoadMapState = new HardwareVariable("Maps.MapLoadState", 0d, false, "raw");
            Variables.Add("LoadMapState", LoadMapState);
            LoadMapState.EnumerationValues.Add(0, "NotLoading");
            LoadMapState.EnumerationValues.Add(1, "LoadError");
            LoadMapState.EnumerationValues.Add(2, "LoadInProgress");
            LoadMapState.EnumerationValues.Add(3, "LoadNeedsRestart");
            LoadMapState.EnumerationValues.Add(4, "LoadNeedsFirmwareUpdate");
            Variables.Add("touchedLatitude", new HardwareVariable("Maps.TouchLat"));
            Variables.Add("touchedLongitude", new HardwareVariable("Maps.TouchLon"));
            // These touch variables use the Touch prefix. Further Touch entries are added near the
            // end of this block: a count, a second X and Y pair, and a touch ID.
            Variables.Add("touch.screenobject.id", new HardwareVariable("Touch.ScreenObject.ID"));
            Variables.Add("touch.current.x", new HardwareVariable("Touch.Current.X"));
            Variables.Add("touch.current.y", new HardwareVariable("Touch.Current.Y"));
            Variables.Add("closestWptDistance", new HardwareVariable("Maps.ClosestWaypointDistance"));
            Variables.Add("closestWptIndex", new HardwareVariable("Maps.ClosestWaypointIndex"));
            // Auto zoom has four levels, from 0 (Off) to 3 (Far). The constructor's number, 1, is
            // the Auto Zoom Near entry.
            HardwareVariable NNGAutoZoom = new HardwareVariable("Maps.NNGAutoZoom", 1d, true, "raw");
            Variables.Add("NNGAutoZoom", NNGAutoZoom);
            NNGAutoZoom.EnumerationValues.Add(0, "Auto Zoom Off");
            NNGAutoZoom.EnumerationValues.Add(1, "Auto Zoom Near");
            NNGAutoZoom.EnumerationValues.Add(2, "Auto Zoom Normal");
            NNGAutoZoom.EnumerationValues.Add(3, "Auto Zoom Far");
            // View type values are 1, 2 and 4, not consecutive, so a value of 3 has no label in
            // this table. The constructor's number, 1, is 2D Map.
            HardwareVariable NNGViewType = new HardwareVariable("Maps.NNGViewType", 1d, true);
            Variables.Add("NNGViewType", NNGViewType);
            NNGViewType.EnumerationValues.Add(1, "2D Map");
            NNGViewType.EnumerationValues.Add(2, "3D Map");
            NNGViewType.EnumerationValues.Add(4, "Bird View");
            Variables.Add("NNGRouteCalculationPercent", new HardwareVariable("Maps.NNGRouteCalculationPercent", 0d, false));
            Variables.Add("NNGMapsMaxSearchResult", new HardwareVariable("Maps.NNGMapsMaxSearchResult", 5d, false));
            // Route type values are powers of two from 1 to 32, with 16 absent. The constructor's
            // number, 1, is the Fastest entry.
            HardwareVariable NNGRouteType = new HardwareVariable("Maps.NNGRouteType", 1d, true);
            Variables.Add("NNGRouteType", NNGRouteType);
            NNGRouteType.EnumerationValues.Add(1, "Fastest");
            NNGRouteType.EnumerationValues.Add(2, "Shortest");
            NNGRouteType.EnumerationValues.Add(4, "Scenic");
            NNGRouteType.EnumerationValues.Add(8, "Avoid Highways");
            NNGRouteType.EnumerationValues.Add(32, "Avoid Tolls");
            Variables.Add("NNGMapsSpeed", new HardwareVariable("Maps.NNGMapsSpeed"));
            Variables.Add("NNGMapsHDOP", new HardwareVariable("Maps.NNGMapsHDOP"));
            Variables.Add("NNGMapsPDOP", new HardwareVariable("Maps.NNGMapsPDOP"));
            Variables.Add("NNGMapsVDOP", new HardwareVariable("Maps.NNGMapsVDOP"));
            Variables.Add("NNGMapsSatsUsed", new HardwareVariable("Maps.NNGMapsSatellitesUsed"));
            Variables.Add("NNGMapsSatsVisible", new HardwareVariable("Maps.NNGMapsSatellitesVisible"));
            // The distance and time variables carry m and sec units. The matching DistanceLabel
            // variables below carry an enumeration of Meters, Kilometers, Feet and Miles.
            Variables.Add("NNGMapsNextTurnDistance", new HardwareVariable("Maps.NNGMapsNextTurnDistance", 0d, false, "m"));
            Variables.Add("NNGMapsNextTurnTime", new HardwareVariable("Maps.NNGMapsNextTurnTime", 0d, false, "sec"));
            Variables.Add("NNGMapsNextPercent", new HardwareVariable("Maps.NNGMapsNextPercent"));
            Variables.Add("NNGMapsNextDirection", new HardwareVariable("Maps.NNGMapsNextDirection"));
            Variables.Add("NNGMapsDestinationDistance", new HardwareVariable("Maps.NNGMapsDestinationDistance", 0d, false, "m"));
            Variables.Add("NNGMapsDestinationTime", new HardwareVariable("Maps.NNGMapsDestinationTime", 0d, false, "sec"));
            Variables.Add("NNGMapRouteViewX", new HardwareVariable("Maps.NNGMapRouteViewX"));
            Variables.Add("NNGMapRouteViewY", new HardwareVariable("Maps.NNGMapRouteViewY"));
            Variables.Add("NNGMapRouteViewWidth", new HardwareVariable("Maps.NNGMapRouteViewWidth"));
            Variables.Add("NNGMapRouteViewHeight", new HardwareVariable("Maps.NNGMapRouteViewHeight"));
            // Values 1 to 35 hold general states and most maneuvers, and 129 and 130 hold the side
            // streets. The entries at 162 and above are right-hand versions of left-hand entries
            // in the low range, each exactly 150 higher: Turn Left 13 and Turn Right 163, or
            // U-Turn Left 25 and U-Turn Right 175. The constructor's number, 1, is No Information.
            HardwareVariable NNGManeuverType = new HardwareVariable("Maps.NNGManeuverType", 1d, false);
            Variables.Add("NNGManeuverType", NNGManeuverType);
            NNGManeuverType.EnumerationValues.Add(1, "No Information");
            NNGManeuverType.EnumerationValues.Add(2, "Direction To Destination");
            NNGManeuverType.EnumerationValues.Add(3, "Arrived");
            NNGManeuverType.EnumerationValues.Add(4, "Near Destination");
            NNGManeuverType.EnumerationValues.Add(5, "Arrive At Destination Off Road");
            NNGManeuverType.EnumerationValues.Add(6, "Off Route");
            NNGManeuverType.EnumerationValues.Add(7, "Off Map");
            NNGManeuverType.EnumerationValues.Add(8, "No Route");
            NNGManeuverType.EnumerationValues.Add(9, "Calculate Route");
            NNGManeuverType.EnumerationValues.Add(10, "Recalculate Route");
            NNGManeuverType.EnumerationValues.Add(11, "Follow Street");
            NNGManeuverType.EnumerationValues.Add(12, "Change Lane Left");
            NNGManeuverType.EnumerationValues.Add(13, "Turn Left");
            NNGManeuverType.EnumerationValues.Add(14, "Turn Left On Main Road");
            NNGManeuverType.EnumerationValues.Add(15, "Exit Right");
            NNGManeuverType.EnumerationValues.Add(16, "Exit Left");
            NNGManeuverType.EnumerationValues.Add(17, "Service Road Right");
            NNGManeuverType.EnumerationValues.Add(18, "Service Road Left");
            NNGManeuverType.EnumerationValues.Add(19, "Fork Left");
            NNGManeuverType.EnumerationValues.Add(20, "Fork Left Other");
            NNGManeuverType.EnumerationValues.Add(21, "Round About Turn Right");
            NNGManeuverType.EnumerationValues.Add(22, "Round About Rurn Left");
            NNGManeuverType.EnumerationValues.Add(23, "Square Turn Right");
            NNGManeuverType.EnumerationValues.Add(24, "Square Turn Left");
            NNGManeuverType.EnumerationValues.Add(25, "U-Turn Left");
            NNGManeuverType.EnumerationValues.Add(26, "Exit Round About Turn Right");
            NNGManeuverType.EnumerationValues.Add(27, "Exit Roud About Turn LEft");
            NNGManeuverType.EnumerationValues.Add(28, "Prepare to Turn Left");
            NNGManeuverType.EnumerationValues.Add(29, "Prepare to Round About");
            NNGManeuverType.EnumerationValues.Add(30, "Prepare to Square Turn");
            NNGManeuverType.EnumerationValues.Add(31, "Prepare to U-Turn Left");
            NNGManeuverType.EnumerationValues.Add(32, "Exit Right Ramp Up");
            NNGManeuverType.EnumerationValues.Add(33, "Exit Right Ramp Down");
            NNGManeuverType.EnumerationValues.Add(34, "Toll Booth");
            NNGManeuverType.EnumerationValues.Add(35, "IPD Area");
            NNGManeuverType.EnumerationValues.Add(129, "Side Street");
            NNGManeuverType.EnumerationValues.Add(130, "Prohibited Side Street");
            NNGManeuverType.EnumerationValues.Add(162, "Change Lane Right");
            NNGManeuverType.EnumerationValues.Add(163, "Turn Right");
            NNGManeuverType.EnumerationValues.Add(164, "Turn Right On Main Road");
            NNGManeuverType.EnumerationValues.Add(169, "Fork Right");
            NNGManeuverType.EnumerationValues.Add(170, "Fork Right Other");
            NNGManeuverType.EnumerationValues.Add(175, "U-Turn Right");
            NNGManeuverType.EnumerationValues.Add(178, "Prepare to Turn Right");
            NNGManeuverType.EnumerationValues.Add(181, "Prepare to U-Turn Right");
            Variables.Add("NNGRouteInProgress", new HardwareVariable("Maps.NNGRouteInProgress"));
            // The next-turn and destination distance labels use identical four-entry tables, and
            // each is passed 1, the Meters entry. A third copy follows later for the
            // next-destination distance.
            HardwareVariable NNGMapsNextTurnDistanceLabel = new HardwareVariable("Maps.NNGMapsNextTurnDistanceLabel", 1d, false);
            Variables.Add("NNGMapsNextTurnDistanceLabel", NNGMapsNextTurnDistanceLabel);
            NNGMapsNextTurnDistanceLabel.EnumerationValues.Add(1, "Meters");
            NNGMapsNextTurnDistanceLabel.EnumerationValues.Add(2, "Kilometers");
            NNGMapsNextTurnDistanceLabel.EnumerationValues.Add(3, "Feet");
            NNGMapsNextTurnDistanceLabel.EnumerationValues.Add(4, "Miles");
            HardwareVariable NNGMapsDestinationDistanceLabel = new HardwareVariable("Maps.NNGMapsDestinationDistanceLabel", 1d, false);
            Variables.Add("NNGMapsDestinationDistanceLabel", NNGMapsDestinationDistanceLabel);
            NNGMapsDestinationDistanceLabel.EnumerationValues.Add(1, "Meters");
            NNGMapsDestinationDistanceLabel.EnumerationValues.Add(2, "Kilometers");
            NNGMapsDestinationDistanceLabel.EnumerationValues.Add(3, "Feet");
            NNGMapsDestinationDistanceLabel.EnumerationValues.Add(4, "Miles");
            HardwareVariable NNGUnitSystem = new HardwareVariable("Maps.NNGUnitSystem", 1d, false);
            Variables.Add("NNGUnitSystem", NNGUnitSystem);
            NNGUnitSystem.EnumerationValues.Add(1, "Metric");
            NNGUnitSystem.EnumerationValues.Add(2, "Standard");
            // Language numbers are not consecutive: 9, 11 to 15 and other gaps have no entry, so
            // only the listed values have labels. The constructor's number, 4, is English US.
            HardwareVariable NNGLanguage = new HardwareVariable("Maps.NNGLanguage", 4d, false);
            Variables.Add("NNGLanguage", NNGLanguage);
            NNGLanguage.EnumerationValues.Add(0, "Undefined");
            NNGLanguage.EnumerationValues.Add(1, "Danish");
            NNGLanguage.EnumerationValues.Add(2, "German");
            NNGLanguage.EnumerationValues.Add(3, "English GB");
            NNGLanguage.EnumerationValues.Add(4, "English US");
            NNGLanguage.EnumerationValues.Add(5, "Spanish");
            NNGLanguage.EnumerationValues.Add(6, "Spanish US");
            NNGLanguage.EnumerationValues.Add(7, "French");
            NNGLanguage.EnumerationValues.Add(8, "Italian");
            NNGLanguage.EnumerationValues.Add(10, "Portuguese");
            NNGLanguage.EnumerationValues.Add(16, "Chinese");
            NNGLanguage.EnumerationValues.Add(20, "French Canadian");
            NNGLanguage.EnumerationValues.Add(24, "Polish");
            NNGLanguage.EnumerationValues.Add(26, "Hindi");
            NNGLanguage.EnumerationValues.Add(27, "Czech");
            NNGLanguage.EnumerationValues.Add(28, "Hungarian");
            HardwareVariable NNGSearchCategories = new HardwareVariable("Maps.NNGSearchCategories", 1d, false);
            Variables.Add("NNGSearchCategories", NNGSearchCategories);
            NNGSearchCategories.EnumerationValues.Add(1, "Country");
            NNGSearchCategories.EnumerationValues.Add(2, "State");
            NNGSearchCategories.EnumerationValues.Add(3, "City");
            NNGSearchCategories.EnumerationValues.Add(4, "Street");
            NNGSearchCategories.EnumerationValues.Add(5, "House Number");
            // Audio mode uses 1 for ON and 2 for OFF, so 0 has no label here.
            HardwareVariable NNGAudioMode = new HardwareVariable("Maps.NNGAudioMode", 1d, false);
            Variables.Add("NNGAudioMode", NNGAudioMode);
            NNGAudioMode.EnumerationValues.Add(1, "ON");
            NNGAudioMode.EnumerationValues.Add(2, "OFF");
            Variables.Add("NNGMapUseRouteViewRectangle", new HardwareVariable("Maps.NNGMapUseRouteViewRetangle"));
            Variables.Add("NNGMapIconIndex", new HardwareVariable("Maps.NNGMapIconIndex", 0d));
            Variables.Add("NNGVehicleOffsetX", new HardwareVariable("Maps.NNGVehicleOffsetX", false));
            Variables.Add("NNGVehicleOffsetY", new HardwareVariable("Maps.NNGVehicleOffsetY", false));
            Variables.Add("TimeZoneOffset", new HardwareVariable("Maps.TimeZoneOffset", false));
            Variables.Add("touch.current.count", new HardwareVariable("Touch.Current.Count"));
            Variables.Add("touch.current.x2", new HardwareVariable("Touch.Current.X2"));
            Variables.Add("touch.current.y2", new HardwareVariable("Touch.Current.Y2"));
            Variables.Add("touch.current.TouchID", new HardwareVariable("Touch.Current.TouchID"));
            // Update results run from 0, Successful, to 9, SamePackage, with 1 to 9 naming
            // distinct outcomes. The constructor's number, 0, is Successful.
            HardwareVariable NNGUpdateResult = new HardwareVariable("Maps.NNGUpdateResult", 0d, false);
            Variables.Add("NNGUpdateResult", NNGUpdateResult);
            NNGUpdateResult.EnumerationValues.Add(0, "Successful");
            NNGUpdateResult.EnumerationValues.Add(1, "CanNotStart");
            NNGUpdateResult.EnumerationValues.Add(2, "PathNotFound");
            NNGUpdateResult.EnumerationValues.Add(3, "InvalidPackage");
            NNGUpdateResult.EnumerationValues.Add(4, "ActivationNeeded");
            NNGUpdateResult.EnumerationValues.Add(5, "NotEnoughSpace");
            NNGUpdateResult.EnumerationValues.Add(6, "OlderPackage");
            NNGUpdateResult.EnumerationValues.Add(7, "NoPackageFound");
            NNGUpdateResult.EnumerationValues.Add(8, "AlreadyActivated");
            NNGUpdateResult.EnumerationValues.Add(9, "SamePackage");
            // Here 0 is labelled TrailsON and 1 is TrailsOFF, so 0 means on. The constructor's
            // number, 0, is the TrailsON entry.
            HardwareVariable OSMTrailState = new HardwareVariable("Maps.OSMTrailState", 0d, true);
            Variables.Add("OSMTrailState", OSMTrailState);
            OSMTrailState.EnumerationValues.Add(0, "TrailsON");
            OSMTrailState.EnumerationValues.Add(1, "TrailsOFF");
            // ZoomToFit and ZoomToFitTarget are built with the name-only constructor, so no number
            // is passed. Their tables run from 0 to 2 and from 0 to 1.
            HardwareVariable zoomToFit = new HardwareVariable("Maps.ZoomToFit");
            Variables.Add("ZoomToFit", zoomToFit);
            zoomToFit.EnumerationValues.Add(0, "ZoomToFitOff");
            zoomToFit.EnumerationValues.Add(1, "ZoomToFitOn");
            zoomToFit.EnumerationValues.Add(2, "ZoomToFitAndPan");
            HardwareVariable zoomToFitTarget = new HardwareVariable("Maps.ZoomToFitTarget");
            Variables.Add("ZoomToFitTarget", zoomToFitTarget);
            zoomToFitTarget.EnumerationValues.Add(0, "ZoomToFitLeader");
            zoomToFitTarget.EnumerationValues.Add(1, "ZoomToFitAll");
            Variables.Add("ZoomToFitPadding", new HardwareVariable("Maps.ZoomToFitPadding"));
            Variables.Add("ZoomToFitZoomLevel", new HardwareVariable("Maps.ZoomToFitZoomLevel"));
            Variables.Add("ZoomToFitPanLat", new HardwareVariable("Maps.ZoomToFitPanLat"));
            Variables.Add("ZoomToFitPanLon", new HardwareVariable("Maps.ZoomToFitPanLon"));
            Variables.Add("LeaderTrackEnabled", new HardwareVariable("Maps.LeaderTrackEnabled"));
            // The waypoint types 0 Standard, 1 Buddy and 2 Custom correspond by name to the
            // WayPoints, BuddyList and CustomPOI lists registered below.
            HardwareVariable wayPointType = new HardwareVariable("Maps.WayPointType");
            Variables.Add("WayPointType", wayPointType);
            wayPointType.EnumerationValues.Add(0, "WayPointStandard");
            wayPointType.EnumerationValues.Add(1, "WayPointBuddy");
            wayPointType.EnumerationValues.Add(2, "WayPointCustom");
            Variables.Add("NNGMapFilesFound", new HardwareVariable("Maps.NNGMapFilesFound"));
            // Touch geo types label a touched item as an address, a POI or a favourite. The
            // TouchGeo source offered for CalculateSourceType actions shares this name.
            HardwareVariable touchGeoType = new HardwareVariable("Maps.TouchGeoType");
            Variables.Add("TouchGeoType", touchGeoType);
            touchGeoType.EnumerationValues.Add(0, "TouchGeoAddress");
            touchGeoType.EnumerationValues.Add(1, "TouchGeoPOI");
            touchGeoType.EnumerationValues.Add(2, "TouchGeoFavorite");
            Variables.Add("NNGFavoritesVisible", new HardwareVariable("Maps.NNGFavoritesVisible"));
            Variables.Add("TouchGeoFavoriteIndex", new HardwareVariable("Maps.TouchGeoFavoriteIndex"));
            Variables.Add("NavSDKChartDetails", new HardwareVariable("Maps.NavSDKChartDetails", 115434d));
            // NFS mode runs from 0 (disabled) to 2 (server). The NFS address and CID reserved
            // strings registered below sit alongside it.
            HardwareVariable nfsMode = new HardwareVariable("Maps.NFSMode");
            Variables.Add("NFSMode", nfsMode);
            nfsMode.EnumerationValues.Add(0, "NFSDisabled");
            nfsMode.EnumerationValues.Add(1, "NFSClient");
            nfsMode.EnumerationValues.Add(2, "NFSServer");
            // Unlike the other entries, this key repeats the full hardware name,
            // Maps.NNGStatesAvailable, so a lookup in Variables must use that full string.
            Variables.Add("Maps.NNGStatesAvailable", new HardwareVariable("Maps.NNGStatesAvailable", 1d, true));
            // Destination types 0 (Hard) and 1 (Soft) match the first two choices of the
            // DestinationType action list. The Toggle choice, 2, has no entry here.
            HardwareVariable NNGDestinationType = new HardwareVariable("Maps.NNGDestinationType");
            Variables.Add("NNGDestinationType", NNGDestinationType);
            NNGDestinationType.EnumerationValues.Add(0, "Hard Destination");
            NNGDestinationType.EnumerationValues.Add(1, "Soft Destination");
            Variables.Add("NNGMapsNextDestinationTime", new HardwareVariable("Maps.NNGMapsNextDestinationTime", 0d, false, "sec"));
            Variables.Add("NNGMapsNextDestinationDistance", new HardwareVariable("Maps.NNGMapsNextDestinationDistance", 0d, false));
            HardwareVariable NNGMapsNextDestinationDistanceLabel = new HardwareVariable("Maps.NNGMapsNextDestinationDistanceLabel", 1d, false);
            Variables.Add("NNGMapsNextDestinationDistanceLabel", NNGMapsNextDestinationDistanceLabel);
            NNGMapsNextDestinationDistanceLabel.EnumerationValues.Add(1, "Meters");
            NNGMapsNextDestinationDistanceLabel.EnumerationValues.Add(2, "Kilometers");
            NNGMapsNextDestinationDistanceLabel.EnumerationValues.Add(3, "Feet");
            NNGMapsNextDestinationDistanceLabel.EnumerationValues.Add(4, "Miles");
            // Add reserved strings.
            ReservedStrings.Add("trailsDescription", new HardwareReservedString("Maps.TrailsDescription") { IncludedHardware = M2HardwareList });
            // This entry, the trailsDescription entry above and the next four set IncludedHardware
            // to the inherited M2HardwareList. The entries from configTool.Identifier on leave it
            // unset.
            ReservedStrings.Add("mapsDescription", new HardwareReservedString("Maps.MapsDescription") { IncludedHardware = M2HardwareList });
            ReservedStrings.Add("mapsExportPath", new HardwareReservedString("Maps.ExportPath") { IncludedHardware = M2HardwareList });
            ReservedStrings.Add("LoadProgressDescription", new HardwareReservedString("Maps.LoadProgressDescription") { IncludedHardware = M2HardwareList });
            // The two search text strings pass 128 as a second constructor argument. The other
            // reserved strings use the name-only constructor.
            ReservedStrings.Add("searchFilter", new HardwareReservedString("Maps.SearchFilter", 128) { IncludedHardware = M2HardwareList });
            ReservedStrings.Add("autoCompleteText", new HardwareReservedString("Maps.AutoCompleteText", 128) { IncludedHardware = M2HardwareList });
            // Validate finds this string by its hardware name, Version.ConfigTool.Identifier, not
            // by the configTool.Identifier key, and sets its DefaultValue to the configuration
            // identifier.
            ReservedStrings.Add("configTool.Identifier", new HardwareReservedString("Version.ConfigTool.Identifier"));
            ReservedStrings.Add("touchGeoDescription", new HardwareReservedString("Maps.TouchGeoDescription"));
            ReservedStrings.Add("nngPreviousDestinationDescription", new HardwareReservedString("Maps.NNGPreviousDestinationDescription"));
            ReservedStrings.Add("nngNextDestinationDescription", new HardwareReservedString("Maps.NNGNextDestinationDescription"));
            ReservedStrings.Add("TripDescription", new HardwareReservedString("Maps.TripDescription"));
            ReservedStrings.Add("NNGSoftwareVersion", new HardwareReservedString("Maps.NNGSoftwareVersion"));
            ReservedStrings.Add("NFSIPAddress", new HardwareReservedString("Maps.NFSIPAddress"));
            ReservedStrings.Add("NFSSd0CID", new HardwareReservedString("Maps.NFSSd0CID"));
            ReservedStrings.Add("NFSUsb0CID", new HardwareReservedString("Maps.NFSUsb0CID"));
            ReservedStrings.Add("NFSUsb1CID", new HardwareReservedString("Maps.NFSUsb1CID"));
            ReservedStrings.Add("NFSInternalCID", new HardwareReservedString("Maps.NFSInternalCID"));
            ReservedStrings.Add("NNGDatabaseVersion", new HardwareReservedString("Maps.NNGDatabaseVersion"));
            // Add Lists.
            Lists.Add("MapsTrackInfo", new HardwareList("MapsTrackInfo") { ListRowCount = 10, ListType = ListManagerType.GraphicPath });
            // Each list is given a row count: 10 track paths; 1000 each of waypoints, buddies,
            // custom POIs and route steps; 100 each of trip history, search results and
            // favourites; 10 search data rows; 50 POI categories; and 20 each for the new and
            // current routes.
            Lists.Add("WayPoints", new HardwareList("WayPoints") { ListRowCount = 1000, ListType = ListManagerType.WayPoints });
            Lists.Add("BuddyList", new HardwareList("BuddyList") { ListRowCount = 1000, ListType = ListManagerType.BuddyList });
            Lists.Add("CustomPOI", new HardwareList("CustomPOI") { ListRowCount = 1000, ListType = ListManagerType.POIList });
            Lists.Add("PreviousDestinations", new HardwareList("PreviousDestinations") { ListRowCount = 100, ListType = ListManagerType.TripHistory });
            Lists.Add("SearchResults", new HardwareList("SearchResults") { ListRowCount = 100, ListType = ListManagerType.SarchResults });
            Lists.Add("RouteSteps", new HardwareList("RouteSteps") { ListRowCount = 1000, ListType = ListManagerType.RouteSteps });
            // SearchData holds 10 rows. According to their help texts, NNGClearSearchData clears
            // it from the current row to the last, and NNGSearch copies text into its filter
            // column.
            Lists.Add("SearchData", new HardwareList("SearchData") { ListRowCount = 10, ListType = ListManagerType.SearchData });
            Lists.Add("PointOfInterestCategories", new HardwareList("PointOfInterestCategories") { ListRowCount = 50, ListType = ListManagerType.POICategories });
            // NewRoute also appears as option 4 of the CalculateSource list. It is typed as
            // Navigation, while CurrentRoute is typed as Trip.
            Lists.Add("NewRoute", new HardwareList("NewRoute") { ListRowCount = 20, ListType = ListManagerType.Navigation });
            Lists.Add("CurrentRoute", new HardwareList("CurrentRoute") { ListRowCount = 20, ListType = ListManagerType.Trip });
            Lists.Add("Favorites", new HardwareList("Favorites") { ListRowCount = 100, ListType = ListManagerType.Ffavorites });
            // Add programming objects.
            ProgrammingObjects.Add(ScreenPanMapDataData, new ScriptInfo() { HideFromAutocomplete = true, HideFromScriptGeneration=true, ScriptItemSignature = "<b>ScreenPanMapData</b>", ScriptItemName = ScreenPanMapDataData,
                ScriptItemDescription = "<i>Pan the maps system.</i>",
                ScriptItemExample = Resources.ScreenMapsPanDataExampleText});
            // The three data-object entries are keyed by the same constants used as action data
            // types, so ScreenPanMapData names both the PanMap action's data type and its script
            // object. All three are hidden from autocomplete and script generation, and they take
            // their example text from Resources.
            ProgrammingObjects.Add(TrackInfoData, new ScriptInfo() { HideFromAutocomplete = true, HideFromScriptGeneration = true, ScriptItemSignature = "<b>TrackInfo</b>", ScriptItemName = TrackInfoData,
                ScriptItemDescription = "<i>An object that holds TrackInfo.</i>",
                ScriptItemExample = Resources.TrackInfoExampleText});
            ProgrammingObjects.Add(WaypointData, new ScriptInfo() { HideFromAutocomplete = true, HideFromScriptGeneration = true, ScriptItemSignature = "<b>WayPoint</b>", ScriptItemName = WaypointData,
                ScriptItemDescription = "<i>An object that holds WayPoint.</i>",
                ScriptItemExample = Resources.WayPointExampleText});
            // Signatures and descriptions are display strings carrying HTML bold and italic tags.
            // ScriptItemReturnValue is void for every function except getTrackCount, which returns
            // int.
            ProgrammingFunctions.Add("importTracks", new ScriptInfo() { ScriptItemSignature = "<b>importTracks</b>(string &in, int )", ScriptItemDescription = "<i>Impoort Tracks From a File.</i>", ScriptItemReturnValue = "void", ScriptItemName = "importTracks" });
            ProgrammingFunctions.Add("exportTracks", new ScriptInfo() { ScriptItemSignature = "<b>exportTracks</b>(string &in, int )", ScriptItemDescription = "<i>Export Tracks From a File.</i>", ScriptItemReturnValue = "void", ScriptItemName = "exportTracks" });
            ProgrammingFunctions.Add("importWaypoints", new ScriptInfo() { ScriptItemSignature = "<b>importWaypoints</b>(string &in, int )", ScriptItemDescription = "<i>Import Waypoints To a File</i>", ScriptItemReturnValue = "void", ScriptItemName = "importWaypoints" });
            ProgrammingFunctions.Add("exportWaypoints", new ScriptInfo() { ScriptItemSignature = "<b>exportWaypoints</b>(string &in, int )", ScriptItemDescription = "<i>Export Waypoints To a File</i>", ScriptItemReturnValue = "void", ScriptItemName = "exportWaypoints" });
            ProgrammingFunctions.Add("exportSingleWaypoint", new ScriptInfo() { ScriptItemSignature = "<b>exportSingleWaypoint</b>(string &in, int )", ScriptItemDescription = "<i>Export A Single Waypoint To a File.</i>", ScriptItemReturnValue = "void", ScriptItemName = "exportSingleWaypoint" });
            // getGpxTypes is listed with a string and four ints. The other functions take a string
            // and at most one int.
            ProgrammingFunctions.Add("getGpxTypes", new ScriptInfo() { ScriptItemSignature = "<b>getGpxTypes</b>(string &in, int, int, int, int)", ScriptItemDescription = "<i>Get GPX Types Available in a File.</i>", ScriptItemReturnValue = "void", ScriptItemName = "getGpxTypes" });
            ProgrammingFunctions.Add("getTrackCount", new ScriptInfo() { ScriptItemSignature = "<b>getTrackCount</b>(string &in)", ScriptItemDescription = "<i>Return Number of tracks Available in a File.</i>", ScriptItemReturnValue = "int", ScriptItemName = "getTrackCount" });
        }

        /// <summary>
        /// Returns the choices the designer offers for an action's data. The list is chosen by
        /// comparing actionDataType with this class's type constants using ordinal, case-sensitive
        /// string equality. The six fixed lists are rebuilt on every call and the StringType list
        /// is cached; any other type goes to the base class.
        /// </summary>
        public override ConfigListItemCollection GetActionList(string actionDataType)
        {
            if (actionDataType == SaveTripSource)
            {
                // Every fixed list uses one layout: a label, an identifier, and then the entry's
                // index twice, once as text and once as a number. So the first entry carries "0"
                // and 0, and the second carries "1" and 1.
                ConfigListItemCollection source = new ConfigListItemCollection();
                source.Add("Save Current Trip", "SaveCurrent", "0", 0);
                source.Add("Save New Trip", "SaveNew", "1", 1);
                return source;
            }
            else if (actionDataType == StartTripType)
            {
                ConfigListItemCollection source = new ConfigListItemCollection();
                source.Add("Start New Trip", "StartNew", "0", 0);
                source.Add("Restart Trip", "RestartTrip", "1", 1);
                return source;
            }
            else if (actionDataType == EndTripType)
            {
                ConfigListItemCollection source = new ConfigListItemCollection();
                source.Add("End Current Trip Segment", "EndTripSegment", "0", 0);
                source.Add("End Entire Trip", "EndTrip", "1", 1);
                return source;
            }
            else if (actionDataType == SearchType)
            {
                ConfigListItemCollection source = new ConfigListItemCollection();
                source.Add("Search Address", "SearchAddress", "0", 0);
                source.Add("Search POI Near Current", "SearchPOINearCurrent", "1", 1);
                source.Add("SearchGasStationNearby", "SearchGasStationNearCurrent", "2", 2);
                return source;
            }
            else if (actionDataType == CalculateSourceType)
            {
                ConfigListItemCollection source = new ConfigListItemCollection();
                source.Add("Search Results", "SearchResults", "0", 0);
                source.Add("Favorites", "Favorites", "1", 1);
                source.Add("History", "History", "2", 2);
                source.Add("TouchGeo", "TouchGeo", "3", 3);
                source.Add("NewRoute", "NewRoute", "4", 4);
                return source;
            }
            else if (actionDataType == DestinationType)
            {
                ConfigListItemCollection source = new ConfigListItemCollection();
                source.Add("Hard Destination", "HardDestination", "0", 0);
                source.Add("Soft Destination", "SoftDestination", "1", 1);
                source.Add("Toggle", "Toggle", "2", 2);
                return source;
            }
            else if (actionDataType == StringType)
            {
                // The cache lives in a static field, so it is shared by every instance and
                // persists between calls. When IsCacheValid reports true, the earlier list is
                // returned without reading the configuration again.
                if (cachedStringList.IsCacheValid())
                    return cachedStringList.Target as ConfigListItemCollection;
                // On a cache miss the list is rebuilt from the current configuration. The whole
                // configuration's strings are gathered first, so that each reserved string can be
                // given its string ID.
                ConfigListItemCollection source = new ConfigListItemCollection();
                StringsList strings = ConfigurationService.CurrentConfiguration.CultureConfiguration.GatherStrings();
                // Reserved strings are sorted by Name, so the option order does not depend on
                // registration order. Each entry's text value is the string's GUID text, and its
                // number is the ID found in the gathered strings.
                foreach (ReservedString str in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings.OrderBy((x) => { return x.Name; }))
                    source.Add(str.Name, str.NameIdentifier, str.GuidAsString, strings.GetStringID(str.StringInstance));
                // A new CachedObject replaces the old one rather than updating it. Callers that
                // already hold the previous list keep their own object.
                cachedStringList = new CachedObject(source);
                return source;
            }

            // Data types not matched above, including EMPTY_TYPE and ScreenPanMapData, reach the
            // base implementation.
            return base.GetActionList(actionDataType);
        }

        /// <summary>
        /// Adds this application's strings to the output list on top of what the base class
        /// gathers. These are a per-language set of ASCII characters and, when application data
        /// exists, the dealer category name.
        /// </summary>
        public override void GatherStrings(ConfigurationRoot configurationRoot, StringsList strings)
        {
            Arg.ValidateNotNull("StringsList", strings);
            base.GatherStrings(configurationRoot, strings);
            // The dictionary is keyed by language. AddAsciiCharacters fills it, and the loop below
            // reads from it by each instance's language.
            Dictionary<string, string> charactersInUse = new Dictionary<string, string>();
            CultureConfiguration.AddAsciiCharacters(charactersInUse);

            // VerifyLanguages is given the new, empty set. The loop then walks the instances the
            // set holds and writes the character string for each instance's language into its
            // Value.
            StringInstanceSet applicationStrings = new StringInstanceSet();
            ConfigurationService.CurrentConfiguration.CultureConfiguration.VerifyLanguages(applicationStrings);

            foreach (StringInstance instance in applicationStrings.StringInstances)
                applicationStrings[instance.Language].Value = charactersInUse[instance.Language];

            // The set is added as a whole, so each language's ASCII characters go into the
            // gathered strings alongside the application's text.
            strings.Add(applicationStrings);
            // GetAppData's result is read with as, so a null result or data still holding the
            // empty placeholder skips the dealer category name without error.
            M2MapData appData = GetAppData() as M2MapData;
            if (appData != null)
                strings.Add(appData.DealerCategoryName);
        }

        /// <summary>
        /// Registers the fonts this application draws with: the font group stored in the maps data,
        /// at sizes 9, 11, 15 and 24, each with the ASCII character set and false as the third
        /// argument.
        /// </summary>
        public override void GatherFonts(ConfigurationRoot configurationRoot, FontsList fonts)
        {
            // Returns early when either argument is null, before the base class runs.
            if (configurationRoot == null || fonts == null)
                return;

            base.GatherFonts(configurationRoot, fonts);

            // Unlike GatherImages, this looks up the data in
            // ConfigurationService.CurrentConfiguration rather than in configurationRoot, taking
            // the first application entry named M2MapsApp. First throws if no such entry exists.
            M2MapData appData = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Applications.Where(app => app.ApplicationName == MapsApplicationName).First().ApplicationDataEntity as M2MapData;

            // The font group key stored in the maps data is resolved against configurationRoot's
            // font groups, not against the current configuration's.
            FontGroup fontGroup = configurationRoot.CultureConfiguration.FontGroups.FindByKey(appData.NavionicsMapData.FontGroup) as FontGroup;
            Dictionary<string, string> charactersInUse = new Dictionary<string, string>();
            CultureConfiguration.AddAsciiCharacters(charactersInUse);
            fonts.Add(fontGroup, 9, false, charactersInUse);
            fonts.Add(fontGroup, 11, false, charactersInUse);
            fonts.Add(fontGroup, 15, false, charactersInUse);
            fonts.Add(fontGroup, 24, false, charactersInUse);
        }

        #region Configuration
        /// <summary>
        /// Names the panel type that edits this application, resolved at run time from an
        /// assembly-qualified string. Type.GetType returns null when that assembly or type cannot
        /// be found, so callers receive null in that case.
        /// </summary>
        public override Type UserInterfaceType
        {
            get
            {
                return Type.GetType("IxtaTix.WindowsClient.Applications.ApplicationPanels.M2MapsAppPanel, IxtaTix.WindowsClient");
            }
        }

        /// <summary>
        /// The body is empty, so this application adds no entries to newList and writes nothing
        /// under tarPath when the configuration is generated.
        /// </summary>
        protected override void OnGenerateConfiguration(ConfigurationRoot configuration, EntityDataSerializer serializer, string tarPath, List<FileDefinition> newList)
        {
        }

        /// <summary>
        /// Runs the base checks, then the maps data's own Validate into the same collection.
        /// Finally it copies the configuration identifier into the reserved string registered in
        /// the constructor under configTool.Identifier.
        /// </summary>
        public override void Validate(ValidationItemCollection validationItems)
        {
            // The statement after this call casts directly, so it throws InvalidCastException
            // unless the first M2MapsApp entry holds M2MapData. Validate therefore relies on
            // Initialize having replaced the empty placeholder, and First also throws if no such
            // entry exists.
            base.Validate(validationItems);
            // Validate the data.
            ((M2MapData)ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Applications.Where(app => app.ApplicationName == MapsApplicationName).First().ApplicationDataEntity).Validate(validationItems);

            // Set the config tool identifier.
            ReservedString configIdString = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings.FindByName("Version.ConfigTool.Identifier") as ReservedString;
            // Each validation run overwrites DefaultValue with the current
            // ConfigurationIdentifier, so the string holds the identifier current at the last
            // validation.
            configIdString.DefaultValue = ConfigurationService.CurrentConfiguration.ConfigurationIdentifier;
        }

        /// <summary>
        /// Prepares an application entry. After the base step, an entry whose data is exactly
        /// ApplicationDataEmpty receives a new M2MapData, and default waypoint icons are added to
        /// the shared image cache for any of the four titles not already there.
        /// </summary>
        protected override void Initialize(ApplicationInformation foundApp)
        {
            // A null entry returns before the base class runs.
            if (foundApp == null)
                return;

            base.Initialize(foundApp);

            // The test compares exact types, so a subclass of ApplicationDataEmpty would not
            // match. Data that is already M2MapData is left as it is, so a second call on the same
            // entry does nothing further here.
            if (foundApp.ApplicationDataEntity.GetType() == typeof(ApplicationDataEmpty))
            {
                M2MapData toInit = new M2MapData();
                // The new data is attached to the entry before the icons are made. The icon fields
                // are then filled on that same object.
                foundApp.ApplicationDataEntity = toInit;

                bool foundFlagIcon = false;
                bool foundFishIcon = false;
                bool foundAnchorIcon = false;
                bool foundMarinaIcon = false;

                string flagIconImageTitle = "Flag Waypoint Icon";
                string fishIconImageTitle = "Fish Waypoint Icon";
                string anchorIconImageTitle = "Anchor Waypoint Icon";
                string marinaIconImageTitle = "Marina Waypoint Icon";

                // One pass over the image cache records which of the four titles already exist.
                // Titles are compared exactly, and the else-if chain means each image counts for
                // at most one title.
                foreach (ImageInstance image in ConfigurationService.CurrentConfiguration.CultureConfiguration.ImageCache)
                {
                    if (image.ImageTitle == flagIconImageTitle)
                        foundFlagIcon = true;
                    else if (image.ImageTitle == fishIconImageTitle)
                        foundFishIcon = true;
                    else if (image.ImageTitle == anchorIconImageTitle)
                        foundAnchorIcon = true;
                    else if (image.ImageTitle == marinaIconImageTitle)
                        foundMarinaIcon = true;
                }

                // Only missing icons are created. For example, if the cache already holds the Flag
                // and Fish icons, this call creates only the Anchor and Marina images and sets
                // only those two fields on the new data.
                if (!foundFlagIcon)
                {
                    // Make the flag icon.
                    toInit.NavionicsMapData.FlagIconImageInstance = AddImage(Resources.FlagIcon, flagIconImageTitle);
                }

                if (!foundFishIcon)
                {
                    // Make the fish icon.
                    toInit.NavionicsMapData.FishIconImageInstance = AddImage(Resources.FishIcon, fishIconImageTitle);
                }

                if (!foundAnchorIcon)
                {
                    // Make the anchor icon.
                    toInit.NavionicsMapData.AnchorIconImageInstance = AddImage(Resources.AnchorIcon, anchorIconImageTitle);
                }

                if (!foundMarinaIcon)
                {
                    // Make the marina icon.
                    toInit.NavionicsMapData.MarinaIconImageInstance = AddImage(Resources.MarinaIcon, marinaIconImageTitle);
                }
            }
        }

        /// <summary>
        /// Wraps a resource bitmap in an ImageInstance, titles it, adds it to the current
        /// configuration's image cache, and returns it so Initialize can store it on the maps data.
        /// </summary>
        private static ImageInstance AddImage(Bitmap bitmap, string name)
        {
            ImageInstance flagInstance = new ImageInstance(bitmap);
            {
                // This title is what Initialize's cache scan matches on later runs, so it must
                // equal the title string Initialize passes in.
                flagInstance.ImageTitle = name;

                ConfigurationService.CurrentConfiguration.CultureConfiguration.ImageCache.Add(flagInstance);

                return flagInstance;
            }
        }

        /// <summary>
        /// Adds the base images, then the four waypoint icon images of every application entry in
        /// config whose name matches this application's.
        /// </summary>
        public override void GatherImages(ConfigurationRoot config, ImagesList images)
        {
            // Null arguments return early without calling the base class.
            if (config == null || images == null)
                return;
            
            base.GatherImages(config, images);
            
            // The loop does not stop at the first match, so every entry with this application's
            // name contributes its icons.
            foreach (ApplicationInformation foundApp in config.ProgrammingConfiguration.Applications)
            {
                if (foundApp.ApplicationName == this.ApplicationName)
                {
                    // The data is cast with "as", so an entry whose data is still empty gives null
                    // here and is skipped.
                    M2MapData appData = foundApp.ApplicationDataEntity as M2MapData;
                    if (appData == null)
                        continue;
                    images.Add(appData.NavionicsMapData.FlagIconImageInstance);
                    images.Add(appData.NavionicsMapData.FishIconImageInstance);
                    images.Add(appData.NavionicsMapData.AnchorIconImageInstance);
                    images.Add(appData.NavionicsMapData.MarinaIconImageInstance);
                }
            }
        }

        #endregion
    }
}
