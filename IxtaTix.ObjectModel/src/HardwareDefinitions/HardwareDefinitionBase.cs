/*
 * Holds the behaviour shared by every hardware definition. A static registry loads matching
 * IxtaTix.*.dll assemblies, collects the definitions built by each HardwareDefinitionFactory, and
 * then calls PrepareDefinition on each one; that call builds the IO channel set, selects the web
 * HTTP conduit and sets OTP block 2. Per-definition capability lists (Applications, Keys,
 * CanPorts, SupportedLists) fill themselves on first read and then serve the mapping and
 * verification code. VerifyConfiguration runs a fixed sequence of steps that prune, add or
 * renumber configuration items so they match this hardware. Packaging and manifest methods hand
 * format-specific work to the abstract On* hooks, then copy, repack or zip the result, or
 * serialize device and list information into files under /configurationInfo/.
 */
using Ahsoka.Installer;
using LanbeTro.Core.Client;
using ICSharpCode.SharpZipLib.Tar;
using ProtoBuf;
using IxtaTix.Core;
using IxtaTix.Core.HardwareConfigurationProto;
using IxtaTix.Core.HardwareDefinitionProto;
using IxtaTix.Core.NextGenPackage;
using IxtaTix.ObjectModel.Applications;
using IxtaTix.ObjectModel.Applications.ApplicationData;
using IxtaTix.ObjectModel.Applications.Maps;
using IxtaTix.ObjectModel.DeviceInformation;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Utility;
using IxtaTix.ObjectModel.GaugeInformation;
using IxtaTix.ObjectModel.GaugeInformation.PageViews;
using IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter;
using IxtaTix.Spark;
using System;
using System.Collections.Generic;
using IxtaTix.Core.ProtoConduit;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using IxtaTix.ObjectModel.Programming;
using IxtaTix.ObjectModel.Programming.Structures;
using IxtaTix.Core.Properties;
using ListManagerType = IxtaTix.Core.ProtoConduit.ListManagerType;
using PackageType = IxtaTix.Core.NextGenPackage.PackageType;
using EventInfo = IxtaTix.Core.ProtoConduit.EventInfo;
using StringInfo = IxtaTix.Core.ProtoConduit.StringInfo;

namespace IxtaTix.ObjectModel.HardwareDefinitions
{
    /// <summary>
    /// This is the base class for any hardware design.  The hardware defines what system capabilities are valid.
    /// </summary>
    public abstract partial class HardwareDefinitionBase
    {
        #region Shared Static Members
        /// <summary>
        /// Shared by every definition instance. Each PrepareDefinition call passes this same
        /// dictionary to GetDefaultConfigurationFiles, so entries added by one definition stay
        /// visible through ConfigFiles for all the others.
        /// </summary>
        private static Dictionary<string, HardwareBaseline> configFiles = new Dictionary<string, HardwareBaseline>();
        /// <summary>
        /// Keyed by DefinitionName, so a later factory result with the same name replaces an
        /// earlier one. The SortedDictionary keeps enumeration in key order, so callers that list
        /// Definitions see the definitions sorted by name.
        /// </summary>
        private static SortedDictionary<string, HardwareDefinitionBase> definitions = new SortedDictionary<string, HardwareDefinitionBase>();
        /// <summary>
        /// Filled once with the custom list types 1000 to 1019 the first time SupportedLists is
        /// read. It is static, so every definition shares the same twenty entries.
        /// </summary>
        private static List<ListManagerType> allCustomLists = new List<ListManagerType>();

        public static Dictionary<string, HardwareBaseline> ConfigFiles
        {
            get { return HardwareDefinitionBase.configFiles; }
        }

        /// <summary>
        /// Passed to LoadDefinitions when the Definitions getter loads lazily. When true, the final
        /// pass that removes OnlyInAllRelease definitions that the Spark account is not authorized
        /// for is skipped.
        /// </summary>
        public static bool ForceLoadInternalDefinitions { get; set; } = false;

        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the HardwareDefinitionBase class.
        /// </summary>
        protected HardwareDefinitionBase(HardwareDefinition hardwareDefinition)
        {
            // The OTP object is created before the capability objects, and each receives this
            // definition as its owner. Derived constructors can therefore read these capability
            // properties as soon as the base constructor returns.
            HardwareModel = hardwareDefinition;
            OTP = new OtpSettings(this);
            this.ScreenCapabilities = new ScreenCapabilities(this);
            this.MediaCapabilities = new MediaCapabilities(this);
            this.CommunicationCapabilities = new CommunicationCapabilities(this);
            this.SystemCapabilities = new SystemCapabilities(this);
        }

        /// <summary>
        /// Runs in a fixed order. The derived hook runs first, then the IO definition is built from
        /// the hardware model (or left empty for code-defined hardware), then the derived IO hook
        /// adds channels. Port ids are renumbered only after both hooks have run, so channels added
        /// by a hook are numbered too.
        /// </summary>
        public virtual void PrepareDefinition()
        {
            OnPrepareDefinition();
            // A definition written in code lists its own channels in OnBuildInputOutputDefinition.
            InputOutputDefinition = isDefinedInCode ? new InputOutputPortDefinitionBase() :
                                    new InputOutputPortDefinitionBase(HardwareModel.CommunicationCapabilities.IOConfiguration,
                                                                      (IOModeSets)HardwareModel.CommunicationCapabilities.IOModeSet);
            // Runs after InputOutputDefinition is assigned, so an override can add to or change
            // the channel list that the renumbering below then orders.
            OnBuildInputOutputDefinition();

            // Reset port ids to their index ordered by hardware model.
            foreach (var group in
                    (InputOutputDefinition.InputOutputChannels.GroupBy(n => n.PortType.ClearMappingBit()).Select(g => g.OrderBy(n => n.PortName))))
            {
                // Ports are grouped by PortType with the mapping bit cleared, so a mapped and an
                // unmapped port of the same base type share one numbering. Within each group they
                // are sorted by name as strings. For example, names "AIN2", "AIN10" and "AIN1" get
                // ids AIN1=0, AIN10=1, AIN2=2, because "AIN10" sorts before "AIN2".
                int index = 0;
                foreach(var port in group)
                {
                    port.PortId = index++;
                }
            }
            // Each call appends the web HTTP conduit, and the selection always goes to the first
            // entry. Assigning SelectedCommuncationConduit with a non-null value also triggers
            // CommunicationConduit.CheckHardwareConnectionNow.
            conduits.Add(CommunicationConduit.Conduits[ConduitTypes.WebHttpConduit]);
            SelectedCommuncationConduit = conduits[0];

            // The shared static dictionary is passed here, so an override adds its baselines to
            // the registry that every definition shares; the base implementation adds nothing.
            GetDefaultConfigurationFiles(configFiles);

            // Only the two virtual IFP templates get the first resource; every other template gets
            // the second. The choice is made here, after the derived hooks, so it overrides any
            // block 2 value an OnPrepareDefinition override may have set.
            if (this.HardwareTemplate == HardwareTemplateType.VirtualIfpHv || this.HardwareTemplate == HardwareTemplateType.VirtualIfpLv)
            {
                this.OTP.SetBlock2(Resources.iofuriouscfg);
            }
            else
            {
                this.OTP.SetBlock2(Resources.iobigpeatcfg);
            }
        }

        /// <summary>
        /// Empty extension point that PrepareDefinition calls first, before the IO definition
        /// exists.
        /// </summary>
        protected virtual void OnPrepareDefinition()
        {
        }
        #endregion

        #region Public/Protected Properties/Methods
        public HardwareDefinition HardwareModel { get; }
        /// <summary>
        /// Every definition property below that reads HardwareModel reflects the protobuf hardware
        /// definition passed to the constructor. Setters such as OnlyInAllRelease and Group write
        /// straight through to that model.
        /// </summary>
        public HardwareTemplateType HardwareTemplate => this.HardwareModel.HardwareTemplate;

        private CommunicationConduit currentConduit;

        public CommunicationConduit SelectedCommuncationConduit
        {
            get => currentConduit;
            set
            {
                // A null value is stored without a connection check. Any non-null value, including
                // reassigning the same conduit, runs the static CheckHardwareConnectionNow.
                currentConduit = value;

                if (currentConduit != null)
                {
                    CommunicationConduit.CheckHardwareConnectionNow();
                }
            }
        }

        public abstract List<IxtaTixPackageTypes> TargetPackageTypes { get; }

        /// <summary>
        /// Writes a package for the given type to path. CreateInstallPackage deletes any existing
        /// file at that path before calling this, and ApiCreateInstallPackage calls it only when no
        /// file exists there.
        /// </summary>
        protected abstract void OnCreateInstallPackage(IxtaTixPackageTypes installType, string path, CancellationTokenSource cancellationTokenSource = null);
        protected abstract bool OnPrepareInstallFiles(IxtaTixPackageTypes installType);
        /// <summary>
        /// Supplies the path that CreateInstallPackage, ApiCreateInstallPackage,
        /// LoadInstallPackage, SavePackageFile and CreateSparkUpload all use as the working package
        /// location for a package type.
        /// </summary>
        protected abstract string OnGetInstallWorkingFilePath(IxtaTixPackageTypes installType);
        public abstract void LoadInstall(Stream fileStream);
        public abstract PackageInformation CreateOpenPVPackageInfo();

        internal abstract void UpdateIPDefaults();
        internal abstract void DownloadIfNeeded();


        public int DefinitionVersion => this.HardwareModel.DefinitionVersion;
        public string FromIxtaTixVersion => HardwareModel.FromIxtaTixVersion;
        public string ToIxtaTixVersion => HardwareModel.ToIxtaTixVersion;
        public virtual string DefinitionName => this.HardwareModel.DefinitionName;
        public virtual string DefinitionDescription => this.HardwareModel.DefinitionDescription;
        public HardwareFamilyType DeviceFamily => this.HardwareModel.OTP.OtpHardwareFamily;
        public bool OnlyInAllRelease { get => this.HardwareModel.OnlyInAllRelease; set => this.HardwareModel.OnlyInAllRelease = value; }
        /// <summary>
        /// Returns LargeDeviceFormat for every definition; it is not read from the hardware model
        /// and cannot be overridden.
        /// </summary>
        public SerializerFormats PlatformSerializerFormat => SerializerFormats.LargeDeviceFormat;
        public string Group { get => this.HardwareModel.Group; set => this.HardwareModel.Group = value; }
        public string InspectorName => this.HardwareModel.InspectedBy;

        public virtual Image ConnectorPinoutImage
        {
            get
            {
                // Maps the model's pinout type to an embedded image. Any pinout type not listed
                // here, including newly added enum values, falls through to the missing-pinout
                // image instead of returning null.
                switch (this.HardwareModel.CommunicationCapabilities.HardwarePinout)
                {
                    case HardwarePinoutType.Titan:
                        return Resources.HV700BP_Pinout;
                    case HardwarePinoutType.HV780Bp:
                        return Resources.PV780BP_Pinout;
                    case HardwarePinoutType.BlackLabel:
                        return Resources.Black_Label;
                    case HardwarePinoutType.Peat:
                        return Resources.SkinnyPeat_Pinout;
                    case HardwarePinoutType.HalfTitan:
                        return Resources.PV500_Pinout;
                    case HardwarePinoutType.HV463:
                        return Resources.SOTR_Pinout;
                    case HardwarePinoutType.Talisker:
                        return Resources.Talisker_Pinout;
                    case HardwarePinoutType.TaliskerPlus:
                        return Resources.PV780_Pinout;
                    case HardwarePinoutType.Benito:
                        return Resources.Cosmo_Pinout;
                    default:
                        return Resources.Missing_Pinout; 
                }
            }
        }

        private List<CommunicationConduit> conduits = new List<CommunicationConduit>();

        public List<CommunicationConduit> Conduits { get => conduits; set => conduits = value; }

        /// <summary>
        /// Loads lazily on the first read. Because the check is "Count == 0", a load that leaves
        /// the registry empty (for example, when every definition is removed by the authorization
        /// filter) runs LoadDefinitions again on the next read.
        /// </summary>
        public static SortedDictionary<string, HardwareDefinitionBase> Definitions
        {
            get
            {
                if (definitions.Count == 0)
                {
                    LoadDefinitions(ForceLoadInternalDefinitions);
                }

                return definitions;
            }
        }

        private List<HardwareApplication> apps = new List<HardwareApplication>();
        /// <summary>
        /// The list is filled once, under a lock on the list itself, and then the same live list
        /// instance is returned after the lock is released. Callers that enumerate it while another
        /// thread uses the setter share that one instance.
        /// </summary>
        public List<HardwareApplication> Applications
        {
            get
            {
                List<HardwareApplication> resultApps;
                lock (apps)
                {
                    // The LowCost and no-display families add their own applications instead.
                    if (apps.Count() == 0 && !(this is LowCostHardwareDefinitionBase || this is NoDisplayHardwareDefinitionBase))
                    {
                        // The core applications are added unconditionally. The capability flags
                        // below then append optional ones, so list order is the core set first and
                        // then the optional set in the order of the checks.
                        apps.Add(new CCMApplication());
                        apps.Add(new HighCurrentPdmApplication());
                        apps.Add(new HttpConnApplication());
                        apps.Add(new PVDiscoveryApplication());
                        apps.Add(new NVMgrApplication());
                        apps.Add(new IOApplication());
                        apps.Add(new SystemApplication());
                        apps.Add(new LoggerApplication());
                        apps.Add(new CANProMgrApplication());
                        apps.Add(new J1939Application());
                        apps.Add(new Dm1Application());
                        apps.Add(new DataSimApplication());
                        apps.Add(new UIApplication());
                        apps.Add(new ScreenApplication());
                        apps.Add(new KeyboardApplication());
                        apps.Add(new PdmApplication());
                        apps.Add(new VideoApplication());
                        apps.Add(new CANUpdateApplication());
                        apps.Add(new ModbusApplication());
                        apps.Add(new MhrsApplication());
                        apps.Add(new KeysApplication());
                        apps.Add(new StoryboardApplication());
                        apps.Add(new StartupApplication());
                        apps.Add(new ScreenshotApplication());
                        apps.Add(new TestApplication());
                        if (this.HardwareModel.SystemCapabilities.SupportsCloudFeatures)
                        {
                            apps.Add(new ConnectedDisplayClient());
                            apps.Add(new OtaFirmwareUpdate());
                        }
                        if (this.HardwareModel.SystemCapabilities.SupportsBluetoothFeatures)
                        {
                            apps.Add(new M2BluetoothApplication());
                        }
                        if (this.HardwareModel.SystemCapabilities.SupportsMapsFeatures)
                        {
                            apps.Add(new M2MapsApplication());
                        }
                        if (this.HardwareModel.SystemCapabilities.SupportsActionCameraFeatures)
                        {
                            apps.Add(new GoProClient());
                        }
                        if (this.HardwareModel.SystemCapabilities.SupportsDigitalVideoFeatures)
                        {
                            apps.Add(new DigitalVideoApplication());
                        }
                        if (this.HardwareModel.SystemCapabilities.SupportsLegacyRadioFeatures)
                        {
                            apps.Add(new RadioApplication());
                        }
                        if (this.HardwareModel.SystemCapabilities.SupportsAdvancedCruise)
                        {
                            apps.Add(new CruiseApplication());
                        }
                        if (this.HardwareModel.SystemCapabilities.SupportsMedia)
                        {
                            apps.Add(new MediaApplication());
                        }
                        if (this.HardwareModel.SystemCapabilities.SupportsVectorCAN)
                        {
                            apps.Add(new VectorCANApplication());
                        }
                        if (this.HardwareModel.SystemCapabilities.SupportsInternalController)
                        {
                            apps.Add(new InternalControllerApplication());
                        }

                        if (this.HardwareModel.SystemCapabilities.SupportsIMU)
                        {
                            apps.Add(new IMUApplication());
                        }
                        // The loop walks a copy made by ToArray so that apps can be removed from
                        // the list during the pass. Applications flagged OnlyInAllInstallation are
                        // dropped unless the session is an all-installation one, and because the
                        // list is never rebuilt, a flag set later does not bring them back.
                        foreach(var app in apps.ToArray())
                        {
                            if(app.OnlyInAllInstallation && !ConfigurationService.IsAllInstallation)
                            {
                                apps.Remove(app);
                            }
                        }
                    }

                    resultApps = apps;
                }

                return resultApps;
            }
            set
            {
                // Appends to the existing list without clearing it or taking the lock. An empty
                // list assigned before the first read is filled with the defaults on that read,
                // while a non-empty list suppresses the defaults entirely.
                foreach (var item in value)
                {
                    apps.Add(item);
                }
            }
        }

        public OtpSettings OTP
        {
            get;
        }

        public SystemCapabilities SystemCapabilities { get; }
        public ScreenCapabilities ScreenCapabilities
        {
            get => screenCapabilities;
            protected set
            {
                // A screen capabilities object that already has a parent keeps it; only an orphan
                // object is attached to this definition.
                value.ParentDefinition ??= this;
                screenCapabilities = value;
            }
        }
        private ScreenCapabilities screenCapabilities;
        public CommunicationCapabilities CommunicationCapabilities { get; }
        public MediaCapabilities MediaCapabilities { get; }

        /// <summary>
        /// The base class reports "0" for every firmware component version. Derived definitions
        /// override these with real values, and GetVersion and the manifest builders read them.
        /// </summary>
        public virtual string AppVersion => "0";
        public virtual string OSVersion => "0";
        public virtual string LoaderVersion => "0";
        public virtual string PicVersion => "0";
        public virtual string TouchVersion => "0";
        public virtual string BTFirmwareVersion => "0";
        public virtual string BTFirmwareIAPVersion => "0";
        public virtual string InternalControllerFirmwareVersion => "0";

        /// <summary>
        /// These return the raw virtual values unchanged. The manifest and device-info messages
        /// read these formatted properties, so an override of LoaderVersion or AppVersion flows
        /// through to them.
        /// </summary>
        public string LoaderVersionFormatted => LoaderVersion;
        public string AppVersionFormatted => AppVersion;

        private List<KeyDefinition> keys = new List<KeyDefinition>();
        private List<CANPortDefinition> canPorts = new List<CANPortDefinition>();

        /// <summary>
        /// Each component type is tested separately, and the types are distinct, so at most one
        /// branch assigns a value. An unmatched component type keeps "0". A matched key missing
        /// from the version resource yields an empty string from ExtractVersion rather than "0".
        /// </summary>
        public string GetVersion(ComponentType partType)
        {
            // The version resource is read before any component check, so it is read even for
            // component types whose branch never uses it, such as the application configuration or
            // PIC firmware.
            string versionFile = this.GetVersionResource(this.HardwareModel.VersionResourceInfo);           
            string version = "0";

            if (partType == ComponentType.GauginOsCfg)
                version = ExtractVersion("NorImage: ", versionFile);

            if (partType == ComponentType.SystemIplCfg)
                version = ExtractVersion("IPL: ", versionFile);

            // Shares the "OS: " key with GaugeOs but is right-padded with zeros to ten characters.
            // For example, "1.2.3" becomes "1.2.300000", while a value of ten or more characters
            // is returned unchanged.
            if (partType == ComponentType.SystemEimOs)
                version = ExtractVersion("OS: ", versionFile).PadRight(10, '0');

            if (partType == ComponentType.SystemBootstrap)
                version = ExtractVersion("Bootstrap: ", versionFile);

            if (partType == ComponentType.SystemPrimaryBootloader)
                version = ExtractVersion("PrimaryBootloader: ", versionFile);

            if (partType == ComponentType.GaugeOs)
                version = ExtractVersion("OS: ", versionFile);

            if (partType == ComponentType.GaugeApplication)
                version = ExtractVersion("App: ", versionFile);

            // All three configuration component types report the version of the currently open
            // configuration rather than a value from the version resource.
            if (partType == ComponentType.GaugeApplicationCfg || partType == ComponentType.GaugeApplicationCfg2 || partType == ComponentType.GaugeApplicationCfg3)
                version = ConfigurationService.CurrentConfiguration.ConfigurationInformation.ConfigurationVersion;

            if (partType == ComponentType.GaugeNNGMaps)
                version = ExtractVersion("NNGMaps: ", versionFile);

            if (partType == ComponentType.PICFirmware)
                version = ExtractPICVersion();

            if (partType == ComponentType.BTFirmware)
                version = ExtractVersion("BTFirmware: ", versionFile);

            if (partType == ComponentType.TouchFirmware)
                version = ExtractTouchVersion();

            if (partType == ComponentType.OTP)
                version = ExtractVersion("OTP: ", versionFile);

            if (partType == ComponentType.InternalControllerFirmware)
                version = ExtractInternalControllerVersion;

            if (partType == ComponentType.BluetoothCypressFirmware)
                version = ExtractVersion("CypressBTFirmware: ", versionFile);

            if (partType == ComponentType.InstallerEngine || partType == ComponentType.Installer)
                version = ExtractVersion("InstallerEngine: ", versionFile);

            if(partType == ComponentType.ReservedPortFirmware)
                version = ExtractVersion("TunerFirmware: ", versionFile);

            return version;
        }

        /// <summary>
        /// Lets a derived definition supply the internal controller version through a different
        /// source. By default it simply forwards InternalControllerFirmwareVersion, which is "0" in
        /// the base class.
        /// </summary>
        protected virtual string ExtractInternalControllerVersion => InternalControllerFirmwareVersion;

        /// <summary>
        /// Looks up the Screen application in the current configuration and derives a version from
        /// its TouchFirmware enum value. It returns "0" when the application or its screen data is
        /// absent, or when touch firmware is set to TouchNone.
        /// </summary>
        public string ExtractTouchVersion()
        {
            var appInfo = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Applications.FirstOrDefault(x => x.ApplicationName == ApplicationTypes.Screen.ToString());

            if (appInfo != null)
            {
                var screeAppData = appInfo.ApplicationDataEntity as ScreenApplicationData;

                if (screeAppData != null)
                {
                    string touchVersion = screeAppData.TouchFirmware.ToString();

                    if (screeAppData.TouchFirmware == CustomTouchFirmwareType.TouchNone)
                    {
                        return "0";
                    }

                    // Enum values of 1000 or more return the enum member's name as the version
                    // text, without any trimming.
                    if ((int)screeAppData.TouchFirmware >= 1000)
                    {
                        return touchVersion;
                    }
                    else
                    {
                        var m2 = this as M2HardwareDefinition;
                        if (m2 == null)
                        {
                            // For non-M2 hardware, seven characters are taken from the enum name
                            // starting at index 5, and every lowercase "x" is removed. The name
                            // must therefore be at least twelve characters long, or Substring
                            // throws.
                            return touchVersion.Substring(5, 7).Replace("x", "");
                        }
                        else
                        {
                            // For M2 hardware, the generated touch firmware stream is decoded as
                            // UTF-8 and searched for "CHECKSUM=0x" followed by alphanumerics. The
                            // matched hex token, such as "0x1A2B", is returned. If there is no
                            // match, the outer Regex.Match runs on an empty string and returns an
                            // empty string.
                            return Regex.Match(Regex.Match(Encoding.UTF8.GetString((m2.CreateTouchFirmware() as MemoryStream).ToArray()), "CHECKSUM=0x[a-zA-Z0-9]*").Value, "0x[a-zA-Z0-9]*").Value;
                        }
                    }
                }
            }

            return "0";
        }

        /// <summary>
        /// Returns "0" unless a derived definition overrides it. GetVersion uses this for the PIC
        /// firmware component instead of the version resource.
        /// </summary>
        public virtual string ExtractPICVersion()
        {
            return "0";
        }

        public string BootloaderFirmwareInfo =>
            this.HardwareModel.BootloaderFirmwareInfo;

        /// <summary>
        /// A definition counts as verified whenever the model's InspectedBy field is non-null and
        /// non-empty; the field's content is not checked otherwise.
        /// </summary>
        public bool IsVerified
        {
            get { return !string.IsNullOrEmpty(this.InspectorName); }
        }

        public string SupportedModelNumbers
        {
            get { return HardwareModel.SupportedModelNumbers; }
        }

        /// <summary>
        /// The comparison with the literal "Any" is exact and case-sensitive. Any other value,
        /// including null or "any", enables model-number locking.
        /// </summary>
        public bool SupportsModelNumberLocking
        {
            get { return SupportedModelNumbers != "Any"; }
        }

        public List<KeyDefinition> Keys
        {
            get
            {
                // Only five templates get built-in keys, each filled once under a lock on the
                // list. For any other template the same empty list is returned, unless a caller
                // adds items to it.
                if(this.HardwareTemplate == HardwareTemplateType.HV709_VISION)
                {
                    lock(this.keys)
                    {
                        if(this.keys.Count == 0)
                        {
                            // Each key has a name, a numeric code, x and y positions, and allowed
                            // press types. GetDefaultMappings and VerifyTriggers match keys only
                            // by name, so renaming a key breaks mapping from other definitions and
                            // trigger matching.
                            this.keys.Add(new KeyDefinition("1", 1, 5, 18, KeyPressTypes.Up | KeyPressTypes.Press | KeyPressTypes.Hold));
                            this.keys.Add(new KeyDefinition("2", 256, 865, 18, KeyPressTypes.Up | KeyPressTypes.Press | KeyPressTypes.Hold));

                            this.keys.Add(new KeyDefinition("3", 2, 5, 102, KeyPressTypes.Up | KeyPressTypes.Press | KeyPressTypes.Hold));
                            this.keys.Add(new KeyDefinition("4", 512, 865, 102, KeyPressTypes.Up | KeyPressTypes.Press | KeyPressTypes.Hold));

                            this.keys.Add(new KeyDefinition("5", 4, 5, 182, KeyPressTypes.Up | KeyPressTypes.Press | KeyPressTypes.Hold));
                            this.keys.Add(new KeyDefinition("6", 1024, 865, 182, KeyPressTypes.Up | KeyPressTypes.Press | KeyPressTypes.Hold));

                            this.keys.Add(new KeyDefinition("7", 8, 5, 263, KeyPressTypes.Up | KeyPressTypes.Press | KeyPressTypes.Hold));
                            this.keys.Add(new KeyDefinition("8", 2048, 865, 263, KeyPressTypes.Up | KeyPressTypes.Press | KeyPressTypes.Hold));

                            this.keys.Add(new KeyDefinition("9", 16, 5, 347, KeyPressTypes.Up | KeyPressTypes.Press | KeyPressTypes.Hold));
                            this.keys.Add(new KeyDefinition("10", 4096, 865, 347, KeyPressTypes.Up | KeyPressTypes.Press | KeyPressTypes.Hold));

                            this.keys.Add(new KeyDefinition("11", 32, 5, 428, KeyPressTypes.Up | KeyPressTypes.Press | KeyPressTypes.Hold));
                            this.keys.Add(new KeyDefinition("12", 8192, 865, 428, KeyPressTypes.Up | KeyPressTypes.Press | KeyPressTypes.Hold));

                            this.keys.Add(new KeyDefinition("13", 64, 5, 490, KeyPressTypes.Up | KeyPressTypes.Press | KeyPressTypes.Hold));
                            this.keys.Add(new KeyDefinition("14", 16384, 865, 490, KeyPressTypes.Up | KeyPressTypes.Press | KeyPressTypes.Hold));
                        }
                    }
                }
                else if (this.HardwareTemplate == HardwareTemplateType.HV509)
                {
                    lock (this.keys)
                    {
                        if(this.keys.Count == 0)
                        {
                            this.keys.Add(new KeyDefinition("1", 1, 8, 40, KeyPressTypes.Up | KeyPressTypes.Press | KeyPressTypes.Hold));
                            this.keys.Add(new KeyDefinition("2", 256, 866, 40, KeyPressTypes.Up | KeyPressTypes.Press | KeyPressTypes.Hold));

                            this.keys.Add(new KeyDefinition("3", 4, 8, 147, KeyPressTypes.Up | KeyPressTypes.Press | KeyPressTypes.Hold));
                            this.keys.Add(new KeyDefinition("4", 1024, 866, 147, KeyPressTypes.Up | KeyPressTypes.Press | KeyPressTypes.Hold));

                            this.keys.Add(new KeyDefinition("5", 8, 8, 260, KeyPressTypes.Up | KeyPressTypes.Press | KeyPressTypes.Hold));
                            this.keys.Add(new KeyDefinition("6", 2048, 866, 260, KeyPressTypes.Up | KeyPressTypes.Press | KeyPressTypes.Hold));

                            this.keys.Add(new KeyDefinition("7", 16, 8, 374, KeyPressTypes.Up | KeyPressTypes.Press | KeyPressTypes.Hold));
                            this.keys.Add(new KeyDefinition("8", 4096, 866, 374, KeyPressTypes.Up | KeyPressTypes.Press | KeyPressTypes.Hold));

                            this.keys.Add(new KeyDefinition("9", 64, 8, 498, KeyPressTypes.Up | KeyPressTypes.Press | KeyPressTypes.Hold));
                            this.keys.Add(new KeyDefinition("10", 16384, 866, 498, KeyPressTypes.Up | KeyPressTypes.Press | KeyPressTypes.Hold));
                        }

                    }
                }
                else if(this.HardwareTemplate == HardwareTemplateType.HV500)
                {
                    lock (this.keys)
                    {
                        if (this.keys.Count == 0)
                        {
                            this.keys.Add(new KeyDefinition("1", 1, 25, 510, KeyPressTypes.Up | KeyPressTypes.Press | KeyPressTypes.Hold));
                            this.keys.Add(new KeyDefinition("2", 2, 215, 510, KeyPressTypes.Up | KeyPressTypes.Press | KeyPressTypes.Hold));
                            this.keys.Add(new KeyDefinition("3", 4, 405, 510, KeyPressTypes.Up | KeyPressTypes.Press | KeyPressTypes.Hold));
                            this.keys.Add(new KeyDefinition("4", 8, 595, 510, KeyPressTypes.Up | KeyPressTypes.Press | KeyPressTypes.Hold));
                            this.keys.Add(new KeyDefinition("5", 16, 785, 510, KeyPressTypes.Up | KeyPressTypes.Press | KeyPressTypes.Hold));
                        }
                    }
                }
                else if (HardwareTemplate == HardwareTemplateType.VirtualIfpHv)
                {
                    lock (keys)
                    {
                        if (keys.Count == 0)
                        {
                            keys.Add(new KeyDefinition("1", 1, 25, 510, KeyPressTypes.Up | KeyPressTypes.Press | KeyPressTypes.Hold));
                            keys.Add(new KeyDefinition("2", 2, 150, 510, KeyPressTypes.Up | KeyPressTypes.Press | KeyPressTypes.Hold));
                            keys.Add(new KeyDefinition("3", 4, 275, 510, KeyPressTypes.Up | KeyPressTypes.Press | KeyPressTypes.Hold));
                            keys.Add(new KeyDefinition("4", 8, 400, 510, KeyPressTypes.Up | KeyPressTypes.Press | KeyPressTypes.Hold));
                            keys.Add(new KeyDefinition("5", 16, 525, 510, KeyPressTypes.Up | KeyPressTypes.Press | KeyPressTypes.Hold));
                            keys.Add(new KeyDefinition("6", 32, 650, 510, KeyPressTypes.Up | KeyPressTypes.Press | KeyPressTypes.Hold));
                            keys.Add(new KeyDefinition("7", 64, 785, 510, KeyPressTypes.Up | KeyPressTypes.Press | KeyPressTypes.Hold));
                        }
                    }
                }
                else if (this.HardwareTemplate == HardwareTemplateType.SKINNYPEAT)
                {
                    lock (keys)
                    {
                        if (this.keys.Count == 0)
                        {
                            // This template defines only keys "3", "5" and "7". Mapping from a
                            // template with keys "1" to "14" therefore leaves every other source
                            // key without a destination.
                            keys.Add(new KeyDefinition("3", 2, 5, 94, KeyPressTypes.Up | KeyPressTypes.Press | KeyPressTypes.Hold));
                            keys.Add(new KeyDefinition("5", 4, 5, 175, KeyPressTypes.Up | KeyPressTypes.Press | KeyPressTypes.Hold));
                            keys.Add(new KeyDefinition("7", 8, 5, 257, KeyPressTypes.Up | KeyPressTypes.Press | KeyPressTypes.Hold));
                        }
                    }
                }

                // The cached list itself is returned, not a copy. Changes a caller makes to it
                // persist and affect every later mapping and trigger check for this definition.
                return this.keys;
            }
        }

        public List<CANPortDefinition> CanPorts
        {
            get
            {
                // The count is checked again inside the lock, so two threads reading at the same
                // time cannot both fill the list. If the hardware model has no CAN ports, the list
                // stays empty and the fill is attempted on every read.
                if(this.canPorts.Count == 0)
                {
                    lock (this.canPorts)
                    {
                        if(this.canPorts.Count == 0)
                        {
                            foreach (var port in this.HardwareModel.CanPorts)
                            {
                                this.canPorts.Add(new CANPortDefinition((CanPortId)port.CanPortId, port.Name, (SupportMode)port.SupportMode));
                            }
                        }
                    }
                }

                return this.canPorts;
            }
        }

        public IEnumerable<ListManagerType> SupportedLists
        {
            get
            {                
                // The twenty custom list types 1000 to 1019 are created once in the shared static
                // list under its lock. The ListManagerType cast accepts numbers that are not named
                // enum members.
                lock(allCustomLists)
                {
                    if (allCustomLists.Count == 0)
                    {
                        for (int i = 0; i < 20; i++)
                        {
                            allCustomLists.Add((ListManagerType)(1000 + i));
                        }
                    }
                }

                // For each application, its supported list types are unioned with the custom
                // types, and all results are flattened and de-duplicated into a new list. The
                // custom types therefore appear only when Applications is non-empty. Each read
                // rebuilds the list, so loops that read this property repeatedly pay that cost
                // every time.
                return this.Applications.SelectMany(appItem =>
                                       appItem.Lists.Where(x => HardwareApplication.IsSupportedByHardwareDefinition(
                                                                                        this.DefinitionName, x.Value.ExcludedHardware,
                                                                                        x.Value.IncludedHardware,
                                                                                        x.Value.OnlyInAllRelease))
                                                      .Select(listItem => listItem.Value.ListType).Union(allCustomLists)).Distinct().ToList();
            }
        }

        /// <summary>
        /// Returns a new empty list on every read. Derived definitions override it to add extra
        /// files to their install packages.
        /// </summary>
        public virtual IEnumerable<FileDefinition> AdditionalInstallFiles => new List<FileDefinition>();

        /// <summary>
        /// Null until PrepareDefinition runs. GetDefaultMappings and VerifyIoPorts read its
        /// channels, so they must not run on an unprepared definition.
        /// </summary>
        public virtual InputOutputPortDefinitionBase InputOutputDefinition { get; private set; } = null;

        public virtual string PathToConfigInTarFile =>
            this.HardwareModel.PathToConfigInTarFile;

        /// <summary>
        /// Null unless a derived definition overrides it; callers must allow for a null list.
        /// </summary>
        public virtual List<PackageType> SupportedInstallPackageTypes { get; } = null;

        public HardwareConfiguration HardwareConfiguration
        {
            get { return this.HardwareModel.HardwareConfiguration; }
        }

        #endregion

        #region Public/Protected Methods

        /// <summary>
        /// Loads definitions from the folder that holds the executing assembly, searching
        /// subfolders as well.
        /// </summary>
        public static void LoadDefinitions(bool forceInternal = false)
        {
            LoadDefinitions(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), forceInternal);
        }

        /// <summary>
        /// First loads each IxtaTix.*.dll whose major and minor version match this assembly. Then
        /// it builds definitions from every concrete HardwareDefinitionFactory, prepares all
        /// registered definitions, and finally applies the authorization filter. The registry is
        /// not cleared first, so a second call overwrites same-named entries and prepares every
        /// definition again.
        /// </summary>
        public static void LoadDefinitions(string path, bool forceInternal = false)
        {
            if (Directory.Exists(path))
            {
                // The search pattern already restricts results to IxtaTix.*.dll, so the
                // ".deleteme" check below never matches here. A renamed file ends in
                // ".dll.deleteme" and no longer fits the pattern.
                foreach (string file in Directory.GetFiles(path, "IxtaTix.*.dll", SearchOption.AllDirectories))
                {
                    try
                    {
                        try
                        {
                            if (file.EndsWith(".deleteme"))
                            {
                                File.Delete(file);
                            }
                        }
                        catch { }

                        if (file.Contains("IxtaTix.") && file.EndsWith(".dll", StringComparison.InvariantCultureIgnoreCase))
                        {
                            // Create PathAssemblyResolver that can resolve assemblies using the created list.
                            var assemblyPaths = new List<string>(Directory.GetFiles(RuntimeEnvironment.GetRuntimeDirectory(), "*.dll"));
                            assemblyPaths.Add(file);

                            // The assembly is first opened in a metadata-only context whose
                            // resolver knows the runtime's own DLLs plus this file. This allows
                            // its version to be read without loading its code. The context is
                            // disposed at the end of the using block.
                            using (MetadataLoadContext mlc = new MetadataLoadContext(new PathAssemblyResolver(assemblyPaths)))
                            {
                                Assembly result = mlc.LoadFromAssemblyPath(file);

                                // Only matching major and minor versions count; build and revision
                                // are ignored. For example, 5.2.1 matches 5.2.7, but 5.3.0 does
                                // not.
                                if (result.GetName().Version.Major == Assembly.GetAssembly(typeof(HardwareDefinitionBase)).GetName().Version.Major &&
                                    result.GetName().Version.Minor == Assembly.GetAssembly(typeof(HardwareDefinitionBase)).GetName().Version.Minor)
                                {
                                    // Only version-matched assemblies are loaded for execution.
                                    // This makes their types, including any
                                    // HardwareDefinitionFactory subclasses, available to the
                                    // ClassLoader pass below.
                                    Assembly assembly = Assembly.UnsafeLoadFrom(file);

                                    // Loading either of these assemblies switches the whole
                                    // session to internal and all-installation mode. This affects
                                    // the authorization filter at the end of this method and the
                                    // OnlyInAllInstallation pruning in Applications.
                                    if (file.EndsWith(".Internal.dll") || file.EndsWith("IxtaTix.Test.dll"))
                                    {
                                        ConfigurationService.IsAllInstallation = ConfigurationService.IsInternal = true;
                                    }

                                    // The first type in the assembly that implements IChannel
                                    // becomes the Spark channel. Each later matching assembly
                                    // replaces the channel set by an earlier one, so the last one
                                    // loaded wins.
                                    Type channelType = assembly.GetTypes().FirstOrDefault(type => type.GetInterfaces().Contains(typeof(IChannel)));

                                    if (channelType != null)
                                    {
                                        IxtaTixSparkService.Channel = Activator.CreateInstance(channelType) as IChannel;
                                    }
                                }
                                else
                                {
                                    // Assemblies with a mismatched version are renamed with a
                                    // ".deleteme" suffix, but only in the studio; failures to
                                    // rename are ignored. Elsewhere such files are simply skipped.
                                    if (ConfigurationService.IsIxtaTixStudio)
                                    {
                                        try
                                        {
                                            File.Move(file, file + ".deleteme");
                                        }
                                        catch { }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // Any failure with a single file is shown as a message box, followed by
                        // its inner exception's message if there is one, and the scan then
                        // continues with the next file. When no client service is set, the error
                        // is dropped.
                        ConfigurationService.CurrentClientService?.ShowMessageBox(e.Message, "");
                        if (e.InnerException != null)
                        {
                            ConfigurationService.CurrentClientService?.ShowMessageBox(e.InnerException.Message, "");
                        }
                    }
                }
            }

            foreach (Type type in ClassLoader.GetSubclasses(typeof(HardwareDefinitionFactory)))
            {
                if (!type.IsAbstract)
                {
                    var factory = ClassLoader.CreateType(type) as HardwareDefinitionFactory;
                    foreach (var definition in factory.GetDefinitions())
                    {
                        // Assigning by DefinitionName rather than calling Add means duplicate
                        // names never throw; the later factory, or the later definition from the
                        // same factory, replaces the earlier one.
                        definitions[definition.DefinitionName] = definition;
                    }
                }
            }

            // The loop walks a snapshot taken with ToArray, so a PrepareDefinition call that
            // changes the registry does not break the enumeration. Every entry is prepared,
            // including entries kept from an earlier load.
            foreach (var definition in definitions.Values.ToArray())
            {
                definition.PrepareDefinition();
            }

            // Outside internal or forced sessions, each OnlyInAllRelease definition stays only if
            // the shared Spark client authorizes a feature named exactly like the definition. All
            // others are removed from the registry.
            if (!ConfigurationService.IsInternal && !forceInternal)
            {
                foreach (var definition in definitions.Where(x => x.Value.OnlyInAllRelease).ToArray())
                {
                    if (!SparkAccountClient.SharedSparkClient.IsAuthorizedForFeature(definition.Key))
                    {
                        definitions.Remove(definition.Key);
                    }
                }
            }
        }


        public void Validate(ValidationItemCollection validationItems)
        {
            // Applications validate in parallel, so each HardwareApplication.Validate
            // implementation and the shared ValidationItemCollection must tolerate being called
            // from several threads at once.
            Parallel.ForEach(this.Applications, app =>
            {
                app.Validate(validationItems);
            });

            // Runs only after Parallel.ForEach has returned, so the derived check sees every
            // application's validation items already added.
            OnValidate(validationItems);
        }

        protected virtual void OnValidate(ValidationItemCollection validationItems, 
                                              CancellationTokenSource cancellationTokenSource = null)
        { }

        /// <summary>
        /// Reads the cached CAN port list field directly and returns the first port with the given
        /// id. When no port matches, the result is Supported.
        /// </summary>
        public SupportMode GetPlugSupportMode(CanPortId canPortId)
        {
            var canPort = canPorts.Where(port => port.CanPortId == canPortId).FirstOrDefault();

            if (canPort != null)
            {
                return canPort.SupportMode;
            }

            return SupportMode.Supported;
        }

        /// <summary>
        /// Builds a proposed mapping from an earlier definition's CAN ports, IO ports and keys to
        /// this definition's, without changing either definition. Items that have no match keep a
        /// null destination, so callers can see which sources need manual mapping.
        /// </summary>
        public HardwareMappingSet GetDefaultMappings(HardwareDefinitionBase previousDefinition)
        {
            var defaultMappings = new HardwareMappingSet();

            // Cancel if no previousDefinition provided.
            if (previousDefinition == null)
                return defaultMappings;

            // Create default can plug mappings for all previous definition plugs.
            foreach (var sourceCanPort in previousDefinition.CanPorts)
            {
                // Source CAN ports that are not Supported are left out entirely. A supported
                // source whose matching id here is missing or not Supported is still listed, with
                // no destination.
                if (sourceCanPort.SupportMode == SupportMode.Supported)
                {
                    var currentCanPortMapping = new DeviceCanPortMapping { FromItem = sourceCanPort };

                    var destCanPort = this.CanPorts.Where(canPort => canPort.CanPortId == sourceCanPort.CanPortId).FirstOrDefault();

                    if (destCanPort != null && destCanPort.SupportMode == SupportMode.Supported)
                        currentCanPortMapping.ToItem = destCanPort;

                    defaultMappings.CanPortMappings.Add(currentCanPortMapping);
                }
            }

            // Create default IO port mappings for all configured previous definition IO ports.
            foreach (InputOutputPortBase sourceIOPort in previousDefinition.InputOutputDefinition.InputOutputChannels)
            {
                var currentIOPortMapping = new DeviceIOPortMapping { FromItem = sourceIOPort };

                // Destinations must have the identical PortType, with the mapping bit included,
                // and may not already be the destination of an earlier mapping. Sources therefore
                // claim ports first come, first served: if the source has two ports of one type
                // and this definition has one, the second source gets a null destination.
                var availableDestIOPorts = from ioPort in this.InputOutputDefinition.InputOutputChannels
                                           where ioPort.PortType == sourceIOPort.PortType && (from item in defaultMappings.IOPortMappings
                                                                                              where item.ToItem == ioPort
                                                                                              select item.ToItem).Count() == 0
                                           select ioPort;

                // FirstOrDefault runs the query now, before the mapping is added below. Each
                // source therefore sees only the destinations claimed by the sources before it.
                currentIOPortMapping.ToItem = availableDestIOPorts.FirstOrDefault();

                defaultMappings.IOPortMappings.Add(currentIOPortMapping);
            }

            // Create key mappings for all keys in previously defined device.
            foreach (var sourceKey in previousDefinition.Keys)
            {
                // Keys are matched only by exact KeyName. Position, numeric code and press types
                // play no part in the choice.
                var currentKeyMapping = new DeviceKeyMapping { FromItem = sourceKey };

                var currentDestKey = from key in this.Keys
                                     where key.KeyName == sourceKey.KeyName
                                     select key;

                if (currentDestKey.Count() != 0)
                    currentKeyMapping.ToItem = currentDestKey.First();

                defaultMappings.KeyMappings.Add(currentKeyMapping);
            }

            return defaultMappings;
        }
        #endregion

        #region Private/Internal Methods

        /// <summary>
        /// The info string is comma-separated. The first field is parsed case-insensitively as a
        /// ResourceLocationType, and the third field names the resource; the second field is not
        /// read here. Location types other than the two string kinds return null. A string with
        /// fewer than three fields throws on parts[2].
        /// </summary>
        internal virtual string GetVersionResource(string info)
        {
            string[] parts = info.Split(',');
            
            ResourceLocationType locationType = (ResourceLocationType)Enum.Parse(typeof(ResourceLocationType),
                                                                                 parts[0], true);

            if (locationType == ResourceLocationType.StandardColorString)
            {
                return HardwareResourceManager.GetStandardColorStringResource(parts[2]);
            }
            else if (locationType == ResourceLocationType.ColorInternalString)
            {
                return HardwareResourceManager.GetColorInternalStringResource(parts[2]);
            }

            return null;
        }

        /// <summary>
        /// Returns the text after the first line that starts with versionKey, with every "_M2"
        /// removed and whitespace trimmed. Trimming also removes a trailing carriage return. For
        /// example, the line "OS: 3.1.4_M2" with key "OS: " gives "3.1.4". If no line matches, the
        /// result is an empty string.
        /// </summary>
        internal static string ExtractVersion(string versionKey, string versionFile)
        {
            foreach (string line in versionFile.Split(new char[] { '\n' }))
            {
                if (line.StartsWith(versionKey))
                {
                    return line.Substring(versionKey.Length).Replace("_M2", "").Trim();
                }
            }
            return string.Empty;
        }
        #endregion

        /// <summary>
        /// Always rebuilds: an existing file at the working path is deleted before the derived hook
        /// writes the new package. The path is returned so callers can open or copy the result.
        /// </summary>
        public string CreateInstallPackage(IxtaTixPackageTypes installType, 
                                           CancellationTokenSource cancellationTokenSource = null)
        {
            var fileName = GetInstallWorkingFilePath(installType);

            if (File.Exists(fileName))
                File.Delete(fileName);

            OnCreateInstallPackage(installType, fileName, cancellationTokenSource);

            return fileName;
        }

        /// <summary>
        /// Unlike CreateInstallPackage, an existing file is reused rather than rebuilt. A non-empty
        /// root changes the global IxtaTixRoot for every later path lookup.
        /// </summary>
        public string ApiCreateInstallPackage(IxtaTixPackageTypes installType, string packageDirRoot = null)
        {
            if (!string.IsNullOrEmpty(packageDirRoot))
            {
                ConfigurationPath.IxtaTixRoot = packageDirRoot;
            }

            var fileName = GetInstallWorkingFilePath(installType);

            if (!File.Exists(fileName))
            {
                OnCreateInstallPackage(installType, fileName, null);
            }

            return fileName;
        }

        public string GetInstallWorkingFilePath(IxtaTixPackageTypes installType)
        {
            return OnGetInstallWorkingFilePath(installType);
        }

        public bool PrepareInstallFiles(IxtaTixPackageTypes installType)
        {
            return OnPrepareInstallFiles(installType);
        }

        /// <summary>
        /// Opens the working package for the given type and passes the stream to the derived
        /// LoadInstall. The stream is disposed when LoadInstall returns. FileMode.Open throws if no
        /// file exists at that path.
        /// </summary>
        public void LoadInstallPackage(IxtaTixPackageTypes installType)
        {
            string workingFilePath = GetInstallWorkingFilePath(installType);
            
            if (!File.Exists(workingFilePath))
                File.Delete(workingFilePath);

            using (FileStream fileStream = new FileStream(workingFilePath, FileMode.Open))
            {
                LoadInstall(fileStream);
            }
        }

        /// <summary>
        /// Chooses the save route by the target file's extension. A ".sparkUpload" name builds an
        /// upload zip, a matching extension copies the working file, and a different extension is
        /// allowed only as a signed repack of a PV2 clear-format working file. Any other extension
        /// pair does nothing and shows no message.
        /// </summary>
        public virtual void SavePackageFile(IxtaTixPackageTypes modelObject, string fileName,
                                            					  bool suppressMessage = false)
        {
            // The working path comes from the definition attached to the current configuration,
            // not from this instance, so calling this on another definition still saves the
            // current configuration's package.
            string internalWorkingPath =
                ConfigurationService.CurrentConfiguration.HardwareDefinition
                                                                 .GetInstallWorkingFilePath(modelObject);

            // The suffix test ignores case. The success message is shown on this route even when
            // suppressMessage is true.
            if (fileName.ToLower().EndsWith(".sparkUpload".ToLower()))
            {
                CreateSparkUpload(modelObject, fileName);
                ConfigurationService.CurrentClientService?.ShowMessageBox("File Saved Successfully", "Spark File Ready", false);
                return;
            }

            // When source and target extensions are the same, the working package is copied as-is
            // through ConfigurationService.CopyFile, which receives the suppressMessage flag.
            if (Path.GetExtension(fileName).ToLower() ==
                Path.GetExtension(internalWorkingPath).ToLower())
            {
                using (FileStream fileStream = new FileStream(internalWorkingPath, FileMode.Open))
                {
                    ConfigurationService.CopyFile(fileName, fileStream, suppressMessage);
                }
            }
            else
            {
                // A packed PV2 working file is refused with an error message, because only the
                // clear format can be repacked below.
                if (Path.GetExtension(internalWorkingPath).ToLower() ==
                    PackageType.PV2_InstallPackage.GetFileExtension(true).ToLower())
                {
                    ConfigurationService.CurrentClientService?.ShowMessageBox("PV2 Files can not be converted to PV2 Clear Format", "File Save Error", true);
                    return;
                }

                if(Path.GetExtension(internalWorkingPath).ToLower() ==
                    PackageType.PV2_InstallPackageClearFormat.GetFileExtension(true).ToLower())
                {
                    using (FileStream fileStream = new FileStream(internalWorkingPath, FileMode.Open))
                    {
                        // Create truncates any existing file, so no old tail bytes remain after
                        // the new data.
                        using (FileStream destStream = new FileStream(fileName, FileMode.Create))
                        {
                            // The certificate is chosen by the serial number stored in the current
                            // configuration's information, and the repack writes a PV2 package
                            // signed with it to the target file.
                            var signingCertificate = ConfigurationService.GetSigningCertificateBySerialNumber(ConfigurationService.CurrentConfiguration.ConfigurationInformation.SigningCertificateSerialNumber, true);
                            NextGenPackageUtility.RepackPV2ClearFormat(fileStream, destStream, null, signingCertificate);
                        }
                    }

                    if (!suppressMessage)
                        ConfigurationService.CurrentClientService?.ShowMessageBox("File Saved Successfully", "PV2 Copy Complete", false);
                }
            }
        }

        /// <summary>
        /// Writes a release descriptor next to the install package, replacing the package's
        /// extension with ".release.json". For example, "demo.pv2" produces "demo.release.json".
        /// Values are inserted into the text unescaped. Only the descriptor's file name, without
        /// its folder, is returned in a one-element array.
        /// </summary>
        public static string[] BuildReleaseJSON(string pathToInstallPackage)
        {
           var workJson = Path.ChangeExtension(pathToInstallPackage, ".release.json");

            StringBuilder builder = new StringBuilder();

            builder.AppendLine("{");
            builder.AppendLine($"\t\"ChannelName\": \"{ConfigurationService.CurrentConfiguration.SparkContainerName}\",");
            builder.AppendLine("\t\"AvailableToVersion\":null,");
            builder.AppendLine("\t\"ContainerType\": 0,");
            builder.AppendLine("\t\"TrackType\": 0,");            
            builder.AppendLine($"\t\"ReleaseName\": \"{ConfigurationService.CurrentConfiguration.ConfigurationTitle}\",");
            // Here ContainerName is the container name alone, whereas CreateSparkUpload writes the
            // container name and version joined by a space.
            builder.AppendLine($"\t\"ContainerName\": \"{ConfigurationService.CurrentConfiguration.SparkContainerName}\",");
            builder.AppendLine($"\t\"ReleaseNotes\": \"{ConfigurationService.CurrentConfiguration.ConfigurationDescription}\",");
            builder.AppendLine($"\t\"ContainerVersion\": \"{ConfigurationService.CurrentConfiguration.SparkContainerVersion}\",");
            builder.AppendLine("\t\"Contents\": [");
            builder.AppendLine("\t{");
            builder.AppendLine($"\t\t\"Path\": \"{Path.GetFileName(pathToInstallPackage)}\",");           
            builder.AppendLine("\t}]");
            builder.AppendLine("}");
            
            using (StreamWriter sw = File.CreateText(workJson))
            {
                sw.Write(builder.ToString());
            }

            return new string[] { Path.GetFileName(workJson) };
        }

        /// <summary>
        /// Creates a zip at fileName that holds a release descriptor and the install package. The
        /// working package is either copied in as-is or first repacked and signed when it is in PV2
        /// clear format.
        /// </summary>
        public static void CreateSparkUpload(IxtaTixPackageTypes modelObject, string fileName)
        {
            // The ".sparkUpload" suffix is removed by its length, so a differently cased suffix
            // that passed the case-insensitive test in SavePackageFile is still stripped. For
            // example, "demo.sparkUpload" becomes "demo" followed by the PV2 package extension.
            // That name is used both for the zip entry and for the repacked file on disk.
            string zipFile = fileName.Substring(0, fileName.Length - ".sparkUpload".Length) + PackageType.PV2_InstallPackage.GetFileExtension(true);

            StringBuilder builder = new StringBuilder();

            builder.AppendLine("{");
            builder.AppendLine($"\t\"ChannelName\": \"{ConfigurationService.CurrentConfiguration.SparkContainerName}\",");
            builder.AppendLine("\t\"AvailableToVersion\":null,");
            builder.AppendLine("\t\"ContainerType\": 0,");
            builder.AppendLine("\t\"TrackType\": 0,");
            builder.AppendLine($"\t\"ReleaseName\": \"{ConfigurationService.CurrentConfiguration.ConfigurationTitle}\",");
            builder.AppendLine($"\t\"ContainerName\": \"{ConfigurationService.CurrentConfiguration.SparkContainerName + " " + ConfigurationService.CurrentConfiguration.SparkContainerVersion}\",");
            builder.AppendLine($"\t\"ReleaseNotes\": \"{ConfigurationService.CurrentConfiguration.ConfigurationDescription}\",");
            builder.AppendLine($"\t\"ContainerVersion\": \"{ConfigurationService.CurrentConfiguration.SparkContainerVersion}\",");
            builder.AppendLine("\t\"Contents\": [");
            builder.AppendLine("\t{");
            builder.AppendLine($"\t\t\"Path\": \"{Path.GetFileName(zipFile)}\",");
            builder.AppendLine("\t}]");
            builder.AppendLine("}");

            // Create a new zip file at the target location.
            using (FileStream fileStream = new FileStream(fileName, FileMode.Create))
            {
                // The archive is written in Create mode, so entries are written one after another.
                // The descriptor's writer is disposed, which closes its entry, before the package
                // entry is created.
                using (ZipArchive archive = new ZipArchive(fileStream, ZipArchiveMode.Create))
                {
                    // The descriptor entry is named from the upload file's base name. For example,
                    // "demo.sparkUpload" gives "demo.release.json".
                    using (StreamWriter writer = new StreamWriter(archive.CreateEntry(Path.GetFileNameWithoutExtension(fileName) + ".release.json").Open()))
                    {
                        writer.Write(builder.ToString());
                    }
                    // Add the install file to the zip file.
                    var internalWorkingPath =
                        ConfigurationService.CurrentConfiguration.HardwareDefinition.GetInstallWorkingFilePath(modelObject);
                    using (FileStream workPVFile = new FileStream(internalWorkingPath, FileMode.Open))
                    {
                        // A clear-format working package is repacked and signed into a real file
                        // beside the upload, and that file is then copied into the archive. The
                        // early return skips the plain copy below; the disposing using blocks
                        // still finish the archive.
                        if (Path.GetExtension(internalWorkingPath).ToLower() ==
                            PackageType.PV2_InstallPackageClearFormat.GetFileExtension(true).ToLower())
                        {
                            using (FileStream pv2InstallFileStream = new FileStream(zipFile, FileMode.Create))
                            {
                                var signingCertificate = ConfigurationService.GetSigningCertificateBySerialNumber(ConfigurationService.CurrentConfiguration.ConfigurationInformation.SigningCertificateSerialNumber, true);
                                NextGenPackageUtility.RepackPV2ClearFormat(workPVFile, pv2InstallFileStream, null, signingCertificate);
                                // The repack leaves the stream positioned at its end, so it is
                                // rewound before its bytes are copied into the archive entry.
                                pv2InstallFileStream.Seek(0, SeekOrigin.Begin);
                                pv2InstallFileStream.CopyTo(archive.CreateEntry(Path.GetFileName(zipFile)).Open());
                                return;
                            }
                        }

                        workPVFile.Seek(0, SeekOrigin.Begin);
                        workPVFile.CopyTo(archive.CreateEntry(Path.GetFileName(zipFile)).Open());
                    }
                }
            }
        }

        /// <summary>
        /// A null configuration is ignored. Otherwise the steps run in a fixed order: keys are
        /// verified before triggers, so the key list that VerifyTriggers reads is already filled.
        /// The version and model stamping runs last, after every pruning step.
        /// </summary>
        public virtual void VerifyConfiguration(ConfigurationRoot configuration)
        {
            if (configuration == null)
                return;

            VerifyApplications(configuration);
            VerifyKeys(configuration);
            VerifyTriggers(configuration);
            VerifyModbusData(configuration);
            VerifyScreenData(configuration);
            VerifyActions(configuration);
            VerifyIoPorts(configuration);
            UpdateConfigurationInformation(configuration);
        }

        /// <summary>
        /// Only locked applications in the configuration are candidates for removal. Each hardware
        /// application's Verify returns the configuration entry it keeps, and that entry is taken
        /// off the candidate list; locked entries that no hardware application claims are then
        /// removed.
        /// </summary>
        private void VerifyApplications(ConfigurationRoot configuration)
        {
            // Remove applications from device configuration if not supported by selected hardware.
            List<ApplicationInformation> appsToRemove = new List<ApplicationInformation>();

            foreach (ApplicationInformation configApp in configuration.ProgrammingConfiguration.Applications)
            {
                if (configApp.ApplicationLocked)
                {
                    appsToRemove.Add(configApp);
                }
            }

            foreach (var app in Applications)
            {
                appsToRemove.Remove(app.Verify(configuration));
            }

            foreach (ApplicationInformation appToRemove in appsToRemove)
            {
                configuration.ProgrammingConfiguration.Applications.Remove(appToRemove);
            }

            // Remove custom lists from device configuration if not supported by selected hardware.
            foreach (var customList in configuration.ProgrammingConfiguration.Lists.ToArray())
            {
                // Lists are checked against a snapshot made with ToArray, so removing them is
                // safe. SupportedLists is rebuilt for every list checked, and any list whose
                // ListManagerType this hardware's applications do not support is dropped.
                if (!SupportedLists.Contains(customList.ListManagerType))
                {
                    configuration.ProgrammingConfiguration.Lists.Remove(customList);
                }
            }

            // Ownership is checked over the entities gathered from
            // ConfigurationService.CurrentConfiguration, not from the configuration passed in, so
            // both must be the same object for this step to act on it.
            Variable.VerifyOwners(ConfigurationService.CurrentConfiguration.GatherEntities<Variable>(true, true));
            ReservedString.VerifyOwners(ConfigurationService.CurrentConfiguration.GatherEntities<ReservedString>(true, true));
        }

        /// <summary>
        /// A trigger survives only if its name ends with "." plus the name of one of this
        /// definition's keys. The dot separates key "1" from key "11": "A.11" matches key "11" but
        /// not key "1". Each unmatched trigger is first removed from every trigger map by GUID,
        /// then from the trigger list.
        /// </summary>
        private void VerifyTriggers(ConfigurationRoot configuration)
        {
            // Remove triggers if not supported by selected hardware.
            foreach (Trigger configTrigger in configuration.ProgrammingConfiguration.Triggers.ToArray())
            {
                bool foundMatch = false;

                // Reads the keys field rather than the Keys property, so it depends on VerifyKeys
                // having already filled the list through the property earlier in
                // VerifyConfiguration.
                foreach (var suppKey in this.keys)
                {
                    if (configTrigger.TriggerName.EndsWith($".{suppKey.KeyName}"))
                    {
                        foundMatch = true;
                    }
                }

                if (!foundMatch)
                {
                    foreach (var map in (configuration.GaugeAppConfiguration.PageViewConfiguration.TriggerMaps))
                    {
                        foreach (var mapping in map.TriggerMappings.ToArray())
                        {
                            if (mapping.MappedTrigger == configTrigger.GuidAsString)
                            {
                                map.TriggerMappings.Remove(mapping);
                            }
                        }
                    }

                    configuration.ProgrammingConfiguration.Triggers.Remove(configTrigger);
                }
            }
        }

        /// <summary>
        /// Makes the count of non-TCP RS-485 ports, and then of RS-232 ports, in the configuration
        /// equal this hardware's port counts. Missing ports are added with default names and ids,
        /// and surplus ports are removed starting from the highest SerialPortId.
        /// </summary>
        private void VerifyModbusData(ConfigurationRoot configuration)
        {
            var configRS485Ports = (from n in configuration.DeviceConfiguration.DevicePortInformation.SerialPorts
                                    where n.IsTcpIp == false && n.CommunicationStandard == CommunicationStandard.RS485
                                    orderby n.SerialPortId
                                    select n).ToArray();

            // Missing RS-485 ports get one-based names and zero-based ids that continue from the
            // existing count. For example, with none configured and two supported, "RS-485 Port 1"
            // gets id 0 and "RS-485 Port 2" gets id 1.
            if (configRS485Ports.Length < this.CommunicationCapabilities.NumberOfRS485Ports)
            {
                for (int portCounter = configRS485Ports.Length; portCounter < this.CommunicationCapabilities.NumberOfRS485Ports; portCounter++)
                {
                    ModbusInterface newInterface = new ModbusInterface(false);
                    configuration.DeviceConfiguration.DevicePortInformation.SerialPorts.Add(newInterface);
                    newInterface.CommunicationStandard = CommunicationStandard.RS485;
                    newInterface.Name = "RS-485 Port " + (portCounter + 1).ToString();
                    newInterface.CreateVariables();
                    newInterface.SerialPortId = portCounter;
                    newInterface.SerialPortProtocol = SerialPortProtocol.PvaGauge;                    
                }
            }
            else if (configRS485Ports.Length > this.CommunicationCapabilities.NumberOfRS485Ports)
            {
                // The array is sorted by SerialPortId, so counting down from the end removes the
                // highest ids first. For example, three configured ports with two supported
                // removes the entry at index 2.
                for (int i = configRS485Ports.Length; i > this.CommunicationCapabilities.NumberOfRS485Ports; i--)
                {
                    configuration.DeviceConfiguration.DevicePortInformation.SerialPorts.Remove(configRS485Ports[i - 1]);
                }
            }

            var configRS232Ports = (from n in configuration.DeviceConfiguration.DevicePortInformation.SerialPorts
                                    where n.IsTcpIp == false && n.CommunicationStandard == CommunicationStandard.RS232
                                    orderby n.SerialPortId
                                    select n).ToArray();

            // Counted after the RS-485 adjustment and without the TCP/IP filter, so it includes
            // every RS-485 port now in the collection. New RS-232 ids start after these.
            var rs485PortCount = (from n in configuration.DeviceConfiguration.DevicePortInformation.SerialPorts
                                  where n.CommunicationStandard == CommunicationStandard.RS485
                                  select n).Count();

            if (configRS232Ports.Length < this.CommunicationCapabilities.NumberOfRS232Ports)
            {
                for (int portCounter = configRS232Ports.Length; portCounter < this.CommunicationCapabilities.NumberOfRS232Ports; portCounter++)
                {
                    ModbusInterface NewInterface = new ModbusInterface(false);

                    configuration.DeviceConfiguration.DevicePortInformation.SerialPorts.Add(NewInterface);
                    NewInterface.CommunicationStandard = CommunicationStandard.RS232;
                    NewInterface.Name = "RS-232 Port " + (portCounter + 1).ToString();
                    NewInterface.CreateVariables();
                    // RS-232 ids are offset by the RS-485 count. For example, with two RS-485
                    // ports and one missing RS-232 port, "RS-232 Port 1" gets SerialPortId 2.
                    NewInterface.SerialPortId = portCounter + rs485PortCount;
                    NewInterface.SerialPortProtocol = SerialPortProtocol.PvaGauge;
                }
            }
            else if (configRS232Ports.Length > this.CommunicationCapabilities.NumberOfRS232Ports)
            {
                for (int i = configRS232Ports.Length; i > this.CommunicationCapabilities.NumberOfRS232Ports; i--)
                {
                    configuration.DeviceConfiguration.DevicePortInformation.SerialPorts.Remove(configRS232Ports[i - 1]);
                }
            }
        }

        /// <summary>
        /// Refreshes screen information, removes gauges whose runtime type this hardware's screen
        /// does not support, and marks unsupported layers and their trigger maps as ignored in
        /// binary formats. Toolbox groups and container widget definitions are pruned the same way.
        /// </summary>
        private void VerifyScreenData(ConfigurationRoot configuration)
        {
            configuration.GaugeAppConfiguration.ScreenApplicationInfo.UpdateScreenInfo();

            foreach (Layer layer in configuration.GaugeAppConfiguration.PageViewConfiguration.Layers)
            {
                foreach (Page page in layer.Pages)
                {
                    RemoveInvalidChildren(layer, page, page);
                }

                // A layer is marked ignored exactly when its index is not in SupportedLayers. The
                // property is written only when its value would change.
                if (layer.IgnoreInBinaryFormats != !this.ScreenCapabilities.SupportedLayers.Contains(layer.LayerIndex))
                {
                    layer.IgnoreInBinaryFormats = !this.ScreenCapabilities.SupportedLayers.Contains(layer.LayerIndex);
                }

                // Trigger maps are looked up in the current configuration rather than the
                // configuration passed in. Every map referenced by a page view of this layer takes
                // on the layer's ignore flag.
                foreach (var PageView in layer.PageViews)
                {
                    foreach (var triggerMap in ConfigurationService.CurrentConfiguration.GaugeAppConfiguration.PageViewConfiguration.TriggerMaps)
                    {
                        if (PageView.TriggerMap == triggerMap.GuidAsString)
                        {
                            triggerMap.IgnoreInBinaryFormats = layer.IgnoreInBinaryFormats;
                        }
                    }
                }
            }

            foreach (var group in configuration.GaugeAppConfiguration.PageViewConfiguration.ToolboxGroups)
            {
                foreach (var child in group.Children.ToArray())
                {
                    if (!this.ScreenCapabilities.SupportedGauges.Contains(child.GetType()))
                    {
                        (group.Children as ICollection<PositionedObject>).Remove(child);
                    }
                }
            }

            foreach (var group in configuration.GaugeAppConfiguration.PageViewConfiguration.ContainerWidgetDefinitions)
            {
                foreach (var child in group.Children.ToArray())
                {
                    if (!this.ScreenCapabilities.SupportedGauges.Contains(child.GetType()))
                    {
                        (group.Children as ICollection<PositionedObject>).Remove(child);
                    }
                }
            }
        }

        /// <summary>
        /// Walks the container tree depth first. Each unsupported child is removed from its
        /// container, and every gauge view with the child's GUID is removed from the layer's page
        /// views.
        /// </summary>
        private void RemoveInvalidChildren(Layer layer, Page page, IScreenObjectContainer container)
        {
            foreach (var child in container.Children.ToArray())
            {
                if (!this.ScreenCapabilities.SupportedGauges.Contains(child.GetType()))
                {
                    container.Children.Remove(child);

                    foreach (var view in layer.PageViews)
                    {
                        foreach (var gv in view.Gauges.ToArray())
                        {
                            if (gv.GaugeId == child.GuidAsString)
                            {
                                view.Gauges.Remove(gv);
                            }
                        }
                    }
                }

                // The recursion also runs into a child that was just removed. Unsupported
                // descendants of a removed container therefore still have their page-view entries
                // cleared, even though they left the tree with their parent.
                var childContainer = child as IScreenObjectContainer;

                if (childContainer != null)
                {
                    RemoveInvalidChildren(layer, page, childContainer);
                }
            }
        }

        /// <summary>
        /// For each hardware application, the first configuration entry that refers to it has its
        /// actions checked. Actions whose names the hardware application does not define are
        /// removed, and the others get the hardware's current ActionData.
        /// </summary>
        private void VerifyActions(ConfigurationRoot configuration)
        {
            foreach (var hardApp in this.Applications)
            {
                foreach (var configApp in configuration.ProgrammingConfiguration.Applications)
                {
                    if (configApp.HardwareApplication == hardApp)
                    {
                        var badActions = new List<ApplicationAction>();

                        foreach (var action in configApp.AppActions)
                        {
                            // Actions are matched by name only. When both sides have an action
                            // with that name, the hardware's ActionData always replaces the
                            // configuration's copy.
                            var hardAction = hardApp.Actions.FirstOrDefault(x => x.ActionName == action.ActionName);

                            if (hardAction == null)
                            {
                                badActions.Add(action);
                            }
                            else if (action.ActionData != hardAction.ActionData)
                            {
                                action.ActionData = hardAction.ActionData;
                            }
                        }

                        foreach (var action in badActions)
                        {
                            configApp.AppActions.Remove(action);
                        }

                        // Stops after the first configuration entry linked to this hardware
                        // application, so any further entries linked to it are not checked.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Reading Keys fills the cached key list for this template. VerifyTriggers relies on that
        /// later.
        /// </summary>
        private void VerifyKeys(ConfigurationRoot configuration)
        {
            foreach (var key in this.Keys)
            {
                key.Verify(configuration);
            }
        }

        /// <summary>
        /// Makes the configuration's IO channels match this definition's. A port is identified by
        /// runtime type and PortName, ports the hardware lacks are removed, missing ones are added,
        /// and ids are then renumbered as in PrepareDefinition.
        /// </summary>
        private void VerifyIoPorts(ConfigurationRoot configuration)
        {
            var existingPorts = configuration.DeviceConfiguration.DevicePortInformation.InputOutputDefinition.InputOutputChannels;
            // Ports are taken from a Copy of the definition rather than from InputOutputDefinition
            // itself. The port objects added to the configuration below are therefore those from
            // the copy.
            var definedPorts = this.InputOutputDefinition.Copy<InputOutputPortDefinitionBase>().InputOutputChannels;
            var removePorts = new List<InputOutputPortBase>();

            foreach (var configPort in existingPorts)
            {
                // Matching uses the exact runtime type and an ordinal, case-sensitive name
                // comparison, so a port whose type or name case changed is removed and then added
                // again.
                if (definedPorts.FirstOrDefault(x => (x.GetType() == configPort.GetType()) &&
                                                                                (x.PortName.Equals(configPort.PortName))) == null)
                {
                    removePorts.Add(configPort);
                }
            }

            foreach (var removePort in removePorts)
            {
                configuration.DeviceConfiguration.DevicePortInformation
                    .InputOutputDefinition.InputOutputChannels.Remove(removePort);
            }

            // Removals have already finished, so existingPorts holds only kept ports. Only defined
            // ports that are still absent are appended.
            foreach (var definedPort in definedPorts)
            {
                if (existingPorts.FirstOrDefault(x => (x.GetType() == definedPort.GetType()) &&
                                                                                (x.PortName.Equals(definedPort.PortName))) == null)
                {
                    existingPorts.Add(definedPort);
                }
            }
            // Reset port ids to their index ordered by hardware model.
            foreach (var group in
                    (existingPorts.GroupBy(n => n.PortType.ClearMappingBit()).Select(g => g.OrderBy(n => n.PortName))))
            {
                int index = 0;
                foreach (var port in group)
                {
                    port.PortId = index++;
                }
            }
        }

        /// <summary>
        /// Records the configuration's previous version before stamping it with the current
        /// serializer version. It also writes this definition's model numbers and device family
        /// into the configuration information.
        /// </summary>
        private void UpdateConfigurationInformation(ConfigurationRoot configuration)
        {
            configuration.ConfigurationInformation.OriginalConfigurationVersion = configuration.ConfigurationInformation.ConfigurationVersion;
            configuration.ConfigurationInformation.ConfigurationVersion = EntityDataSerializer.VersionNumber();
            configuration.ConfigurationInformation.ModelNumber = this.SupportedModelNumbers;
            configuration.ConfigurationInformation.DeviceFamily = this.DeviceFamily.ToString();
        }

        protected virtual void GetDefaultConfigurationFiles(Dictionary<string, HardwareBaseline> configFiles)
        { }

        /// <summary>
        /// Reads the loader version from the current configuration's selected conduit, not from
        /// this instance. A null version, or one that sorts before "2.3.10100" in culture-sensitive
        /// string comparison, disallows a full install.
        /// </summary>
        public virtual bool CanFullInstall()
        {
            if(ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit
                .ConnectedConfigurationInfo.LoaderVersion == null
                || ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit
            .ConnectedConfigurationInfo.LoaderVersion.CompareTo("2.3.10100") < 0)
            {
                return false;
            }

            return true;            
        }

        /// <summary>
        /// Builds a manifest receipt from the current configuration and its hardware definition,
        /// and serializes it in the requested format. The variable list is carried as base64 text.
        /// </summary>
        public static MemoryStream CreateManifestData(SerializerFormats format)
        {
            EntityDataSerializer serializer = new EntityDataSerializer(format);

            var configManifest = new GetConfigurationManifestMessageReceipt()
            {
                Status = MessageReceiptStatus.Success,
                AppVersion = ConfigurationService.CurrentConfiguration.HardwareDefinition.AppVersionFormatted,
                OSVersion = ConfigurationService.CurrentConfiguration.HardwareDefinition.OSVersion,
                ConfigVersion = ConfigurationService.CurrentConfiguration.ConfigurationInformation.ConfigurationVersionFormatted,
                LoaderVersion = ConfigurationService.CurrentConfiguration.HardwareDefinition.LoaderVersionFormatted,
                ConfigurationID = ConfigurationService.CurrentConfiguration.ConfigurationInformation.ConfigurationIdentifier,
                ConfigurationSignature = ConfigurationService.CurrentConfiguration.ConfigurationInformation.UniqueIdentifierDisplay,
                ConfigurationTitle = ConfigurationService.CurrentConfiguration.ConfigurationTitle,
                DeviceName = ConfigurationService.CurrentConfiguration.HardwareDefinition.DefinitionName,
                DeviceFamily = ConfigurationService.CurrentConfiguration.HardwareDefinition.DeviceFamily.ToString(),
                DeviceDescription = ConfigurationService.CurrentConfiguration.HardwareDefinition.DefinitionDescription
            };

            StringBuilder variableMap = new StringBuilder();

            foreach (IxtaTix.ObjectModel.Programming.Variable variable in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables)
            {
                // Each variable becomes one tab-separated line with ordinal, name, data type and
                // persistence. For example, ordinal 5 named Speed gives "5", a tab, "Speed", and
                // so on.
                variableMap.AppendLine(variable.Ordinal.ToString() + "\t" + variable.Name + "\t" +
                                                           variable.DataType + "\t" + variable.PersistanceEnum.ToString());
            }

            // The lines are encoded as UTF-8 and then as base64, with line breaks inserted every
            // 76 characters.
            configManifest.VariableMap = Convert.ToBase64String(Encoding.UTF8.GetBytes(variableMap.ToString()), Base64FormattingOptions.InsertLineBreaks);

            return serializer.SerializeEntity(configManifest);
        }

        /// <summary>
        /// Appends protobuf and JSON description files, all under /configurationInfo/. The files
        /// are: API device information, unfiltered device information, a Bluetooth marker for some
        /// M2 units, one file per list, M2 hardware configuration and definition, and internal
        /// controller information.
        /// </summary>
        protected void AddManifestItems(List<FileDefinition> files)
        {
            using (MemoryStream objectStream = new MemoryStream())
            {
                GetDeviceInfoMessageReceipt message = CreateDeviceInfoMessage();
                // The first file takes its bytes with ToArray before the message is changed below.
                // The API-filtered version is therefore written unchanged.
                Serializer.Serialize<GetDeviceInfoMessageReceipt>(objectStream, message);

                FileDefinition deviceInfoFile = new FileDefinition
                {
                    FileName = "DeviceInformation.pbuff",
                    TarPath = "/configurationInfo/",
                    File = objectStream.ToArray()
                };

                files.Add(deviceInfoFile);

                using (MemoryStream objectStreamTxt = new MemoryStream())
                {
                    // The same message is reused for DeviceInformationAll.pbuff. Its maps are
                    // cleared and refilled with every variable, event, reserved string and list,
                    // without the IncludeInAPI filter. GroupIndex is not set and the group-name
                    // lists are not cleared, so they keep the API version's names.
                    message.VariableMaps.Clear();

                    foreach (IxtaTix.ObjectModel.Programming.Variable variable in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables)
                    {
                        message.VariableMaps.Add(new VariableInfo()
                        { 
                            CanSave = variable.PersistanceEnum != VariablePersistance.DoNotSave,
                            Key = variable.Ordinal, 
                            Name = variable.Name,
                            UnitOfMeasure = (variable.InputUnit != null ? variable.InputUnit.UnitAbbr : string.Empty)
                        });
                    }

                    message.EventMaps.Clear();

                    foreach (ConfigurationEventBase configEvent in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Events)
                    {
                        message.EventMaps.Add(new EventInfo()
                        {
                            Key = configEvent.ObjectId,                            
                            Name = configEvent.Name
                        });
                    }

                    message.StringMaps.Clear();

                    foreach (ReservedString strVar in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings)
                    {
                        message.StringMaps.Add(new StringInfo
                        {
                            Key = strVar.ObjectId,
                            Name = strVar.Name
                        });
                    }

                    message.ListManagerTypes.Clear();

                    foreach (var list in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Lists)
                    {
                        message.ListManagerTypes.Add(list.ListManagerType);
                    }

                    Serializer.Serialize<GetDeviceInfoMessageReceipt>(objectStreamTxt, message);

                    deviceInfoFile = new FileDefinition
                    {
                        FileName = "DeviceInformationAll.pbuff",
                        TarPath = "/configurationInfo/",
                        File = objectStreamTxt.ToArray()
                    };

                    files.Add(deviceInfoFile);
                }

                var hardware = this as M2HardwareDefinitionBase;

                if (hardware != null)
                {
                    if (hardware.HardwareModel.OTP.OtpBluetooth == BluetoothType.IpadPlus ||
                       hardware.HardwareModel.OTP.OtpBluetooth == BluetoothType.IpadFull)
                    {
                        // The marker file holds a single zero byte. Only its presence matters, and
                        // it is added only for M2 hardware whose OTP Bluetooth type is IpadPlus or
                        // IpadFull.
                        deviceInfoFile = new FileDefinition
                        {
                            FileName = "M2Bluetooth.info",
                            TarPath = "/configurationInfo/",
                            File = new byte[1],
                        };

                        files.Add(deviceInfoFile);
                    }
                }

            }

            foreach (var list in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Lists)
            {
                using (MemoryStream objectStreamTxt = new MemoryStream())
                {
                    GetListInfoMessageReceipt message = new GetListInfoMessageReceipt()
                    {
                        Status = MessageStatus.Processed,
                        MaxRows = list.RowCount,
                        ListType = list.ListManagerType,
                        RowSize = list.ColumnWidth
                    };

                    foreach (ListDefinitionColumn column in list.ColumnDefinitions)
                    {
                        message.ColumnData.Add(new ColumnInfo()
                        {
                            ColumnName = column.Name,
                            ColumnWidth = column.ColumnWidth,
                            DataType = (ListDataType)column.ColumnType
                        });
                    }

                    Serializer.Serialize<GetListInfoMessageReceipt>(objectStreamTxt, message);

                    // The file name embeds the numeric list type. For example, custom list 1003
                    // produces "ListManager1003.pbuff".
                    FileDefinition deviceInfoFile = new FileDefinition
                    {
                        FileName = "ListManager" + ((int)message.ListType).ToString() + ".pbuff",
                        TarPath = "/configurationInfo/",
                        File = objectStreamTxt.ToArray()
                    };

                    files.Add(deviceInfoFile);
                }
            }

            // Only M2 definitions add the hardware configuration protobuf and hardware definition
            // JSON, both produced by the M2 class.
            var hardwareDefinition = this as M2HardwareDefinitionBase;

            if (hardwareDefinition != null)
            {
                var memStream = hardwareDefinition.CreateHardwareConfiguration();

                FileDefinition deviceInfoFile = new FileDefinition
                {
                    FileName = "HardwareConfiguration.pbuff",
                    TarPath = "/configurationInfo/",
                    File = memStream.ToArray()
                };

                files.Add(deviceInfoFile);

                memStream = hardwareDefinition.CreateHardwareDefinitionJSON();

                deviceInfoFile = new FileDefinition
                {
                    FileName = "HardwareDefinition.json",
                    TarPath = "/configurationInfo/",
                    File = memStream.ToArray()
                };

                files.Add(deviceInfoFile);
            }

            // The internal controller file is added whenever the capability is set, whether or not
            // the configuration contains an internal controller application.
            if(this.SystemCapabilities.SupportsInternalController)
            {
                using (MemoryStream objectStream = new MemoryStream())
                {
                    GetDeviceInfoMessageReceipt message = CreateInternalControllerInfoMessage();
                    Serializer.Serialize<GetDeviceInfoMessageReceipt>(objectStream, message);

                    FileDefinition deviceInfoFile = new FileDefinition
                    {
                        FileName = "InternalControllerDeviceInformation.pbuff",
                        TarPath = "/configurationInfo/",
                        File = objectStream.ToArray()
                    };

                    files.Add(deviceInfoFile);
                }
            }
        }

        /// <summary>
        /// Describes the current configuration for the device API. Only entities with IncludeInAPI
        /// are included, and variables and strings are sorted and indexed by API group. Serial
        /// number, part number and MAC address are fixed literals rather than values read from a
        /// device.
        /// </summary>
        public static GetDeviceInfoMessageReceipt CreateDeviceInfoMessage()
        {
            // Always false, so variable keys are Ordinal values and reserved-string keys are
            // ObjectId values.
            var includeVars = false;
            GetDeviceInfoMessageReceipt deviceInfo = new GetDeviceInfoMessageReceipt
            {
                Status = MessageStatus.Processed,
                ApplicationVersion = ConfigurationService.CurrentConfiguration.HardwareDefinition.AppVersionFormatted,
                OSVersion = ConfigurationService.CurrentConfiguration.HardwareDefinition.OSVersion,
                ConfigurationVersion = ConfigurationService.CurrentConfiguration.ConfigurationInformation.ConfigurationVersionFormatted,
                LoaderVersion = ConfigurationService.CurrentConfiguration.HardwareDefinition.LoaderVersionFormatted,
                ConfigurationID = ConfigurationService.CurrentConfiguration.ConfigurationInformation.ConfigurationIdentifier,
                ConfigurationSignature = ConfigurationService.CurrentConfiguration.ConfigurationInformation.UniqueIdentifierDisplay,
                ConfigurationTitle = ConfigurationService.CurrentConfiguration.ConfigurationTitle,
                DeviceName = ConfigurationService.CurrentConfiguration.HardwareDefinition.DefinitionName,
                DeviceFamily = ConfigurationService.CurrentConfiguration.HardwareDefinition.DeviceFamily.ToString(),
                SerialNumber = "1234123412341234",
                NegotiatedDataTimeout = 5000,
                ScreenInfoData = ConfigurationService.CurrentConfiguration.ConfigurationInformation.CreateScreenData(),
                PartNumber = "1234123412341234",
                MacAddress = "00:00:00:00:00:00"
            };

            // Sorting by group name followed by entity name keeps entities of one group together,
            // so group names are added to the list in first-seen order.
            foreach (IxtaTix.ObjectModel.Programming.Variable variable in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.OrderBy(x => x.APIGroupName + x.Name))
            {
                if (variable.IncludeInAPI)
                {
                    // An entity with an empty group name gets GroupIndex -1 unless that name is
                    // already in the list. For example, groups "Engine", "Engine", "" and "Cab",
                    // sorted, give "" then "Cab" then "Engine": indices -1, 0, 1, 1.
                    var groupIndex = deviceInfo.VariableGroupNames.IndexOf(variable.APIGroupName);

                    if (groupIndex == -1 && !String.IsNullOrEmpty(variable.APIGroupName))
                    {
                        deviceInfo.VariableGroupNames.Add(variable.APIGroupName);

                        groupIndex = deviceInfo.VariableGroupNames.IndexOf(variable.APIGroupName);
                    }

                    deviceInfo.VariableMaps.Add(new VariableInfo()
                    {
                        CanSave = variable.PersistanceEnum != VariablePersistance.DoNotSave,
                        Key = includeVars ? variable.ObjectId : variable.Ordinal,
                        Name = variable.Name,
                        GroupIndex = groupIndex,
                        UnitOfMeasure = (variable.InputUnit != null ? variable.InputUnit.UnitAbbr : string.Empty),
                    });
                }
            }

            // Events keep their configuration order and have no group information. Each event that
            // is included is keyed by its ObjectId.
            foreach (ConfigurationEventBase useraction in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Events)
            {
                if (useraction.IncludeInAPI)
                {
                    deviceInfo.EventMaps.Add(new EventInfo()
                    {
                        Key = useraction.ObjectId,
                        Name = useraction.Name
                    });
                }
            }

            foreach (ReservedString strVar in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings.OrderBy(x => x.APIGroupName + x.Name))
            {
                if (strVar.IncludeInAPI)
                {
                    var groupIndex = deviceInfo.StringGroupNames.IndexOf(strVar.APIGroupName);

                    if (groupIndex == -1 && !String.IsNullOrEmpty(strVar.APIGroupName))
                    {
                        deviceInfo.StringGroupNames.Add(strVar.APIGroupName);

                        groupIndex = deviceInfo.StringGroupNames.IndexOf(strVar.APIGroupName);
                    }

                    deviceInfo.StringMaps.Add(new StringInfo
                    {
                        Key = includeVars ? ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings.IndexOf(strVar) : strVar.ObjectId,
                        GroupIndex = groupIndex,
                        Name = strVar.Name
                    });
                }
            }

            // Lists contribute only their ListManagerType, and only when IncludeInAPI is set.
            // Their columns are described separately by AddManifestItems.
            foreach (var list in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Lists)
            {
                if (list.IncludeInAPI)
                {
                    deviceInfo.ListManagerTypes.Add(list.ListManagerType);
                }
            }

            return deviceInfo;
        }

        /// <summary>
        /// Builds the device-info message describing the internal controller. It has the same
        /// header as CreateDeviceInfoMessage, but its maps come from the internal controller
        /// application's mappings rather than the IncludeInAPI flags.
        /// </summary>
        public static GetDeviceInfoMessageReceipt CreateInternalControllerInfoMessage()
        {
            GetDeviceInfoMessageReceipt deviceInfo = new GetDeviceInfoMessageReceipt
            {
                Status = MessageStatus.Processed,
                ApplicationVersion = ConfigurationService.CurrentConfiguration.HardwareDefinition.AppVersionFormatted,
                OSVersion = ConfigurationService.CurrentConfiguration.HardwareDefinition.OSVersion,
                ConfigurationVersion = ConfigurationService.CurrentConfiguration.ConfigurationInformation.ConfigurationVersionFormatted,
                LoaderVersion = ConfigurationService.CurrentConfiguration.HardwareDefinition.LoaderVersionFormatted,
                ConfigurationID = ConfigurationService.CurrentConfiguration.ConfigurationInformation.ConfigurationIdentifier,
                ConfigurationSignature = ConfigurationService.CurrentConfiguration.ConfigurationInformation.UniqueIdentifierDisplay,
                ConfigurationTitle = ConfigurationService.CurrentConfiguration.ConfigurationTitle,
                DeviceName = ConfigurationService.CurrentConfiguration.HardwareDefinition.DefinitionName,
                DeviceFamily = ConfigurationService.CurrentConfiguration.HardwareDefinition.DeviceFamily.ToString(),
                SerialNumber = "1234123412341234",
                NegotiatedDataTimeout = 5000,
                ScreenInfoData = ConfigurationService.CurrentConfiguration.ConfigurationInformation.CreateScreenData(),
                PartNumber = "1234123412341234",
                MacAddress = "00:00:00:00:00:00"
            };

            // Main Controller does not store temperature in PC so we match to CPU.Temperature.
            var cpuTemp = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.FindByName("Cpu.Temperature") as IxtaTix.ObjectModel.Programming.Variable;

            // Always the first variable entry. When Cpu.Temperature is missing, the key falls back
            // to 0 and the name to an empty string.
            deviceInfo.VariableMaps.Add(new VariableInfo()
            {
                // Hidden mapping for This.Temperature used with internal controller graph panel.
                Key = cpuTemp?.Ordinal ?? 0,
                Name = cpuTemp?.NameIdentifier ?? String.Empty,
            });

            // The application is found by its Name. When it is missing, or its data is not
            // InternalControllerData, the message holds only the header and the temperature entry.
            var icApp = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Applications.FirstOrDefault(x => x.Name == ApplicationTypes.InternalController.ToString())
                            ?.ApplicationDataEntity as InternalControllerData;

            if(icApp != null)
            {
                // Each variable entry uses the internal controller's own name. An unmapped
                // variable is sent with key 0.
                foreach (var icVariable in icApp.Variables)
                {
                    var variable = icVariable.MappedVariableObject;

                    deviceInfo.VariableMaps.Add(new VariableInfo()
                    {
                        Key = variable?.Ordinal ?? 0,
                        Name = icVariable.InternalControllerName
                    });
                }

                foreach (var icString in icApp.Strings)
                {
                    var theString = icString.MappedReservedStringObject;
                    deviceInfo.StringMaps.Add(new StringInfo
                    {
                        Key = theString?.ObjectId ?? 0,
                        Name = icString.InternalControllerName
                    });
                }

                // Fake ThermalShutdownWarning event for internal controller.
                var thermalEvent = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Events.FindByName("InternalController.ThermalShutdownWarning") as IxtaTix.ObjectModel.Programming.ConfigurationEventBase;

                // The thermal warning event is always added while the application exists, with key
                // 0 and an empty name when the event is missing.
                deviceInfo.EventMaps.Add(new EventInfo()
                {
                    Key = thermalEvent?.ObjectId ?? 0,
                    Name = thermalEvent?.NameIdentifier ?? String.Empty
                });

                // Add mapped events as used.
                foreach (var icEvent in icApp.Events)
                {
                    // As with variables and strings, an unmapped event keeps its internal
                    // controller name but is sent with key 0.
                    var configEvent = icEvent.MappedEventObject;

                    deviceInfo.EventMaps.Add(new EventInfo()
                    {
                        Key = configEvent?.ObjectId ?? 0,
                        Name = icEvent.InternalControllerName
                    });
                }
            }

            return deviceInfo;
        }
    }
}
