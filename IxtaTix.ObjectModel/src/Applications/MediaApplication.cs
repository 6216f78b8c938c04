/*
 * Defines the media feature. The constructor fills the inherited Actions, Variables, Events,
 * ReservedStrings, Lists and ProgrammingObjects collections, using the string constants at the top
 * as action data keys and script type names. Initialize runs against a loaded feature record: it
 * makes sure the record holds a MediaAppData, resets any audio device the current hardware
 * definition does not list to None, and then refreshes sources. Validate, GetActionList and
 * OnGenerateConfiguration read that same MediaAppData through GetAppData and the hardware
 * capabilities through ConfigurationService.CurrentConfiguration, so they depend on both being in
 * place. GetActionList turns an action's data key into the choices offered for it, calling
 * GetZonesList for zone keys, and OnGenerateConfiguration appends the custom DSP programs to the
 * generated file list.
 */
using System;
using ListManagerType = IxtaTix.Core.ProtoConduit.ListManagerType;
using System.Collections.Generic;
using System.Linq;
using Ahsoka.Utility;
using IxtaTix.Core.ProtoConduit;
using IxtaTix.ObjectModel.Applications.ApplicationData.MediaApp;
using IxtaTix.ObjectModel.DeviceInformation.IODefinition;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ObjectModel.Programming;
using ApplicationTypes = IxtaTix.ObjectModel.HardwareDefinitions.ApplicationTypes;

namespace IxtaTix.ObjectModel.Applications
{
    /// <summary>
    /// The media feature's full definition: the actions, variables, events, reserved strings, lists
    /// and script types it publishes, plus hardware checks, action choice lists and DSP file
    /// packaging.
    /// </summary>
    public class MediaApplication : HardwareApplication
    {
        /// <summary>
        /// The string constants below are matched by value in GetActionList, so changing one
        /// changes which choice list an action gets.
        /// </summary>
        public static readonly String AppName = "MediaApp";
        /// <summary>
        /// Passed to the base constructor as the feature's description text, together with
        /// ApplicationTypes.MediaApp.
        /// </summary>
        public static readonly String AppDescription = "Media Application";
        /// <summary>
        /// Data key for SelectMediaSource. GetActionList answers it with a (SelectCurrentRow) entry
        /// followed by every source of the current MediaAppData whose IsAvailable is set.
        /// </summary>
        public static readonly String SourcesType = "Sources";
        /// <summary>
        /// Data key shared by the two mute actions and the four zone offset actions. GetActionList
        /// answers it through GetZonesList with string keys, so the zones offered follow the
        /// configured output device.
        /// </summary>
        public static readonly String ZonesType = "Zones";
        /// <summary>
        /// Data key for SetTunerFrequency and GoToSongPosition. Both get the same 21-entry list,
        /// running from 0 to 100 in steps of 5.
        /// </summary>
        public static readonly String AbsoluteScaleType = "AbsoluteScale";
        /// <summary>
        /// GetActionList answers this key with 41 entries from -100 to 100 in steps of 5. It is the
        /// signed counterpart of AbsoluteScaleType.
        /// </summary>
        public static readonly String OffsetScaleType = "OffsetScale";

        /// <summary>
        /// MasterAudioType and ZoneAudioType each serve twice: as the data keys of SetMasterAudio
        /// and SetZoneAudio, and as the names under which script object descriptions are registered
        /// in ProgrammingObjects. Neither has a GetActionList branch, so their choices fall through
        /// to the base class.
        /// </summary>
        public static readonly String MasterAudioType = "MediaAppMasterAudioObject";
        public static readonly String ZoneAudioType = "MediaAppZoneAudioObject";
        /// <summary>
        /// MediaAppRadioDataType, MediaAppRadioDiversityDataType, MediaAppSourceType and
        /// MediaAppStationType are used in this class as ProgrammingObjects keys. Each value also
        /// becomes the visible ScriptItemName and the bold signature text, so renaming one renames
        /// the script type.
        /// </summary>
        public static readonly String MediaAppRadioDataType = "MediaAppRadioData";
        public static readonly String MediaAppRadioDiversityDataType = "MediaAppRadioDiversityData";
        public static readonly String MediaAppSourceType = "MediaAppSourceData";
        public static readonly String MediaAppStationType = "MediaAppStationData";
        /// <summary>
        /// Data key of the two clear-station actions. Its list offers the AM and FM bands only,
        /// keyed by their TunerBand numbers.
        /// </summary>
        public static readonly String MediaAppAmFmType = "MediaAppAmFmType";
        /// <summary>
        /// Data key of SeekUp and SeekDown. Its list holds an any-code entry with key -1, followed
        /// by codes 0 to 31.
        /// </summary>
        public static readonly String PtyCodeType = "MediaAppPtyCode";
        /// <summary>
        /// ScanDataType is both the ScanUp and ScanDown data key and a registered script type. It
        /// has no GetActionList branch, so its choices come from the base class.
        /// </summary>
        public static readonly String ScanDataType = "MediaAppScanData";
        /// <summary>
        /// PlaylistType, QueryType and SongType are used here only as names of registered script
        /// types. No action in this class takes them as data keys.
        /// </summary>
        public static readonly String PlaylistType = "MediaAppPlaylist";
        public static readonly String QueryType = "MediaAppQuery";
        public static readonly String SongType = "MediaAppSong";
        /// <summary>
        /// Data key of SetPlaybackRate. Its list holds six fixed rates, from 0.25x to 2.0x.
        /// </summary>
        public static readonly String PlaybackRateType = "MediaAppPlaybackRate";
        /// <summary>
        /// Data key of PopulateList. Its list names seven media lists, keyed by their MediaList
        /// numbers.
        /// </summary>
        public static readonly String MediaListsType = "MediaLists";
        /// <summary>
        /// Data key of the Browse action. Its list offers five browse modes, keyed by their
        /// MediaBrowseTypes numbers.
        /// </summary>
        public static readonly String BrowseType = "Browse";
        /// <summary>
        /// Data key of QueueSongs, which offers three choices keyed by QueueType numbers.
        /// </summary>
        public static readonly String QueueSongsType = "QueueSongs";
        /// <summary>
        /// Data key of ClearQueuedSongs. Unlike most keys, its value repeats the field name
        /// including the Type suffix, and GetActionList compares against that exact text.
        /// </summary>
        public static readonly String ClearQueuedSongsType = "ClearQueuedSongsType";
        
        /// <summary>
        /// Data key of SetTunerSignalThresholds and also a registered script type name. It has no
        /// GetActionList branch.
        /// </summary>
        public static readonly String TunerSignalThresholdsType = "MediaAppTunerSignalThresholds";
        /// <summary>
        /// Outputs and OutputsType are different keys. Outputs gets a list of None plus the
        /// configured output device. OutputsType, used by OutputOn and OutputOff, gets every
        /// OutputType member.
        /// </summary>
        public static readonly String Outputs = "Outputs";
        /// <summary>
        /// Data key of SetTunerRegion. Its list holds every TunerRegion member.
        /// </summary>
        public static readonly String TunerRegionType = "MediaAppTunerRegion";
        public static readonly String OutputsType = "MediaAppOutputs";
        /// <summary>
        /// Data key of SendAVRCPButton. Its list offers press and release for both fast forward and
        /// rewind, four entries in all.
        /// </summary>
        public static readonly String ButtonPress = "MediaAppAVRCPButton";
        /// <summary>
        /// Registered as a script type name. No action and no GetActionList branch in this class
        /// uses it as a key.
        /// </summary>
        public static readonly String NowPlayingSongType = "MediaAppNowPlayingSong";
        /// <summary>
        /// Data key of MasterVolumeUp and MasterVolumeDown. Its list offers step sizes 1, 5 and 10.
        /// </summary>
        public static readonly String VolumeStepSizeType = "VolumeStepSizeType";
        /// <summary>
        /// Data key of SetMediaSourceLevels and also a registered script type. Its choices come
        /// from the base class.
        /// </summary>
        public static readonly String SourceLevelsType = "MediaAppSourceLevels";
        /// <summary>
        /// Data key of the six Iap2 actions. Its list offers an up state and a down state.
        /// </summary>
        public static readonly String Iap2HidStateType = "MediaAppIapHidState";
        /// <summary>
        /// Data key of SelectFolder. Its list uses text keys rather than numbers.
        /// </summary>
        public static readonly String SelectIndex = "SelectIndex";
        /// <summary>
        /// Data key of UpdateDSPChannelValue. Its list offers channels 0 to 7.
        /// </summary>
        public static readonly String DSPChannelValues = "DSPChannelValues";
        /// <summary>
        /// Data key of SetDigitalStation and the name of its registered script type. No
        /// GetActionList branch matches it.
        /// </summary>
        public static readonly String MediaAppDigitalStationType = "MediaAppDigitalStation";


        /// <summary>
        /// Return user interface types
        /// </summary>
        public override System.Collections.Generic.List<Type> UserInterfaceTypes
        {
            // A new list is built on each read, so a caller that changes the returned list does
            // not affect later reads.
            get
            {
                // Type.GetType resolves the panel by its assembly-qualified name and returns null
                // when that assembly cannot be loaded, so entries in this list can be null.
                var mediaAppControles = new List<Type> 
                {
                    Type.GetType("IxtaTix.WindowsClient.Applications.ApplicationPanels.MediaAppPanel, IxtaTix.WindowsClient"),
                };

                // The volume curve and custom DSP panels are offered only in an all-installation;
                // the media panel is always offered.
                if (ConfigurationService.IsAllInstallation)
                {
                    mediaAppControles.Add(Type.GetType("IxtaTix.WindowsClient.Applications.ApplicationPanels.VolumeCurvePanel, IxtaTix.WindowsClient"));
                    mediaAppControles.Add(Type.GetType("IxtaTix.WindowsClient.Applications.ApplicationPanels.CustomDspPanel, IxtaTix.WindowsClient"));
                }

                return mediaAppControles;
            }
        }

        /// <summary>
        /// The body below adds definitions to the inherited collections in the order written.
        /// Nothing in it reads the feature's MediaAppData, which is attached later in Initialize.
        /// </summary>
        public MediaApplication()
            :
            base(ApplicationTypes.MediaApp, AppDescription)
        {
            // The feature itself is available outside an all-installation; individual members are
            // still gated by their own OnlyInAllRelease flags.
            OnlyInAllInstallation = false;

            // Actions
            Actions.Add(new HardwareAction("SelectMediaSource", SourcesType, "") { ActionDataHelpText = "Select the source for media." });
            // EMPTY_TYPE marks an action that carries no data choice. PowerOn and PowerOff are
            // among the actions flagged OnlyInAllRelease.
            Actions.Add(new HardwareAction("PowerOn", EMPTY_TYPE, "") { ActionDataHelpText = "Turn unit power on.", OnlyInAllRelease = true});
            Actions.Add(new HardwareAction("PowerOff", EMPTY_TYPE, "") { ActionDataHelpText = "Turn unit power off.", OnlyInAllRelease = true });
            // DisableMute and EnableMute share ZonesType, so their zone choices change with the
            // configured output device. The AllZones entry targets every zone at once.
            Actions.Add(new HardwareAction("DisableMute", ZonesType, "") { ActionDataHelpText = "Disable mute for a zone or all zones." });
            Actions.Add(new HardwareAction("EnableMute", ZonesType, "") { ActionDataHelpText = "Enable mute for a zone or all zones." });
            // The step size comes from the VolumeStepSizeType list, so a script picks 1, 5 or 10
            // for each press.
            Actions.Add(new HardwareAction("MasterVolumeUp", VolumeStepSizeType,"") { ActionDataHelpText = "Increase the master volume by step size." });
            Actions.Add(new HardwareAction("MasterVolumeDown", VolumeStepSizeType, "") { ActionDataHelpText = "Decrease the master volume by step size." });
            Actions.Add(new HardwareAction("MasterBalanceRight", EMPTY_TYPE, "") { ActionDataHelpText = "Shift the master balance left.", OnlyInAllRelease = true});
            Actions.Add(new HardwareAction("MasterBalanceLeft", EMPTY_TYPE, "") { ActionDataHelpText = "Shift the master balance right.", OnlyInAllRelease = true });
            // Previous and Next take no data and carry no release or hardware restriction.
            Actions.Add(new HardwareAction("Previous", EMPTY_TYPE, "") { ActionDataHelpText = "Go back to the previous media selection"});
            Actions.Add(new HardwareAction("Next", EMPTY_TYPE, "") { ActionDataHelpText = "Advance to the next media selection"});

            // SetMasterAudio and SetZoneAudio name their data classes through ActionDataType.
            // Their data keys match the registered script types.
            Actions.Add(new HardwareAction("SetMasterAudio", MasterAudioType, "") { ActionDataHelpText = "Set the master audio properties", ActionDataType = typeof(MediaAppMasterAudioObject), OnlyInAllRelease = true });
            Actions.Add(new HardwareAction("SetZoneAudio", ZoneAudioType, "") { ActionDataHelpText = "Set the zone audio properties", ActionDataType = typeof(MediaAppZoneAudioObject), OnlyInAllRelease = true });

            // SetTunerFrequency takes its value from the AbsoluteScaleType list, the same list
            // GoToSongPosition uses.
            Actions.Add(new HardwareAction("SetTunerFrequency", AbsoluteScaleType, "") { ActionDataHelpText = "Set the tuner to a particular frequency in Hz." });
            // ScanUp and ScanDown share ScanDataType and MediaAppScanData. They differ only in
            // name and direction text.
            Actions.Add(new HardwareAction("ScanUp", ScanDataType, "") { ActionDataHelpText = "Enable forward scan, pausing for the specified number of seconds on each station", ActionDataType = typeof(MediaAppScanData), OnlyInAllRelease = true });
            Actions.Add(new HardwareAction("ScanDown", ScanDataType, "") { ActionDataHelpText = "Enable backward scan, pausing for the specified number of seconds on each station", ActionDataType = typeof(MediaAppScanData), OnlyInAllRelease = true });
            // SeekUp and SeekDown take a PTY code. The -1 entry of that list stands for any code.
            Actions.Add(new HardwareAction("SeekUp", PtyCodeType, "") { ActionDataHelpText = "Seek forward to the next station"});
            Actions.Add(new HardwareAction("SeekDown", PtyCodeType, "") { ActionDataHelpText = "Seek backward to the next station"});
            Actions.Add(new HardwareAction("CancelSeek", EMPTY_TYPE, "") { ActionDataHelpText = "Cancel the current seek/scan operation", OnlyInAllRelease = true });

            // Both clear actions take a band choice of AM or FM. Only the discovered-station clear
            // is gated to the all release.
            Actions.Add(new HardwareAction("ClearDiscoveredStations", MediaAppAmFmType, "") { ActionDataHelpText = "Clears the AM/FM discovered stations list.", OnlyInAllRelease = true });
            Actions.Add(new HardwareAction("ClearFavoriteStations", MediaAppAmFmType, "") { ActionDataHelpText = "Clears the AM/FM favorite stations list."});
            // TuneUp and TuneDown take no data, unlike SetTunerFrequency, which takes a value.
            Actions.Add(new HardwareAction("TuneUp", EMPTY_TYPE, "") { ActionDataHelpText = "Increment the tuner frequency."});
            Actions.Add(new HardwareAction("TuneDown", EMPTY_TYPE, "") { ActionDataHelpText = "Decrement the tuner frequency."});

            // The three remote control actions and ResetBluetoothModule take no data, and all four
            // are gated by OnlyInAllRelease.
            Actions.Add(new HardwareAction("EnableRemotePairing", EMPTY_TYPE, "") { ActionDataHelpText = "Enables remote control pairing mode.", OnlyInAllRelease = true });
            Actions.Add(new HardwareAction("DisableRemotePairing", EMPTY_TYPE, "") { ActionDataHelpText = "Disables remote control pairing mode.", OnlyInAllRelease = true });
            Actions.Add(new HardwareAction("ClearPairedRemotes", EMPTY_TYPE, "") { ActionDataHelpText = "Clears all paired remote controls.", OnlyInAllRelease = true });
            Actions.Add(new HardwareAction("ResetBluetoothModule", EMPTY_TYPE, "") { ActionDataHelpText = "Resets the bluetooth module.", OnlyInAllRelease = true });

            // Play and Pause take no data and are not gated.
            Actions.Add(new HardwareAction("Play", EMPTY_TYPE, "") { ActionDataHelpText = "Play the current media item."});
            Actions.Add(new HardwareAction("Pause", EMPTY_TYPE, "") { ActionDataHelpText = "Pause playback of the current media item." });
            // GoToSongPosition reuses AbsoluteScaleType, so the positions it offers are 0 to 100
            // in steps of 5.
            Actions.Add(new HardwareAction("GoToSongPosition", AbsoluteScaleType, "") { ActionDataHelpText = "Seek to a specific position (seconds) in the song." });
            // PopulateList, Browse, QueueSongs and SetPlaybackRate each have their own data key
            // and a matching GetActionList branch. All four are gated by OnlyInAllRelease.
            Actions.Add(new HardwareAction("PopulateList", MediaListsType, "") { ActionDataHelpText = "Populates the specified list.", OnlyInAllRelease = true });
            Actions.Add(new HardwareAction("Browse", BrowseType, "") { ActionDataHelpText = "Browse media data using the current list item in the parent list.", OnlyInAllRelease = true });
            Actions.Add(new HardwareAction("QueueSongs", QueueSongsType, "") { ActionDataHelpText = "Add the current or all songs to the QueuedSongs list.", OnlyInAllRelease = true });
            Actions.Add(new HardwareAction("SetPlaybackRate", PlaybackRateType, "") { ActionDataHelpText = "Set the playback rate (1.0 = realtime).", OnlyInAllRelease = true });
            // IncludedHardware limits this and the next few actions to the M2 hardware list.
            Actions.Add(new HardwareAction("UpdateMixerLevels", EMPTY_TYPE, "") { ActionDataHelpText = "Tells application to read source levels and update mixer. Only for displays with an internal DSP.", IncludedHardware = HardwareApplication.M2HardwareList, OnlyInAllRelease = true });
            // ClearQueuedSongs offers Current Song or All Songs through the ClearQueuedSongsType
            // branch of GetActionList.
            Actions.Add(new HardwareAction("ClearQueuedSongs", ClearQueuedSongsType, "") { ActionDataHelpText = "Tells application to clear songs in the song queue", IncludedHardware = HardwareApplication.M2HardwareList, OnlyInAllRelease = true });
            // ToggleShuffle and ToggleRepeat are limited to the M2 list. Unlike the neighbouring
            // actions, they are not gated by OnlyInAllRelease.
            Actions.Add(new HardwareAction("ToggleShuffle", EMPTY_TYPE, "") { ActionDataHelpText = "Toggle the shuffle state and reshuffle the current queue.", IncludedHardware = HardwareApplication.M2HardwareList});
            Actions.Add(new HardwareAction("ToggleRepeat", EMPTY_TYPE, "") { ActionDataHelpText = "Toggle the repeat state.", IncludedHardware = HardwareApplication.M2HardwareList });
            Actions.Add(new HardwareAction("ClearSongHistory", EMPTY_TYPE, "") { ActionDataHelpText = "Tells application to clear songs in the song history", IncludedHardware = HardwareApplication.M2HardwareList, OnlyInAllRelease = true });

            // Each threshold field takes -1 to mean "leave unchanged", so -1 cannot be sent as a
            // real threshold.
            Actions.Add(new HardwareAction("SetTunerSignalThresholds", TunerSignalThresholdsType, "") { ActionDataHelpText = "Set the valid signal thresholds for the tuner. Use -1 to leave unchanged.", ActionDataType = typeof(MediaAppTunerSignalThresholds) });
            // SetTunerRegion, OutputOn, OutputOff and SendAVRCPButton are not gated and carry no
            // hardware list.
            Actions.Add(new HardwareAction("SetTunerRegion", TunerRegionType, "") { ActionDataHelpText = "Set the tuner region" });
            Actions.Add(new HardwareAction("OutputOn", OutputsType, "") { ActionDataHelpText = "Turn specified output on" });
            Actions.Add(new HardwareAction("OutputOff", OutputsType, "") { ActionDataHelpText = "Turn specified output off" });
            Actions.Add(new HardwareAction("SendAVRCPButton", ButtonPress, "") { ActionDataHelpText = "Turn specified button to AVRCP" });
            // The four zone offset actions reuse ZonesType, so they target the same zones as the
            // mute actions.
            Actions.Add(new HardwareAction("ZoneVolumeOffsetUp", ZonesType, "") { ActionDataHelpText = "Increase the zone volume offset.", OnlyInAllRelease = true });
            Actions.Add(new HardwareAction("ZoneVolumeOffsetDown", ZonesType, "") { ActionDataHelpText = "Decrease the zone volume offset.", OnlyInAllRelease = true });
            Actions.Add(new HardwareAction("ZoneBalanceOffsetRight", ZonesType, "") { ActionDataHelpText = "Shift the zone balance offset left.", OnlyInAllRelease = true });
            Actions.Add(new HardwareAction("ZoneBalanceOffsetLeft", ZonesType, "") { ActionDataHelpText = "Shift the zone balance offset right.", OnlyInAllRelease = true });
            Actions.Add(new HardwareAction("SetMapAudioLevel", EMPTY_TYPE, "") { ActionDataHelpText = "Select the mixer level for Map Audio.", OnlyInAllRelease = true });
            // RefreshLogging takes no data and is not gated.
            Actions.Add(new HardwareAction("RefreshLogging", EMPTY_TYPE, "") { ActionDataHelpText = "Refresh the debug logging levels." });
            Actions.Add(new HardwareAction("PlayAppleMusic", EMPTY_TYPE, "") { ActionDataHelpText = "Play the currently selected Apple Music item.", OnlyInAllRelease = true });
            // SetMediaSourceLevels names MediaAppSourceLevels as its data class. The same object
            // is registered for scripts under SourceLevelsType.
            Actions.Add(new HardwareAction("SetMediaSourceLevels", SourceLevelsType, "") { ActionDataHelpText = "Set the mixer and fade levels.", ActionDataType = typeof(MediaAppSourceLevels), OnlyInAllRelease = true });
            // All six Iap2 actions take an Iap2HidStateType value, so each is sent with either an
            // up or a down state.
            Actions.Add(new HardwareAction("Iap2Play", Iap2HidStateType, "") { ActionDataHelpText = "Iap2 Play", OnlyInAllRelease = true });
            Actions.Add(new HardwareAction("Iap2Pause", Iap2HidStateType, "") { ActionDataHelpText = "Iap2 Pause", OnlyInAllRelease = true });
            Actions.Add(new HardwareAction("Iap2Next", Iap2HidStateType, "") { ActionDataHelpText = "Iap2 Next", OnlyInAllRelease = true });
            Actions.Add(new HardwareAction("Iap2Previous", Iap2HidStateType, "") { ActionDataHelpText = "Iap2 Previous", OnlyInAllRelease = true });
            Actions.Add(new HardwareAction("Iap2Random", Iap2HidStateType, "") { ActionDataHelpText = "Iap2 Random", OnlyInAllRelease = true });
            Actions.Add(new HardwareAction("Iap2Repeat", Iap2HidStateType, "") { ActionDataHelpText = "Iap2 Repeat", OnlyInAllRelease = true });
            // The two audio alert actions take no data and are not gated.
            Actions.Add(new HardwareAction("PlayAudioAlert", EMPTY_TYPE, "") { ActionDataHelpText = "Play an Audio Alert" });
            Actions.Add(new HardwareAction("CancelPlayAudioAlert", EMPTY_TYPE, "") { ActionDataHelpText = "Cancel Playing an Audio Alert" });
            // SelectFolder takes a SelectIndex choice of Root, Current or NowPlaying.
            // SelectPlayer, PlaySong and PlayFolder take no data.
            Actions.Add(new HardwareAction("SelectFolder", SelectIndex, "") { ActionDataHelpText = "Select the Root or the Current Folder (AVRCP)", OnlyInAllRelease = true });
            Actions.Add(new HardwareAction("SelectPlayer", EMPTY_TYPE, "") { ActionDataHelpText = "Select Player (AVRCP)", OnlyInAllRelease = true });
            Actions.Add(new HardwareAction("PlaySong", EMPTY_TYPE, "") { ActionDataHelpText = "Starts Playing a Song (AVRCP)", OnlyInAllRelease = true });
            Actions.Add(new HardwareAction("PlayFolder", EMPTY_TYPE, "") { ActionDataHelpText = "Plays Folder in order (AVRCP)", OnlyInAllRelease = true });
            // UpdateDSPChannelValue takes a channel number from 0 to 7.
            Actions.Add(new HardwareAction("UpdateDSPChannelValue", DSPChannelValues, "") { ActionDataHelpText = "UpdateDSPChannelValue", OnlyInAllRelease = true });
            // The script-facing key is MediaAppDigitalStationType, but the data object is
            // MediaAppTunerFrequency.
            Actions.Add(new HardwareAction("SetDigitalStation", MediaAppDigitalStationType, "") { ActionDataHelpText = "Set the tuner to a digital station on a particular frequency in Hz." , ActionDataType = typeof(MediaAppTunerFrequency) });

            // Variables
            Variables.Add("percentComplete", new HardwareVariable("Media.PercentComplete") { OnlyInAllRelease = true });
            // Each variable pairs a script-side key with a device-side name, most of them under
            // the Media prefix. The numeric literal passed as the starting value (0, 0.0, 0f or an
            // integer) decides which HardwareVariable constructor overload is called. Some calls
            // also pass a flag and a unit text.
            Variables.Add("pairedRemotesCount", new HardwareVariable("Media.PairedRemotesCount") { OnlyInAllRelease = true });
            {
                // Enumeration entries map a stored number to the text shown for it. Shuffle uses 0
                // for Off and 1 for On, and it starts at Off.
                var variable = new HardwareVariable("Media.Shuffle", 0.0, true);
                variable.EnumerationValues.Add(0, "Off");
                variable.EnumerationValues.Add(1, "On");
                Variables.Add("shuffle", variable);
            }

            {
                // Repeat has three states: 0 is Off, 1 is One and 2 is All. It starts at Off.
                var variable = new HardwareVariable("Media.Repeat", 0.0, true);
                variable.EnumerationValues.Add(0, "Off");
                variable.EnumerationValues.Add(1, "One");
                variable.EnumerationValues.Add(2, "All");
                Variables.Add("repeat", variable);
            }

            // Song duration and elapsed time use integer starting values. The song percent uses
            // 0.0 and passes false for the flag.
            Variables.Add("currentSongDuration", new HardwareVariable("Media.CurrentSongDuration", 0, true));
            Variables.Add("currentSongElapsed", new HardwareVariable("Media.CurrentSongElapsed", 0, true));
            Variables.Add("currentSongPercent", new HardwareVariable("Media.CurrentSongPercent", 0.0, false));

            {
                // Playback status starts at 0, Not Playing; 1 means Playing.
                var variable = new HardwareVariable("Media.PlaybackStatus", 0.0, true);
                variable.EnumerationValues.Add(0, "Not Playing");
                variable.EnumerationValues.Add(1, "Playing");
                Variables.Add("playbackStatus", variable);
            }

            // These five variables are all gated by OnlyInAllRelease.
            Variables.Add("controlMode", new HardwareVariable("Media.ControlMode", 0.0, true) { OnlyInAllRelease = true });
            Variables.Add("debug", new HardwareVariable("Media.Debug", 0.0, false) { OnlyInAllRelease = true });
            Variables.Add("queuedSongsCount", new HardwareVariable("Media.QueuedSongsCount", 0.0, false) { OnlyInAllRelease = true });
            // The maps audio level starts at 100 rather than 0.
            Variables.Add("mapsAudioLevel", new HardwareVariable("Media.MapsAudioLevel", 100, true) { OnlyInAllRelease = true });
            Variables.Add("iPodAppStream", new HardwareVariable("Media.iPodAppStream", 0) { OnlyInAllRelease = true });

            {
                // The default of 17 is a bit mask, 1 + 16, so iAP2 Sync Logging and USB Sync
                // Logging start on. Values combine by addition; for example, 1 + 2 + 16 = 19.
                var variable = new HardwareVariable("Media.LoggingEnabled", 17, true, "raw");
                var values = variable.EnumerationValues;
                // Each named value is a distinct bit from 1 to 128, so any sum of them is a valid
                // setting. With all eight bits on the value is 255, and 0 turns every log off.
                values.Add(0, "None");
                values.Add(1, "iAP2 Sync Logging");
                values.Add(2, "iAP2 All Songs Logging");
                values.Add(4, "iAP2 PPS Logging");
                values.Add(8, "iAP2 Now Playing Logging");
                values.Add(16, "USB Sync Logging");
                values.Add(32, "USB All Songs Logging");
                values.Add(64, "USB PPS Logging");
                values.Add(128, "USB Now Playing Logging");
                Variables.Add("LoggingEnabled", variable);
            }

            // isJdabConnected, RemoteTargetEnabled and usbPort are gated. From chipType onward,
            // none of the variables are gated.
            Variables.Add("isJdabConnected", new HardwareVariable("Media.isJdabConnected", 0.0) { OnlyInAllRelease = true });
            Variables.Add("RemoteTargetEnabled", new HardwareVariable("Media.RemoteTargetEnabled", 0.0f, true) { OnlyInAllRelease = true });
            // -1 is the starting value before any USB port is reported.
            Variables.Add("usbPort", new HardwareVariable("Media.USBPort", -1) { OnlyInAllRelease = true });
            // chipType is named under Bluetooth rather than Media, and it starts at 1.
            Variables.Add("chipType", new HardwareVariable("Bluetooth.ChipType", 1f));
            Variables.Add("volumeCurveSelector", new HardwareVariable("Media.VolumeCurveSelector", 0f));
            Variables.Add("volumeAutoOffset", new HardwareVariable("Media.VolumeAutoOffset", 0f));
            // songsDuration carries the unit text sec. The three counts after it pass only a name.
            Variables.Add("songsDuration", new HardwareVariable("Media.SongsDuration", 0, false, "sec"));
            Variables.Add("songsCount", new HardwareVariable("Media.SongsCount"));
            Variables.Add("albumsCount", new HardwareVariable("Media.AlbumsCount"));
            Variables.Add("artistsCount", new HardwareVariable("Media.ArtistsCount"));

            {
                // Radio power state has five values, 0 to 4: off, crashed, booting, on and
                // powering down. It starts at 0.
                var variable = new HardwareVariable("Media.RadioPowerState", 0.0, false);
                variable.EnumerationValues.Add(0, "Off");
                variable.EnumerationValues.Add(1, "Crashed");
                variable.EnumerationValues.Add(2, "Booting");
                variable.EnumerationValues.Add(3, "On");
                variable.EnumerationValues.Add(4, "Powering Down");
                Variables.Add("radioPowerState", variable);
            }

            {
                // Digital radio starts disabled. The FM diversity and power-on-during-boot
                // variables below start enabled, at 1.
                var variable = new HardwareVariable("Media.RadioDigitalEnabled", 0.0, true);
                variable.EnumerationValues.Add(0, "Disabled");
                variable.EnumerationValues.Add(1, "Enabled");
                Variables.Add("radioDigitalEnabled", variable);
            }

            {
                var variable = new HardwareVariable("Media.RadioFmDiversityEnabled", 1.0, true);
                variable.EnumerationValues.Add(0, "Disabled");
                variable.EnumerationValues.Add(1, "Enabled");
                Variables.Add("radioFmDiversityEnabled", variable);
            }

            {
                var variable = new HardwareVariable("Media.RadioPowerOnDuringBootEnabled", 1.0, true);
                variable.EnumerationValues.Add(0, "Disabled");
                variable.EnumerationValues.Add(1, "Enabled");
                Variables.Add("radioPowerOnDuringBootEnabled", variable);
            }

            // The charging current limit starts at 1000 and is shown with the unit mA.
            Variables.Add("iAP.IosChargingCurrentLimit", new HardwareVariable("Media.iAP.IosChargingCurrentLimit", 1000, false, "mA"));

            {
                // Here 0 means Enabled and the non-zero values mean Disabled for a named tuner,
                // which is the reverse of the other on/off variables.
                var variable = new HardwareVariable("Media.RadioFmhdMrcDiversityEnabled", 0.0, true);
                variable.EnumerationValues.Add(0, "Enabled");
                variable.EnumerationValues.Add(1, "Disabled (Tuner0)");
                variable.EnumerationValues.Add(2, "Disabled (Tuner1)");
                Variables.Add("radioFmhdMrcDiversityEnabled", variable);
            }

            {
                // A2bStatus adds a third value, 2 for Error, beyond the usual disabled and enabled
                // pair.
                var variable = new HardwareVariable("Media.A2bStatus", 0.0, false);
                variable.EnumerationValues.Add(0, "Disabled");
                variable.EnumerationValues.Add(1, "Enabled");
                variable.EnumerationValues.Add(2, "Error");

                Variables.Add("A2bStatus", variable);
            }

            // Events
            Events.Add("NullEvent", new HardwareEvent("Media.NoEvent") { OnlyInAllRelease = true });
            // Event keys need not equal the device names. For example, BluetoothDisconnected maps
            // to Media.BluetoothDeviceDisconnected, and NullEvent maps to Media.NoEvent.
            Events.Add("DeviceConnected", new HardwareEvent("Media.DeviceConnected") { OnlyInAllRelease = true });
            Events.Add("DeviceDisconnected", new HardwareEvent("Media.DeviceDisconnected") { OnlyInAllRelease = true });
            // TunerDataReceived, MediaStartupComplete and the two Bluetooth events are the only
            // events without OnlyInAllRelease.
            Events.Add("TunerDataReceived", new HardwareEvent("Media.TunerDataReceived"));
            Events.Add("DiscoveredStationAMAdded", new HardwareEvent("Media.DiscoveredStationAMAdded") { OnlyInAllRelease = true});
            Events.Add("DiscoveredStationFMAdded", new HardwareEvent("Media.DiscoveredStationFMAdded") { OnlyInAllRelease = true});
            Events.Add("SongListEnumerationStarted", new HardwareEvent("Media.SongListEnumerationStarted") { OnlyInAllRelease = true});
            Events.Add("SongListEnumerationCompleted", new HardwareEvent("Media.SongListEnumerationCompleted") { OnlyInAllRelease = true});
            Events.Add("SongsListPopulated", new HardwareEvent("Media.SongsListPopulated") { OnlyInAllRelease = true});
            Events.Add("AlbumsListPopulated", new HardwareEvent("Media.AlbumsListPopulated") { OnlyInAllRelease = true});
            Events.Add("ArtistsListPopulated", new HardwareEvent("Media.ArtistsListPopulated") { OnlyInAllRelease = true});
            Events.Add("SourceInitializationInProgress", new HardwareEvent("Media.SourceInitializationInProgress") { OnlyInAllRelease = true});
            Events.Add("SourceInitializationComplete", new HardwareEvent("Media.SourceInitializationComplete") { OnlyInAllRelease = true});
            Events.Add("MediaStartupComplete", new HardwareEvent("Media.MediaStartupComplete"));
            Events.Add("PlaylistPopulated", new HardwareEvent("Media.PlayListPopulated") { OnlyInAllRelease = true});
            Events.Add("BluetoothDeviceConnected", new HardwareEvent("Media.BluetoothDeviceConnected"));
            Events.Add("BluetoothDisconnected", new HardwareEvent("Media.BluetoothDeviceDisconnected"));
            Events.Add("PodcastsListPopulated", new HardwareEvent("Media.PodcastsListPopulated") { OnlyInAllRelease = true});
            Events.Add("AudiobooksListPopulated", new HardwareEvent("Media.AudiobooksListPopulated") { OnlyInAllRelease = true});
            Events.Add("MediaPlayEnded", new HardwareEvent("Media.MediaPlayEnded") { OnlyInAllRelease = true});
            Events.Add("DiscoveredStationDABAdded", new HardwareEvent("Media.DiscoveredStationDABAdded") { OnlyInAllRelease = true});

            // Reserved Strings
            ReservedStrings.Add("FileName", new HardwareReservedString("Media.FileName"));
            // Reserved strings without a DefaultValue, such as these, are given no starting text
            // here.
            ReservedStrings.Add("DeviceDescription", new HardwareReservedString("Media.DeviceDescription"));
            ReservedStrings.Add("VersionDescription", new HardwareReservedString("Media.VersionDescription"));
            ReservedStrings.Add("RemoteTargetIpAddress", new HardwareReservedString("Media.RemoteTargetIpAddress"));
            ReservedStrings.Add("AudioAlertMediaFilePath", new HardwareReservedString("Media.AudioAlertMediaFilePath"));
            // The DSP program name defaults to "5EQ" when the configuration does not set it.
            ReservedStrings.Add("DSPProgramName", new HardwareReservedString("Media.DSP.ProgramName") { DefaultValue = "5EQ" });
            // The iAP entries carry text defaults. Their enable switches and command flags use the
            // words yes and no rather than booleans.
            ReservedStrings.Add("iAP.ManufacturerName", new HardwareReservedString("Media.iAP.ManufacturerName") { DefaultValue = "Dortabex Controls" });
            ReservedStrings.Add("iAP.HardwareVersion", new HardwareReservedString("Media.iAP.HardwareVersion") { DefaultValue = "1.0" });
            ReservedStrings.Add("iAP.AppLaunch.Enable", new HardwareReservedString("Media.iAP.AppLaunch.Enable") { DefaultValue = "no" });
            ReservedStrings.Add("iAP.DevAudio.Enable", new HardwareReservedString("Media.iAP.DevAudio.Enable") { DefaultValue = "yes" });
            ReservedStrings.Add("iAP.MediaLib.Enable", new HardwareReservedString("Media.iAP.MediaLib.Enable") { DefaultValue = "yes" });
            ReservedStrings.Add("iAP.NowPlaying.Enable", new HardwareReservedString("Media.iAP.NowPlaying.Enable") { DefaultValue = "yes" });
            ReservedStrings.Add("iAP.EAP.Enable", new HardwareReservedString("Media.iAP.EAP.Enable") { DefaultValue = "no" });
            ReservedStrings.Add("iAP.IosAppProtocol", new HardwareReservedString("Media.iAP.IosAppProtocol") { DefaultValue = "com.example.apple-samplecode.data,match::2" });
            ReservedStrings.Add("iAP.IosAppBundleId", new HardwareReservedString("Media.iAP.IosAppBundleId") { DefaultValue = "com.example.apple-samplecode.EADemo" });
            // The HID default is a comma-separated list of four commands: play, pause, next and
            // prev.
            ReservedStrings.Add("iAP.HID.MediaRemote", new HardwareReservedString("Media.iAP.HID.MediaRemote") { DefaultValue = "play,pause,next,prev" });
            ReservedStrings.Add("iAP.Commands.PlayResume", new HardwareReservedString("Media.iAP.Commands.PlayResume") { DefaultValue = "no" });
            ReservedStrings.Add("iAP.Commands.PlayCollection", new HardwareReservedString("Media.iAP.Commands.PlayCollection") { DefaultValue = "no" });
            ReservedStrings.Add("iAP.Commands.PlayTracks", new HardwareReservedString("Media.iAP.Commands.PlayTracks") { DefaultValue = "no" });
            ReservedStrings.Add("iAP.Commands.PlayAll", new HardwareReservedString("Media.iAP.Commands.PlayAll") { DefaultValue = "no" });
            // A2bStatusDescription has no default, like the first reserved strings.
            ReservedStrings.Add("A2bStatusDescription", new HardwareReservedString("Media.A2bStatusDescription"));

            // Lists
            Lists.Add("MediaSources", new HardwareList("MediaSources") { ListRowCount = 10, ListType = ListManagerType.eMediaSources });
            // ExcludedHardware leaves this and the other station and library lists out on the E2
            // hardware list.
            Lists.Add("DiscoveredStationsAM", new HardwareList("DiscoveredStationsAM") { ListRowCount = 100, ListType = ListManagerType.eDiscoveredStationsAM, OnlyInAllRelease = true, ExcludedHardware = HardwareApplication.E2HardwareList});
            // Station list capacities are 100 rows for discovered stations and 30 for favorites,
            // the same for AM, FM and DAB. The favorite lists are not gated by OnlyInAllRelease.
            Lists.Add("DiscoveredStationsFM", new HardwareList("DiscoveredStationsFM") { ListRowCount = 100, ListType = ListManagerType.eDiscoveredStationsFM, OnlyInAllRelease = true, ExcludedHardware = HardwareApplication.E2HardwareList});
            Lists.Add("FavoriteStationsAM", new HardwareList("FavoriteStationsAM") { ListRowCount = 30, ListType = ListManagerType.eFavoriteStationsAM, ExcludedHardware = HardwareApplication.E2HardwareList});
            Lists.Add("FavoriteStationsFM", new HardwareList("FavoriteStationsFM") { ListRowCount = 30, ListType = ListManagerType.eFavoriteStationsFM, ExcludedHardware = HardwareApplication.E2HardwareList});
            // DisplayLines, MasterAudio, NowPlayingSong, RadioDiversityStatus and MediaSources
            // carry no ExcludedHardware, so they also appear on E2 hardware.
            Lists.Add("DisplayLines", new HardwareList("DisplayLines") { ListRowCount = 6, ListType = ListManagerType.eDisplayLines});
            Lists.Add("RadioStatus", new HardwareList("RadioStatus") { ListRowCount = 1, ListType = ListManagerType.eRadioStatus, ExcludedHardware = HardwareApplication.E2HardwareList});
            Lists.Add("MasterAudio", new HardwareList("MasterAudio") { ListRowCount = 1, ListType = ListManagerType.eMasterAudio });
            
            // ZoneAudio allows 10 rows, the same as MediaSources.
            Lists.Add("ZoneAudio", new HardwareList("ZoneAudio") { ListRowCount = 10, ListType = ListManagerType.eZoneAudio, ExcludedHardware = HardwareApplication.E2HardwareList});

            Lists.Add("Playlists", new HardwareList("Playlists") { ListRowCount = 100, ListType = ListManagerType.ePlaylist, OnlyInAllRelease = true, ExcludedHardware = HardwareApplication.E2HardwareList});
            // Row counts are fixed capacities. For example, QueuedSongs holds at most 5000 rows
            // and Songs holds at most 10000.
            Lists.Add("QueuedSongs", new HardwareList("QueuedSongs") { ListRowCount = 5000, ListType = ListManagerType.eSongQueue, OnlyInAllRelease = true, ExcludedHardware = HardwareApplication.E2HardwareList});
            Lists.Add("Songs", new HardwareList("Songs") { ListRowCount = 10000, ListType = ListManagerType.eSongs, OnlyInAllRelease = true, ExcludedHardware = HardwareApplication.E2HardwareList});
            // SongHistory holds up to 100 rows, far fewer than QueuedSongs.
            Lists.Add("SongHistory", new HardwareList("SongHistory") { ListRowCount = 100, ListType = ListManagerType.eSongHistory, OnlyInAllRelease = true, ExcludedHardware = HardwareApplication.E2HardwareList});
            Lists.Add("NowPlayingSong", new HardwareList("NowPlayingSong") { ListRowCount = 1, ListType = ListManagerType.eNowPlayingSong});
            // Artists and Albums each allow 5000 rows. Podcasts and AppleMusic allow 1000 each.
            Lists.Add("Artists", new HardwareList("Artists") { ListRowCount = 5000, ListType = ListManagerType.eArtists, OnlyInAllRelease = true, ExcludedHardware = HardwareApplication.E2HardwareList});
            Lists.Add("Albums", new HardwareList("Albums") { ListRowCount = 5000, ListType = ListManagerType.eAlbums, OnlyInAllRelease = true, ExcludedHardware = HardwareApplication.E2HardwareList});
            Lists.Add("Podcasts", new HardwareList("Podcasts") { ListRowCount = 1000, ListType = ListManagerType.ePodcasts, OnlyInAllRelease = true, ExcludedHardware = HardwareApplication.E2HardwareList});
            Lists.Add("AppleMusic", new HardwareList("AppleMusic") { ListRowCount = 1000, ListType = ListManagerType.eAppleMusic, OnlyInAllRelease = true, ExcludedHardware = HardwareApplication.E2HardwareList});
            Lists.Add("DiscoveredStationsDAB", new HardwareList("DiscoveredStationsDAB") { ListRowCount = 100, ListType = ListManagerType.eDiscoveredStationsDAB, OnlyInAllRelease = true, ExcludedHardware = HardwareApplication.E2HardwareList});
            Lists.Add("FavoriteStationsDAB", new HardwareList("FavoriteStationsDAB") { ListRowCount = 30, ListType = ListManagerType.eFavoriteStationsDAB, ExcludedHardware = HardwareApplication.E2HardwareList});
            // RadioDiversityStatus, unlike RadioStatus, is available on E2 hardware. Neither list
            // is gated.
            Lists.Add("RadioDiversityStatus", new HardwareList("RadioDiversityStatus") { ListRowCount = 1, ListType = ListManagerType.eRadioDiversityStatus});

            // Scripting Data Types
            ProgrammingObjects.Add(MasterAudioType, new ScriptInfo()
            {
                HideFromAutocomplete = false, HideFromScriptGeneration = true,
                ScriptItemSignature = "<b>" + MasterAudioType + "</b>",
                ScriptItemName = MasterAudioType,
                ScriptItemDescription = "<i>An object that holds master audio properties.</i>",
            });

            // Every script type entry follows one pattern: shown in autocomplete, hidden from
            // script generation, and using the constant as both the name and the bold signature
            // text, with an italic description. The name and signature therefore change together
            // if the constant changes.
            ProgrammingObjects.Add(ZoneAudioType, new ScriptInfo()
            {
                HideFromAutocomplete = false, HideFromScriptGeneration = true,
                ScriptItemSignature = "<b>" + ZoneAudioType + "</b>",
                ScriptItemName = ZoneAudioType,
                ScriptItemDescription = "<i>An object that holds zone audio properties.</i>",
            });

            ProgrammingObjects.Add(MediaAppRadioDataType, new ScriptInfo()
            {
                HideFromAutocomplete = false,
                HideFromScriptGeneration = true,
                ScriptItemSignature = "<b>" + MediaAppRadioDataType + "</b>",
                ScriptItemName = MediaAppRadioDataType,
                ScriptItemDescription = "<i>An object that holds radio status data.</i>",
            });

            ProgrammingObjects.Add(MediaAppRadioDiversityDataType, new ScriptInfo()
            {
                HideFromAutocomplete = false,
                HideFromScriptGeneration = true,
                ScriptItemSignature = "<b>" + MediaAppRadioDiversityDataType + "</b>",
                ScriptItemName = MediaAppRadioDiversityDataType,
                ScriptItemDescription = "<i>An object that holds radio diversity status data.</i>",
            });

            // Source data and station data describe objects that have no action key of their own
            // in this class.
            ProgrammingObjects.Add(MediaAppSourceType, new ScriptInfo()
            {
                HideFromAutocomplete = false,
                HideFromScriptGeneration = true,
                ScriptItemSignature = "<b>" + MediaAppSourceType + "</b>",
                ScriptItemName = MediaAppSourceType,
                ScriptItemDescription = "<i>An object that holds media source data.</i>",
            });
            ProgrammingObjects.Add(MediaAppStationType, new ScriptInfo()
            {
                HideFromAutocomplete = false,
                HideFromScriptGeneration = true,
                ScriptItemSignature = "<b>" + MediaAppStationType + "</b>",
                ScriptItemName = MediaAppStationType,
                ScriptItemDescription = "<i>An object that holds radio station data.</i>",
            });
          
            // ScanUp and ScanDown take this same key, so this entry describes their data object.
            ProgrammingObjects.Add(ScanDataType, new ScriptInfo()
            {
                HideFromAutocomplete = false,
                HideFromScriptGeneration = true,
                ScriptItemSignature = "<b>" + ScanDataType + "</b>",
                ScriptItemName = ScanDataType,
                ScriptItemDescription = "<i>An object that holds scan data.</i>",
            });
            ProgrammingObjects.Add(PlaylistType, new ScriptInfo()
            {
                HideFromAutocomplete = false,
                HideFromScriptGeneration = true,
                ScriptItemSignature = "<b>" + PlaylistType + "</b>",
                ScriptItemName = PlaylistType,
                ScriptItemDescription = "<i>An object that holds playlist data.</i>",
            });
            ProgrammingObjects.Add(QueryType, new ScriptInfo()
            {
                HideFromAutocomplete = false,
                HideFromScriptGeneration = true,
                ScriptItemSignature = "<b>" + QueryType + "</b>",
                ScriptItemName = QueryType,
                ScriptItemDescription = "<i>An object that holds query data.</i>",
            });
            ProgrammingObjects.Add(SongType, new ScriptInfo()
            {
                HideFromAutocomplete = false,
                HideFromScriptGeneration = true,
                ScriptItemSignature = "<b>" + SongType + "</b>",
                ScriptItemName = SongType,
                ScriptItemDescription = "<i>An object that holds song data.</i>",
            });

            // This entry describes the object that SetTunerSignalThresholds takes.
            ProgrammingObjects.Add(TunerSignalThresholdsType, new ScriptInfo()
            {
                HideFromAutocomplete = false,
                HideFromScriptGeneration = true,
                ScriptItemSignature = "<b>" + TunerSignalThresholdsType + "</b>",
                ScriptItemName = TunerSignalThresholdsType,
                ScriptItemDescription = "<i>An object that holds tuner signal threshold data.</i>",
            });
            
            // Only the script listing refers to this key. Nothing in GetActionList branches on it.
            ProgrammingObjects.Add(NowPlayingSongType, new ScriptInfo()
            {
                HideFromAutocomplete = false,
                HideFromScriptGeneration = true,
                ScriptItemSignature = "<b>" + NowPlayingSongType + "</b>",
                ScriptItemName = NowPlayingSongType,
                ScriptItemDescription = "<i>An object that holds NowPlayingsong data.</i>",
            });

            // Describes the MediaAppSourceLevels object that SetMediaSourceLevels takes.
            ProgrammingObjects.Add(SourceLevelsType, new ScriptInfo()
            {
                HideFromAutocomplete = false,
                HideFromScriptGeneration = true,
                ScriptItemSignature = "<b>" + SourceLevelsType + "</b>",
                ScriptItemName = SourceLevelsType,
                ScriptItemDescription = "<i>An object that holds source mixer level and fade level.</i>",
            });

            // Describes the data SetDigitalStation takes. The text says tuner frequency data,
            // which matches its MediaAppTunerFrequency class.
            ProgrammingObjects.Add(MediaAppDigitalStationType, new ScriptInfo()
            {
                HideFromAutocomplete = false,
                HideFromScriptGeneration = true,
                ScriptItemSignature = "<b>" + MediaAppDigitalStationType + "</b>",
                ScriptItemName = MediaAppDigitalStationType,
                ScriptItemDescription = "<i>An object that holds tuner frequency data.</i>",
            });
        }

        /// <summary>
        /// Gives the feature a MediaAppData entity, then resets any audio device the current
        /// hardware does not list to None, so a configuration moved between hardware revisions
        /// starts valid.
        /// </summary>
        protected override void Initialize(ApplicationInformation foundApp)
        {
            // appData ends up holding whatever entity the feature record has. A null entity makes
            // GetType throw. An entity of any other type leaves appData null after the as cast, so
            // the first capability check throws.
            MediaAppData appData = null;

            // This is an exact type check. Only a bare ApplicationDataEmpty is replaced, and any
            // other entity is cast as it is.
            if (foundApp.ApplicationDataEntity.GetType() == typeof(ApplicationDataEmpty))
            {
                // The new entity is attached to foundApp before base.Initialize so that the base
                // call receives the populated data.
                foundApp.ApplicationDataEntity = appData = new MediaAppData();
            }
            else
            {
                appData = foundApp.ApplicationDataEntity as MediaAppData;
            }

            // base.Initialize runs after the entity is in place and before any device reset.
            base.Initialize(foundApp);

            // The capability lists come from the current configuration's hardware definition,
            // which must be a DisplayHardwareDefinitionBase, or the cast throws.
            if(!((DisplayHardwareDefinitionBase)ConfigurationService.CurrentConfiguration.HardwareDefinition).MediaCapabilities.AudioOutputDevices.Contains(appData.AudioOutputDevice1))
            {
                //output device not supported on this hardware revision, reset to None
                appData.AudioOutputDevice1 = AudioOutputDevice.None;
            }

            // Each of the four checks re-reads the hardware definition and resets one field on its
            // own. For example, a stored MediaPlayerAudioDevice that is absent from
            // AudioMediaDevices becomes None, while the other three devices keep their values.
            if (!((DisplayHardwareDefinitionBase)ConfigurationService.CurrentConfiguration.HardwareDefinition).MediaCapabilities.AudioMediaDevices.Contains(appData.MediaPlayerAudioDevice))
            {
                //media player device not supported on this hardware revision, reset to None
                appData.MediaPlayerAudioDevice = MediaPlayerAudioDevice.None;
            }

            if (!((DisplayHardwareDefinitionBase)ConfigurationService.CurrentConfiguration.HardwareDefinition).MediaCapabilities.AudioTunerDevices.Contains(appData.TunerAudioDevice))
            {
                //tuner audio device not supported on this hardware revision, reset to None
                appData.TunerAudioDevice = TunerAudioDevice.None;
            }

            if (!((DisplayHardwareDefinitionBase)ConfigurationService.CurrentConfiguration.HardwareDefinition).MediaCapabilities.AudioBluetoothDevices.Contains(appData.BluetoothAudioDevice))
            {
                //bluetooth audio device not supported on this hardware revision, reset to None
                appData.BluetoothAudioDevice = BluetoothAudioDevice.None;
            }

            // Sources are refreshed only after the device resets, so they reflect the adjusted
            // devices.
            appData.RefreshSources();
            // This runs on every Initialize call, last, after the source refresh.
            appData.LinearVolumeCurve();
        }

        /// <summary>
        /// Adds warnings, but no hard errors, for devices the hardware lacks, for volume curve
        /// points above 100%, and for A2B output that has no bus config file.
        /// </summary>
        public override void Validate(ValidationItemCollection validationItems)
        {
            // A null collection returns before base validation as well.
            if (null == validationItems)
                return;

            // Base items are added first, so the media warnings follow them in the collection.
            base.Validate(validationItems);
                        
            // v, amDev and abDev hold the capability lists for output, media player and Bluetooth
            // devices. The tuner device has no check in this method.
            var v = ((DisplayHardwareDefinitionBase)ConfigurationService.CurrentConfiguration.HardwareDefinition).MediaCapabilities.AudioOutputDevices;
            
            // If the app data is not a MediaAppData, data is null and the first comparison throws.
            var data = GetAppData() as MediaAppData;
            
            // FirstOrDefault returns the enum's default value when there is no match. A setting
            // that equals the default therefore never produces this warning, even if it is missing
            // from the list.
            if(v.FirstOrDefault(x => x == data.AudioOutputDevice1) != data.AudioOutputDevice1)
            {
                // Only this warning and the A2B warning pass data as the related object. The media
                // player and Bluetooth warnings pass none, and the curve warnings pass the curve.
                validationItems.Add(new ValidationError("AudioOutputDevice is not available: " + data.AudioOutputDevice1, "Media", ErrorLevel.Warning, data));
            }

            var amDev = ((DisplayHardwareDefinitionBase)ConfigurationService.CurrentConfiguration.HardwareDefinition).MediaCapabilities.AudioMediaDevices;

            if(amDev.FirstOrDefault(x => x == data.MediaPlayerAudioDevice) != data.MediaPlayerAudioDevice)
            {
                validationItems.Add(new ValidationError("MediaPlayerAudioDevice is not available: " + data.MediaPlayerAudioDevice, "Media", ErrorLevel.Warning));
            }

            var abDev = ((DisplayHardwareDefinitionBase)ConfigurationService.CurrentConfiguration.HardwareDefinition).MediaCapabilities.AudioBluetoothDevices;

            if (abDev.FirstOrDefault(x => x == data.BluetoothAudioDevice) != data.BluetoothAudioDevice)
            {
                validationItems.Add(new ValidationError("BluetoothAudioDevice is not available: " + data.BluetoothAudioDevice, "Media", ErrorLevel.Warning));
            }

            // Each curve gives at most one warning, however many of its points exceed 100. A point
            // at exactly 100 passes.
            foreach (CurveDefinition asCurve in data.VolumeCurves)
            {
                // Curve points are compared with null, so any point whose X is over 100 triggers
                // the warning for that curve.
                if(asCurve.CurveFitPoints.FirstOrDefault(x => x.X > 100.0f) != null)
                {
                    // The curve is looked up by CurveSelectorID, which relies on each curve's ID
                    // being its position in VolumeCurves.
                    validationItems.Add(new ValidationError("Volume input cannot be more than 100% : " + data.VolumeCurves[asCurve.CurveSelectorID].Name, "Media", ErrorLevel.Warning, data.VolumeCurves[asCurve.CurveSelectorID]));
                }
            }

            // A2B output needs at least one custom DSP program of type A2BDat. Other output
            // devices skip this check.
            if(data.AudioOutputDevice1 == AudioOutputDevice.A2B)
            {
                // Any stops at the first program of type A2BDat, so one such file is enough to
                // avoid the warning.
                var a2bDat = data.CustomDspPrograms.Any(item => item.FileType == AudioFileTypes.A2BDat);

                if(!a2bDat)
                {
                    validationItems.Add(new ValidationError("A2B output selected but no SigmaStudio Bus Config .dat file found in Custom DSP Programs.", "Media", ErrorLevel.Warning, data));
                }
            }
        }

        /// <summary>
        /// Adds nothing to the base verification.
        /// </summary>
        public override ApplicationInformation Verify(ConfigurationRoot configuration)
        {
            return base.Verify(configuration);
        }

        /// <summary>
        /// Return list of selections avaiable for given action
        /// </summary>
        public override ConfigListItemCollection GetActionList(string actionDataType)
        {
            // Keys are compared by string value. Because every constant holds different text, at
            // most one branch matches.
            if (actionDataType == ZonesType)
            {
                // Passing true makes each zone key the zone number as text, like the string keys
                // used in the other branches.
                return GetZonesList(GetAppData() as MediaAppData, true);
            }
            else if (actionDataType == SourcesType)
            {
                // The first entry, "(SelectCurrentRow)", has key -1. Real sources use their
                // SourceType number as the key.
                var list = new ConfigListItemCollection { new ConfigListItem("(SelectCurrentRow)", "(SelectCurrentRow)", "-1", -1) };

                // i advances only for available sources, so the indexes stay contiguous even when
                // sources are skipped.
                int i = 0;
                // If GetAppData returns null or something other than MediaAppData, the cast yields
                // null and the loop throws.
                foreach (var entity in (GetAppData() as MediaAppData).MediaSources)
                {
                    if(entity.IsAvailable)
                    {
                        // Keys stay the SourceType numbers, so a skipped source leaves a gap in
                        // the keys but not in the indexes.
                        list.Add(new ConfigListItem(entity.Name, Script.CreateIdentifier(entity.Name), ((Int32)entity.SourceType).ToString(), i++));
                    }
                }

                return list;
            }
            else if(actionDataType == AbsoluteScaleType)
            {
                var list = new ConfigListItemCollection();

                // From 0 to 100 in steps of 5 gives 21 entries.
                for(int i = 0; i <= 100; i += 5)
                {
                    // This overload takes a name, an identifier and a value. For i = 15 the entry
                    // shows 15 and holds 15.
                    list.Add(i.ToString(), i.ToString(), i);
                }

                return list;
            }
            else if (actionDataType == OffsetScaleType)
            {
                var list = new ConfigListItemCollection();

                // From -100 to 100 in steps of 5 gives 41 entries.
                for (int i = -100; i <= 100; i += 5)
                {
                    // The sequence runs -100, -95, up through 0 to 95 and 100, so 0 sits at index
                    // 20.
                    list.Add(i.ToString(), i.ToString(), i);
                }

                return list;
            }
            else if(actionDataType == Outputs)
            {
                var list = new ConfigListItemCollection();

                // None always has key "0". The configured output device, when there is one, is
                // added with key "1".
                list.Add(new ConfigListItem(AudioOutputDevice.None.GetDescription(), AudioOutputDevice.None.ToString(), "0", 0));
                // This is the same cast as elsewhere. A result that is not MediaAppData leaves
                // appData null, and the next line throws.
                var appData = GetAppData() as MediaAppData;
                if(appData.AudioOutputDevice1 != AudioOutputDevice.None)
                {
                    // Key 1 stands for the configured device whatever its type, so the list holds
                    // one or two entries.
                    list.Add(new ConfigListItem(appData.AudioOutputDevice1.GetDescription(), appData.AudioOutputDevice1.ToString(), "1", 1));
                }

                return list;
            }
            else if (actionDataType == MediaAppAmFmType)
            {
                var list = new ConfigListItemCollection();
                // Each band uses the TunerBand member itself as the value and its number, as text,
                // for the key.
                list.Add("AM Band", "AMBand", ((Int32)TunerBand.TunerAM).ToString(), TunerBand.TunerAM);
                list.Add("FM Band", "FMBand", ((Int32)TunerBand.TunerFM).ToString(), TunerBand.TunerFM);
                return list;
            }
            else if (actionDataType == PtyCodeType)
            {
                // "Any PTY Code" uses -1. Codes 0 through 31 follow, for 33 entries in total.
                var list = new ConfigListItemCollection { { "Any PTY Code", "AnyPtyCode", "-1", -1 } };
                for (int i = 0; i <= 31; i++)
                {
                    // Each code uses its decimal text as name, identifier and key. For i = 7 all
                    // three are 7, and the value is 7.
                    list.Add(i.ToString(), i.ToString(), i.ToString(), i);
                }
                return list;
            }
            else if(actionDataType == PlaybackRateType)
            {
                var list = new ConfigListItemCollection();
                
                // The display and identifier text is fixed here, while the key comes from the enum
                // number. Renumbering PlaybackRate changes the keys but not the labels.
                list.Add(new ConfigListItem("0.25x", "0.25x", ((int)PlaybackRate.QuarterSpeed).ToString(), PlaybackRate.QuarterSpeed));
                list.Add(new ConfigListItem("0.5x", "0.5x", ((int)PlaybackRate.HalfSpeed).ToString(), PlaybackRate.HalfSpeed));
                // The normal rate shows 1.0x (Normal), but its identifier is just 1.0x.
                list.Add(new ConfigListItem("1.0x (Normal)", "1.0x", ((int)PlaybackRate.NormalSpeed).ToString(), PlaybackRate.NormalSpeed));
                list.Add(new ConfigListItem("1.25x", "1.25x", ((int)PlaybackRate.OneAndAQuarterSpeed).ToString(), PlaybackRate.OneAndAQuarterSpeed));
                list.Add(new ConfigListItem("1.5x", "1.5x", ((int)PlaybackRate.OneAndAHalfSpeed).ToString(), PlaybackRate.OneAndAHalfSpeed));
                list.Add(new ConfigListItem("2.0x", "2.0x", ((int)PlaybackRate.DoubleSpeed).ToString(), PlaybackRate.DoubleSpeed));

                return list;
            }
            else if (actionDataType == MediaListsType)
            {
                var list = new ConfigListItemCollection();
                
                // Keys come from MediaList numbers. The display text is written out here rather
                // than taken from the enum.
                list.Add(new ConfigListItem("Songs", "Songs", ((int)MediaList.Songs).ToString(), MediaList.Songs));
                list.Add(new ConfigListItem("Albums", "Albums", ((int)MediaList.Albums).ToString(), MediaList.Albums));
                list.Add(new ConfigListItem("Artists", "Artist", ((int)MediaList.Artists).ToString(), MediaList.Artists));
                list.Add(new ConfigListItem("Playlists", "Playlists", ((int)MediaList.Playlist).ToString(), MediaList.Playlist));
                list.Add(new ConfigListItem("Podcasts", "Podcasts", ((int)MediaList.Podcasts).ToString(), MediaList.Podcasts));
                list.Add(new ConfigListItem("Audiobooks", "Audiobooks", ((int)MediaList.Audiobooks).ToString(), MediaList.Audiobooks));
                list.Add(new ConfigListItem("AppleMusic", "AppleMusic", ((int)MediaList.AppleMusic).ToString(), MediaList.AppleMusic));
                
                return list;
            }
            else if (actionDataType == BrowseType)
            {
                var list = new ConfigListItemCollection();
                
                // Five browse modes, each keyed by its MediaBrowseTypes number.
                list.Add(new ConfigListItem("Songs From Album", "SongsByAlbum", ((int)MediaBrowseTypes.SongsByAlbum).ToString(), MediaBrowseTypes.SongsByAlbum));
                list.Add(new ConfigListItem("Songs From Album & Artist", "SongsByAlbumArtist", ((int)MediaBrowseTypes.SongsByAlbumAndArtist).ToString(), MediaBrowseTypes.SongsByAlbumAndArtist));
                list.Add(new ConfigListItem("Albums From Artist", "AlbumBysArtist", ((int)MediaBrowseTypes.AlbumsByArtist).ToString(), MediaBrowseTypes.AlbumsByArtist));
                list.Add(new ConfigListItem("Songs From Playlist", "SongsByPlaylist", ((int)MediaBrowseTypes.SongsByPlaylist).ToString(), MediaBrowseTypes.SongsByPlaylist));
                list.Add(new ConfigListItem("Songs From Podcast", "SongsByPodcast", ((int)MediaBrowseTypes.SongsByPodcast).ToString(), MediaBrowseTypes.SongsByPodcast));

                return list;
            }    
            else if (actionDataType == QueueSongsType)
            {
                var list = new ConfigListItemCollection();

                // QueueType numbers give the keys. The ClearQueuedSongsType branch reuses Current
                // and ReplaceAll from this same enum.
                list.Add(new ConfigListItem("Current Song", "CurrentSong", ((int)QueueType.Current).ToString(), QueueType.Current));
                list.Add(new ConfigListItem("Replace All Songs", "ReplaceAllSongs", ((int)QueueType.ReplaceAll).ToString(), QueueType.ReplaceAll));
                list.Add(new ConfigListItem("Append All Songs", "AppendAllSongs", ((int)QueueType.AppendAll).ToString(), QueueType.AppendAll));
                
                return list;
            }

            else if (actionDataType == ClearQueuedSongsType)
            {
                var list = new ConfigListItemCollection();

                list.Add(new ConfigListItem("Current Song", "CurrentSong", ((int)QueueType.Current).ToString(), QueueType.Current));
                // "All Songs" shares the ReplaceAll value with the queueing list.
                list.Add(new ConfigListItem("All Songs", "AllSongs", ((int)QueueType.ReplaceAll).ToString(), QueueType.ReplaceAll));
                
                return list;
            }
            
            else if (actionDataType == TunerRegionType)
            {
                var adItems = new ConfigListItemCollection();
                // Enum.GetValues returns the members in ascending value order, so the list order
                // follows the enum's values.
                foreach (TunerRegion value in Enum.GetValues(typeof(TunerRegion)))
                {
                    // Display text comes from the member's description and the identifier from its
                    // name, so a member added to TunerRegion appears here without edits.
                    adItems.Add(value.GetDescription(), value.ToString(), ((Int32)value).ToString(), value);
                }
                return adItems;
            }
            else if (actionDataType == OutputsType)
            {
                var adItems = new ConfigListItemCollection();
                // Built the same way as the region list, from every OutputType member.
                foreach (OutputType value in Enum.GetValues(typeof(OutputType)))
                {
                    adItems.Add(value.GetDescription(), value.ToString(), ((Int32)value).ToString(), value);
                }
                return adItems;
            }
            else if (actionDataType == ButtonPress)
            {
                var list = new ConfigListItemCollection();
                // The press and the release of each button are separate choices, each with its own
                // MediaAVRCPButtonActions number.
                list.Add(new ConfigListItem("FastForward Press", "FastForwardPress", ((int)MediaAVRCPButtonActions.FastForwardPress).ToString(), MediaAVRCPButtonActions.FastForwardPress));
                list.Add(new ConfigListItem("FastForward Release", "FastForwardRelease", ((int)MediaAVRCPButtonActions.FastForwardRelease).ToString(), MediaAVRCPButtonActions.FastForwardRelease));
                list.Add(new ConfigListItem("Rewind Press", "RewindPress", ((int)MediaAVRCPButtonActions.RewindPress).ToString(), MediaAVRCPButtonActions.RewindPress));
                list.Add(new ConfigListItem("Rewind Release", "RewindRelease", ((int)MediaAVRCPButtonActions.RewindRelease).ToString(), MediaAVRCPButtonActions.RewindRelease));
                return list;
            }
            else if (actionDataType == VolumeStepSizeType)
            {
                var list = new ConfigListItemCollection();
                // The step size serves as its own name, identifier, key text and value. Choosing 5
                // stores key 5 and value 5.
                list.Add(1.ToString(), 1.ToString(), 1.ToString(), 1);
                list.Add(5.ToString(), 5.ToString(), 5.ToString(), 5);
                list.Add(10.ToString(), 10.ToString(), 10.ToString(), 10);
                return list;
            }

            else if (actionDataType == Iap2HidStateType)
            {
                var list = new ConfigListItemCollection();
                // Two states, up and down, keyed by their Iap2HidState numbers.
                list.Add(new ConfigListItem("Iap2 HID Up", "Iap2HidUp", ((int)Iap2HidState.Iap2HidUp).ToString(), Iap2HidState.Iap2HidUp));
                list.Add(new ConfigListItem("Iap2 HID Down", "Iap2HidDown", ((int)Iap2HidState.Iap2HidDown).ToString(), Iap2HidState.Iap2HidDown));
                return list;
            }

            else if (actionDataType == SelectIndex)
            {
                // Keys here are the words Root, Current and NowPlaying rather than enum numbers.
                // The values are SelectIndexType members.
                return new ConfigListItemCollection 
                { 
                    { "Root", "Root", "Root", SelectIndexType.SelectRoot },
                    { "Current", "Current", "Current", SelectIndexType.SelectCurrent },
                    { "NowPlaying", "NowPlaying", "NowPlaying", SelectIndexType.SelectNowPlaying } 
                };
            }

            else if (actionDataType == DSPChannelValues)
            {
                var list = new ConfigListItemCollection();
                // Offers channels 0 through 7, eight entries in all.
                for(int i=0; i<8; i++)
                {
                    // Name, identifier and key are all the text Channel i, and the value is i. For
                    // i = 3, the key is Channel 3 and the value is 3.
                    list.Add($"Channel {i}", $"Channel {i}", $"Channel {i}", i);
                }
                return list;
            }

            // Any key not matched above gets the base class's list.
            return base.GetActionList(actionDataType);
        }

        /// <summary>
        /// Builds the zone choices for the configured output device. With stringKeyValues, keys are
        /// the zone number as a string; otherwise they are the boxed zone value. A null data gives
        /// an empty list.
        /// </summary>
        internal static ConfigListItemCollection GetZonesList(MediaAppData data, Boolean stringKeyValues)
        {
            // The list is created before the null check, so a null data returns an empty list
            // rather than null.
            ConfigListItemCollection list = new ConfigListItemCollection();

            if (null != data)
            {
                // Only AudioOutputDevice1 is considered, so at most one device branch adds zones
                // beyond AllZones.
                List<AudioOutputDevice> allDevices = new List<AudioOutputDevice>() { data.AudioOutputDevice1 };

                // zone is reused for every entry added below. Each time, stringKeyValues chooses
                // whether the key is the zone number as text or the boxed zone.
                AudioOutputZone zone = AudioOutputZone.AllZones;
                // AllZones is always first, whatever the device.
                list.Add(zone.GetDescription(), zone.ToString(), stringKeyValues ? ((int)zone).ToString() : (object)zone, zone);

                // Internal three-zone output adds InternalAllZones and then the internal zones.
                if (allDevices.Contains(AudioOutputDevice.InternalThreeZone))
                {
                    zone = AudioOutputZone.InternalAllZones;
                    list.Add(zone.GetDescription(), zone.ToString(), stringKeyValues ? ((int)zone).ToString() : (object)zone, zone);

                    // The upper bound is the hardware's internal zone count plus 21, and the loop
                    // stops before it. For example, a count of 3 stops before the zone whose value
                    // is 24. This relies on the zone enum's numbering.
                    for (AudioOutputZone i = AudioOutputZone.InternalZone1; i < (AudioOutputZone)((int)ConfigurationService.CurrentConfiguration.HardwareDefinition.MediaCapabilities.InternalAudioZoneCount + 21); i++)
                    {
                        // The loop bound reads CurrentConfiguration on every pass, so this branch
                        // needs a loaded configuration even though data arrives as a parameter.
                        zone = i;
                        list.Add(zone.GetDescription(), zone.ToString(), stringKeyValues ? ((int)zone).ToString() : (object)zone, zone);
                    }
                }

                // Four-zone amplifier output adds the external all-zones entry, then every zone
                // from Zone1 through SubWoofer inclusive.
                if (allDevices.Contains(AudioOutputDevice.JdabAmplifierFourZones))
                {
                    zone = AudioOutputZone.eAudioOutputExternalAmplifierAllZones;
                    list.Add(zone.GetDescription(), zone.ToString(), stringKeyValues ? ((int)zone).ToString() : (object)zone, zone);

                    // This inclusive range relies on the external amplifier zones lying
                    // contiguously from Zone1 to SubWoofer in the enum.
                    for (AudioOutputZone i = AudioOutputZone.eAudioOutputExternalAmplifierZone1; i <= AudioOutputZone.eAudioOutputExternalAmplifierSubWoofer; i++)
                    {
                        zone = i;
                        list.Add(zone.GetDescription(), zone.ToString(), stringKeyValues ? ((int)zone).ToString() : (object)zone, zone);
                    }
                }

                // Five-zone amplifier output also starts with the external all-zones entry, but
                // its loop stops before SubWoofer.
                if (allDevices.Contains(AudioOutputDevice.JdabAmplifierFiveZones))
                {
                    zone = AudioOutputZone.eAudioOutputExternalAmplifierAllZones;
                    list.Add(zone.GetDescription(), zone.ToString(), stringKeyValues ? ((int)zone).ToString() : (object)zone, zone);

                    // SubWoofer is excluded here and added after Zone5 and Zone6, so the five-zone
                    // list ends with the subwoofer entries.
                    for (AudioOutputZone i = AudioOutputZone.eAudioOutputExternalAmplifierZone1; i < AudioOutputZone.eAudioOutputExternalAmplifierSubWoofer; i++)
                    {
                        zone = i;
                        list.Add(zone.GetDescription(), zone.ToString(), stringKeyValues ? ((int)zone).ToString() : (object)zone, zone);
                    }

                    // Zone5 and Zone6 are added by name after the looped range, ahead of the
                    // subwoofer entries.
                    zone = AudioOutputZone.eAudioOutputExternalAmplifierZone5;
                    list.Add(zone.GetDescription(), zone.ToString(), stringKeyValues ? ((int)zone).ToString() : (object)zone, zone);
                    zone = AudioOutputZone.eAudioOutputExternalAmplifierZone6;
                    list.Add(zone.GetDescription(), zone.ToString(), stringKeyValues ? ((int)zone).ToString() : (object)zone, zone);

                    // The last three entries are SubWoofer, then Zone2Sub and Zone3Sub.
                    zone = AudioOutputZone.eAudioOutputExternalAmplifierSubWoofer;
                    list.Add(zone.GetDescription(), zone.ToString(), stringKeyValues ? ((int)zone).ToString() : (object)zone, zone);
                    zone = AudioOutputZone.eAudioOutputExternalAmplifierZone2Sub;
                    list.Add(zone.GetDescription(), zone.ToString(), stringKeyValues ? ((int)zone).ToString() : (object)zone, zone);
                    zone = AudioOutputZone.eAudioOutputExternalAmplifierZone3Sub;
                    list.Add(zone.GetDescription(), zone.ToString(), stringKeyValues ? ((int)zone).ToString() : (object)zone, zone);
                }

                if (allDevices.Contains(AudioOutputDevice.A2B))
                {
                    // A2B lists amplifier zones 1 through 8 inclusive, with no separate all-zones
                    // entry of its own.
                    for (AudioOutputZone i = AudioOutputZone.eAudioOutputAmplifierZone1; i <= AudioOutputZone.eAudioOutputAmplifierZone8; i++)
                    {
                        // For A2B, the list begins with the shared AllZones entry followed by the
                        // looped amplifier zones. No InternalAllZones or external all-zones entry
                        // appears.
                        zone = i;
                        list.Add(zone.GetDescription(), zone.ToString(), stringKeyValues ? ((int)zone).ToString() : (object)zone, zone);
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Adds custom DSP files to the generated file list after the base files. ADSP2106z
        /// programs are unpacked from their zip into /DSP/, and every other type is written as
        /// /a2bdat/BusConfig.dat.
        /// </summary>
        protected override void OnGenerateConfiguration(ConfigurationRoot configuration, EntityDataSerializer serializer, string tarPath, List<FileDefinition> newList)
        {
            // Base files go into newList first, so the custom DSP files come after them.
            base.OnGenerateConfiguration(configuration, serializer, tarPath, newList);
            // Programs are handled in their stored order. A null GetAppData cast or a null DspFile
            // makes this throw, since MemoryStream rejects a null buffer.
            foreach (var item in (GetAppData() as MediaAppData).CustomDspPrograms)
            {
                // The stream wraps the stored bytes. ToArray returns the whole buffer no matter
                // where the stream is positioned.
                using var stream = new System.IO.MemoryStream(item.DspFile);

                // Only AudioFileTypes.DSP is unpacked; A2BDat and any other type take the else
                // branch. The using declarations dispose the stream and the archive at the end of
                // each loop pass.
                if (item.FileType == AudioFileTypes.DSP)
                {
                    // The program bytes must be a readable zip archive, or opening it throws and
                    // generation stops.
                    using var zip = new System.IO.Compression.ZipArchive(stream, System.IO.Compression.ZipArchiveMode.Read);

                    // Entries are processed in archive order, and each one becomes a single file
                    // definition.
                    foreach (var zipEntry in zip.Entries)
                    {
                        var ms = new System.IO.MemoryStream();
                        // Each entry is copied in full into its own buffer. Entry names are used
                        // without their folder path.
                        zipEntry.Open().CopyTo(ms);

                        // Every entry lands in /DSP/. Two entries with the same name in different
                        // folders give two definitions with the same path and name.
                        var dspFile = new FileDefinition()
                        {
                            TarPath = "/DSP/",
                            File = ms.ToArray(),
                            FileName = zipEntry.Name,
                        };
                        newList.Add(dspFile);
                    }
                }
                else
                {
                    // Every non-ADSP program gets the same path and file name, so each one adds
                    // its own entry under /a2bdat/BusConfig.dat.
                    var dspFile = new FileDefinition()
                    {
                        TarPath = "/a2bdat/",
                        File = stream.ToArray(),
                        FileName = "BusConfig.dat",
                    };
                    newList.Add(dspFile);
                }
            }
        }
    }

}
