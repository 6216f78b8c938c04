using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ObjectModel.Properties;
using IxtaTix.ObjectModel.Programming;
using System;
using System.Collections.Generic;

namespace IxtaTix.ObjectModel.Applications
{
    public class DigitalVideoApplication : HardwareApplication
    {
        public static readonly string DigitalVideoAppResolutionType = "DigitalVideoAppResolution";
        public static readonly string DigitalVideoAppFrameRateType = "FrameRateValue";
        public static readonly string DigitalVideoAppConfiguredCameraType = "ConfiguredCamera";
        public static readonly string DigitalVideoAppStreamIdType = "StreamIdValue";
        public static readonly string DigitalVideoAppCameraIndex = "CameraIndex";
        public static readonly int DigitalVideoAppMaxCameraIndex = 9;


        public override List<Type> UserInterfaceTypes 
        { 
            get 
            {

#if NETFRAMEWORK
                return new List<Type>()
                {
                    Type.GetType("IxtaTix.Cs61850.WindowsClient.Applications.ApplicationPanels.CameraPanel, IxtaTix.Cs61850.WindowsClient")
                };
#else
                return new List<Type>()
                {
                    Type.GetType("IxtaTix.WindowsClient.Applications.ApplicationPanels.CameraPanel, IxtaTix.WindowsClient")
                };
#endif
            }

        }


        public DigitalVideoApplication() : base(ApplicationTypes.DigitalVideoApp, "Digital Video Application")
        {
            Actions.Add(new HardwareAction("UpdateUrl", EMPTY_TYPE, "" ) { ActionDataHelpText = "Update URL used to fetch video stream" });
            Actions.Add(new HardwareAction("UpdateIPAddress", EMPTY_TYPE, "") { ActionDataHelpText = "Update the IP Address of the Digital Camera selected in ConfiguredCameras list" });
            Actions.Add(new HardwareAction("SetResolution", DigitalVideoAppResolutionType, "") { ActionDataHelpText = "Set the Resolution of the Digital Camera selected in ConfiguredCameras list" });
            Actions.Add(new HardwareAction("SetFrameRate", DigitalVideoAppFrameRateType, "") { ActionDataHelpText = "Set the Frame Rate of the Digital Camera selected in ConfiguredCameras list" });
            Actions.Add(new HardwareAction("AddConfiguredCamera", DigitalVideoAppConfiguredCameraType, "") { ActionDataType = typeof(ConfiguredCamera), ActionDataHelpText = "Add DigitalVideoIPAddress to ConfiguredCameras list and Fetch Metadata into List" });
            Actions.Add(new HardwareAction("StartSelectedCameraStream", DigitalVideoAppStreamIdType, "") { ActionDataHelpText = "Start the MAIN or SUB stream of the Digital Camera selected in ConfiguredCameras list" });
            Actions.Add(new HardwareAction("StopSelectedCameraStream", EMPTY_TYPE, "") { ActionDataHelpText = "Stop the stream of the Digital Camera selected in ConfiguredCameras list" });
            Actions.Add(new HardwareAction("LoginToCamera", EMPTY_TYPE, "") { ActionDataHelpText = "Updates password in ConfiguredCamera and attempts login of the Digital Camera selected in Configured Cameras list" });
            Actions.Add(new HardwareAction("ChangeCameraPassword", EMPTY_TYPE, "") { ActionDataHelpText = "Changes password of the Digital Camera selected in ConfiguredCameras list" });
            Actions.Add(new HardwareAction("RemoveConfiguredCamera", EMPTY_TYPE, "") { ActionDataHelpText = "Removed the currently selected row of the Configured Cameras list" });
            Actions.Add(new HardwareAction("StartMainCameraStream", DigitalVideoAppCameraIndex, "") { ActionDataHelpText = "Start the MAIN stream of the Digital Camera specified in the ConfiguredCameras list by Index." });
            Actions.Add(new HardwareAction("StartSubCameraStream", DigitalVideoAppCameraIndex, "") { ActionDataHelpText = "Start the SUB stream of the Digital Camera specified in the ConfiguredCameras list by Index." });
            Actions.Add(new HardwareAction("StopCameraStream", DigitalVideoAppCameraIndex, "") { ActionDataHelpText = "Stop the stream of the Digital Camera specified in the ConfiguredCameras list by Index." });


            Variables.Add("ignitionstatus", new HardwareVariable("System.IgnitionStatus", 0, false, "raw"){IncludedHardware = M2HardwareList});
            Variables.Add("errorValue", new HardwareVariable("VideoPlaybackErrorValue", 0, false, "raw") { IncludedHardware = M2HardwareList });
            Variables.Add("Video.HttpCode", new HardwareVariable("Video.HttpCode", 0, false, "raw") { IncludedHardware = M2HardwareList });
            Variables.Add("DigitalVideo.BackgroundColor", new HardwareVariable("DigitalVideo.BackgroundColor", 4282598211, false, "raw") { IncludedHardware = M2HardwareList });
            Variables.Add("StreamContextCount", new HardwareVariable("StreamContextCount", 0, false, "raw") { IncludedHardware = M2HardwareList });
            Variables.Add("StreamPlayingCount", new HardwareVariable("StreamPlayingCount", 0, false, "raw") { IncludedHardware = M2HardwareList });

            Events.Add("VideoPlaybackError", new HardwareEvent("VideoPlaybackError"));

            ReservedStrings.Add("DigitalVideoURL", new HardwareReservedString("DigitalVideoURL", 512));
            ReservedStrings.Add("DigitalVideoIPAddress", new HardwareReservedString("DigitalVideoIPAddress", 32));
            ReservedStrings.Add("Video.HttpCodeDescription", new HardwareReservedString("Video.HttpCodeDescription", 64));
            ReservedStrings.Add("DigitalVideoCameraPassword", new HardwareReservedString("DigitalVideoCameraPassword", 64));

            Lists.Add("ConfiguredCamerasType", new HardwareList("ConfiguredCamerasType") { ListRowCount = 50, ListType = Core.ProtoConduit.ListManagerType.Hardware });

            ProgrammingObjects.Add("DigitalVideoAppCameraSettings", (new ScriptInfo()
            {
                HideFromAutocomplete = true,
                HideFromScriptGeneration = true,
                ScriptItemSignature = "<b>DigitalVideoAppCameraSettings</b>",
                ScriptItemName = "DigitalVideoAppCameraSettings",
                ScriptItemDescription = "<i>An object that holds Digital Video Camera Settings info.</i>",
                ScriptItemExample = Resources.DigitalVideoAppCameraSettingsExampleText
            }));
            ProgrammingObjects.Add("ConfiguredCamera", (new ScriptInfo()
            {
                HideFromAutocomplete = true,
                HideFromScriptGeneration = true,
                ScriptItemSignature = "<b>ConfiguredCamera</b>",
                ScriptItemName = "ConfiguredCamera",
                ScriptItemDescription = "<i>An object that holds info for a Configured Camera.</i>",
                ScriptItemExample = Resources.ConfiguredCameraExampleText
            }));

        }

        public override ConfigListItemCollection GetActionList(string actionDataType)
        {
            if (actionDataType == DigitalVideoAppStreamIdType)
            {
                return new ConfigListItemCollection()
                {
                    { "Main Stream", "MainStream", StreamId.MainStream.ToString(), StreamId.MainStream },
                    { "Sub Stream", "SubStream", StreamId.SubStream.ToString(), StreamId.SubStream }                   
                };
            }
            if (actionDataType == DigitalVideoAppCameraIndex)
            {
                var configListItemCollection = new ConfigListItemCollection();
                for (int i = 0; i <= DigitalVideoAppMaxCameraIndex; i++)
                {
                    configListItemCollection.Add(i.ToString(), i.ToString(), i);
                }
                return configListItemCollection;
            }
            return base.GetActionList(actionDataType);
        }

        protected override void Initialize(ApplicationInformation foundApp)
        {
            if (foundApp.ApplicationDataEntity.GetType() == typeof(ApplicationDataEmpty))
            {
                foundApp.ApplicationDataEntity = new IxtaTix.ObjectModel.Applications.ApplicationData.CameraSetup();
            }

            base.Initialize(foundApp);
        }
    }


    public class DigitalVideoAppCameraSettings : ApplicationDataBase
    {
        public StreamId StreamId 
        {
            get { return GetValue<StreamId>(DigitalVideoAppCameraSettings.StreamIdProperty); } 
            set { SetValue(DigitalVideoAppCameraSettings.StreamIdProperty, value); }
        }

        public int ResolutionWidth
        {
            get { return GetValue<int>(DigitalVideoAppCameraSettings.ResolutionWidthProperty); }
            set { SetValue(DigitalVideoAppCameraSettings.ResolutionWidthProperty, value); }
        }

        public int ResolutionHeight
        {
            get { return GetValue<int>(DigitalVideoAppCameraSettings.ResolutionHeightProperty); }
            set { SetValue(DigitalVideoAppCameraSettings.ResolutionHeightProperty, value); }
        }

        public int FrameRate
        {
            get { return GetValue<int>(DigitalVideoAppCameraSettings.FrameRateProperty); }
            set { SetValue(DigitalVideoAppCameraSettings.FrameRateProperty, value); }
        }

        public DigitalVideoAppCameraSettings() : base()
        {
            StreamId = StreamId.MainStream;
            ResolutionWidth = 1920;
            ResolutionHeight = 1080;
            FrameRate = 20;
        }

        public static readonly EntityClass DigitalVideoAppCameraSettingsClass = new EntityClass("DigitalVideoAppCameraSettings");

        public static readonly EntityProperty StreamIdProperty = new EntityProperty(100, "StreamId")
        {
            DisplayOrdinal = 0,
            Label = "Stream Selection",
            Group = "Camera Settings Data",
            MinValue = 0,
            MaxValue = 1,
            HelpText = "Stream Settings Apply to (Main Stream = 0, Sub Stream = 1)"
        };

        public static readonly EntityProperty ResolutionWidthProperty = new EntityProperty(101, "ResolutionWidth")
        {
            DisplayOrdinal = 1,
            Label = "Resolution Width",
            Group = "Camera Settings Data",
            MinValue = 0,
            MaxValue = 2304,
            HelpText = "Resolution Width in Pixels"
        };

        public static readonly EntityProperty ResolutionHeightProperty = new EntityProperty(102, "ResolutionHeight")
        {
            DisplayOrdinal = 2,
            Label = "Resolution Height",
            Group = "Camera Settings Data",
            MinValue = 0,
            MaxValue = 1296,
            HelpText = "Resolution Height in Pixels"
        };

        public static readonly EntityProperty FrameRateProperty = new EntityProperty(103, "FrameRate")
        {
            DisplayOrdinal = 3,
            Label = "Frame Rate",
            Group = "Camera Settings Data",
            MinValue = 0,
            MaxValue = 255,
            HelpText = "Frame rate in frames per second (fps)"
        };
    }

    public class ConfiguredCamera : ApplicationDataBase
    {
        public static readonly EntityClass ConfiguredCameraClass = new EntityClass("ConfiguredCamera");

        public static readonly EntityProperty NameProperty = new EntityProperty(100, "Name")
        {
            DisplayOrdinal = 0,
            FixedSizeProperty = 64,
            Group = "Camera Configuration"
        };

        public static readonly EntityProperty IPAddressProperty = new EntityProperty(101, "IPAddress")
        {
            DisplayOrdinal = 1,
            FixedSizeProperty = 64,
            Label = "IP Address",
            Group = "Camera Configuration"
        };

        public static readonly EntityProperty MainStreamURLProperty = new EntityProperty(102, "MainStreamURL")
        {
            DisplayOrdinal = 2,
            FixedSizeProperty = 64
        };

        public static readonly EntityProperty MainStreamResolutionWidthProperty = new EntityProperty(103, "MainStreamResolutionWidth") { DisplayOrdinal = 3 };
        public static readonly EntityProperty MainStreamResolutionHeightProperty = new EntityProperty(104, "MainStreamResolutionHeight") { DisplayOrdinal = 4 };
        public static readonly EntityProperty MainStreamFrameRateProperty = new EntityProperty(105, "MainStreamFrameRate") { DisplayOrdinal = 5 };

        public static readonly EntityProperty SubStreamURLProperty = new EntityProperty(106, "SubStreamURL")
        {
            DisplayOrdinal = 6,
            FixedSizeProperty = 64
        };
            
        public static readonly EntityProperty SubStreamResolutionWidthProperty = new EntityProperty(107, "SubStreamResolutionWidth") { DisplayOrdinal = 7 };
        public static readonly EntityProperty SubStreamResolutionHeightProperty = new EntityProperty(108, "SubStreamResolutionHeight") { DisplayOrdinal = 8 };
        public static readonly EntityProperty SubStreamFrameRateProperty = new EntityProperty(109, "SubStreamFrameRate") { DisplayOrdinal = 9 };

        public static readonly EntityProperty UsernameProperty = new EntityProperty(110, "Username")
        {
            DisplayOrdinal = 10,
            FixedSizeProperty = 64
        };

        public static readonly EntityProperty PasswordProperty = new EntityProperty(111, "Password")
        {
            DisplayOrdinal = 11,
            FixedSizeProperty = 64
        };

        public static readonly EntityProperty IsPasswordValidProperty = new EntityProperty(112, "IsPasswordValid") { DisplayOrdinal = 12 };

        public string Name
        {
            get { return GetValue<string>(ConfiguredCamera.NameProperty); }
            set { SetValue(ConfiguredCamera.NameProperty, value); }
        }

        public string IPAddress
        {
            get { return GetValue<string>(ConfiguredCamera.IPAddressProperty); }
            set { SetValue(ConfiguredCamera.IPAddressProperty, value); }
        }

        public string MainStreamURL
        {
            get { return GetValue<string>(ConfiguredCamera.MainStreamURLProperty); }
            set { SetValue(ConfiguredCamera.MainStreamURLProperty, value); }
        }

        public UInt32 MainStreamResolutionWidth
        {
            get { return GetValue<uint>(ConfiguredCamera.MainStreamResolutionWidthProperty); }
            set { SetValue(ConfiguredCamera.MainStreamResolutionWidthProperty, value); }
        }

        public UInt32 MainStreamResolutionHeight
        {
            get { return GetValue<UInt32>(ConfiguredCamera.MainStreamResolutionHeightProperty); }
            set { SetValue(ConfiguredCamera.MainStreamResolutionHeightProperty, value); }
        }

        public UInt32 MainStreamFrameRate
        {
            get { return GetValue<UInt32>(ConfiguredCamera.MainStreamFrameRateProperty); }
            set { SetValue(ConfiguredCamera.MainStreamFrameRateProperty, value); }
        }

        public string SubStreamURL
        {
            get { return GetValue<string>(ConfiguredCamera.SubStreamURLProperty); }
            set { SetValue(ConfiguredCamera.SubStreamURLProperty, value); }
        }

        public UInt32 SubStreamResolutionWidth
        {
            get { return GetValue<UInt32>(ConfiguredCamera.SubStreamResolutionWidthProperty); }
            set { SetValue(ConfiguredCamera.SubStreamResolutionWidthProperty, value); }
        }

        public UInt32 SubStreamResolutionHeight
        {
            get { return GetValue<UInt32>(ConfiguredCamera.SubStreamResolutionHeightProperty); }
            set { SetValue(ConfiguredCamera.SubStreamResolutionHeightProperty, value); }
        }

        public UInt32 SubStreamFrameRate
        {
            get { return GetValue<UInt32>(ConfiguredCamera.SubStreamFrameRateProperty); }
            set { SetValue(ConfiguredCamera.SubStreamFrameRateProperty, value); }
        }

        public string Username
        {
            get { return GetValue<string>(ConfiguredCamera.UsernameProperty); }
            set { SetValue(ConfiguredCamera.UsernameProperty, value); }
        }

        public string Password
        {
            get { return GetValue<string>(ConfiguredCamera.PasswordProperty); }
            set { SetValue(ConfiguredCamera.PasswordProperty, value); }
        }

        public bool IsPasswordValid
        {
            get { return GetValue<bool>(ConfiguredCamera.IsPasswordValidProperty); }
            set { SetValue(ConfiguredCamera.IsPasswordValidProperty, value); }
        }

        protected override bool OnAddEditableProperty(PropertyEditInfo info)
        {
            if (info.PropertyName == NameProperty.PropertyName ||
                info.PropertyName == IPAddressProperty.PropertyName)
            {
                return base.OnAddEditableProperty(info);
            }
            return false;
        }
        public ConfiguredCamera() : base()
        {
        }
    }
}
