/*
 * Defines the Maps hardware application. The constructor registers the actions, variables,
 * drawing-complete event, script functions and script object that the base HardwareApplication
 * exposes. The overrides then supply the Maps-specific lists and resources. Initialize attaches a
 * MapData entity to an application entry whose data is still the empty placeholder, and fills its
 * four waypoint icons from the shared image cache, adding any that are missing. GatherFonts and
 * Validate later read that MapData back from the first application named "Maps" in the current
 * configuration, and GatherImages reads it from the configuration it is given, so all three depend
 * on that entry's data being MapData.
 */
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.GaugeInformation;
using IxtaTix.ObjectModel.Applications.Maps;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace IxtaTix.ObjectModel.Applications
{
    /// <summary>
    /// Represents a Maps application.
    /// </summary>
    public class MapsApplication : HardwareDefinitions.HardwareApplication
    {
        /// <summary>
        /// Represents track action data.
        /// </summary>
        private const string TrackData = "Track";

        /// <summary>
        /// The name of the Maps application.
        /// </summary>
        public const string MapsApplicationName = "Maps";

        /// <summary>
        /// Used by both the "scale" and "mapScale" variables in the constructor, so two dictionary
        /// keys carry this same variable name.
        /// </summary>
        public const string ScaleVariableName = "Maps.Scale";

        /// <summary>
        /// Bound to the "minZoomScale" variable, which defaults to 0.125 with unit "nm".
        /// </summary>
        public const string MinScaleVariableName = "Maps.MinimumZoomScale";

        /// <summary>
        /// Bound to the "maxZoomScale" variable, which defaults to 4096 with unit "nm", the same
        /// default the "scale" variable gets.
        /// </summary>
        public const string MaxScaleVariableName = "Maps.MaximumZoomScale";

        /// <summary>
        /// Bound to the "lockedMin" variable, which defaults to 2 and, unlike most entries, passes
        /// no boolean flag.
        /// </summary>
        public const string LockedMinimumVariableName = "Maps.LockedMinimum";

        /// <summary>
        /// Initializes a new instance of the <see cref="MapsApplication" /> class.
        /// </summary>
        public MapsApplication()
            : base(HardwareDefinitions.ApplicationTypes.Maps, "Mapping Application")
        {
            this.OnlyInAllInstallation = true;

            // Add Application-specific Actions.
            this.Actions.Add(new HardwareDefinitions.HardwareAction("ZoomIn", EMPTY_TYPE, ""));
            this.Actions.Add(new HardwareDefinitions.HardwareAction("ZoomOut", EMPTY_TYPE, ""));
            this.Actions.Add(new HardwareDefinitions.HardwareAction("PanX", EMPTY_TYPE, ""));
            this.Actions.Add(new HardwareDefinitions.HardwareAction("PanY", EMPTY_TYPE, ""));
            this.Actions.Add(new HardwareDefinitions.HardwareAction("PanXY", EMPTY_TYPE, ""));
            // ShowTrack, HideTrack and DeleteTrack carry the "Track" data type, so their data
            // choices come from GetActionList, which returns Track 00 to Track 09 for that type;
            // every other action here carries EMPTY_TYPE and so has no Maps-specific list.
            this.Actions.Add(new HardwareDefinitions.HardwareAction("ShowTrack", TrackData, ""));
            this.Actions.Add(new HardwareDefinitions.HardwareAction("HideTrack", TrackData, ""));
            this.Actions.Add(new HardwareDefinitions.HardwareAction("DeleteTrack", TrackData, ""));
            this.Actions.Add(new HardwareDefinitions.HardwareAction("SaveTrack", EMPTY_TYPE, ""));
            this.Actions.Add(new HardwareDefinitions.HardwareAction("ClearTrack", EMPTY_TYPE, ""));
            this.Actions.Add(new HardwareDefinitions.HardwareAction("DeleteAllTracks", EMPTY_TYPE, ""));
            this.Actions.Add(new HardwareDefinitions.HardwareAction("SaveWaypoint", EMPTY_TYPE, ""));
            this.Actions.Add(new HardwareDefinitions.HardwareAction("SavePanWaypoint", EMPTY_TYPE, ""));
            this.Actions.Add(new HardwareDefinitions.HardwareAction("DeleteAllWaypoints", EMPTY_TYPE, ""));

            this.SupportsScreenWidget = true;

            // Add Application-specific Variables.
            this.Variables.Add("lat", new HardwareDefinitions.HardwareVariable("Maps.Latitude", true));
            // Each key is the short name this application uses and the first argument is the
            // variable name; lat and lon pass no default value, while the entries from mode on
            // pass a double default before the boolean flag.
            this.Variables.Add("lon", new HardwareDefinitions.HardwareVariable("Maps.Longitude", true));
            this.Variables.Add("mode", new HardwareDefinitions.HardwareVariable("Maps.Mode", 1d, true));
            this.Variables.Add("xinc", new HardwareDefinitions.HardwareVariable("Maps.X.Inc", 10d, true));
            this.Variables.Add("yinc", new HardwareDefinitions.HardwareVariable("Maps.Y.Inc", 10d, true));
            this.Variables.Add("ambient", new HardwareDefinitions.HardwareVariable("Day/Night", 1d, true));
            this.Variables.Add("std", new HardwareDefinitions.HardwareVariable("Maps.Standard", 1d, true));
            this.Variables.Add("lang", new HardwareDefinitions.HardwareVariable("LanguageSelection", 0d, true));
            this.Variables.Add("units", new HardwareDefinitions.HardwareVariable("UnitGroup", 0d, true));
            // Starts at 4096 with unit "nm", equal to the default given to maxZoomScale below.
            this.Variables.Add("scale", new HardwareDefinitions.HardwareVariable(MapsApplication.ScaleVariableName, 4096d, true, "nm"));
            this.Variables.Add("trkCnt", new HardwareDefinitions.HardwareVariable("Maps.TrackCount", 0d, true));
            this.Variables.Add("wptCnt", new HardwareDefinitions.HardwareVariable("Maps.WaypointCount", 0d, true));
            this.Variables.Add("grid", new HardwareDefinitions.HardwareVariable("Maps.ShowGrids", 0d, true));
            this.Variables.Add("text", new HardwareDefinitions.HardwareVariable("Maps.ShowText", 1d, true));
            this.Variables.Add("wpt", new HardwareDefinitions.HardwareVariable("Maps.ShowWaypoint", 1d, true));
            this.Variables.Add("trk", new HardwareDefinitions.HardwareVariable("Maps.ShowTrack", 1d, true));
            this.Variables.Add("aids", new HardwareDefinitions.HardwareVariable("Maps.ShowNavAids", 1d, true));
            this.Variables.Add("wptName", new HardwareDefinitions.HardwareVariable("Maps.ShowWaypointName", 1d, true));
            this.Variables.Add("contour", new HardwareDefinitions.HardwareVariable("Maps.SafetyContour", 2d, true));
            this.Variables.Add("depthContour", new HardwareDefinitions.HardwareVariable("Maps.DepthContour", 5d, true));
            // The panning, locked-position, opMode and extraData entries are built from the name
            // alone or with one extra argument, using the shorter HardwareVariable constructors.
            this.Variables.Add("panlat", new HardwareDefinitions.HardwareVariable("Maps.PanningLatitude"));
            this.Variables.Add("panlon", new HardwareDefinitions.HardwareVariable("Maps.PanningLongitude"));
            this.Variables.Add("lockedLat", new HardwareDefinitions.HardwareVariable("Maps.LockedLatitude"));
            this.Variables.Add("lockedLon", new HardwareDefinitions.HardwareVariable("Maps.LockedLongitude"));
            this.Variables.Add("lockedMin", new HardwareDefinitions.HardwareVariable(MapsApplication.LockedMinimumVariableName, 2d));
            this.Variables.Add("opMode", new HardwareDefinitions.HardwareVariable("Maps.OpMode", true));
            this.Variables.Add("extraData", new HardwareDefinitions.HardwareVariable("Maps.HasExtraData"));
            // The default here is 0.001 and no boolean flag is passed.
            this.Variables.Add("trackResolution", new HardwareDefinitions.HardwareVariable("Maps.TrackResolution", 0.001));
            // This overload takes a bool default of false rather than a double.
            this.Variables.Add("mediaPriority", new HardwareDefinitions.HardwareVariable("Maps.MediaPriority", false));
            this.Variables.Add("minZoomScale", new HardwareDefinitions.HardwareVariable(MapsApplication.MinScaleVariableName, 0.125, true, "nm"));
            this.Variables.Add("maxZoomScale", new HardwareDefinitions.HardwareVariable(MapsApplication.MaxScaleVariableName, 4096d, true, "nm"));

            // A second key for ScaleVariableName with no default or unit, so "scale" and
            // "mapScale" both name the same variable; mapScalePixels is the only other entry in
            // this pair.
            this.Variables.Add("mapScale", new HardwareDefinitions.HardwareVariable(MapsApplication.ScaleVariableName));
            this.Variables.Add("mapScalePixels", new HardwareDefinitions.HardwareVariable("Maps.ScalePixels"));

            // Add Application-Specific Events
            this.Events.Add("mapsDone", new HardwareDefinitions.HardwareEvent("Maps.DrawingComplete"));

            // Add Application-Specific Programming Functions
            this.ProgrammingFunctions.Add("mapsZoom", new HardwareDefinitions.ScriptInfo()
            {
                ScriptItemSignature = "<b>mapsZoom</b> ( int level )",
                ScriptItemDescription = "<i>Zoom the map in or out the specified level.</i>",
                ScriptItemReturnValue = "void",
                ScriptItemName = "mapsZoom"
            });
            // Each function is keyed by its script name, which ScriptItemName repeats; signature
            // and description are text fragments carrying <b> and <i> markup.
            this.ProgrammingFunctions.Add("mapsPan", new HardwareDefinitions.ScriptInfo()
            {
                ScriptItemSignature = "<b>mapsPan</b> ( int xDiff, int yDiff )",
                ScriptItemDescription = "<i>Pan the map in pixel dimemsions.</i>",
                ScriptItemReturnValue = "void",
                ScriptItemName = "mapsPan"
            });
            this.ProgrammingFunctions.Add("mapsPanLatLon", new HardwareDefinitions.ScriptInfo()
            {
                ScriptItemSignature = "<b>mapsPanLatLon</b> ( double latitude, double longitude )",
                ScriptItemDescription = "<i>Pan the map to the specified location.</i>",
                ScriptItemReturnValue = "void",
                ScriptItemName = "mapsPanLatLon"
            });
            this.ProgrammingFunctions.Add("mapsDeleteTrack", new HardwareDefinitions.ScriptInfo()
            {
                ScriptItemSignature = "<b>mapsDeleteTrack</b>( int indexofTrack )",
                ScriptItemDescription = "<i>Delete the track at the specified index.</i>",
                ScriptItemReturnValue = "void",
                ScriptItemName = "mapsDeleteTrack"
            });
            // Several functions take a reservedStringID argument; its meaning is carried only by
            // the signature text here.
            this.ProgrammingFunctions.Add("mapsSaveTrack", new HardwareDefinitions.ScriptInfo()
            {
                ScriptItemSignature = "<b>mapsSaveTrack</b> ( uint reservedStringID )",
                ScriptItemDescription = "<i>Save current track data to a new track with the specified name.</i>",
                ScriptItemReturnValue = "void",
                ScriptItemName = "mapsSaveTrack"
            });
            // The encoding Show = 1, Hide = 2 exists only in the description text and is not
            // checked anywhere in this class.
            this.ProgrammingFunctions.Add("mapsUpdateTrack", new HardwareDefinitions.ScriptInfo()
            {
                ScriptItemSignature = "<b>mapsUpdateTrack</b> ( int indexofTrack, uint reservedStringID, uint showHide )",
                ScriptItemDescription = "<i>Update the name and show/hide status.  Show = 1, Hide = 2.</i>",
                ScriptItemReturnValue = "void",
                ScriptItemName = "mapsUpdateTrack"
            });
            // The "Get" functions take variable IDs as arguments, and the results are written into
            // those variables rather than returned, matching their "void" return value.
            this.ProgrammingFunctions.Add("mapsGetTrackInfo", new HardwareDefinitions.ScriptInfo()
            {
                ScriptItemSignature = "<b>mapsGetTrackInfo</b> ( int indexofTrack, uint reservedStringID, uint showHideVariableID )",
                ScriptItemDescription = "<i>Get the name and show/hide status.   Show = 1, Hide = 2.</i>",
                ScriptItemReturnValue = "void",
                ScriptItemName = "mapsGetTrackInfo"
            });
            this.ProgrammingFunctions.Add("mapsClearTrack", new HardwareDefinitions.ScriptInfo()
            {
                ScriptItemSignature = "<b>mapsClearTrack</b> ()",
                ScriptItemDescription = "Clear the current unsaved track data.</i>",
                ScriptItemReturnValue = "<i>void",
                ScriptItemName = "mapsClearTrack"
            });
            this.ProgrammingFunctions.Add("mapsDeleteAllTracks", new HardwareDefinitions.ScriptInfo()
            {
                ScriptItemSignature = "<b>mapsDeleteAllTracks</b> ()",
                ScriptItemDescription = "Delete all tracks in the track list.</i>",
                ScriptItemReturnValue = "void",
                ScriptItemName = "mapsDeleteAllTracks"
            });
            this.ProgrammingFunctions.Add("mapsDeleteWaypoint", new HardwareDefinitions.ScriptInfo()
            {
                ScriptItemSignature = "<b>mapsDeleteWaypoint</b> ( int indexOfWaypoint )",
                ScriptItemDescription = "<i>Deletes the specified waypoint.</i>",
                ScriptItemReturnValue = "void",
                ScriptItemName = "mapsDeleteWaypoint"
            });
            // Two save functions exist: this one takes a position and an icon, and
            // mapsSaveWaypoint below adds a reservedStringID for the name.
            this.ProgrammingFunctions.Add("mapsSaveWaypointWithIcon", new HardwareDefinitions.ScriptInfo()
            {
                ScriptItemSignature = "<b>mapsSaveWaypointWithIcon</b> ( double latitude, double longitude, uint waypointFlagID )",
                ScriptItemDescription = "<i>Saves a new wayoint with the specified icon.</i>",
                ScriptItemReturnValue = "void",
                ScriptItemName = "mapsSaveWaypointWithIcon"
            });
            this.ProgrammingFunctions.Add("mapsSaveWaypoint", new HardwareDefinitions.ScriptInfo()
            {
                ScriptItemSignature = "<b>mapsSaveWaypoint</b> ( double latitude, double longitude, uint reservedStringID, uint waypointFlagID)",
                ScriptItemDescription = "<i>Saves a new waypoint with the specified icon and name.</i>",
                ScriptItemReturnValue = "void",
                ScriptItemName = "mapsSaveWaypoint"
            });
            this.ProgrammingFunctions.Add("mapsUpdateWaypoint", new HardwareDefinitions.ScriptInfo()
            {
                ScriptItemSignature = "<b>mapsUpdateWaypoint</b>( int indexOfWaypoint, uint reservedStringID, uint flagVariableID )",
                ScriptItemDescription = "<i>Force screen to process recent commands.</i>",
                ScriptItemReturnValue = "void",
                ScriptItemName = "mapsUpdateWaypoint"
            });
            this.ProgrammingFunctions.Add("mapsDeleteAllWaypoints", new HardwareDefinitions.ScriptInfo()
            {
                ScriptItemSignature = "<b>mapsDeleteAllWaypoints</b> ()",
                ScriptItemDescription = "<i>Delete all waypoints in the waypoint list.</i>",
                ScriptItemReturnValue = "void",
                ScriptItemName = "mapsDeleteAllWaypoints"
            });
            // Five arguments: the waypoint index, then the string and the three variable IDs that
            // receive the name, flag and position.
            this.ProgrammingFunctions.Add("mapsGetWaypointInfo", new HardwareDefinitions.ScriptInfo()
            {
                ScriptItemSignature = "<b>mapsGetWaypointInfo</b> ( int indexOfWaypoint, uint reservedStringID, uint flagVariableID, uint latitudeVariableID, uint longitudeVariableID )",
                ScriptItemDescription = "<i>Gets the waypoint data into the specified variables.</i>",
                ScriptItemReturnValue = "void",
                ScriptItemName = "mapsGetWaypointInfo"
            });

            // Add Application-Specific Programming Objects            
            this.ProgrammingObjects.Add("WaypointIconIDs", new HardwareDefinitions.ScriptInfo()
            {
                ScriptItemDescription = "<i>List of Waypoint Icons<i>",
                ScriptItemSignature = @"<b>WaypointIconIDs</b>"
            });
        }

        /// <summary>
        /// Gets the action list.
        /// </summary>
        /// <param name="actionDataType">Type of the action data.</param>
        /// <returns>
        /// The action list.
        /// </returns>
        public override ConfigListItemCollection GetActionList(string actionDataType)
        {
            // Plain string equality, so only the exact, case-matching "Track" data type takes this
            // branch.
            if (actionDataType == MapsApplication.TrackData)
            {
                ConfigListItemCollection configListItemCollection = new ConfigListItemCollection();
                // Always ten items, indices 0 through 9, whatever the number of tracks.
                for (int i = 0; i < 10; i++)
                {
                    // D2 pads to two digits, so for i = 3 the call below gets "Track 03",
                    // "Track_03", "3" and 3.
                    string str = string.Format("Track {0:D2}", i);
                    string strIndex = string.Format("Track_{0:D2}", i);
                    string str2 = i.ToString();
                    configListItemCollection.Add(str, strIndex, str2, i);
                }
                return configListItemCollection;
            }
            else if (actionDataType == "WaypointIconIDs")
            {
                // This key matches the "WaypointIconIDs" programming object registered in the
                // constructor; it yields four fixed entries with values 0 to 3.
                return new ConfigListItemCollection
                {
                    { "Flag", "Flag", "0", 0 },
                    { "Fish", "Fish", "1", 1 },
                    { "Anchor", "Anchor", "2", 2 },
                    { "Marine", "Marine", "3", 3 }
                };
            }
            else
            {
                // Any other data type, including EMPTY_TYPE, falls through to the base class list.
                return base.GetActionList(actionDataType);
            }
        }

        /// <summary>
        /// Gathers the strings used by the Maps application.
        /// </summary>
        /// <param name="strings">The collection where the strings reside.</param>
        public override void GatherStrings(ConfigurationRoot configurationRoot, StringsList strings)
        {
            // Only strings is checked here; configurationRoot is passed on to the base unchecked,
            // unlike GatherFonts, which returns early when either argument is null.
            Framework.Utility.Arg.ValidateNotNull("StringsList", strings);

            base.GatherStrings(configurationRoot, strings);

            // Filled by AddAsciiCharacters and then read by language key in the loop below.
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            ObjectModel.CultureInformation.CultureConfiguration.AddAsciiCharacters(dictionary);

            StringInstanceSet stringInstanceSet = new StringInstanceSet();
            // The set starts empty and VerifyLanguages fills it from the current configuration,
            // not from configurationRoot.
            ConfigurationService.CurrentConfiguration.CultureConfiguration.VerifyLanguages(stringInstanceSet);
            foreach (StringInstance stringInstance in stringInstanceSet.StringInstances)
            {
                // The value for each language is looked up with the dictionary indexer, which
                // throws KeyNotFoundException if that language key was not added above.
                stringInstanceSet[stringInstance.Language].Value = dictionary[stringInstance.Language];
            }
            // The whole multi-language set is added as a single entry once every language has its
            // value.
            strings.Add(stringInstanceSet);
        }
        /// <summary>
        /// Gathers the fonts used by the Maps application.
        /// </summary>
        /// <param name="fonts">The collection where the fonts reside.</param>
        public override void GatherFonts(ConfigurationRoot configurationRoot, ObjectModel.CultureInformation.FontsList fonts)
        {
            // A null argument ends the call silently: no fonts are added and the base class is not
            // asked either.
            if (configurationRoot == null || fonts == null)
            {
                return;
            }

            // Base fonts are gathered first, and the Maps sizes are added after them.
            base.GatherFonts(configurationRoot, fonts);

            //Get the font needed for the maps specific font group.
            MapData mapData = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Applications.Where(app => app.ApplicationName == MapsApplicationName).First().ApplicationDataEntity as MapData;
            // mapData comes from the first "Maps" application of the current configuration, not
            // from configurationRoot; First throws InvalidOperationException if there is none, and
            // the "as" cast gives null when that entry's data is not MapData. The font group key
            // is then looked up in configurationRoot.
            FontGroup fontGroup = configurationRoot.CultureConfiguration.FontGroups.FindByKey(mapData.FontGroup) as FontGroup;

            //Add sizes 9, 11, 15, 24, non-italic.
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            ObjectModel.CultureInformation.CultureConfiguration.AddAsciiCharacters(dictionary);
            // All four calls share one dictionary, so each size is requested with the same ASCII
            // character set.
            fonts.Add(fontGroup, 9, false, dictionary);
            fonts.Add(fontGroup, 11, false, dictionary);
            fonts.Add(fontGroup, 15, false, dictionary);
            fonts.Add(fontGroup, 24, false, dictionary);
        }

        /// <summary>
        /// Gets the type of the user interface for this specific application.
        /// </summary>
        /// <value>
        /// The type of the user interface.
        /// </value>
        public override System.Collections.Generic.List<Type> UserInterfaceTypes
        {
            // A new list is built on each read. Type.GetType resolves the assembly-qualified name
            // at run time and returns null when that type or assembly cannot be found, so the
            // single entry may be null.
            get { return new System.Collections.Generic.List<Type> { Type.GetType("IxtaTix.WindowsClient.Applications.ApplicationPanels.MapsAppPanel, IxtaTix.WindowsClient") }; }
        }

        /// <summary>
        /// Called when [generate configuration].
        /// </summary>
        /// <param name="configuration">The configuration.</param>
        /// <param name="serializer"></param>
        /// <param name="tarPath">The tar path.</param>
        /// <param name="newList">The new list.</param>
        override protected void OnGenerateConfiguration(ConfigurationRoot configuration, EntityDataSerializer serializer, String tarPath, List<HardwareDefinitions.FileDefinition> newList)
        {
            //Nothing to do for maps app...
        }

        /// <summary>
        /// Runs base validation first, then passes the same collection to the MapData of the first
        /// "Maps" application in the current configuration.
        /// </summary>
        public override void Validate(ValidationItemCollection validationItems)
        {
            base.Validate(validationItems);

            // First throws InvalidOperationException when no application has this name.
            var mapsApp = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Applications.Where(app => app.ApplicationName == MapsApplicationName).First();
            // A direct cast, so data that is not MapData, such as the empty placeholder before
            // Initialize has run, throws InvalidCastException here.
            MapData mapData = (MapData)mapsApp.ApplicationDataEntity;
            mapData.Validate(validationItems);
        }

        /// <summary>
        /// The Initialize method.
        /// </summary>
        /// <param name="foundApp">Application to initialize.</param>
        protected override void Initialize(Programming.ApplicationInformation foundApp)
        {
            // A null entry returns before base initialization runs.
            if (foundApp == null)
            {
                return;
            }

            base.Initialize(foundApp);

            // An exact type comparison: only data that is exactly ApplicationDataEmpty is
            // replaced. Existing MapData is kept as is, and its icons are not looked up again.
            if (foundApp.ApplicationDataEntity.GetType() == typeof(Programming.ApplicationDataEmpty))
            {
                MapData mapData = new MapData();
                // The new MapData is attached before its icons are set; the steps below only fill
                // its properties.
                foundApp.ApplicationDataEntity = mapData;

                // These flags record which of the four titles were found in the cache, so that
                // only the missing icons are created afterwards.
                bool flagIconFound = false;
                bool fishIconFound = false;
                bool anchorIconFound = false;
                bool marinaIconFound = false;

                const string flagIconTitle = "Flag Waypoint Icon";
                const string fishIconTitle = "Fish Waypoint Icon";
                const string anchorIconTitle = "Anchor Waypoint Icon";
                const string marinaIconTitle = "Marina Waypoint Icon";

                // The cache is matched by title only. An icon already present under one of these
                // titles is not added again; the existing instance is used for its MapData property.
                foreach (ImageInstance imageInstance in ConfigurationService.CurrentConfiguration.CultureConfiguration.ImageCache)
                {
                    // The loop does not stop at the first match, so if two cached images share a
                    // title, the later one is the one assigned.
                    if (imageInstance.ImageTitle == flagIconTitle)
                    {
                        flagIconFound = true;
                        mapData.FlagIconImageInstance = imageInstance;
                    }
                    else if (imageInstance.ImageTitle == fishIconTitle)
                    {
                        fishIconFound = true;
                        mapData.FishIconImageInstance = imageInstance;
                    }
                    else if (imageInstance.ImageTitle == anchorIconTitle)
                    {
                        anchorIconFound = true;
                        mapData.AnchorIconImageInstance = imageInstance;
                    }
                    else if (imageInstance.ImageTitle == marinaIconTitle)
                    {
                        marinaIconFound = true;
                        mapData.MarinaIconImageInstance = imageInstance;
                    }
                }

                // Each missing icon is built from an embedded resource bitmap and added to the
                // cache under its title, so the next Initialize finds it by title instead of
                // adding another copy.
                if (!flagIconFound)
                {
                    mapData.FlagIconImageInstance = AddImage(Properties.Resources.FlagIcon, flagIconTitle);
                }
                if (!fishIconFound)
                {
                    mapData.FishIconImageInstance = AddImage(Properties.Resources.FishIcon, fishIconTitle);
                }
                if (!anchorIconFound)
                {
                    mapData.AnchorIconImageInstance = AddImage(Properties.Resources.AnchorIcon, anchorIconTitle);
                }
                if (!marinaIconFound)
                {
                    mapData.MarinaIconImageInstance = AddImage(Properties.Resources.MarinaIcon, marinaIconTitle);
                }
            }
        }

        /// <summary>
        /// Adds the image.
        /// </summary>
        /// <param name="bitmap">The bitmap.</param>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        private static ImageInstance AddImage(System.Drawing.Bitmap bitmap, string name)
        {
            // The instance is not disposed here; the cache and MapData hold that same reference.
            Framework.ImageInstance image = new Framework.ImageInstance(bitmap);
            // The title is set before the image enters the cache because Initialize matches cached
            // images by title only.
            image.ImageTitle = name;
            ConfigurationService.CurrentConfiguration.CultureConfiguration.ImageCache.Add(image);
            return image;
        }

        /// <summary>
        /// Gathers the images used by the Maps application.
        /// </summary>
        /// <param name="images">The collection where the images reside.</param>
        public override void GatherImages(ConfigurationRoot config, ImagesList images)
        {
            // A null argument ends the call silently, before the base class is asked.
            if (config == null || images == null)
            {
                return;
            }

            base.GatherImages(config, images);

            // Reads the applications of the config passed in, unlike GatherFonts and Validate,
            // which use the current configuration.
            foreach (Programming.ApplicationInformation item in config.ProgrammingConfiguration.Applications)
            {
                // Compares against this instance's ApplicationName property, so every entry with a
                // matching name is visited, not just the first.
                if (item.ApplicationName == ApplicationName)
                {
                    // The `as` cast gives null when the entry's data is not MapData, such as
                    // data that is still the empty placeholder; such an entry is skipped.
                    MapData mapData = item.ApplicationDataEntity as MapData;
                    if (mapData == null)
                    {
                        continue;
                    }
                    // All four icon instances set by Initialize are added, in the order flag,
                    // fish, anchor, marina.
                    images.Add(mapData.FlagIconImageInstance);
                    images.Add(mapData.FishIconImageInstance);
                    images.Add(mapData.AnchorIconImageInstance);
                    images.Add(mapData.MarinaIconImageInstance);
                }
            }
        }
    }
}
