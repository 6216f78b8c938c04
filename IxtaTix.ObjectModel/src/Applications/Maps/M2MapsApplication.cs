/*
 * Describes the mapping application to the configuration tool. The constructor registers the
 * actions, events, runtime variables, reserved strings, lists and script objects and functions the
 * application exposes, and tags each with a release or hardware scope. GetActionList turns the
 * action data type strings declared as constants here into pick lists; the reserved-string list it
 * builds is cached in a static field shared by all instances. Initialize replaces placeholder
 * application data with a new M2MapData and seeds four waypoint icons into the shared image cache,
 * which GatherImages later reports. GatherStrings and GatherFonts add ASCII character data from
 * CultureConfiguration.AddAsciiCharacters. Many of the methods read
 * ConfigurationService.CurrentConfiguration, so a configuration must be loaded before they run.
 */
using System.Collections.Generic;
using ListManagerType = IxtaTix.Core.ProtoConduit.ListManagerType;
using System.Linq;
using System.Drawing;
using System.IO;
using System.ComponentModel;

using Ahsoka.Utility;
using IxtaTix.Core.ProtoConduit;
using IxtaTix.ObjectModel.CultureInformation;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.GaugeInformation;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ObjectModel.Programming;
using IxtaTix.ObjectModel.Properties;
using IxtaTix.ObjectModel.Framework.Utility;

namespace IxtaTix.ObjectModel.Applications.Maps
{
    /// <summary>
    /// Passes the application type M2MapsApp to the HardwareApplication base constructor. The
    /// collections it fills (Actions, Events, Variables, ReservedStrings, Lists,
    /// ProgrammingObjects, ProgrammingFunctions) and the virtual methods it overrides come from
    /// that base.
    /// </summary>
    public class M2MapsApplication : HardwareApplication
    {
        /// <summary>
        /// Action data type keys. A HardwareAction created with one of these strings as its data
        /// type is answered by the matching branch of GetActionList. Actions in the constructor use
        /// StringType, StartTripType, EndTripType, FollowTrackType and MapOverLayType in this way.
        /// </summary>
        public const string StringType = "StringIDs";
        /// <summary>
        /// One constant feeds both the PanMap action's data type and the key of the
        /// ScreenPanMapData script object, so changing its text changes both.
        /// </summary>
        public const string ScreenPanMapDataData = "ScreenPanMapData";
        public const string TrackInfoData = "TrackInfo";
        public const string WaypointData = "WayPoint";
        public const string SearchType = "SearchType";
        public const string StartTripType = "StartTripType";
        public const string CalculateSourceType = "CalculateSource";
        public const string SaveTripSource = "SaveTripSource";
        public const string EndTripType = "EndTripType";
        /// <summary>
        /// Also serves as the key of the Maps.DestinationType variable, so renaming it renames that
        /// variable's lookup key as well as matching the GetActionList branch.
        /// </summary>
        public const string DestinationType = "DestinationType";
        public const string FollowTrackType = "FollowTrackType";
        public const string MapOverLayType = "MapOverlayType";
        public const string MapsApplicationName = "Maps";
        /// <summary>
        /// Runtime name given to the variable registered under the key "scale".
        /// </summary>
        public const string ScaleVariableName = "Maps.Scale";
        public const string MinScaleVariableName = "Maps.MinimumZoomScale";
        public const string MaxScaleVariableName = "Maps.MaximumZoomScale";
        /// <summary>
        /// Runtime name given to the variable registered under the key "lockedMin".
        /// </summary>
        public const string LockedMinimumVariableName = "Maps.LockedMinimum";

        /// <summary>
        /// Scope string assigned to IncludedHardware on the GPS-related variables and on the
        /// NavigationSatellites list. It is a string field that starts as null, and the constructor
        /// sets it before any registration reads it. Moving that assignment below those
        /// registrations would leave them scoped with null.
        /// </summary>
        private string internalGpsPublicReleaseList;

        /// <summary>
        /// Registers everything the application exposes. Order matters in one respect: each
        /// EnumerationValues.Add indexes Variables by key, so it must come after the Variables.Add
        /// that created that key.
        /// </summary>
        public M2MapsApplication()
            : base(ApplicationTypes.M2MapsApp, "Mapping Application")
        {
            OnlyInAllInstallation = false;
            // Every IncludedHardware that uses this field receives this one value, so editing it
            // rescopes all of those items together.
            internalGpsPublicReleaseList = "PV70-GF-T-Cosmo PV70-GF-T-Cosmo-NoAudio";

            // PanMap carries a typed payload. ActionDataType names ScreenPanMapData. Its data type
            // string has no branch in GetActionList, so its choice list comes from the base
            // implementation.
            Actions.Add(new HardwareAction("PanMap", ScreenPanMapDataData, "") { ActionDataHelpText = "Pan the map.", ActionDataType = typeof(ScreenPanMapData) });
            // EMPTY_TYPE, inherited from the base, marks actions that take no data. The only
            // actions registered without OnlyInAllRelease are PanMap, ZoomIn, ZoomOut and
            // LoadMapData.
            Actions.Add(new HardwareAction("ZoomIn", EMPTY_TYPE, ""));
            Actions.Add(new HardwareAction("ZoomOut", EMPTY_TYPE, ""));
            // StringType actions get their choices from the cached reserved-string list built in
            // GetActionList.
            Actions.Add(new HardwareAction("AddTrack", StringType, "") { OnlyInAllRelease = true });
            Actions.Add(new HardwareAction("AddWaypoint", StringType, "") { OnlyInAllRelease = true });
            Actions.Add(new HardwareAction("RemoveSelectedTrack", EMPTY_TYPE, "") { OnlyInAllRelease = true });
            Actions.Add(new HardwareAction("RemoveSelectedWaypoint", EMPTY_TYPE, "") { OnlyInAllRelease = true });
            Actions.Add(new HardwareAction("ClearCurrentTrack", EMPTY_TYPE, "") { OnlyInAllRelease = true });
            Actions.Add(new HardwareAction("AddTrackSlot", EMPTY_TYPE, "") { OnlyInAllRelease = true });
            // LoadMapData takes a StringType argument like AddTrack, but it is registered without
            // OnlyInAllRelease.
            Actions.Add(new HardwareAction("LoadMapData", StringType, ""));
            Actions.Add(new HardwareAction("SelectWaypoint", EMPTY_TYPE, "") { OnlyInAllRelease = true });
            Actions.Add(new HardwareAction("DeSelectWaypoint", EMPTY_TYPE, "") { OnlyInAllRelease = true });
            // StartTrip and EndTrip each use their own data type. GetActionList answers each with
            // a two-entry list indexed 0 and 1.
            Actions.Add(new HardwareAction("StartTrip", StartTripType, "") { OnlyInAllRelease = true });
            Actions.Add(new HardwareAction("EndTrip", EndTripType, "") { OnlyInAllRelease = true });
            Actions.Add(new HardwareAction("AssignSelectedLeader", EMPTY_TYPE, "") { OnlyInAllRelease = true });
            Actions.Add(new HardwareAction("ClearLeader", EMPTY_TYPE, "") { OnlyInAllRelease = true });
            Actions.Add(new HardwareAction("CreateNewTrack", StringType, "") { ActionDataHelpText = "Create an empty track using the specified string as the description.", OnlyInAllRelease = true });
            Actions.Add(new HardwareAction("AddPointToTrack", EMPTY_TYPE, "") { ActionDataHelpText = "Add the current touch point's map location to the currently selected track.", OnlyInAllRelease = true });
            Actions.Add(new HardwareAction("RemoveLastPoint", EMPTY_TYPE, "") { ActionDataHelpText = "Remove the last point from the currently selected track.", OnlyInAllRelease = true });
            // FollowSelectedTrack and FollowSelectedTrail further down share FollowTrackType, so
            // both offer the same four starting modes from GetActionList.
            Actions.Add(new HardwareAction("FollowSelectedTrack", FollowTrackType, "") { OnlyInAllRelease = true });
            Actions.Add(new HardwareAction("StopFollowingTrack", EMPTY_TYPE, "") { OnlyInAllRelease = true });
            Actions.Add(new HardwareAction("SkipFollowedTrackPoint", EMPTY_TYPE, "") { OnlyInAllRelease = true });
            Actions.Add(new HardwareAction("ClearRoute", EMPTY_TYPE, "") { OnlyInAllRelease = true });
            Actions.Add(new HardwareAction("ClearFileCache", EMPTY_TYPE, "") { ActionDataHelpText = "Clear file and memory cached map tiles", OnlyInAllRelease = true });
            // ClearTileCache is the only action whose choices are built from an enum at call time,
            // with one entry per MapOverlayFlags member.
            Actions.Add(new HardwareAction("ClearTileCache", MapOverLayType, "") { ActionDataHelpText = "Clear memory cached map tiles for the specified overlay (none = all)", OnlyInAllRelease = true } );
            Actions.Add(new HardwareAction("ReverseTrackDirection", EMPTY_TYPE, "") { ActionDataHelpText = "Reverse direction of track being followed ", OnlyInAllRelease = true } );
            Actions.Add(new HardwareAction("ToggleBreadcrumbs", EMPTY_TYPE, "") { ActionDataHelpText = "Turn on breadcrumbs to make track show dotted line", OnlyInAllRelease = true } );
            Actions.Add(new HardwareAction("AddToTrailSearchHistory", StringType, "") { ActionDataHelpText = "Adds selected string to list TrailSearchHistory", OnlyInAllRelease = true } );
            Actions.Add(new HardwareAction("TrimCurrentTrack", EMPTY_TYPE, "") { ActionDataHelpText = "Edits selected track start and end point", OnlyInAllRelease = true } );
            Actions.Add(new HardwareAction("SearchTrailsByDistance", EMPTY_TYPE, "") { ActionDataHelpText = "Populates Trail Search Results list with trails closest to you", OnlyInAllRelease = true } );
            Actions.Add(new HardwareAction("SearchTrailsByName", StringType, "") { ActionDataHelpText = "Populates Trail Search Results list with trails containing the name passed in", OnlyInAllRelease = true } );
            Actions.Add(new HardwareAction("FollowSelectedTrail", FollowTrackType, "") { OnlyInAllRelease = true });
            Actions.Add(new HardwareAction("UpdateTrailWidths", EMPTY_TYPE, "") { ActionDataHelpText = "Updates the width of all the trails (including following)", OnlyInAllRelease = true });
            Actions.Add(new HardwareAction("UpdateTrailColors", EMPTY_TYPE, "") { ActionDataHelpText = "Updates the color of all the trails (including following)", OnlyInAllRelease = true });

            // Each event is stored under a key identical to its runtime name. Only the four Maps
            // render and load events are registered without OnlyInAllRelease.
            Events.Add("Screen.TrackSlotReady", new HardwareEvent("Screen.TrackSlotReady") { OnlyInAllRelease = true });
            Events.Add("Screen.TrackFull", new HardwareEvent("Screen.TrackFull") { OnlyInAllRelease = true });
            Events.Add("Maps.BeginRenderScene", new HardwareEvent("Maps.BeginRenderScene"));
            Events.Add("Maps.EndRenderScene", new HardwareEvent("Maps.EndRenderScene"));
            Events.Add("Maps.LoadBegin", new HardwareEvent("Maps.LoadBegin"));
            Events.Add("Maps.LoadCompleted", new HardwareEvent("Maps.LoadCompleted"));
            Events.Add("Maps.RouteCalculateBegin", new HardwareEvent("Maps.RouteCalculateBegin") { OnlyInAllRelease = true });
            Events.Add("Maps.RouteCalculateEnd", new HardwareEvent("Maps.RouteCalculateEnd") { OnlyInAllRelease = true });
            Events.Add("Maps.RouteDestinationInfoUpdated", new HardwareEvent("Maps.RouteDestinationInfoUpdated") { OnlyInAllRelease = true });
            Events.Add("Maps.RouteTurnInfoUpdated", new HardwareEvent("Maps.RouteTurnInfoUpdated") { OnlyInAllRelease = true });
            Events.Add("Maps.RouteApproachingTurn", new HardwareEvent("Maps.RouteApproachingTurn") { OnlyInAllRelease = true });
            Events.Add("Maps.RouteTurnComplete", new HardwareEvent("Maps.RouteTurnComplete") { OnlyInAllRelease = true });
            Events.Add("Maps.RouteDestinationReached", new HardwareEvent("Maps.RouteDestinationReached") { OnlyInAllRelease = true });
            Events.Add("Maps.RouteStopReached", new HardwareEvent("Maps.RouteStopReached") { OnlyInAllRelease = true });
            Events.Add("Maps.RouteSoftDestinationReached", new HardwareEvent("Maps.RouteSoftDestinationReached") { OnlyInAllRelease = true });
            Events.Add("Maps.FollowTrackEndReached", new HardwareEvent("Maps.FollowTrackEndReached") { OnlyInAllRelease = true });
            Events.Add("Maps.RouteCanceled", new HardwareEvent("Maps.RouteCanceled") { OnlyInAllRelease = true });
            Events.Add("Maps.LaneInformationUpdated", new HardwareEvent("Maps.LaneInformationUpdated") { OnlyInAllRelease = true });
            Events.Add("Maps.AddTrackCompleted", new HardwareEvent("Maps.AddTrackCompleted") { OnlyInAllRelease = true });
            Events.Add("Maps.AddTrackSlotCompleted", new HardwareEvent("Maps.AddTrackSlotCompleted") { OnlyInAllRelease = true });

            // Each variable has a short lookup key (the first argument) and a dotted runtime name.
            // Later code, including every EnumerationValues call, reaches variables through the
            // short key. The trailing text such as "raw", "m" or "sec" is a unit string.
            Variables.Add("scalePixels", new HardwareVariable("Maps.ScalePixels", 100.0, true, "raw"));
            Variables.Add("lat", new HardwareVariable("Maps.Latitude", true));
            Variables.Add("lon", new HardwareVariable("Maps.Longitude", true));
            Variables.Add("opMode", new HardwareVariable("Maps.OpMode", true));
            Variables.Add("panlat", new HardwareVariable("Maps.PanningLatitude", false));
            Variables.Add("panlon", new HardwareVariable("Maps.PanningLongitude", false));
            // This item, like the others assigned internalGpsPublicReleaseList, is scoped by
            // IncludedHardware instead of OnlyInAllRelease.
            Variables.Add("status", new HardwareVariable("Maps.Status", false) { IncludedHardware = internalGpsPublicReleaseList });
            Variables.Add("cog", new HardwareVariable("Maps.COG", 0.0, false, "raw"));
            Variables.Add("mode", new HardwareVariable("Maps.Mode", 1.0, true));
            // Track settings use "raw" for counts and widths and "m" for distances.
            Variables.Add("trackPointsPerPath", new HardwareVariable("Maps.PointsPerTrackPath", 500.0, true, "raw") { OnlyInAllRelease = true });
            Variables.Add("trackWidth", new HardwareVariable("Maps.TrackWidth", 2.0, true, "raw") { OnlyInAllRelease = true });
            Variables.Add("trackMinimumDistance", new HardwareVariable("Maps.TrackMinimumDistance", 5.0, true, "m") { OnlyInAllRelease = true });
            Variables.Add("zoomLevel", new HardwareVariable("Maps.ZoomLevel", 13.0, true, "raw"));
            Variables.Add("maximumerror", new HardwareVariable("Maps.MaximumError", 1.5, true, "m") { OnlyInAllRelease = true });
            Variables.Add("trackFullPoints", new HardwareVariable("Maps.TrackFullPoints", 9900, true, "raw") { OnlyInAllRelease = true });
            // Trail and map dates are held as separate year, month and day variables. The trail
            // parts use OnlyInAllRelease, while the map parts are scoped to the internal GPS
            // hardware string.
            Variables.Add("trailsYear", new HardwareVariable("Maps.TrailsYear", 0.0, false, "raw") { OnlyInAllRelease = true });
            Variables.Add("trailsMonth", new HardwareVariable("Maps.TrailsMonth", 0.0, false, "raw") { OnlyInAllRelease = true });
            Variables.Add("trailsDay", new HardwareVariable("Maps.TrailsDay", 0.0, false, "raw") { OnlyInAllRelease = true });
            Variables.Add("mapsYear", new HardwareVariable("Maps.MapsYear", 0.0, false, "raw") { IncludedHardware = internalGpsPublicReleaseList });
            Variables.Add("mapsMonth", new HardwareVariable("Maps.MapsMonth", 0.0, false, "raw") { IncludedHardware = internalGpsPublicReleaseList });
            Variables.Add("mapsDay", new HardwareVariable("Maps.MapsDay", 0.0, false, "raw") { IncludedHardware = internalGpsPublicReleaseList });
            Variables.Add("altitude", new HardwareVariable("Maps.Altitude", 0.0, false, "m"));
            Variables.Add("mapsDate", new HardwareVariable("Maps.Date", 0.0, false, "da") { IncludedHardware = internalGpsPublicReleaseList });
            Variables.Add("mapsTime", new HardwareVariable("Maps.Time", 0.0, false, "sec") { IncludedHardware = internalGpsPublicReleaseList });
            // The numeric argument 4 matches the entry labelled InternationalDay in the table that
            // follows.
            Variables.Add("std", new HardwareVariable("Maps.Standard", 4, true) { OnlyInAllRelease = true });
            // EnumerationValues maps a stored integer to a display label. The keys here run from 1
            // to 4, with no entry for 0.
            Variables["std"].EnumerationValues.Add(1, "UsNight");
            Variables["std"].EnumerationValues.Add(2, "UsDay");
            Variables["std"].EnumerationValues.Add(3, "InternationalNight");
            Variables["std"].EnumerationValues.Add(4, "InternationalDay");
            // The display toggles take numeric arguments of 0 or 1; ShowGrids is the only one
            // given 0.
            Variables.Add("grid", new HardwareVariable("Maps.ShowGrids", 0, true) { OnlyInAllRelease = true });
            Variables.Add("text", new HardwareVariable("Maps.ShowText", 1, true) { OnlyInAllRelease = true });
            Variables.Add("wpt", new HardwareVariable("Maps.ShowWaypoint", 1, true) { OnlyInAllRelease = true });
            Variables.Add("trk", new HardwareVariable("Maps.ShowTrack", 1, true) { OnlyInAllRelease = true });
            Variables.Add("aids", new HardwareVariable("Maps.ShowNavAids", 1, true) { OnlyInAllRelease = true });
            Variables.Add("wptName", new HardwareVariable("Maps.ShowWaypointName", 1, true) { OnlyInAllRelease = true });
            Variables.Add("contour", new HardwareVariable("Maps.SafetyContour", 5.0, true) { OnlyInAllRelease = true });
            Variables.Add("depthContour", new HardwareVariable("Maps.DepthContour", 0, true) { OnlyInAllRelease = true });
            // lockedLat and lockedLon use the name-only constructor and carry no scope flag.
            Variables.Add("lockedLat", new HardwareVariable("Maps.LockedLatitude"));
            Variables.Add("lockedLon", new HardwareVariable("Maps.LockedLongitude"));
            // Uses LockedMinimumVariableName so that code outside the class can refer to the same
            // runtime name; the numeric argument is 2.
            Variables.Add("lockedMin", new HardwareVariable(LockedMinimumVariableName, 2) { OnlyInAllRelease = true });
            Variables.Add("extraData", new HardwareVariable("Maps.HasExtraData") { OnlyInAllRelease = true });
            Variables.Add("trackResolution", new HardwareVariable("Maps.TrackResolution", .001) { OnlyInAllRelease = true });
            Variables.Add("mediaPriority", new HardwareVariable("Maps.MediaPriority", false) { OnlyInAllRelease = true });
            Variables.Add("showMapsRegion", new HardwareVariable("Maps.ShowMapRegions", 0.0, false, "raw") { OnlyInAllRelease = true });
            Variables.Add("mapsFramesPerSecond", new HardwareVariable("Maps.FramesPerSecond", 0.0, false, "raw"));
            // Registered through ScaleVariableName with the numeric argument 4096.0 and the unit
            // "m".
            Variables.Add("scale", new HardwareVariable(ScaleVariableName, 4096.0, true, "m"));
            // Uses the System prefix rather than Maps, yet it is registered in this application's
            // variable table.
            Variables.Add("ignitionstatus", new HardwareVariable("System.IgnitionStatus", 0.0, true, "raw") { OnlyInAllRelease = true });
            // LoadPercentComplete and the LoadMapState table below carry no scope flag, like the
            // load events.
            Variables.Add("LoadPercentComplete", new HardwareVariable("Maps.LoadPercentComplete", 0.0, true));

            // Load state codes run from 0 to 4; the numeric argument 0.0 matches NotLoading.
            Variables.Add("LoadMapState", new HardwareVariable("Maps.MapLoadState", 0.0, false, "raw"));
            Variables["LoadMapState"].EnumerationValues.Add(0, "NotLoading");
            Variables["LoadMapState"].EnumerationValues.Add(1, "LoadError");
            Variables["LoadMapState"].EnumerationValues.Add(2, "LoadInProgress");
            Variables["LoadMapState"].EnumerationValues.Add(3, "LoadNeedsRestart");
            Variables["LoadMapState"].EnumerationValues.Add(4, "LoadNeedsFirmwareUpdate");

            Variables.Add("touchedLatitude", new HardwareVariable("Maps.TouchLat") { OnlyInAllRelease = true });
            Variables.Add("touchedLongitude", new HardwareVariable("Maps.TouchLon") { OnlyInAllRelease = true });
            // These Touch variables are listed with no scope flag. The second touch point and the
            // touch count are added further down.
            Variables.Add("touch.screenobject.id", new HardwareVariable("Touch.ScreenObject.ID"));
            Variables.Add("touch.current.x", new HardwareVariable("Touch.Current.X"));
            Variables.Add("touch.current.y", new HardwareVariable("Touch.Current.Y"));
            Variables.Add("closestWptDistance", new HardwareVariable("Maps.ClosestWaypointDistance") { OnlyInAllRelease = true });
            Variables.Add("closestWptIndex", new HardwareVariable("Maps.ClosestWaypointIndex") { OnlyInAllRelease = true });
            // The numeric argument 1 matches "Auto Zoom Near" in the four-entry table below.
            Variables.Add("AutoZoom", new HardwareVariable("Maps.AutoZoom", 1, true, "raw") { OnlyInAllRelease = true });
            Variables["AutoZoom"].EnumerationValues.Add(0, "Auto Zoom Off");
            Variables["AutoZoom"].EnumerationValues.Add(1, "Auto Zoom Near");
            Variables["AutoZoom"].EnumerationValues.Add(2, "Auto Zoom Normal");
            Variables["AutoZoom"].EnumerationValues.Add(3, "Auto Zoom Far");
            // ViewType keys are 1, 2 and 4, with no entry for 3. The numeric argument 1 matches
            // "2D Map".
            Variables.Add("ViewType", new HardwareVariable("Maps.ViewType", 1, true));
            Variables["ViewType"].EnumerationValues.Add(1, "2D Map");
            Variables["ViewType"].EnumerationValues.Add(2, "3D Map");
            Variables["ViewType"].EnumerationValues.Add(4, "Bird View");
            // Speed, the three DOP values and the satellite counts are all scoped to
            // internalGpsPublicReleaseList.
            Variables.Add("MapsSpeed", new HardwareVariable("Maps.MapsSpeed") { IncludedHardware = internalGpsPublicReleaseList });
            Variables.Add("MapsHDOP", new HardwareVariable("Maps.MapsHDOP") { IncludedHardware = internalGpsPublicReleaseList });
            Variables.Add("MapsPDOP", new HardwareVariable("Maps.MapsPDOP") { IncludedHardware = internalGpsPublicReleaseList });
            Variables.Add("MapsVDOP", new HardwareVariable("Maps.MapsVDOP") { IncludedHardware = internalGpsPublicReleaseList });
            Variables.Add("MapsSatsUsed", new HardwareVariable("Maps.MapsSatellitesUsed") { IncludedHardware = internalGpsPublicReleaseList });
            Variables.Add("MapsSatsVisible", new HardwareVariable("Maps.MapsSatellitesVisible") { IncludedHardware = internalGpsPublicReleaseList });
            // Route guidance values carry the unit strings "m" and "sec" for distance and time.
            Variables.Add("MapsNextTurnDistance", new HardwareVariable("Maps.MapsNextTurnDistance", 0.0, false, "m") { OnlyInAllRelease = true });
            Variables.Add("MapsNextTurnTime", new HardwareVariable("Maps.MapsNextTurnTime", 0.0, false, "sec") { OnlyInAllRelease = true });
            Variables.Add("MapsNextDirection", new HardwareVariable("Maps.MapsNextDirection") { OnlyInAllRelease = true });
            Variables.Add("MapsDestinationDistance", new HardwareVariable("Maps.MapsDestinationDistance", 0.0, false, "m") { OnlyInAllRelease = true });
            Variables.Add("MapsDestinationTime", new HardwareVariable("Maps.MapsDestinationTime", 0.0, false, "sec") { OnlyInAllRelease = true });
            Variables.Add("MapRouteViewX", new HardwareVariable("Maps.MapRouteViewX") { OnlyInAllRelease = true });
            Variables.Add("MapRouteViewY", new HardwareVariable("Maps.MapRouteViewY") { OnlyInAllRelease = true });
            Variables.Add("MapRouteViewWidth", new HardwareVariable("Maps.MapRouteViewWidth") { OnlyInAllRelease = true });
            Variables.Add("MapRouteViewHeight", new HardwareVariable("Maps.MapRouteViewHeight") { OnlyInAllRelease = true });
            // ManeuverType keys run from 1 to 35 without gaps, then jump to 129 and 130, then to a
            // set between 162 and 181. The numeric argument 1 matches "No Information". Labels are
            // stored as written, so editing one changes the displayed text.
            Variables.Add("ManeuverType", new HardwareVariable("Maps.ManeuverType", 1, false) { OnlyInAllRelease = true });
            Variables["ManeuverType"].EnumerationValues.Add(1, "No Information");
            Variables["ManeuverType"].EnumerationValues.Add(2, "Direction To Destination");
            Variables["ManeuverType"].EnumerationValues.Add(3, "Arrived");
            Variables["ManeuverType"].EnumerationValues.Add(4, "Near Destination");
            Variables["ManeuverType"].EnumerationValues.Add(5, "Arrive At Destination Off Road");
            Variables["ManeuverType"].EnumerationValues.Add(6, "Off Route");
            Variables["ManeuverType"].EnumerationValues.Add(7, "Off Map");
            Variables["ManeuverType"].EnumerationValues.Add(8, "No Route");
            Variables["ManeuverType"].EnumerationValues.Add(9, "Calculate Route");
            Variables["ManeuverType"].EnumerationValues.Add(10, "Recalculate Route");
            Variables["ManeuverType"].EnumerationValues.Add(11, "Follow Street");
            Variables["ManeuverType"].EnumerationValues.Add(12, "Change Lane Left");
            Variables["ManeuverType"].EnumerationValues.Add(13, "Turn Left");
            Variables["ManeuverType"].EnumerationValues.Add(14, "Turn Left On Main Road");
            Variables["ManeuverType"].EnumerationValues.Add(15, "Exit Right");
            Variables["ManeuverType"].EnumerationValues.Add(16, "Exit Left");
            Variables["ManeuverType"].EnumerationValues.Add(17, "Service Road Right");
            Variables["ManeuverType"].EnumerationValues.Add(18, "Service Road Left");
            Variables["ManeuverType"].EnumerationValues.Add(19, "Fork Left");
            Variables["ManeuverType"].EnumerationValues.Add(20, "Fork Left Other");
            Variables["ManeuverType"].EnumerationValues.Add(21, "Round About Turn Right");
            Variables["ManeuverType"].EnumerationValues.Add(22, "Round About Rurn Left");
            Variables["ManeuverType"].EnumerationValues.Add(23, "Square Turn Right");
            Variables["ManeuverType"].EnumerationValues.Add(24, "Square Turn Left");
            Variables["ManeuverType"].EnumerationValues.Add(25, "U-Turn Left");
            Variables["ManeuverType"].EnumerationValues.Add(26, "Exit Round About Turn Right");
            Variables["ManeuverType"].EnumerationValues.Add(27, "Exit Roud About Turn LEft");
            Variables["ManeuverType"].EnumerationValues.Add(28, "Prepare to Turn Left");
            Variables["ManeuverType"].EnumerationValues.Add(29, "Prepare to Round About");
            Variables["ManeuverType"].EnumerationValues.Add(30, "Prepare to Square Turn");
            Variables["ManeuverType"].EnumerationValues.Add(31, "Prepare to U-Turn Left");
            Variables["ManeuverType"].EnumerationValues.Add(32, "Exit Right Ramp Up");
            Variables["ManeuverType"].EnumerationValues.Add(33, "Exit Right Ramp Down");
            Variables["ManeuverType"].EnumerationValues.Add(34, "Toll Booth");
            Variables["ManeuverType"].EnumerationValues.Add(35, "IPD Area");
            Variables["ManeuverType"].EnumerationValues.Add(129, "Side Street");
            Variables["ManeuverType"].EnumerationValues.Add(130, "Prohibited Side Street");
            Variables["ManeuverType"].EnumerationValues.Add(162, "Change Lane Right");
            Variables["ManeuverType"].EnumerationValues.Add(163, "Turn Right");
            Variables["ManeuverType"].EnumerationValues.Add(164, "Turn Right On Main Road");
            Variables["ManeuverType"].EnumerationValues.Add(169, "Fork Right");
            Variables["ManeuverType"].EnumerationValues.Add(170, "Fork Right Other");
            Variables["ManeuverType"].EnumerationValues.Add(175, "U-Turn Right");
            Variables["ManeuverType"].EnumerationValues.Add(178, "Prepare to Turn Right");
            Variables["ManeuverType"].EnumerationValues.Add(181, "Prepare to U-Turn Right");
            // Both distance label variables use the same four-unit table; the numeric argument 1
            // matches Meters.
            Variables.Add("MapsNextTurnDistanceLabel", new HardwareVariable("Maps.MapsNextTurnDistanceLabel", 1, false) { OnlyInAllRelease = true });
            Variables["MapsNextTurnDistanceLabel"].EnumerationValues.Add(1, "Meters");
            Variables["MapsNextTurnDistanceLabel"].EnumerationValues.Add(2, "Kilometers");
            Variables["MapsNextTurnDistanceLabel"].EnumerationValues.Add(3, "Feet");
            Variables["MapsNextTurnDistanceLabel"].EnumerationValues.Add(4, "Miles");
            Variables.Add("MapsDestinationDistanceLabel", new HardwareVariable("Maps.MapsDestinationDistanceLabel", 1, false) { OnlyInAllRelease = true });
            Variables["MapsDestinationDistanceLabel"].EnumerationValues.Add(1, "Meters");
            Variables["MapsDestinationDistanceLabel"].EnumerationValues.Add(2, "Kilometers");
            Variables["MapsDestinationDistanceLabel"].EnumerationValues.Add(3, "Feet");
            Variables["MapsDestinationDistanceLabel"].EnumerationValues.Add(4, "Miles");
            // The numeric argument 1 matches Metric.
            Variables.Add("UnitSystem", new HardwareVariable("Maps.UnitSystem", 1, false) { OnlyInAllRelease = true });
            Variables["UnitSystem"].EnumerationValues.Add(1, "Metric");
            Variables["UnitSystem"].EnumerationValues.Add(2, "Standard");
            // Language keys are not contiguous: 0 to 8 are filled, then 10, 16, 20, 24, and 26 to
            // 28. The numeric argument 4 matches "English US".
            Variables.Add("Language", new HardwareVariable("Maps.Language", 4, false) { OnlyInAllRelease = true });
            Variables["Language"].EnumerationValues.Add(0, "Undefined");
            Variables["Language"].EnumerationValues.Add(1, "Danish");
            Variables["Language"].EnumerationValues.Add(2, "German");
            Variables["Language"].EnumerationValues.Add(3, "English GB");
            Variables["Language"].EnumerationValues.Add(4, "English US");
            Variables["Language"].EnumerationValues.Add(5, "Spanish");
            Variables["Language"].EnumerationValues.Add(6, "Spanish US");
            Variables["Language"].EnumerationValues.Add(7, "French");
            Variables["Language"].EnumerationValues.Add(8, "Italian");
            Variables["Language"].EnumerationValues.Add(10, "Portuguese");
            Variables["Language"].EnumerationValues.Add(16, "Chinese");
            Variables["Language"].EnumerationValues.Add(20, "French Canadian");
            Variables["Language"].EnumerationValues.Add(24, "Polish");
            Variables["Language"].EnumerationValues.Add(26, "Hindi");
            Variables["Language"].EnumerationValues.Add(27, "Czech");
            Variables["Language"].EnumerationValues.Add(28, "Hungarian");
            // Search category keys run from 1 to 5; the numeric argument 1 matches Country.
            Variables.Add("SearchCategories", new HardwareVariable("Maps.SearchCategories", 1, false) { OnlyInAllRelease = true });
            Variables["SearchCategories"].EnumerationValues.Add(1, "Country");
            Variables["SearchCategories"].EnumerationValues.Add(2, "State");
            Variables["SearchCategories"].EnumerationValues.Add(3, "City");
            Variables["SearchCategories"].EnumerationValues.Add(4, "Street");
            Variables["SearchCategories"].EnumerationValues.Add(5, "House Number");
            // Here 1 means ON and 2 means OFF; there is no entry for 0.
            Variables.Add("AudioMode", new HardwareVariable("Maps.AudioMode", 1, false) { OnlyInAllRelease = true });
            Variables["AudioMode"].EnumerationValues.Add(1, "ON");
            Variables["AudioMode"].EnumerationValues.Add(2, "OFF");
            Variables.Add("MapIconIndex", new HardwareVariable("Maps.MapIconIndex", 0) { OnlyInAllRelease = true });
            // The second touch coordinates and the touch count complement the Touch.Current.X and
            // Y variables registered earlier.
            Variables.Add("touch.current.count", new HardwareVariable("Touch.Current.Count"));
            Variables.Add("touch.current.x2", new HardwareVariable("Touch.Current.X2"));
            Variables.Add("touch.current.y2", new HardwareVariable("Touch.Current.Y2"));
            Variables.Add("touch.current.TouchID", new HardwareVariable("Touch.Current.TouchID"));
            // Result codes run from 0 to 9, with 0 labelled Successful.
            Variables.Add("UpdateResult", new HardwareVariable("Maps.UpdateResult", 0, false) { OnlyInAllRelease = true });
            Variables["UpdateResult"].EnumerationValues.Add(0, "Successful");
            Variables["UpdateResult"].EnumerationValues.Add(1, "CanNotStart");
            Variables["UpdateResult"].EnumerationValues.Add(2, "PathNotFound");
            Variables["UpdateResult"].EnumerationValues.Add(3, "InvalidPackage");
            Variables["UpdateResult"].EnumerationValues.Add(4, "ActivationNeeded");
            Variables["UpdateResult"].EnumerationValues.Add(5, "NotEnoughSpace");
            Variables["UpdateResult"].EnumerationValues.Add(6, "OlderPackage");
            Variables["UpdateResult"].EnumerationValues.Add(7, "NoPackageFound");
            Variables["UpdateResult"].EnumerationValues.Add(8, "AlreadyActivated");
            Variables["UpdateResult"].EnumerationValues.Add(9, "SamePackage");
            // Key 0 is TrailsON and 1 is TrailsOFF, so the numeric argument 0.0 matches the on
            // state.
            Variables.Add("OSMTrailState", new HardwareVariable("Maps.OSMTrailState", 0.0, true) { OnlyInAllRelease = true });
            Variables["OSMTrailState"].EnumerationValues.Add(0, "TrailsON");
            Variables["OSMTrailState"].EnumerationValues.Add(1, "TrailsOFF");
            // ZoomToFit and ZoomToFitTarget have tables, but the padding, zoom level and pan
            // coordinates that follow do not.
            Variables.Add("ZoomToFit", new HardwareVariable("Maps.ZoomToFit") { OnlyInAllRelease = true });
            Variables["ZoomToFit"].EnumerationValues.Add(0, "ZoomToFitOff");
            Variables["ZoomToFit"].EnumerationValues.Add(1, "ZoomToFitOn");
            Variables["ZoomToFit"].EnumerationValues.Add(2, "ZoomToFitAndPan");
            Variables.Add("ZoomToFitTarget", new HardwareVariable("Maps.ZoomToFitTarget") { OnlyInAllRelease = true });
            Variables["ZoomToFitTarget"].EnumerationValues.Add(0, "ZoomToFitLeader");
            Variables["ZoomToFitTarget"].EnumerationValues.Add(1, "ZoomToFitAll");
            Variables.Add("ZoomToFitPadding", new HardwareVariable("Maps.ZoomToFitPadding") { OnlyInAllRelease = true });
            Variables.Add("ZoomToFitZoomLevel", new HardwareVariable("Maps.ZoomToFitZoomLevel") { OnlyInAllRelease = true });
            Variables.Add("ZoomToFitPanLat", new HardwareVariable("Maps.ZoomToFitPanLat") { OnlyInAllRelease = true });
            Variables.Add("ZoomToFitPanLon", new HardwareVariable("Maps.ZoomToFitPanLon") { OnlyInAllRelease = true });
            Variables.Add("LeaderTrackEnabled", new HardwareVariable("Maps.LeaderTrackEnabled") { OnlyInAllRelease = true });
            // WayPointType keys run from 0 to 2, with 0 as the standard waypoint.
            Variables.Add("WayPointType", new HardwareVariable("Maps.WayPointType") { OnlyInAllRelease = true });
            Variables["WayPointType"].EnumerationValues.Add(0, "WayPointStandard");
            Variables["WayPointType"].EnumerationValues.Add(1, "WayPointBuddy");
            Variables["WayPointType"].EnumerationValues.Add(2, "WayPointCustom");
            Variables.Add("MapFilesFound", new HardwareVariable("Maps.MapFilesFound") { OnlyInAllRelease = true });
            Variables.Add("NavSDKChartDetails", new HardwareVariable("Maps.NavSDKChartDetails", 115434) { OnlyInAllRelease = true });
            // NFS mode keys run from 0 to 2, with 0 as NFSDisabled. The related address and CID
            // strings are registered among the reserved strings below.
            Variables.Add("NFSMode", new HardwareVariable("Maps.NFSMode") { OnlyInAllRelease = true });
            Variables["NFSMode"].EnumerationValues.Add(0, "NFSDisabled");
            Variables["NFSMode"].EnumerationValues.Add(1, "NFSClient");
            Variables["NFSMode"].EnumerationValues.Add(2, "NFSServer");
            // Keyed by the DestinationType constant, which is also an action data type. The
            // variable table has keys 0 and 1, while the action list in GetActionList adds a third
            // choice, Toggle, at 2.
            Variables.Add(DestinationType, new HardwareVariable("Maps.DestinationType") { OnlyInAllRelease = true });
            Variables[DestinationType].EnumerationValues.Add(0, "Hard Destination");
            Variables[DestinationType].EnumerationValues.Add(1, "Soft Destination");
            Variables.Add("imageCacheSize", new HardwareVariable("Maps.ImageCacheSize", 50, true));
            // The guide track point bearing carries the unit "deg" and its distance carries "m".
            Variables.Add("BearingToGuideTrackPoint", new HardwareVariable("Maps.BearingToGuideTrackPoint", 0, false, "deg") { OnlyInAllRelease = true });
            Variables.Add("DistanceToGuideTrackPoint", new HardwareVariable("Maps.DistanceToGuideTrackPoint", 0, false, "m") { OnlyInAllRelease = true });
            Variables.Add("DistanceToleranceForGuideTrackPoint", new HardwareVariable("Maps.DistanceToleranceForGuideTrackPoint", 0, true, "m") { OnlyInAllRelease = true });
            // Labels come from the SlippyMapProto.TurnIcon enum at construction, so the table
            // follows that enum's members without a hand-kept copy.
            Variables.Add("MapsNextTurnType", new HardwareVariable("Maps.MapsNextTurnType", 0, true) { OnlyInAllRelease = true });
            // The explicit int loop variable unboxes each value returned by Enum.GetValues. This
            // requires the enum's underlying type to be int; otherwise the conversion throws
            // InvalidCastException.
            foreach (int enumValue in System.Enum.GetValues(typeof(Core.SlippyMapProto.TurnIcon)))
            {
                // Enum.GetName returns the member name for the value, so each label is the
                // identifier text as declared in the enum.
                Variables["MapsNextTurnType"].EnumerationValues.Add(enumValue, System.Enum.GetName(typeof(Core.SlippyMapProto.TurnIcon), enumValue));
            }

            // RouteState gets one entry per RouteStates member, built the same way as the turn
            // icon table.
            Variables.Add("RouteState", new HardwareVariable("Maps.RouteState") { OnlyInAllRelease = true });
            foreach (int enumValue in System.Enum.GetValues(typeof(Core.SlippyMapProto.RouteStates)))
            {
                Variables["RouteState"].EnumerationValues.Add(enumValue, System.Enum.GetName(typeof(Core.SlippyMapProto.RouteStates), enumValue));
            }

            // NextTurnState mirrors the TurnStates members. Its runtime name,
            // Maps.MapsNextTurnState, differs from its key.
            Variables.Add("NextTurnState", new HardwareVariable("Maps.MapsNextTurnState") { OnlyInAllRelease = true });
            foreach (int enumValue in System.Enum.GetValues(typeof(Core.SlippyMapProto.TurnStates)))
            {
                Variables["NextTurnState"].EnumerationValues.Add(enumValue, System.Enum.GetName(typeof(Core.SlippyMapProto.TurnStates), enumValue));
            }

            // EnabledOverlays gets one entry per defined MapOverlayFlags member.
            Variables.Add("EnabledOverlays", new HardwareVariable("Maps.EnabledOverlays") { OnlyInAllRelease = true });
            // Here the loop variable is the boxed enum, and the (int) cast below unboxes it, so
            // the same int underlying-type requirement applies.
            foreach (var enumValue in System.Enum.GetValues(typeof(MapOverlayFlags)))
            {
                Variables["EnabledOverlays"].EnumerationValues.Add((int)enumValue, System.Enum.GetName(typeof(MapOverlayFlags), enumValue));
            }

            // Base layer keys run from 0 to 2, with 0 as Normal.
            Variables.Add("BaseLayerType", new HardwareVariable("Maps.BaseLayerType") { OnlyInAllRelease = true });
            Variables["BaseLayerType"].EnumerationValues.Add(0, "Normal");
            Variables["BaseLayerType"].EnumerationValues.Add(1, "Satellite");
            Variables["BaseLayerType"].EnumerationValues.Add(2, "Terrain");
            Variables.Add("RouteLineWidth", new HardwareVariable("Maps.RouteLineWidth", 5, true, "raw") { OnlyInAllRelease = true });
            Variables.Add("RouteNextTurnWidth", new HardwareVariable("Maps.RouteNextTurnWidth", 2.5, true, "raw") { OnlyInAllRelease = true });
            Variables.Add("RouteLineColor", new HardwareVariable("Maps.RouteLineColor", 0xFF0000FF, true, "raw") { OnlyInAllRelease = true });
            Variables.Add("RouteNextTurnColor", new HardwareVariable("Maps.RouteNextTurnColor", 0x00FF00FF, true, "raw") { OnlyInAllRelease = true });
            Variables.Add("SpeedLimit", new HardwareVariable("Maps.SpeedLimit", 0.0, false, "m/s") { OnlyInAllRelease = true });
            // NextNextTurnType reuses the TurnIcon enum, so it and MapsNextTurnType carry
            // identical labels.
            Variables.Add("NextNextTurnType", new HardwareVariable("Maps.NextNextTurnType", 0, true) { OnlyInAllRelease = true });
            foreach (int enumValue in System.Enum.GetValues(typeof(Core.SlippyMapProto.TurnIcon)))
            {
                Variables["NextNextTurnType"].EnumerationValues.Add(enumValue, System.Enum.GetName(typeof(Core.SlippyMapProto.TurnIcon), enumValue));
            }
            Variables.Add("TimeSyncEnabled", new HardwareVariable("Maps.TimeSyncEnabled", 1, true) { OnlyInAllRelease = true });
            // The numeric arguments are 3 and 19. The zoomLevel argument 13 registered earlier
            // lies between them.
            Variables.Add("MapMinZoom", new HardwareVariable("Maps.MapMinZoom", 3, true, "raw"));
            Variables.Add("MapMaxZoom", new HardwareVariable("Maps.MapMaxZoom", 19, true, "raw"));
            // The satellite timeout carries the unit "sec".
            Variables.Add("SatelliteTimeout", new HardwareVariable("Maps.SatelliteTimeout", 5, false, "sec") { OnlyInAllRelease = true });
            // The GPS fix and status tables are scoped to internalGpsPublicReleaseList; GpsStatus
            // ends with Undefined at key 6.
            Variables.Add("GpsPositionFix", new HardwareVariable("Maps.GpsPositionFix") { IncludedHardware = internalGpsPublicReleaseList });
            Variables["GpsPositionFix"].EnumerationValues.Add(0, "NoFix");
            Variables["GpsPositionFix"].EnumerationValues.Add(1, "GpsFix");
            Variables["GpsPositionFix"].EnumerationValues.Add(2, "DifferentialGpsFix");
            Variables.Add("GpsStatus", new HardwareVariable("Maps.GpsStatus") { IncludedHardware = internalGpsPublicReleaseList });
            Variables["GpsStatus"].EnumerationValues.Add(0, "Initializing");
            Variables["GpsStatus"].EnumerationValues.Add(1, "Acquiring");
            Variables["GpsStatus"].EnumerationValues.Add(2, "Active");
            Variables["GpsStatus"].EnumerationValues.Add(3, "Errors");
            Variables["GpsStatus"].EnumerationValues.Add(4, "SetupError");
            Variables["GpsStatus"].EnumerationValues.Add(5, "NoDataError");
            Variables["GpsStatus"].EnumerationValues.Add(6, "Undefined");
            Variables.Add("InternalGpsEnabled", new HardwareVariable("Maps.InternalGpsEnabled", 1, true) { IncludedHardware = internalGpsPublicReleaseList });
            // The lane tables all start at 0. LaneMarkingTypes runs to 12, and
            // LaneRecommendationStates ends with StateNotAvailable at 3.
            Variables.Add("LaneCrossingRestrictions", new HardwareVariable("Maps.LaneCrossingRestrictions") { OnlyInAllRelease = true });
            Variables["LaneCrossingRestrictions"].EnumerationValues.Add(0, "NoRestriction");
            Variables["LaneCrossingRestrictions"].EnumerationValues.Add(1, "Left");
            Variables["LaneCrossingRestrictions"].EnumerationValues.Add(2, "Right");
            Variables["LaneCrossingRestrictions"].EnumerationValues.Add(3, "Both");
            Variables.Add("LaneMarkingTypes", new HardwareVariable("Maps.LaneMarkingTypes") { OnlyInAllRelease = true });
            Variables["LaneMarkingTypes"].EnumerationValues.Add(0, "NotAvailable");
            Variables["LaneMarkingTypes"].EnumerationValues.Add(1, "LongDashed");
            Variables["LaneMarkingTypes"].EnumerationValues.Add(2, "DoubleSolidLine");
            Variables["LaneMarkingTypes"].EnumerationValues.Add(3, "SingleSolidLine");
            Variables["LaneMarkingTypes"].EnumerationValues.Add(4, "DoubleInnerSingleOuterDashed");
            Variables["LaneMarkingTypes"].EnumerationValues.Add(5, "DoubleInnerDashedOuterSingle");
            Variables["LaneMarkingTypes"].EnumerationValues.Add(6, "ShortDashed");
            Variables["LaneMarkingTypes"].EnumerationValues.Add(7, "SharedArea");
            Variables["LaneMarkingTypes"].EnumerationValues.Add(8, "DashedBlocks");
            Variables["LaneMarkingTypes"].EnumerationValues.Add(9, "PhysicalDivider");
            Variables["LaneMarkingTypes"].EnumerationValues.Add(10, "DoubleDashed");
            Variables["LaneMarkingTypes"].EnumerationValues.Add(11, "NoDivider");
            Variables["LaneMarkingTypes"].EnumerationValues.Add(12, "CrossingAlert");
            Variables.Add("LaneRecommendationStates", new HardwareVariable("Maps.LaneRecommendationStates") { OnlyInAllRelease = true });
            Variables["LaneRecommendationStates"].EnumerationValues.Add(0, "NotRecommended");
            Variables["LaneRecommendationStates"].EnumerationValues.Add(1, "Recommended");
            Variables["LaneRecommendationStates"].EnumerationValues.Add(2, "HighlyRecommended");
            Variables["LaneRecommendationStates"].EnumerationValues.Add(3, "StateNotAvailable");
            Variables.Add("SpeedLimitVisible", new HardwareVariable("Maps.SpeedLimitVisible") { OnlyInAllRelease = true });
            Variables["SpeedLimitVisible"].EnumerationValues.Add(0, "No");
            Variables["SpeedLimitVisible"].EnumerationValues.Add(1, "Yes");
            Variables.Add("SpeedLimitUnits", new HardwareVariable("Maps.SpeedLimitUnits") { OnlyInAllRelease = true });
            Variables["SpeedLimitUnits"].EnumerationValues.Add(0, "mph");
            Variables["SpeedLimitUnits"].EnumerationValues.Add(1, "km/h");
            Variables.Add("SpeedLimitSignStyle", new HardwareVariable("Maps.SpeedLimitSignStyle") { OnlyInAllRelease = true });
            Variables["SpeedLimitSignStyle"].EnumerationValues.Add(0, "Rectangular");
            Variables["SpeedLimitSignStyle"].EnumerationValues.Add(1, "Round");
            Variables.Add("WeatherOpacity", new HardwareVariable("Maps.WeatherOpacity") { OnlyInAllRelease = true });
            Variables.Add("TouchEnabled", new HardwareVariable("Maps.TouchEnabled", 1));
            // Depth unit keys run from 0 to 2; the numeric argument 0 matches Meters.
            Variables.Add("depthUnits", new HardwareVariable("Maps.DepthUnits", 0, true) { OnlyInAllRelease = true });
            Variables["depthUnits"].EnumerationValues.Add(0, "Meters");
            Variables["depthUnits"].EnumerationValues.Add(1, "Feet");
            Variables["depthUnits"].EnumerationValues.Add(2, "Fathoms");
            // Trail expiry keys run from 0 to 2; the numeric argument 0 matches TrailsUpToDate.
            Variables.Add("TrailsExpiredState", new HardwareVariable("Maps.TrailsExpiredState", 0) { OnlyInAllRelease = true});
            Variables["TrailsExpiredState"].EnumerationValues.Add(0, "TrailsUpToDate");
            Variables["TrailsExpiredState"].EnumerationValues.Add(1, "TrailsExpired");
            Variables["TrailsExpiredState"].EnumerationValues.Add(2, "TrailsExpirationAcknowledged");
            Variables.Add("ExpiredTrailColor", new HardwareVariable("Maps.ExpiredTrailColor", 0x808080FF) { OnlyInAllRelease = true });
            Variables.Add("DefaultTrailWidth", new HardwareVariable("Maps.DefaultTrailWidth", 2) { OnlyInAllRelease = true });
            Variables.Add("TrackSelectedBeginPoint", new HardwareVariable("Maps.TrackSelectedBeginPoint") { OnlyInAllRelease = true });
            Variables.Add("TrackSelectedEndPoint", new HardwareVariable("Maps.TrackSelectedEndPoint") { OnlyInAllRelease = true });
            Variables.Add("MinimumZoomToDrawTrails", new HardwareVariable("Maps.MinimumZoomToDrawTrails", 12) { OnlyInAllRelease = true });
            Variables.Add("DefaultTrailColor", new HardwareVariable("Maps.DefaultTrailColor", 0xFF00FFFF) { OnlyInAllRelease = true });
            Variables.Add("TrailCollectionLineWidth", new HardwareVariable("Maps.TrailCollectionLineWidth", 2) { OnlyInAllRelease = true});
            Variables.Add("TrailCollectionLineColor", new HardwareVariable("Maps.TrailCollectionLineColor", 0xFF) { OnlyInAllRelease = true });
            Variables.Add("TrailCollectionFillColor", new HardwareVariable("Maps.TrailCollectionFillColor", 0xFF0000C0) { OnlyInAllRelease = true });
            Variables.Add("DefaultDottedLineLength", new HardwareVariable("Maps.DefaultDottedLineLength", 15) { OnlyInAllRelease = true });
            Variables.Add("TrailCollectionTextColor", new HardwareVariable("Maps.TrailCollectionTextColor", 0xFF) { OnlyInAllRelease = true });
            Variables.Add("FollowTrailWidth", new HardwareVariable("Maps.FollowTrailWidth", 2) { OnlyInAllRelease = true });
            Variables.Add("FollowTrailColor", new HardwareVariable("Maps.FollowTrailColor", 0xFF) { OnlyInAllRelease = true });
            Variables.Add("FrameRate", new HardwareVariable("Maps.Framerate", 30) { OnlyInAllRelease = true });
            // 100 * 1609.34 evaluates to 160934.0. Since 1609.34 is the number of metres in a
            // statute mile, the value is one hundred miles expressed in metres.
            Variables.Add("TrailSearchRadius", new HardwareVariable("Maps.TrailSearchRadius", 100 * 1609.34) { OnlyInAllRelease = true });
            Variables.Add("MinimumZoomToDrawTrailCollections", new HardwareVariable("Maps.eMinimumZoomToDrawTrailCollections", 6) { OnlyInAllRelease = true });
            Variables.Add("MapOverVideo", new HardwareVariable("Maps.MapOverVideo", 0, true) { OnlyInAllRelease = true });
            // The last variable scoped to internalGpsPublicReleaseList, with the numeric argument
            // 2.
            Variables.Add("GpsCogLowConfidenceSpeed", new HardwareVariable("Maps.GpsCogLowConfidenceSpeed", 2, true) { IncludedHardware = internalGpsPublicReleaseList });
                
            // Each reserved string pairs a lookup key with a runtime name. The first few are
            // scoped by both HardwareApplication.M2HardwareList and OnlyInAllRelease.
            ReservedStrings.Add("trailsDescription", new HardwareReservedString("Maps.TrailsDescription") { IncludedHardware = HardwareApplication.M2HardwareList, OnlyInAllRelease = true });
            ReservedStrings.Add("mapsDescription", new HardwareReservedString("Maps.MapsDescription") { IncludedHardware = HardwareApplication.M2HardwareList, OnlyInAllRelease = true });
            ReservedStrings.Add("mapsExportPath", new HardwareReservedString("Maps.ExportPath") { IncludedHardware = HardwareApplication.M2HardwareList, OnlyInAllRelease = true });
            // LoadProgressDescription uses M2HardwareList but no OnlyInAllRelease.
            ReservedStrings.Add("LoadProgressDescription", new HardwareReservedString("Maps.LoadProgressDescription") { IncludedHardware = HardwareApplication.M2HardwareList});
            // The search filter and auto-complete strings pass an extra argument of 128.
            ReservedStrings.Add("searchFilter", new HardwareReservedString("Maps.SearchFilter", 128) { IncludedHardware = HardwareApplication.M2HardwareList, OnlyInAllRelease = true });
            ReservedStrings.Add("autoCompleteText", new HardwareReservedString("Maps.AutoCompleteText", 128) { IncludedHardware = HardwareApplication.M2HardwareList, OnlyInAllRelease = true });
            // Validate later finds this string by its runtime name, Version.ConfigTool.Identifier,
            // and writes the configuration identifier into its DefaultValue. This name and that
            // lookup must stay identical.
            ReservedStrings.Add("configTool.Identifier", new HardwareReservedString("Version.ConfigTool.Identifier"));
            ReservedStrings.Add("touchGeoDescription", new HardwareReservedString("Maps.TouchGeoDescription") { OnlyInAllRelease = true });
            ReservedStrings.Add("PreviousDestinationDescription", new HardwareReservedString("Maps.PreviousDestinationDescription") { OnlyInAllRelease = true });
            ReservedStrings.Add("NextDestinationDescription", new HardwareReservedString("Maps.NextDestinationDescription") { OnlyInAllRelease = true });
            ReservedStrings.Add("TripDescription", new HardwareReservedString("Maps.TripDescription") { OnlyInAllRelease = true });
            // The NFS address and storage CID strings sit alongside the NFSMode variable.
            ReservedStrings.Add("NFSIPAddress", new HardwareReservedString("Maps.NFSIPAddress") { OnlyInAllRelease = true });
            ReservedStrings.Add("NFSSd0CID", new HardwareReservedString("Maps.NFSSd0CID") { OnlyInAllRelease = true });
            ReservedStrings.Add("NFSUsb0CID", new HardwareReservedString("Maps.NFSUsb0CID") { OnlyInAllRelease = true });
            ReservedStrings.Add("NFSUsb1CID", new HardwareReservedString("Maps.NFSUsb1CID") { OnlyInAllRelease = true });
            ReservedStrings.Add("NFSInternalCID", new HardwareReservedString("Maps.NFSInternalCID") { OnlyInAllRelease = true });
            ReservedStrings.Add("TurnDescription", new HardwareReservedString("Maps.TurnDescription") { OnlyInAllRelease = true });
            // The only reserved string in the constructor that is given a default text.
            ReservedStrings.Add("CustomerExtensionMapDataName", new HardwareReservedString("Maps.CustomerExtensionMapDataName", "world-z1-z4.mapInstall"));
            ReservedStrings.Add("TrailSearchFilter", new HardwareReservedString("Maps.TrailSearchFilter") { OnlyInAllRelease = true });
            // Each list declares a row capacity through ListRowCount and a ListManagerType.
            // TrailSearchResults and TrailSearchHistory further down are the lists named in the
            // help text of the trail search and history actions.
            Lists.Add("MapsTrackInfo", new HardwareList("MapsTrackInfo") { ListRowCount = 200, ListType = ListManagerType.MapRoutes, OnlyInAllRelease = true });
            Lists.Add("WayPoints", new HardwareList("WayPoints") { ListRowCount = 1000, ListType = ListManagerType.MapWayPoints, OnlyInAllRelease = true });
            Lists.Add("BuddyList", new HardwareList("BuddyList") { ListRowCount = 1000, ListType = ListManagerType.MapBuddyList, OnlyInAllRelease = true });
            Lists.Add("CustomPOI", new HardwareList("CustomPOI") { ListRowCount = 1000, ListType = ListManagerType.CustomPOI, OnlyInAllRelease = true });
            // Favorites is the one list scoped by excluding HardwareApplication.E2HardwareList
            // rather than by including a hardware set; its ListType is MapSearchHistory.
            Lists.Add("Favorites", new HardwareList("Favorites") { ListRowCount = 100, ListType = ListManagerType.MapSearchHistory, ExcludedHardware = HardwareApplication.E2HardwareList, OnlyInAllRelease = true });
            // NavigationSatellites holds 20 rows and uses the internal GPS scope string.
            Lists.Add("NavigationSatellites", new HardwareList("NavigationSatellites") { ListRowCount = 20, ListType = ListManagerType.MapSatellitesInfo, IncludedHardware = internalGpsPublicReleaseList });
            Lists.Add("LaneInformation", new HardwareList("LaneInformation") { ListRowCount = 30, ListType = ListManagerType.MapLaneInformation, OnlyInAllRelease = true });
            Lists.Add("TrailSearchResults", new HardwareList("TrailSearchResults") { ListRowCount = 1000, ListType = ListManagerType.MapTrailSearchResults, OnlyInAllRelease = true });
            Lists.Add("TrailSearchHistory", new HardwareList("TrailSearchHistory") { ListRowCount = 1000, ListType = ListManagerType.MapTrailSearchHistory, OnlyInAllRelease = true });
            // These script objects are hidden from autocomplete and script generation, and their
            // examples come from resource strings. The ScreenPanMapData key is the same constant
            // the PanMap action uses as its data type.
            ProgrammingObjects.Add(ScreenPanMapDataData, new ScriptInfo {HideFromAutocomplete = true, HideFromScriptGeneration = true, ScriptItemSignature = @"<b>ScreenPanMapData</b>", ScriptItemName=ScreenPanMapDataData, ScriptItemDescription="<i>Pan the maps system.</i>", ScriptItemExample=Resources.ScreenMapsPanDataExampleText });
            ProgrammingObjects.Add(TrackInfoData, new ScriptInfo { HideFromAutocomplete = true, HideFromScriptGeneration = true, ScriptItemSignature = @"<b>TrackInfo</b>", ScriptItemName = TrackInfoData, ScriptItemDescription = "<i>An object that holds TrackInfo.</i>", ScriptItemExample = Resources.TrackInfoExampleText });
            ProgrammingObjects.Add(WaypointData, new ScriptInfo { HideFromAutocomplete = true, HideFromScriptGeneration = true, ScriptItemSignature = @"<b>WayPoint</b>", ScriptItemName = WaypointData, ScriptItemDescription = "<i>An object that holds WayPoint.</i>", ScriptItemExample = Resources.WayPointExampleText });
            ProgrammingObjects.Add("LaneInformation", new ScriptInfo { HideFromAutocomplete = true, HideFromScriptGeneration = true, ScriptItemSignature = @"<b>LaneInformation</b>", ScriptItemName = "LaneInformation", ScriptItemDescription = "<i>An object that holds LaneInformation.</i>", ScriptItemExample = Resources.LaneInformationExampleText });
            ProgrammingObjects.Add("TrailSearchResults", new ScriptInfo { HideFromAutocomplete = true, HideFromScriptGeneration = true, ScriptItemSignature = @"<b>TrailSearchResults</b>", ScriptItemName = "TrailSearchResults", ScriptItemDescription = "<i>An object that holds TrailSearchResults.</i>", ScriptItemExample = Resources.TrailSearchResultsExampleText });
            // Each script function is documented by signature, description and return type.
            // getTrackCount and getWaypointCount return int; all the others are declared void.
            ProgrammingFunctions.Add("importTracks", new ScriptInfo { ScriptItemSignature = @"<b>importTracks</b>(string &in, int )", ScriptItemDescription ="<i>Import Tracks From a File.</i>", ScriptItemReturnValue="void", ScriptItemName="importTracks"});
            ProgrammingFunctions.Add("exportTracks", new ScriptInfo { ScriptItemSignature = @"<b>exportTracks</b>(string &in, int )", ScriptItemDescription = "<i>Export Tracks From a File.</i>", ScriptItemReturnValue = "void", ScriptItemName = "exportTracks" });
            ProgrammingFunctions.Add("importWaypoints", new ScriptInfo { ScriptItemSignature = @"<b>importWaypoints</b>(string &in, int )", ScriptItemDescription = "<i>Import Waypoints To a File</i>", ScriptItemReturnValue = "void", ScriptItemName = "importWaypoints" });
            ProgrammingFunctions.Add("exportWaypoints", new ScriptInfo { ScriptItemSignature = @"<b>exportWaypoints</b>(string &in, int )", ScriptItemDescription = "<i>Export Waypoints To a File</i>", ScriptItemReturnValue = "void", ScriptItemName = "exportWaypoints" });
            ProgrammingFunctions.Add("exportSingleWaypoint", new ScriptInfo { ScriptItemSignature = @"<b>exportSingleWaypoint</b>(string &in, int )", ScriptItemDescription = "<i>Export A Single Waypoint To a File.</i>", ScriptItemReturnValue = "void", ScriptItemName = "exportSingleWaypoint" });
            ProgrammingFunctions.Add("getGpxTypes", new ScriptInfo { ScriptItemSignature = @"<b>getGpxTypes</b>(string &in, int, int, int, int)", ScriptItemDescription = "<i>Get GPX Types Available in a File.</i>", ScriptItemReturnValue = "void", ScriptItemName = "getGpxTypes" });
            ProgrammingFunctions.Add("getTrackCount", new ScriptInfo { ScriptItemSignature = @"<b>getTrackCount</b>(string &in)", ScriptItemDescription = "<i>Return Number of tracks Available in a File.</i>", ScriptItemReturnValue = "int", ScriptItemName = "getTrackCount" });
            ProgrammingFunctions.Add("getWaypointCount", new ScriptInfo { ScriptItemSignature = @"<b>getWaypointCount</b>(string &in)", ScriptItemDescription = "<i>Return Number of Waypoints Available in a File.</i>", ScriptItemReturnValue = "int", ScriptItemName = "getWaypointCount" });
            ProgrammingFunctions.Add("importTracksAndWaypoints", new ScriptInfo { ScriptItemSignature = @"<b>importTracksAndWaypoints</b>(string &in)", ScriptItemDescription = "<i>Import Tracks and Waypoints From a File.</i>", ScriptItemReturnValue = "void", ScriptItemName = "importTracksAndWaypoints" });
        }

        /// <summary>
        /// Gets the action strings to precalculate for the action based on the AtributeType.
        /// </summary>
        public override ConfigListItemCollection GetActionList(string actionDataType)
        {
            // The branches compare the requested data type with the constants in order and return
            // on the first match. Each fixed entry holds display text, an identifier, and its
            // index both as a string and as a number; for example, "Save New Trip" pairs "1" with
            // 1.
            if (actionDataType == SaveTripSource)
            {
                return new ConfigListItemCollection { { "Save Current Trip", "SaveCurrent", "0", 0 }, { "Save New Trip", "SaveNew", "1", 1 } };
            }
            if (actionDataType == StartTripType)
            {
                return new ConfigListItemCollection { { "Start New Trip", "StartNew", "0", 0 }, { "Restart Trip", "RestartTrip", "1", 1 } };
            }
            if (actionDataType == EndTripType)
            {
                return new ConfigListItemCollection { { "End Current Trip Segment", "EndTripSegment", "0", 0 }, { "End Entire Trip", "EndTrip", "1", 1 } };
            }
            if (actionDataType == SearchType)
            {
                return new ConfigListItemCollection { 
                                                      { "Search Address", "SearchAddress", "0", 0 }, 
                                                      { "Search POI Near Current", "SearchPOINearCurrent", "1", 1 }, 
                                                      { "SearchGasStationNearby", "SearchGasStationNearCurrent", "2", 2 } 
                                                    };
            }
            // Five sources, indexed 0 to 4.
            if (actionDataType == CalculateSourceType)
            {
                return new ConfigListItemCollection { { "Search Results", "SearchResults", "0", 0 }, { "Favorites", "Favorites", "1", 1 }, { "History", "History", "2", 2 }, { "TouchGeo", "TouchGeo", "3", 3 }, { "NewRoute", "NewRoute", "4", 4 } };
            }
            if (actionDataType == DestinationType)
            {
                // Toggle at index 2 is offered as an action choice but has no counterpart in the
                // two-entry table of the DestinationType variable.
                return new ConfigListItemCollection { { "Hard Destination", "HardDestination", "0", 0 }, { "Soft Destination", "SoftDestination", "1", 1 }, { "Toggle", "Toggle", "2", 2 } };
            }
            if(actionDataType == FollowTrackType)
            {
                // Indexes 0 to 3 choose where following starts: Forward, Backward, Closest or
                // Location.
                return new ConfigListItemCollection { { "From Start to End", "Forward", "0", 0 }, { "From End to Start", "Backward", "1", 1 }, { "From Closest", "Closest", "2", 2 }, { "From Location", "Location", "3", 3 } };
            }
            if (actionDataType == MapOverLayType)
            {
                // Built fresh on every call with no caching, unlike the string list below.
                ConfigListItemCollection layers = new ConfigListItemCollection();
                foreach (MapOverlayFlags layer in System.Enum.GetValues(typeof(MapOverlayFlags)))
                {
                    // Each entry takes its text from GetDescription and its identifier from
                    // ToString. Its value is the enum member itself rather than a numeric index.
                    layers.Add(layer.GetDescription(), layer.ToString(), layer);
                }
                return layers;
            } 
            if (actionDataType == StringType)
            {
                // Cache the List so we don't cycle through all the strings every time.
                if (cachedStringList.IsCacheValid())
                {
                    // The cached target is returned as the same collection object each time;
                    // CachedObject decides whether it is still valid.
                    return cachedStringList.Target as ConfigListItemCollection;
                }

                // Rebuilt only when the cache is not valid. The entries come from every reserved
                // string in the current configuration, sorted by Name.
                ConfigListItemCollection stringList = new ConfigListItemCollection();
                // GatherStrings supplies the string table that turns each reserved string's
                // StringInstance into a string ID for the entry's numeric value.
                StringsList strings = ConfigurationService.CurrentConfiguration.CultureConfiguration.GatherStrings();
                var reservedStrings = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings
                    .OrderBy(x => x.Name);

                // Each entry pairs the reserved string's Name and NameIdentifier with its GUID
                // text and string ID, in the same four-part shape as the fixed lists above.
                foreach (ReservedString rs in reservedStrings)
                {
                    stringList.Add(rs.Name, rs.NameIdentifier, rs.GuidAsString, strings.GetStringID(rs.StringInstance));
                }
                // Replacing the static cache makes the new list visible to every M2MapsApplication
                // instance.
                cachedStringList = new CachedObject(stringList);
                return stringList;
            }
            // Any other type, including null, matches no branch above and is left to the base
            // implementation.
            return base.GetActionList(actionDataType);
        }

        /// <summary>
        /// Static, so one cached list serves every instance for the lifetime of the type; it starts
        /// out wrapping null.
        /// </summary>
        private static CachedObject cachedStringList = new CachedObject(null);

        /// <summary>
        /// Adds one StringInstanceSet whose per-language values are the ASCII character strings.
        /// When the application data is an M2MapData, it also adds the dealer category name.
        /// </summary>
        public override void GatherStrings(ConfigurationRoot configurationRoot, StringsList strings)
        {
            // Only strings is checked; configurationRoot is passed to the base as received.
            Arg.ValidateNotNull("StringsList", strings);
            base.GatherStrings(configurationRoot, strings);

            // Load up the ascii character map for each language, set those as the defaults.
            Dictionary<string, string> asciiMap = new Dictionary<string, string>();
            // AddAsciiCharacters fills the dictionary, keyed by language.
            CultureConfiguration.AddAsciiCharacters(asciiMap);

            StringInstanceSet instances = new StringInstanceSet();
            // The set starts empty, and VerifyLanguages fills it from the current configuration's
            // culture settings.
            ConfigurationService.CurrentConfiguration.CultureConfiguration.VerifyLanguages(instances);

            foreach (StringInstance instance in instances.StringInstances)
            {
                // The dictionary indexer needs an ASCII entry for every language in the set. A
                // language missing from asciiMap raises KeyNotFoundException and stops string
                // gathering.
                instances[instance.Language].Value = asciiMap[instance.Language];
            }

            // Add these strings to our application strings.
            strings.Add(instances);

            // The as-cast leaves appData null when the data has another type, such as the empty
            // placeholder, and the dealer name is then skipped.
            var appData = GetAppData() as M2MapData;
            if (appData is not null)
            {
                strings.Add(appData.DealerCategoryName);
            }
        }

        /// <summary>
        /// All applications must indicate the fonts its using as well as specific
        /// font characters they need to render.
        /// </summary>
        public override void GatherFonts(ConfigurationRoot configurationRoot, FontsList fonts)
        {
            // A null argument ends the call silently, before the base runs.
            if (configurationRoot == null || fonts == null)
                return;

            base.GatherFonts(configurationRoot, fonts);

            // First() throws InvalidOperationException when no application is named after
            // ApplicationTypes.M2MapsApp, so a loaded configuration containing the maps app with
            // M2MapData is required. The map data comes from CurrentConfiguration, not from
            // configurationRoot.
            M2MapData mapData = (ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Applications.Where(app => app.ApplicationName == ApplicationTypes.M2MapsApp.ToString()).First()).ApplicationDataEntity as M2MapData;
            // The font group key is looked up in configurationRoot, so that key must exist there
            // for group to be non-null.
            FontGroup group = configurationRoot.CultureConfiguration.FontGroups.FindByKey(mapData.NavionicsMapData.FontGroup) as FontGroup;

            // Fonts.
            Dictionary<string, string> asciiMap = new Dictionary<string, string>();
            // The same ASCII map used by GatherStrings supplies the characters each font must
            // cover.
            CultureConfiguration.AddAsciiCharacters(asciiMap);

            // Gather default fonts into fontlist
            fonts.Add(group, 9, false, asciiMap);

            // Sizes 11, 15 and 24 follow size 9, all from the same group with the same flag and
            // character map; changing this set changes which sizes are gathered.
            fonts.Add(group, 11, false, asciiMap);

            fonts.Add(group, 15, false, asciiMap);

            fonts.Add(group, 24, false, asciiMap);
        }

        /// <summary>
        /// This path to an assembly location is dynamically determined at runtime
        /// to be either specific or any version.
        /// </summary>
        public override List<System.Type> UserInterfaceTypes
        {
            get
            {
                // The panel type is resolved by assembly-qualified name at runtime, so this
                // project needs no compile-time reference to IxtaTix.WindowsClient. Type.GetType
                // returns null when that assembly or type cannot be found.
                var settingsPanel = System.Type.GetType("IxtaTix.WindowsClient.Applications.ApplicationPanels." +
                    "M2MapsAppPanel, IxtaTix.WindowsClient");

                // Builds a new list on every get.
                return new List<System.Type> { settingsPanel };
            }
        }

        /// <summary>
        /// Returns at once, so this application adds nothing to newList or under tarPath during
        /// generation.
        /// </summary>
        protected override void OnGenerateConfiguration(ConfigurationRoot configuration, EntityDataSerializer serializer, string tarPath, List<FileDefinition> newList)
        {
            return;
        }

        public override void Validate(ValidationItemCollection validationItems)
        {
            // Base validation runs first. The map data's own Validate then appends its items to
            // the same collection.
            base.Validate(validationItems);

            // First() throws when the maps application is absent. The direct cast below throws
            // InvalidCastException if its data is not M2MapData, so Validate relies on Initialize
            // having replaced the placeholder data.
            var app = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration
                .Applications.Where(x => x.ApplicationName == ApplicationTypes.M2MapsApp.ToString()).First();

            ((M2MapData)app.ApplicationDataEntity).Validate(validationItems);

            // Make sure the config identifier strings are updated before generating
            (ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings.FindByName(
                "Version.ConfigTool.Identifier") as ReservedString).DefaultValue = ConfigurationService.CurrentConfiguration.ConfigurationIdentifier;
        }

        /// <summary>
        /// Add application specific initialization here, if any was found.
        /// </summary>
        protected override void Initialize(ApplicationInformation foundApp)
        {
            // A null argument returns before base initialisation runs.
            if (foundApp == null)
            {
                return;
            }

            base.Initialize(foundApp);

            // This should only happen if app data does not exist.
            if (foundApp.ApplicationDataEntity.GetType() == typeof(ApplicationDataEmpty))
            {
                // The new data is attached to foundApp before the icons are seeded, so each
                // AddImage result is stored on the attached object.
                M2MapData data = new M2MapData();
                foundApp.ApplicationDataEntity = data;

                // One flag per icon title records whether the shared image cache already holds an
                // image with that exact title.
                bool flagIconFound = false;
                bool fishIconFound = false;
                bool anchorIconFound = false;
                bool marinaIconFound = false;
                var iconName1 = "Flag Waypoint Icon";
                var iconName2 = "Fish Waypoint Icon";
                var iconName3 = "Anchor Waypoint Icon";
                var iconName4 = "Marina Waypoint Icon";

                // Titles are compared exactly. Because of the else-if chain, each cached image can
                // match at most one of the four titles.
                foreach (var image in ConfigurationService.CurrentConfiguration.CultureConfiguration.ImageCache)
                {
                    if (image.ImageTitle == iconName1)
                    {
                        flagIconFound = true;
                    }
                    else if (image.ImageTitle == iconName2)
                    {
                        fishIconFound = true;
                    }
                    else if (image.ImageTitle == iconName3)
                    {
                        anchorIconFound = true;
                    }
                    else if (image.ImageTitle == iconName4)
                    {
                        marinaIconFound = true;
                    }
                }

                // Only missing titles receive a bundled image, so a configuration that already
                // holds one of these titles gets no second image with that title.
                if (!flagIconFound)
                {
                    // AddImage adds the image to the shared cache and returns it for this data
                    // property.
                    data.NavionicsMapData.FlagIconImageInstance = AddImage(Resources.FlagIcon, iconName1);
                }
                if (!fishIconFound)
                {
                    data.NavionicsMapData.FishIconImageInstance = AddImage(Resources.FishIcon, iconName2);
                }
                if (!anchorIconFound)
                {
                    data.NavionicsMapData.AnchorIconImageInstance = AddImage(Resources.AnchorIcon, iconName3);
                }
                if (!marinaIconFound)
                {
                    data.NavionicsMapData.MarinaIconImageInstance = AddImage(Resources.MarinaIcon, iconName4);
                }
            }

            // Outside internal mode, the first gathered M2MapData is switched to the OSM engine.
            if (!ConfigurationService.IsInternal)
            {
                // FirstOrDefault gives null when no M2MapData entity is gathered, and only the
                // first entity is examined.
                M2MapData mapConfig = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.GatherEntities<M2MapData>(true).FirstOrDefault();

                // When mapConfig is null, mapConfig?.MapEngine is null, which differs from
                // MapEngine.OSM, so this test passes, and the inner null check keeps the
                // assignment from running. For a non-null config on another engine, both tests
                // pass and the engine is set.
                if (mapConfig?.MapEngine != MapEngine.OSM)
                {
                    if (mapConfig != null && mapConfig.MapEngine != MapEngine.OSM)
                    {
                        mapConfig.MapEngine = MapEngine.OSM;
                    }
                }
            }
        }

        /// <summary>
        /// Wraps the bitmap, gives it the title and appends it to the current configuration's image
        /// cache before returning it, so the image stays in the cache even if the caller ignores
        /// the result.
        /// </summary>
        private static ImageInstance AddImage(Bitmap bitmap, string name)
        {
            ImageInstance iconImage = new ImageInstance(bitmap);
            {
                iconImage.ImageTitle = name;
                ConfigurationService.CurrentConfiguration.CultureConfiguration.ImageCache.Add(iconImage);
                return iconImage;
            }

        }

        /// <summary>
        /// Use this method to fill the image list you are passed.
        /// </summary>
        public override void GatherImages(ConfigurationRoot config, IxtaTix.ObjectModel.Framework.ImagesList images)
        {
            // A null argument ends the call silently, before the base runs.
            if (config == null || images == null)
                return;

            // Gather images from base.
            base.GatherImages(config, images);

            // Applications are matched by this instance's ApplicationName, so every matching entry
            // with M2MapData contributes its four icons.
            foreach (var app in config.ProgrammingConfiguration.Applications)
            {
                if (app.ApplicationName == ApplicationName)
                {
                    // The as-cast gives null for other data types, such as data that is still
                    // the empty placeholder; such an entry is skipped.
                    M2MapData mapData = app.ApplicationDataEntity as M2MapData;
                    if (mapData == null)
                        continue;
                    // Adds the four waypoint icon instances that Initialize can seed, in the order
                    // flag, fish, anchor, marina.
                    images.Add(mapData.NavionicsMapData.FlagIconImageInstance);
                    images.Add(mapData.NavionicsMapData.FishIconImageInstance);
                    images.Add(mapData.NavionicsMapData.AnchorIconImageInstance);
                    images.Add(mapData.NavionicsMapData.MarinaIconImageInstance);
                }
            }
        }
    }
}
