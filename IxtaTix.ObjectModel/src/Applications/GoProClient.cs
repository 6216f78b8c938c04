/*
 * Describes the hardware application for a GoPro camera client. The constructor registers its
 * actions, events, variables, reserved strings and lists with the HardwareApplication base, and
 * GetActionList supplies the choice list for an action's data type. The string constants link the
 * two: each action is registered with one of them, and GetActionList compares the incoming type
 * against the same strings, passing anything else to the base class. Several variables take their
 * enumeration values straight from the GoPro enums, so a new enum member shows up both in a
 * variable and in the matching action list.
 */
using System;
using ListManagerType = IxtaTix.Core.ProtoConduit.ListManagerType;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using IxtaTix.ObjectModel.Applications.ApplicationData;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.Core.ProtoConduit;
using LanbeTro.Core;

namespace IxtaTix.ObjectModel.Applications
{
    public class GoProClient : HardwareApplication
    {
        /// <summary>
        /// Each constant is both an action's data type and the key GetActionList compares against,
        /// so renaming one side alone leaves that action without its list.
        /// </summary>
        public const string CameraModelType = "CameraModelType";
        public const string CameraModeType = "CameraModeType";
        public const string PowerStateType = "PowerStateType";
        public const string CaptureStateType = "CaptureStateType";
        public const string StreamStateType = "StreamStateType";
        public const string DeleteType = "DeleteType";
        public const string CameraFileRange = "CameraFileRange";
        #region Constructor

        public GoProClient() : base(ApplicationTypes.GoProClient, "GoProClient Application")
        {
            OnlyInAllInstallation = true;

            // Actions with EMPTY_TYPE have no branch in GetActionList and fall through to the base
            // list.
            Actions.Add(new HardwareAction("ConnectToSelectedCamera", EMPTY_TYPE, "")
                {ActionDataHelpText = "Connect to the camera specified in the Camera List."});

            Actions.Add(new HardwareAction("UpdateStatus", EMPTY_TYPE, "") {ActionDataHelpText = ""});
            Actions.Add(new HardwareAction("SetCameraMode", CameraModeType, "") {ActionDataHelpText = ""});
            Actions.Add(new HardwareAction("SetCaptureState", CaptureStateType, "") {ActionDataHelpText = ""});
            Actions.Add(new HardwareAction("SetPowerState", PowerStateType, "") {ActionDataHelpText = ""});
            Actions.Add(new HardwareAction("SetStreamState", StreamStateType, "") {ActionDataHelpText = ""});
            Actions.Add(new HardwareAction("RefreshFileList", EMPTY_TYPE, "") {ActionDataHelpText = ""});
            Actions.Add(new HardwareAction("GetSelectedFileData", EMPTY_TYPE, "") {ActionDataHelpText = ""});
            Actions.Add(new HardwareAction("DeleteFile", DeleteType, "") { ActionDataHelpText = "" });
            Actions.Add(new HardwareAction("AddCamera", CameraModelType, "") { ActionDataHelpText = "" });
            Actions.Add(new HardwareAction("DeleteCamera", EMPTY_TYPE, "") { ActionDataHelpText = "" });
            Actions.Add(new HardwareAction("GetSelectedFiles", CameraFileRange, "") { ActionDataHelpText = "" });
            
            // Each event key is the same as the event name.
            Events.Add("GoPro.CameraConnected", new HardwareEvent("GoPro.CameraConnected"));
            Events.Add("GoPro.CameraConnectionError", new HardwareEvent("GoPro.CameraConnectionError"));
            Events.Add("GoPro.CameraCommandError", new HardwareEvent("GoPro.CameraCommandError"));
            Events.Add("GoPro.UrlUpdated", new HardwareEvent("GoPro.UrlUpdated"));
            
            // The dictionary key differs from the hardware variable name ("GoProCameraModel"
            // against "GoPro.CameraModel"); the indexer calls below use the key.
            Variables.Add("GoProCameraModel", new HardwareVariable("GoPro.CameraModel", 0, true));
            // Each enum member's integer value is mapped to its member name.
            foreach (int enumValue in Enum.GetValues(typeof(GoProCameraModels)))
            {
                Variables["GoProCameraModel"].EnumerationValues.Add(enumValue,
                                                                    Enum.GetName(typeof(GoProCameraModels), enumValue));
            }


            Variables.Add("GoProCameraMode", new HardwareVariable("GoPro.CameraMode", 0, true));
            foreach (int enumValue in Enum.GetValues(typeof(GoProVideoShootingModes)))
            {
                Variables["GoProCameraMode"].EnumerationValues.Add(enumValue,
                                                                    Enum.GetName(typeof(GoProVideoShootingModes), enumValue));
            }

            Variables.Add("GoProVideoResolution", new HardwareVariable("GoPro.VideoResolution", 0, true));
            foreach (int enumValue in Enum.GetValues(typeof(GoProVideoResolution)))
            {
                Variables["GoProVideoResolution"].EnumerationValues.Add(enumValue,
                                                                   Enum.GetName(typeof(GoProVideoResolution), enumValue));
            }

            Variables.Add("GoProFrameRate", new HardwareVariable("GoPro.FrameRate", 0, true));
            foreach (int enumValue in Enum.GetValues(typeof(GoProVideoFPS)))
            {
                Variables["GoProFrameRate"].EnumerationValues.Add(enumValue,
                                                                   Enum.GetName(typeof(GoProVideoFPS), enumValue));
            }

            Variables.Add("GoProTimeLapseInterval", new HardwareVariable("GoPro.TimeLapseInterval", 0, true));
            foreach (int enumValue in Enum.GetValues(typeof(GoProTimeLapseInterval)))
            {
                Variables["GoProTimeLapseInterval"].EnumerationValues.Add(enumValue,
                                                                   Enum.GetName(typeof(GoProTimeLapseInterval), enumValue));
            }

            Variables.Add("GoProBatteryStatus", new HardwareVariable("GoPro.BatteryStatus", 0, true));

            Variables.Add("GoProVideosOnCard", new HardwareVariable("GoPro.VideosOnCard", 0, true));
            Variables.Add("GoProVideoTimeRemaining", new HardwareVariable("GoPro.VideoTimeRemaining", 0, true));
            
            Variables.Add("GoProPhotosOnCard", new HardwareVariable("GoPro.PhotosOnCard", 0, true));
            Variables.Add("GoProPhotosRemaining", new HardwareVariable("GoPro.PhotosRemaining", 0, true));
            
            // These two start at 1 and 15 and pass false as the third argument, unlike the status
            // variables above, which start at 0 and pass true.
            Variables.Add("GoPro.Wifi.SystemNetworkIndex", new HardwareVariable("GoPro.Wifi.SystemNetworkIndex", 1, false));
            Variables.Add("GoPro.Wifi.ConnectionTimeoutInSeconds", new HardwareVariable("GoPro.Wifi.ConnectionTimeoutInSeconds", 15, false));
            
            Variables.Add("GoProConnectionState", new HardwareVariable("GoPro.ConnectionState", 0, true));
            // Connection-state values 0 to 3 are written out here, not taken from an enum.
            Variables["GoProConnectionState"].EnumerationValues.Add(0, "Disconnected");
            Variables["GoProConnectionState"].EnumerationValues.Add(1, "Connecting");
            Variables["GoProConnectionState"].EnumerationValues.Add(2, "Connected Off");
            Variables["GoProConnectionState"].EnumerationValues.Add(3, "Connected On");

            Variables.Add("GoProStreamingState", new HardwareVariable("GoPro.StreamingState", 0, true));
            Variables["GoProStreamingState"].EnumerationValues.Add(0, "Off");
            Variables["GoProStreamingState"].EnumerationValues.Add(1, "On");

            // The keys differ from the device string names, as with the variables.
            ReservedStrings.Add("Network.SSID", new HardwareReservedString("Network.MyConnectionSSID"));
            ReservedStrings.Add("Network.Password", new HardwareReservedString("Network.MyConnectionPassword"));
            ReservedStrings.Add("Network.MAC", new HardwareReservedString("Network.MyConnectionMACAddress"));

            // The URL string is given length 512; the network strings keep the default length.
            ReservedStrings.Add("DigitalVideoURL", new HardwareReservedString("DigitalVideoURL", 512));
            
            // Both lists are fixed at 10 rows and differ in their ListManagerType.
            Lists.Add("GoProCameraList", new HardwareList("GoProCameraList")
                {
                    ListRowCount = 10,
                    ListType = ListManagerType.GoProCameraList
                });

            Lists.Add("GoProFileList", new HardwareList("GoProFileList")
                {
                    ListRowCount = 10,
                    ListType = ListManagerType.GoProFileList
                });
        }
        #endregion

        /// <summary>
        /// Builds a new collection on each call, picking the branch by exact string match on the
        /// action data type.
        /// </summary>
        public override ConfigListItemCollection GetActionList(string actionDataType)
        {
            if (actionDataType == CameraModeType)
            {
                var list = new ConfigListItemCollection();
                // For enum-backed types the first two arguments are both the member name and the
                // value is the enum member.
                foreach (GoProVideoShootingModes enumValue in Enum.GetValues(typeof(GoProVideoShootingModes)))
                {
                    list.Add(Enum.GetName(typeof(GoProVideoShootingModes), enumValue),
                             Enum.GetName(typeof(GoProVideoShootingModes), enumValue), enumValue);
                }
                return list;
            }
            if (actionDataType == CameraModelType)
            {
                var list = new ConfigListItemCollection();
                foreach (GoProCameraModels enumValue in Enum.GetValues(typeof(GoProCameraModels)))
                {
                    list.Add(Enum.GetName(typeof(GoProCameraModels), enumValue),
                             Enum.GetName(typeof(GoProCameraModels), enumValue), enumValue);
                }
                return list;
            }
            if (actionDataType == PowerStateType)
            {
                var list = new ConfigListItemCollection();
                // In the fixed lists the third argument is the value as text and the fourth the
                // same number; for example "Camera On" carries "1" and 1.
                list.Add(new ConfigListItem("Camera Off", "CameraOff", "0", 0));
                list.Add(new ConfigListItem("Camera On", "CameraOn", "1", 1));
                return list;
            }
            if (actionDataType == CaptureStateType)
            {
                var list = new ConfigListItemCollection();
                list.Add(new ConfigListItem("Stop Capture", "StopCapture", "0", 0));
                list.Add(new ConfigListItem("Start Capture", "StartCapture", "1", 1));
                return list;
            }
            if (actionDataType == StreamStateType)
            {
                var list = new ConfigListItemCollection();
                list.Add(new ConfigListItem("Stop Streaming", "StopStreaming", "0", 0));
                list.Add(new ConfigListItem("Start Streaming", "StartStreaming", "1", 1));
                return list;
            }
            if (actionDataType == DeleteType)
            {
                var list = new ConfigListItemCollection();
                // Delete choices: 0 deletes the last file, 1 deletes all files, 2 deletes the
                // selected file.
                list.Add(new ConfigListItem("Delete Last File", "DeleteLastFile", "0", 0));
                list.Add(new ConfigListItem("Delete All Files", "DeleteAll", "1", 1));
                list.Add(new ConfigListItem("Delete Selected File", "DeleteSelectedFile", "2", 2));
                return list;
            }
            if (actionDataType == SystemApplication.NetworkType)
            {
                var list = new ConfigListItemCollection();

                // First throws InvalidOperationException if no SystemData entity is gathered.
                var systemData = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.GatherEntities<SystemData>(true, false).First();
                foreach (var network in systemData.NetworkData)
                {
                    // Each network's guid string is its second and third argument, and its value
                    // is its position in NetworkData, so the third network gets 2.
                    list.Add(new ConfigListItem(network.NetworkName, network.GuidAsString, network.GuidAsString,
                                                systemData.NetworkData.IndexOf(network)));
                }

                return list;
            }
            if (actionDataType == CameraFileRange)
            {
                var list = new ConfigListItemCollection();
                // Fixed choices 1 to 6, with text and value equal.
                list.Add(new ConfigListItem("1", "1", "1", 1));
                list.Add(new ConfigListItem("2", "2", "2", 2));
                list.Add(new ConfigListItem("3", "3", "3", 3));
                list.Add(new ConfigListItem("4", "4", "4", 4));
                list.Add(new ConfigListItem("5", "5", "5", 5));
                list.Add(new ConfigListItem("6", "6", "6", 6));
                return list;
            }
            // Every other type, EMPTY_TYPE included, is answered by the base class.
            return base.GetActionList(actionDataType);
        }
    }
}
