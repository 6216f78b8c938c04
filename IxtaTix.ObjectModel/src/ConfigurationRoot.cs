/*
 * Holds a whole configuration as one root entity and drives its loading, validation, saving and ID
 * assignment. The six sections are stored as entity properties through GetValue/SetValue, and the
 * string properties mostly pass through to ConfigurationInformation. Load runs in a fixed order:
 * it verifies the upgrade version and opens a package unless this is a project configuration. It
 * then loads binary resources, builds the culture section, prunes unused images, and builds the
 * programming, CAN, device and gauge sections inside one upgrade pass. Only after that does it
 * resolve the hardware definition by device name. LoadBinaryCache publishes this root's
 * BinaryFileManager as the static BinaryFileManager.Current, and SerializationStarted numbers
 * every entity before serialization so that objects can refer to each other by ObjectId.
 */
using IxtaTix.Core.ObjectModel;
using IxtaTix.ObjectModel.CANbusInformation;
using IxtaTix.ObjectModel.CultureInformation;
using IxtaTix.ObjectModel.DeviceInformation;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.GaugeInformation;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ObjectModel.Programming;
using IxtaTix.ObjectModel.Programming.Structures;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Path = System.IO.Path;
using BinaryData = IxtaTix.ObjectModel.Framework.BinaryData;

namespace IxtaTix.ObjectModel
{
    /// <summary>
    /// Root of the entity tree; the six EntityProperty ids 101 to 106 below identify its sections,
    /// and IDisposable is implemented only to release the culture section.
    /// </summary>
    public class ConfigurationRoot : EntityBase, IDisposable
    {
        public static readonly EntityClass ConfigurationRootClass = new EntityClass("ConfigurationRoot");
        public static readonly EntityProperty DeviceConfigurationProperty = new EntityProperty(101, "DeviceConfiguration");
        public static readonly EntityProperty ProgrammingConfigurationProperty = new EntityProperty(102, "ProgrammingConfiguration");
        public static readonly EntityProperty GaugeAppConfigurationProperty = new EntityProperty(103, "GaugeAppConfiguration");
        public static readonly EntityProperty CultureConfigurationProperty = new EntityProperty(104, "CultureConfiguration");
        /// <summary>
        /// Registered with SerializerFormats.None, unlike ConfigurationInformationProperty, which
        /// lists three formats explicitly; the other four use the two-argument constructor.
        /// </summary>
        public static readonly EntityProperty CANConfigurationProperty = new EntityProperty(105, "CANConfiguration", SerializerFormats.None);
        public static readonly EntityProperty ConfigurationInformationProperty = new EntityProperty(106, "ConfigurationInformation", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat);
        /// <summary>
        /// Backing field for HardwareDefinition; assigned only through its private setter, so the
        /// side effects there always run.
        /// </summary>
        private HardwareDefinitionBase hardwareDefinition;
        /// <summary>
        /// Backing field for ConfigStatus; left at its default value when the constructor receives
        /// a null ConfigurationInfo.
        /// </summary>
        private ConfigurationStatus _status;

        /// <summary>
        /// With a null configInfo nothing is initialised: ConfigurationInformation,
        /// BinaryFileManager and the status stay unset, and the many members that dereference
        /// ConfigurationInformation would then throw.
        /// </summary>
        public ConfigurationRoot(ConfigurationInfo configInfo)
        {
            if (configInfo != null)
            {
                this.ConfigurationInformation = configInfo;
                this.ConfigStatus = ConfigurationStatus.EDITABLE;
                this.BinaryFileManager = new BinaryFileManager();
            }
        }

        public bool LoadCompleted { get; set; }

        /// <summary>
        /// Not read or written anywhere in this class.
        /// </summary>
        public HardwareBaseline LoadedFromBaseline { get; set; }

        /// <summary>
        /// One manager per root; LoadBinaryCache fills it and makes it the process-wide
        /// BinaryFileManager.Current.
        /// </summary>
        private BinaryFileManager BinaryFileManager { get; set; }

        public ConfigurationInfo ConfigurationInformation
        {
            get { return this.GetValue<ConfigurationInfo>(ConfigurationInformationProperty); }
            set { this.SetValue(ConfigurationInformationProperty, value, false); }
        }

        public DeviceConfiguration DeviceConfiguration
        {
            get { return this.GetValue<DeviceConfiguration>(DeviceConfigurationProperty); }
            set { this.SetValue(DeviceConfigurationProperty, value, false); }
        }

        public ProgrammingConfiguration ProgrammingConfiguration
        {
            get { return this.GetValue<ProgrammingConfiguration>(ProgrammingConfigurationProperty); }
            set { this.SetValue(ProgrammingConfigurationProperty, value, false); }
        }

        public GaugeAppConfiguration GaugeAppConfiguration
        {
            get { return this.GetValue<GaugeAppConfiguration>(GaugeAppConfigurationProperty); }
            set { this.SetValue(GaugeAppConfigurationProperty, value, false); }
        }

        public CultureConfiguration CultureConfiguration
        {
            get { return this.GetValue<CultureConfiguration>(CultureConfigurationProperty); }
            set { this.SetValue(CultureConfigurationProperty, value, false); }
        }

        public CANConfiguration CANConfiguration
        {
            get { return this.GetValue<CANConfiguration>(CANConfigurationProperty); }
            set { this.SetValue(CANConfigurationProperty, value, false); }
        }

        public bool VerifyUpgrade
        {
            get; set;
        }

        public string UpgradeErrorMessage
        {
            get; set;
        }

        /// <summary>
        /// When not being saved, is the Hardware Definition for this configuration
        /// </summary>
        public HardwareDefinitionBase HardwareDefinition
        {
            get => this.hardwareDefinition;

            private set
            {
                // A null value is ignored, so the old definition and device name stay in place.
                if (value != null)
                {
                    // Device name is copied first, so DeviceName, HardwareDescription and Load's
                    // definition lookup follow the new hardware.
                    this.ConfigurationInformation.DeviceName = value.DefinitionName;
                    this.hardwareDefinition = value;

                    // Character maps of every font are emptied because they belong to the previous
                    // hardware; this needs CultureConfiguration to be built already, which Load
                    // guarantees by setting the definition only after all sections exist.
                    foreach (ApplicationFont applicationFont in this.CultureConfiguration.Fonts)
                    {
                        applicationFont.CharacterMaps.Clear();
                    }

                    // Runs after the field is assigned, so VerifyConfiguration sees the new
                    // definition through this.HardwareDefinition.
                    this.hardwareDefinition.VerifyConfiguration(this);
                    this.RaiseNotifyPropertyChanged(nameof(HardwareDefinition));
                }
            }
        }

        /// <summary>
        /// Change the device that the provided configuration is targeted towards
        /// </summary>
        /// <param name="newHardwareDefinition">New Hardware Definition to use</param>
        /// <param name="hardwareMappings">Mappings for the hardware</param>
        public void ChangeDevice(HardwareDefinitionBase newHardwareDefinition, HardwareMappingSet hardwareMappings)
        {
            // Does nothing unless both arguments are given.
            if (newHardwareDefinition != null && hardwareMappings != null)
            {
                // Model locking is switched off on ConfigurationService.CurrentConfiguration,
                // which is not necessarily this instance.
                ConfigurationService.CurrentConfiguration.ConfigurationInformation.ModelLockingEnabled = false;
                // The mapping changes run while this.HardwareDefinition still holds the old
                // definition and receive the new one as an argument; the key mappings get only the
                // configuration.
                hardwareMappings.ChangePlugMappings(this, newHardwareDefinition);
                hardwareMappings.ChangeIOPortMappings(this, newHardwareDefinition);
                hardwareMappings.ChangeKeyMappings(this);
                newHardwareDefinition.UpdateIPDefaults();
                // Assigning through the property triggers the device-name update, font reset,
                // verification and change notification in the setter before the download.
                this.HardwareDefinition = newHardwareDefinition;
                this.HardwareDefinition.DownloadIfNeeded();
            }
        }

        /// <summary>
        /// Gets the name of this application configuration
        /// </summary>
        public string ConfigurationName
        {
            get
            {
                return this.ConfigurationInformation.ConfigurationName;
            }
        }

        /// <summary>
        /// Gets the title of this application configuration
        /// </summary>
        public string ConfigurationTitle
        {
            get
            {
                // Reads the reserved string "Version.ConfigTool.Title"; if it is absent or not a
                // ReservedString, the as cast yields null and reading DefaultValue throws
                // NullReferenceException, and the setter below behaves the same.
                var variable = this.ProgrammingConfiguration.ReservedStrings.FindByName("Version.ConfigTool.Title") as ReservedString;
                return variable.DefaultValue;
            }
            set
            {
                var variable = this.ProgrammingConfiguration.ReservedStrings.FindByName("Version.ConfigTool.Title") as ReservedString;
                variable.DefaultValue = value;
            }
        }

        /// <summary>
        /// Unique Configuration Identifier Key String
        /// </summary>
        public string ConfigurationIdentifier
        {
            get
            {
                return this.ConfigurationInformation.ConfigurationIdentifier;
            }

            set
            {
                this.ConfigurationInformation.ConfigurationIdentifier = value;
            }
        }

        public string UniqueIdentifierDisplay
        {
            get
            {
                return this.ConfigurationInformation.UniqueIdentifierDisplay;
            }
        }

        public string FileName
        {
            get
            {
                return this.ConfigurationInformation.FileName;
            }
        }

        public string FileNameWithExtension
        {
            get
            {
                // Returns the name with its extension, for example "dir/demo.pvproj" becomes
                // "demo.pvproj", while FileNameWithoutExtension gives "demo".
                return Path.GetFileName(this.FileName);
            }
        }

        public string ConfigurationVersion
        {
            get
            {
                return this.ConfigurationInformation.ConfigurationVersion;
            }
        }

        public string ConfigurationDescription
        {
            get
            {
                return this.ConfigurationInformation.ConfigurationDescription;
            }

            set
            {
                this.ConfigurationInformation.ConfigurationDescription = value;
            }
        }

        public string DeviceName
        {
            get
            {
                return this.ConfigurationInformation.DeviceName;
            }
        }

        public string HardwareDescription
        {
            get
            {
                // Linear scan of all loaded definitions comparing DefinitionName with DeviceName;
                // the first match supplies the description, and with no match the raw device name
                // is returned.
                IEnumerable<HardwareDefinitionBase> hardewareDef = HardwareDefinitionBase.Definitions.Values;
                foreach (HardwareDefinitionBase hw in hardewareDef)
                {
                    if (hw.DefinitionName == DeviceName)
                    {
                        return hw.DefinitionDescription;
                    }
                }

                return DeviceName;
            }
        }

        public string FileNameWithoutExtension
        {
            get
            {
                return Path.GetFileNameWithoutExtension(this.ConfigurationInformation.FileName);
            }
        }

        /// <summary>
        /// Gets or sets the Azure container name
        /// </summary>
        public string SparkContainerName
        {
            get
            {
                return this.ConfigurationInformation.SparkContainerName;
            }

            set
            {
                this.ConfigurationInformation.SparkContainerName = value;
            }
        }

        /// <summary>
        /// Gets or sets the Azure container version
        /// </summary>
        public string SparkContainerVersion
        {
            get
            {
                return this.ConfigurationInformation.SparkContainerVersion;
            }

            set
            {
                this.ConfigurationInformation.SparkContainerVersion = value;
            }
        }

        /// <summary>
        /// All of the configuration data as a byte array
        /// </summary>
        public byte[] ConfigurationData
        {
            get;
            set;
        }

        /// <summary>
        /// A configuration for a full install.
        /// </summary>
        public byte[] FullInstallConfigurationData
        {
            get;
            set;
        }

        /// <summary>
        /// The configuration containing the bootloader.
        /// </summary>
        public byte[] BootloaderConfigurationData
        {
            get;
            set;
        }

        public ConfigurationStatus ConfigStatus
        {
            get
            {
                return this._status;
            }

            set
            {
                // Assigns only when the value differs and raises no change notification.
                if (this._status != value)
                {
                    this._status = value;
                }
            }
        }

        /// <summary>
        /// Might throw an exception.
        /// </summary>
        internal void Load()
        {
            // Errors are not thrown to the caller: failures leave a text in UpgradeErrorMessage,
            // and LoadCompleted stays false unless every step succeeds. Progress values 10 to 75
            // are reported as it goes.
            ConfigurationService.DisplayStatus(10, "Starting Load: Retrieving Data");

            // If the upgrade check fails, nothing is loaded, no package is opened, and HasChanged
            // is not reset.
            if (!UpgradeMethods.VerifyUpgradeVersion(this))
            {
                return;
            }

            ConfigurationPackage package = null;
            // Project configurations get no package, so every section is built from a null package
            // and LoadBinaryCache reads the expanded Resources folder instead; FirstLoad marks the
            // package request as a template.
            if (!this.ConfigurationInformation.IsProjectConfiguration)
            {
                package = ConfigurationLoader.OpenConnection(new ConfigurationItem
                {
                    IsTemplateConfig = this.FirstLoad,
                    Path = this.ConfigurationInformation.FileName
                });
            }

            try
            {
                // One collection gathers the upgrade flags from all section constructors between
                // BeginUpgrade and CompleteUpgrade, and it is shown to the user at the end.
                ValidationItemCollection upgradeFlags = new ValidationItemCollection();
                UpgradeEngine.BeginUpgrade(upgradeFlags);

                ConfigurationService.DisplayStatus(30, "Starting Load: Building Binary Data Cache");
                // Resources must be cached before the sections are built; the returned list holds
                // only non-BIN entries, which the loop below checks.
                var images = this.LoadBinaryCache(package);

                ConfigurationService.DisplayStatus(40, "Starting Load: Constructing Culture Configuration");
                this.CultureConfiguration = CultureInformation.CultureConfiguration.CreateCultureConfiguration(package, upgradeFlags);

                // Remove unnecessary resources when opening a .pvproj to save on memory
                foreach (var image in images)
                {
                    // An image is deleted from the current manager when neither the culture image
                    // cache nor a customer extension refers to its path, so this check has to
                    // follow culture construction.
                    if (!this.CultureConfiguration.ImageCache.ContainsKey(image.Path)
                        && this.CultureConfiguration.CustomerExtensions.FindByKey(image.Path) == null)
                    {
                        BinaryFileManager.Current.DeleteBinaryFile(image);
                    }
                }

                ConfigurationService.DisplayStatus(40, "Starting Load: Constructing Programming Configuration");
                this.ProgrammingConfiguration = ProgrammingConfiguration.ConstructProgrammingConfiguration(package, upgradeFlags);

                ConfigurationService.DisplayStatus(45, "Starting Load: Constructing CAN Configuration");
                this.CANConfiguration = CANConfiguration.ConstructCANConfiguration(package, upgradeFlags);

                ConfigurationService.DisplayStatus(50, "Starting Load: Constructing Device Configuration");
                this.DeviceConfiguration = DeviceConfiguration.ConstructDeviceConfiguration(package, upgradeFlags);

                ConfigurationService.DisplayStatus(55, "Starting Load: Constructing Screen Configuration");
                this.GaugeAppConfiguration = GaugeAppConfiguration.ConstructGaugeConfiguration(package, upgradeFlags);

                UpgradeEngine.CompleteUpgrade();

                package?.Dispose();
                // The lookup key is the device name read back from the loaded
                // ConfigurationInformation.
                if (HardwareDefinitionBase.Definitions.TryGetValue(this.DeviceName, out HardwareDefinitionBase result))
                {
                    this.HardwareDefinition = result;
                    ConfigurationService.DisplayStatus(60, "Downloading Firmware from Spark");
                    this.HardwareDefinition.DownloadIfNeeded();
                }
                else
                {
                    // An unknown device ends the load here with VerifyUpgrade set to false; the
                    // finally block still runs, but HasChanged is not reset and LoadCompleted
                    // stays false.
                    UpgradeErrorMessage = "The Device Definition for " + this.DeviceName + " is not loaded.";
                    VerifyUpgrade = false;
                    return;
                }

                // List bindings are gathered from ConfigurationService.CurrentConfiguration, and
                // row definitions are rebuilt only when that configuration's platform serializer
                // format equals this one's.
                var variables = ConfigurationService.CurrentConfiguration.GatherEntities<ListBinding>(false, true);
                if (this.HardwareDefinition.PlatformSerializerFormat == ConfigurationService.CurrentConfiguration.HardwareDefinition.PlatformSerializerFormat)
                {
                    foreach (ListDefinition entity in this.ProgrammingConfiguration.Lists)
                    {
                        // Only lists whose manager type is below CustomList000 get their row
                        // definitions updated; custom lists keep theirs.
                        if (entity.ListManagerType < IxtaTix.Core.ProtoConduit.ListManagerType.CustomList000)
                        {
                            entity.UpdateRowDefinitions(ConfigurationService.CurrentConfiguration.HardwareDefinition.PlatformSerializerFormat, variables);
                        }
                    }
                }

                // Activates the default language before the post-open upgrade runs.
                this.CultureConfiguration.ChangeLanguage(this.CultureConfiguration.DefaultLanguageObj.Name);
                UpgradeMethods.ExecutePostOpenUpgrade(this);
                // A missing or empty identifier falls back to the configuration name, so
                // PrepareConfigurationIdentifierVariable later hashes a non-empty string.
                if (string.IsNullOrEmpty(this.ConfigurationIdentifier))
                {
                    this.ConfigurationIdentifier = this.ConfigurationName;
                }

                // Set before RootModelLoaded is invoked with this root, so handlers observe a
                // completed load.
                this.LoadCompleted = true;
                RootModelLoaded(this);

                ConfigurationService.DisplayStatus(75, "Starting Display");
                ConfigurationService.CurrentClientService?.ShowValidationItems(upgradeFlags, true);
            }
            catch (Exception ex)
            {
                // The message depends on whether CurrentConfiguration's device name has a loaded
                // definition; otherwise the exception's own message is kept, and the exception is
                // not rethrown.
                if (!HardwareDefinitionBase.Definitions.ContainsKey(ConfigurationService.CurrentConfiguration.DeviceName))
                {
                    UpgradeErrorMessage = "This install of IxtaTix can not load configurations of type " + this.DeviceName;
                }
                else
                {
                    UpgradeErrorMessage = ex.Message;
                }
            }
            finally
            {
                package?.Dispose();
            }

            // Marks the configuration unchanged after a successful or caught failed load; the
            // early returns above skip this.
            HasChanged = false;
        }

        /// <summary>
        /// Returns the non-BIN resources so Load can prune them, and returns an empty list when
        /// there is no package and the configuration is not a project.
        /// </summary>
        public List<BinaryData> LoadBinaryCache(ConfigurationPackage package)
        {
            // Side effect on static state: every later use of BinaryFileManager.Current, including
            // Load's deletions, now targets this root's manager.
            BinaryFileManager.Current = BinaryFileManager;

            List<BinaryData> images = new List<BinaryData>();

            if (package == null && this.ConfigurationInformation.IsProjectConfiguration)
            {
                // Reads every file below the expanded Resources folder, recursively.
                var filesToLoad = Directory.EnumerateFiles(Framework.Utility.ConfigurationPath.GetExpandedConfigurationPath("Resources/"), "*", SearchOption.AllDirectories);
                foreach (var file in filesToLoad)
                {
                    BinaryData binData = new BinaryData();
                    // The full path is split on backslashes, the separator
                    // Directory.EnumerateFiles returns on Windows.
                    var fileItems = file.Split('\\').ToList<string>();
                    // A file directly inside Resources keeps only its name without extension, for
                    // example "...\Resources\logo.png" gives "logo".
                    if (fileItems[fileItems.Count - 2] == "Resources")
                    {
                        binData.Path = Path.GetFileNameWithoutExtension(file);
                    }
                    else
                    {
                        // Deeper files keep the folders after the first "Resources" segment, for
                        // example "...\Resources\Fonts\a.png" gives "Fonts/" plus "a", so
                        // "Fonts/a" without extension.
                        var i = fileItems.IndexOf("Resources");
                        string path = null;
                        for (int temp = i + 1; temp < fileItems.Count - 1; temp++)
                        {
                            path += fileItems[temp] + "/";
                        }

                        binData.Path = path + Path.GetFileNameWithoutExtension(file);
                    }

                    binData.Data = File.ReadAllBytes(file);
                    if (binData.Data != null)
                    {
                        this.BinaryFileManager.AddBinaryFile(binData);
                    }

                    // Only non-BIN resources are returned as candidates for image pruning.
                    if (BinaryData.GetImageType(binData.Data) != ImageFileType.BIN)
                    {
                        images.Add(binData);
                    }
                }
            }
            else
            {
                if (package == null)
                {
                    return images;
                }

                // Entries with an empty Name, such as folder entries, are skipped.
                foreach (var entry in package.Archive.Entries.Where(x => x.Name != string.Empty))
                {
                    // The match is on "Resources/" anywhere in the full entry name.
                    if (entry.FullName.Contains("Resources/"))
                    {
                        BinaryData binData = new BinaryData();
                        var fileItems = entry.FullName.Split('/').ToList<string>();
                        // Splits on '/': "Resources/logo.png" gives "logo" without extension,
                        // while the branch below keeps the extension, so "Resources/Fonts/a.png"
                        // gives "Fonts/a.png".
                        if (fileItems[fileItems.Count - 2] == "Resources")
                        {
                            binData.Path = Path.GetFileNameWithoutExtension(entry.Name);
                        }
                        else
                        {
                            var i = fileItems.IndexOf("Resources");
                            string path = null;
                            for (int temp = i + 1; temp < fileItems.Count - 1; temp++)
                            {
                                path += fileItems[temp] + "/";
                            }

                            binData.Path = path + entry.Name;
                        }

                        // Data is read through the loader from the same package; a null result is
                        // not added to the manager.
                        binData.Data = ConfigurationLoader.RetrieveFileData(entry.FullName, package);
                        if (binData.Data != null)
                        {
                            this.BinaryFileManager.AddBinaryFile(binData);
                        }

                        if (BinaryData.GetImageType(binData.Data) != ImageFileType.BIN)
                        {
                            images.Add(binData);
                        }
                    }
                }
            }

            return images;
        }

        protected override void OnValidate(ValidationItemCollection validationItems, CancellationTokenSource cancellationTokenSource)
        {
            // A null target collection skips validation entirely, including the hardware check.
            if (validationItems == null)
            {
                return;
            }

            ConfigurationService.DisplayStatus(0, "Starting Validation");

            var validationErrors = new ValidationItemCollection();

            // Caching stays enabled for the whole validation and is turned off only at the end.
            CachedObject.EnableCaching();

            // Validate Hardware Definition
            this.HardwareDefinition.Validate(validationErrors);

            // Keyed by GUID string, so a second entity with an already seen GUID is reported as
            // corrupt while the first one is kept.
            var entities = new Dictionary<string, EntityBase>();
            foreach (var entity in this.GatherEntities())
            {
                if (entities.ContainsKey(entity.GuidAsString))
                {
                    validationItems.Add(new ValidationError("This entity appears to be corrupted and is a duplicate of another.  Please delete it to continue.", "Invalid Component", ErrorLevel.Error, entity));
                }
                else
                {
                    entities.Add(entity.GuidAsString, entity);
                }
            }

            var listBindings = this.GatherEntities<ListBinding>(false, false);
            foreach (var listBinding in listBindings)
            {
                // A binding whose column name is "(None)" is reported against its parent when it
                // has one, otherwise against itself.
                if (listBinding.ListColumnName == "(None)")
                {
                    validationItems.Add(new ValidationError("Invalid column offset.", "List Binding", ErrorLevel.Error, listBinding.Parent ?? listBinding));
                }
            }

            // The six sections are validated independently and in parallel, all writing into the
            // shared validationErrors collection.
            List<EntityBase> validationList = new List<EntityBase>()
            {
                GaugeAppConfiguration,
                DeviceConfiguration,
                CANConfiguration,
                ProgrammingConfiguration,
                CultureConfiguration,
                ConfigurationInformation
            };

            int validation = 0;
            // With no token source, CancellationToken.None is used; if the token is cancelled,
            // Parallel.ForEach throws OperationCanceledException.
            ParallelOptions parallelOptions = new ParallelOptions { CancellationToken = cancellationTokenSource?.Token ?? CancellationToken.None };
            Parallel.ForEach(validationList, parallelOptions, currentItem =>
            {
                // Each worker thread sets its culture itself because pool threads do not take on
                // the caller's culture.
                ConfigurationService.SetThreadCulture();
                currentItem.Validate(validationErrors, cancellationTokenSource);

                // With a null source, !null is null and null == true is false, so progress is
                // reported only when a source exists and is not cancelled.
                if (!cancellationTokenSource?.IsCancellationRequested == true)
                {
                    lock (validationList)
                    {
                        // Integer division gives 100 / 6 = 16 per section, so progress peaks at
                        // 96; the lock protects this shared counter.
                        validation += 100 / validationList.Count;
                        ConfigurationService.DisplayStatus(validation, "Validating");
                    }
                }
            });

            // Hardware and section errors are copied into the caller's collection only after all
            // parallel work has finished.
            foreach (ValidationError validationError in validationErrors)
            {
                validationItems.Add(validationError);
            }

            CachedObject.DisableCaching();
        }

        public void Dispose()
        {
            // Only the culture section is released; it must already be built, because a null
            // section would throw here.
            this.CultureConfiguration.Dispose();
            GC.SuppressFinalize(this);
        }

        internal void SaveConfiguration()
        {
            // The Saving flag on the gauge section is raised for the duration of
            // SaveConfiguration.
            GaugeAppConfiguration.Saving = true;
            // Stamps the current serializer version before writing.
            this.ConfigurationInformation.ConfigurationVersion = EntityDataSerializer.VersionNumber();

            // create new unique GUID, every time it is saved.
            this.ConfigurationInformation.UniqueIdentifier = Guid.NewGuid().ToByteArray();

            // Writing happens through the loader, which receives the fully stamped root.
            ConfigurationLoader.SaveConfig(this);
            GaugeAppConfiguration.Saving = false;
        }

        /// <summary>
        /// The Serialization of the configuration has begun!
        /// </summary>
        /// <param name="serializer">The serializer being used.</param>
        public override void SerializationStarted(EntityDataSerializer serializer)
        {
            // Object IDs are assigned here, before any entity is written, so references can use
            // them.
            ConfigurationService.DisplayStatus(40, "Starting Compile of Configuration");
            base.SerializationStarted(serializer);

            // Shared counter passed by ref through every GenerateKeys call so numbering continues
            // across groups.
            int objectId = 0;

            // Assign the Object Ids top down...Variables sorted back to front
            this.ObjectId = objectId;

            // Zero is always assigned to configuration ID and make sure that this variable is valid just in case.
            this.PrepareConfigurationIdentifierVariable();

            // Sorting first makes variable IDs follow the sorted order. With 3 variables and 2
            // events, the variables get 1 to 3 and the events 4 and 5.
            this.ProgrammingConfiguration.Variables.Sort();
            GenerateKeys(this.ProgrammingConfiguration.Variables, ref objectId);
            GenerateKeys(this.ProgrammingConfiguration.Events, ref objectId);

            // Whatever count was reached, numbering restarts so the next entity gets 32002, since
            // GenerateKeys increments before assigning.
            objectId = 32001; // Reserve the lower objectIDs for "programming language"-level primitives and functions (built-ins)

            // Every other entity except events and variables is numbered next; it includes the
            // sections, and the root itself is overwritten only if it is gathered too.
            GenerateKeys(this.GatherEntities().Where(x => !(x is ConfigurationEventBase) && !(x is Variable)), ref objectId);

            // Now generate keys for attached hidden variables
            GenerateKeys(this.GatherEntities<Variable>(false, false).Where(x => x != null && x.Parent != this.ProgrammingConfiguration), ref objectId);

            // Caching is left enabled for the rest of serialization; SerializationCompleted
            // switches it off.
            CachedObject.DisableCaching();
            CachedObject.EnableCaching();
        }

        public override void SerializationCompleted(EntityDataSerializer entityDataSerializer)
        {
            base.SerializationCompleted(entityDataSerializer);
            CachedObject.DisableCaching();
        }

        private void PrepareConfigurationIdentifierVariable()
        {
            // Nothing happens when no variable is named "Configuration_Identifier".
            Variable idvar = ProgrammingConfiguration.Variables.FirstOrDefault(x => x.NameIdentifier == "Configuration_Identifier");
            if (idvar != null)
            {
                var configId = this.ConfigurationInformation.ConfigurationIdentifier ?? string.Empty;
                // The initial value is the 32-bit hash of the identifier, with null treated as an
                // empty string, converted to double.
                var initialValue = Convert.ToDouble(IxtaTix.Core.Framework.HashCode32.GetHashCode32(configId));
                // Writes only when ordinal, value or AllowInvalid differ, so an already correct
                // variable is left untouched.
                if (idvar.Ordinal != 0 || idvar.InitialValue != initialValue || idvar.AllowInvalid)
                {
                    idvar.AllowInvalid = false;
                    idvar.Ordinal = 0;
                    idvar.InitialValue = initialValue;
                }
            }
        }

        /// <summary>
        /// Generate the object ID for entities.  To achieve caching we must serialize the hidden variables and item bindings first as they are datasource(s) for other objects.
        /// </summary>
        /// <param name="list">The list of objects to generate IDs for.</param>
        private static void GenerateKeys(IEnumerable<EntityBase> list, ref int objectId)
        {
            // Pre-increment: the first item gets objectId + 1, and objectId ends equal to the last
            // ID assigned, or unchanged for an empty list.
            foreach (var item in list)
            {
                objectId++;
                item.ObjectId = objectId;
            }
        }

        /// <summary>
        /// First time loading (Template Config) or not?
        /// </summary>
        public bool FirstLoad { get; set; }
    }
}
