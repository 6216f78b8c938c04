/*
 * Builds, describes and uploads install packages for one family of display hardware definitions.
 * Each package type gets an ordered list of install components. GetComponentData turns each
 * component into a stream, either built from the current configuration and the hardware model or
 * read through a resource location string in ResourceLocation, a per-instance map filled once by
 * the HardwareDefinition constructor. NextGenPackageGenerator then writes the list as a PV1 or PV2
 * package, while PowerToolsSoftware packages become a zip with a revision record. The file system
 * image merges tar.gz packages from the firmware channel's local folder, so those files must
 * already be downloaded. Version strings come from one resource text cached in a static dictionary
 * shared by all instances, and the HardwareDefinition constructor also replaces JsonConvert's
 * process-wide default settings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Drawing;
using System.Collections;
using System.Data;
using System.Diagnostics;
using System.IO.Compression;
using System.Text;
using System.Reflection;
using System.Security.Cryptography;
using System.Xml.Linq;
using ELFSharp.ELF;
using ELFSharp.ELF.Sections;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;
using IxtaTix.Core.Framework;
using IxtaTix.Core.HardwareConfigurationProto;
using IxtaTix.Core.NextGenPackage;
using IxtaTix.Core.ProtoConduit;
using IxtaTix.Core.Properties;
using IxtaTix.ObjectModel.Applications;
using IxtaTix.ObjectModel.DeviceInformation;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Utility;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter;
using IxtaTix.ObjectModel.Programming;
using IxtaTix.ObjectModel.Programming.ActivityProgramming;
using IxtaTix.Core.HardwareDefinitionProto;
using IxtaTix.Core.StartupProto;
using IxtaTix.ObjectModel.GaugeInformation;
using ProtoBuf;
using System.Drawing.Imaging;
using System.Runtime;
using System.Security.Cryptography.X509Certificates;
using System.Threading;

namespace IxtaTix.ObjectModel.HardwareDefinitions
{
    public abstract class M2HardwareDefinitionBase : DisplayHardwareDefinitionBase
    {
        #region Constants

        /// <summary>
        /// Upper limit of mapping groups per Modbus port before OnValidate adds a warning: a port
        /// whose devices together hold 51 groups is flagged, one with 50 is not.
        /// </summary>
        private const int MaximumMappingGroups = 50;
        /// <summary>
        /// Upper limit of mappings on one port before OnValidate warns; for master and client ports
        /// the count is summed over every group of every device.
        /// </summary>
        private const int MaximumMappings = 5000;
        /// <summary>
        /// Written as the Version of the package information built by CreateOpenPVPackageInfo.
        /// </summary>
        private const string openPvCompatibilityVersion = "2.0";

        #endregion

        #region Protected Fields

        /// <summary>
        /// Both bootloader names are read from HardwareModel on every access rather than stored;
        /// CreateBootloaderFile, CreateFileSystemPackage, GetFileSystemPackages and
        /// OnGetInstallWorkingFilePath all depend on them.
        /// </summary>
        protected string BootloaderFilename => HardwareModel.BootloaderFilename;

        /// <summary>
        /// Name of the tar.gz package in the firmware folder that holds the bootloader; it is the
        /// base package of the merged file system image and the only firmware package in
        /// loader-only and PV2Support images.
        /// </summary>
        protected string BootloaderPackage => HardwareModel.BootloaderPackage;

        #endregion

        #region Overrides of DisplayHardwareDefinitionBase

        /// <summary>
        /// Built anew on every read: the configuration manifest, serialized in the config tool
        /// format and placed under /configurationInfo/, comes first, then AddManifestItems appends
        /// further entries to the same list.
        /// </summary>
        public override IEnumerable<FileDefinition> AdditionalInstallFiles
        {
            get
            {
                var results = new List<FileDefinition>();
                var file = new FileDefinition()
                {
                    FileName = "configuration.manifest",
                    TarPath = "/configurationInfo/",
                    File = CreateManifestData(SerializerFormats.ConfigToolFormat).ToArray()
                };
                results.Add(file);

                AddManifestItems(results);

                return results;
            }
        }

        /// <summary>
        /// All eight version properties read the same version text, cached by GetVersionResource
        /// under HardwareModel.VersionResourceInfo, and differ only in the prefix handed to
        /// ExtractVersion, so the resource is read at most once per key for the whole process.
        /// </summary>
        public override string LoaderVersion
        {
            get
            {
                var info = GetVersionResource(HardwareModel.VersionResourceInfo);
                return ExtractVersion("IPL: ", info);
            }
        }

        public override string AppVersion
        {
            get
            {
                var info = GetVersionResource(HardwareModel.VersionResourceInfo);
                return ExtractVersion("App: ", info);
            }
        }

        public override string OSVersion
        {
            get
            {
                var info = GetVersionResource(HardwareModel.VersionResourceInfo);
                return ExtractVersion("OS: ", info);
            }
        }

        public override string PicVersion
        {
            get
            {
                string info = GetVersionResource(HardwareModel.VersionResourceInfo);
                return ExtractVersion("PIC: ", info);
            }
        }

        public override string TouchVersion
        {
            get
            {
                var info = GetVersionResource(HardwareModel.VersionResourceInfo);
                return ExtractVersion("Touch: ", info);
            }
        }

        public override string InternalControllerFirmwareVersion
        {
            get
            {
                var info = GetVersionResource(HardwareModel.VersionResourceInfo);
                return ExtractVersion("InternalController: ", info);
            }
        }

        public override string BTFirmwareVersion
        {
            get
            {
                var info = GetVersionResource(HardwareModel.VersionResourceInfo);
                return ExtractVersion("BTFirmware: ", info);
            }
        }

        public override string BTFirmwareIAPVersion
        {
            get
            {
                var info = GetVersionResource(HardwareModel.VersionResourceInfo);
                return ExtractVersion("BTFirmwareIAP: ", info);
            }
        }

        #endregion

        #region Resource Locations

        /// <summary>
        /// Maps each component type to a comma-separated location string whose first field names a
        /// ResourceLocationType, second a file or archive entry, and third a file, folder or
        /// resource name. Only the HardwareDefinition constructor fills it, so definitions written
        /// in code have an empty map.
        /// </summary>
        private Dictionary<ComponentType, string> ResourceLocation { get; set; }

        /// <summary>
        /// Process-wide cache of version resource text, keyed by resource info string and shared by
        /// every instance; GetVersionResource fills it lazily and nothing removes entries, so a
        /// changed resource is not read again during the process.
        /// </summary>
        public static readonly Dictionary<string, string> versionDatas = [];

        #endregion


        #region Constructors

        /// <summary>
        /// Copies the definition's resource locations into ResourceLocation; Dictionary.Add throws
        /// ArgumentException on a repeated ComponentType, so each type may appear once. The JSON
        /// default settings set afterwards are global: every JsonConvert call that passes no
        /// settings of its own, such as CreateHardwareDefinitionJSON and the file system manifest,
        /// then writes camelCase names and enums as strings.
        /// </summary>
        public M2HardwareDefinitionBase(HardwareDefinition hardwareDefinition)
            : base(hardwareDefinition)
        {
            HardwareApplication.AddM2HardwareList(hardwareDefinition.DefinitionName);
            ResourceLocation = new Dictionary<ComponentType, string>();
            foreach (var installComponentReferences in hardwareDefinition.ResourceLocations)
            {
                ResourceLocation.Add(installComponentReferences.ComponentType, installComponentReferences.ResourceLocation);
            }

            // Enforce Proper Json Serialization
            JsonConvert.DefaultSettings = () => new JsonSerializerSettings()
            {
                Converters = new[] { new StringEnumConverter() },
                ContractResolver = new DefaultContractResolver() { NamingStrategy = new CamelCaseNamingStrategy() }
            };
        }

        /// <summary>
        /// A definition written in code, with no resource locations.
        /// </summary>
        protected M2HardwareDefinitionBase()
        {
            // Definitions written in code skip both the resource map and the JSON defaults, so
            // GetComponentBinaryResource returns null, CreateFileSystemPackage returns null, and
            // GetComponentData's default branch yields null for every component type.
            HardwareApplication.AddM2HardwareList(DefinitionName);
            ResourceLocation = new Dictionary<ComponentType, string>();
        }

        #endregion

        #region Overrides of MessageRouter

        /// <summary>
        /// Overwrites only the configuration IP address and subnet mask of the current
        /// configuration's TCP/IP setup with this family's defaults; other TcpipSetupData fields
        /// keep their values.
        /// </summary>
        internal override void UpdateIPDefaults()
        {
            ConfigurationService.CurrentConfiguration.ConfigurationInformation.TcpipSetupData.ConfigIPAddress = "192.168.0.2";
            ConfigurationService.CurrentConfiguration.ConfigurationInformation.TcpipSetupData.ConfigSubnetMask = "255.255.255.0";
        }

        #endregion

        #region Overrides of HardwareDefinitionBase

        /// <summary>
        /// The web proto conduit is added and selected before the base preparation runs, so it is
        /// already in place then; the RS-485 baud list is assigned after the base call, replacing
        /// any list the base set.
        /// </summary>
        protected override void OnPrepareDefinition()
        {
            var conduit = CommunicationConduit.Conduits[ConduitTypes.WebProtoConduit];
            Conduits.Add(conduit);
            SelectedCommuncationConduit = conduit;

            base.OnPrepareDefinition();

            // Seven rates from 2400 to 115200, each label mapping to the same numeric baud rate.
            CommunicationCapabilities.SupportedRS485BaudRates = new ConfigListItemCollection()
                                                                {
                                                                    { "2400", 2400 },
                                                                    { "4800", 4800 },
                                                                    { "9600", 9600 },
                                                                    { "19200", 19200 },
                                                                    { "38400", 38400 },
                                                                    { "57600", 57600 },
                                                                    { "115200", 115200 }
                                                                };
        }

        /// <summary>
        /// Works on ConfigurationService.CurrentConfiguration. Each application action named
        /// Process is matched to event actions and state actions whose ActionName equals the
        /// action's GUID string, and those references are removed before the base verification.
        /// </summary>
        public override void VerifyConfiguration(ConfigurationRoot configuration)
        {
            // Remove references to "Process" application actions from event and state actions
            foreach (var activity in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Applications)
            {
                foreach (var appAction in activity.AppActions)
                {
                    if (appAction.ActionName == "Process")
                    {
                        // An event action can sit under an event or under an action activity;
                        // removal is tried on both parents, and the null-conditional calls skip
                        // whichever parent it does not have.
                        foreach (var eventAction in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.GatherEntities<ConfigurationEventAction>())
                        {
                            if (eventAction.ActionName == appAction.GuidAsString)
                            {
                                var eventBase = eventAction.GetParent<ConfigurationEventBase>();
                                eventBase?.EventActions.Remove(eventAction);

                                var actionActivity = eventAction.GetParent<ActionActivity>();
                                actionActivity?.EventActions.Remove(eventAction);
                            }
                        }

                        foreach (var stateAction in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.GatherEntities<StateAction>())
                        {
                            if (stateAction.ActionName == appAction.GuidAsString)
                            {
                                // Each matching state action must have a State parent, since
                                // GetParent<State>() is used without a null check.
                                stateAction.GetParent<State>().StateActions.Remove(stateAction);
                            }
                        }
                    }
                }
            }

            // Base verification runs only after the Process references are gone, so it checks the
            // pruned configuration.
            base.VerifyConfiguration(configuration);
        }

        /// <summary>
        /// Adds warnings only, at ErrorLevel.Warning; nothing is checked when the configuration has
        /// no device configuration or when validationItems is null.
        /// </summary>
        protected override void OnValidate(ValidationItemCollection validationItems, CancellationTokenSource? cancellationTokenSource = null)
        {
            if (ConfigurationService.CurrentConfiguration.DeviceConfiguration != null)
            {
                if (validationItems == null)
                {
                    return;
                }

                // Validate Serial Port Modbus Devices and Mappings
                foreach (ModbusInterface serialPort in ConfigurationService.CurrentConfiguration.DeviceConfiguration.DevicePortInformation.SerialPorts)
                {
                    // foreach casts every serial port to ModbusInterface, so each entry must be
                    // one. Only master and client ports have a device limit: 11 or more devices
                    // gives a warning.
                    if (serialPort.SerialPortProtocol == SerialPortProtocol.ModbusRtuMaster || serialPort.SerialPortProtocol == SerialPortProtocol.ModbusTcpClient)
                    {
                        if (serialPort.ModbusDevices.Count > 10)
                        {
                            validationItems.Add(new ValidationError($"Modbus port \"{serialPort.Name}\" has more than the allowed number of Modbus Devices (maximum is {10}).",
                                                                "ModbusPort",
                                                                ErrorLevel.Warning,
                                                                serialPort));
                        }
                    }

                    // Both counts stay zero for ports using any other protocol, so such ports
                    // never trigger the group or mapping warnings.
                    int mappingGroups = 0;
                    int mappings = 0;

                    if (serialPort.SerialPortProtocol == SerialPortProtocol.ModbusRtuSlave || serialPort.SerialPortProtocol == SerialPortProtocol.ModbusTcpServer)
                    {
                        // A slave or server port counts as one group holding the mappings of its
                        // first device; ModbusDevices[0] requires that device to exist.
                        mappingGroups = 1;
                        mappings = serialPort.ModbusDevices[0].Mappings.Count;
                    }
                    else if (serialPort.SerialPortProtocol == SerialPortProtocol.ModbusRtuMaster || serialPort.SerialPortProtocol == SerialPortProtocol.ModbusTcpClient)
                    {
                        // Master and client ports sum groups and mappings over all their devices:
                        // three devices of 20 groups each give 60, above the limit of 50, so one
                        // group warning is added.
                        foreach (ModbusDevice modbusDevice in serialPort.ModbusDevices)
                        {
                            mappingGroups += modbusDevice.MappingGroups.Count;
                            foreach (ModbusMappingGroup mappingGroup in modbusDevice.MappingGroups)
                            {
                                mappings += mappingGroup.Mappings.Count;
                            }
                        }
                    }

                    if (mappingGroups > MaximumMappingGroups)
                    {
                        validationItems.Add(new ValidationError($"Modbus port \"{serialPort.Name}\" has more than the allowed number of Modbus Mapping Groups (maximum is {MaximumMappingGroups}).",
                                                               "SerialPort",
                                                               ErrorLevel.Warning,
                                                               serialPort));
                    }
                    if (mappings > MaximumMappings)
                    {
                        validationItems.Add(new ValidationError($"Modbus port \"{serialPort.Name}\" has more than the allowed number of Modbus Mappings (maximum is {MaximumMappings}).",
                                                               "SerialPort",
                                                               ErrorLevel.Warning,
                                                               serialPort));
                    }


                }
            }
        }

        #endregion

        #region Installation Related

        #region InstallComponentTypes

        /// <summary>
        /// Component list for FullButCpldOnly packages, rebuilt on each read from OTP and
        /// capability flags. With every optional part present the order is
        /// InternalControllerFirmware, BluetoothConfigurationFile, HardwareConfiguration, OS, Boot,
        /// Maps, FileSystem, TouchFirmware, LanbeTroConfiguration, PicFirmware, OpenPVPackage.
        /// </summary>
        public List<InstallComponentInfo> FullInstallComponentTypes
        {
            get
            {
                var results = new List<InstallComponentInfo>();
                if (SystemCapabilities.SupportsVectorCAN || SystemCapabilities.SupportsInternalController)
                {
                    results.Add(new InstallComponentInfo
                    {
                        ComponentType = ComponentType.InternalControllerFirmware,
                        DataType = ComponentDataType.FileBytes
                    });
                }

                if (OTP.OtpBluetooth == BluetoothType.RedpineBlasterBlaster)
                {
                    results.Add(new InstallComponentInfo
                    {
                        ComponentType = ComponentType.BluetoothConfigurationFile,
                        DataType = ComponentDataType.FilePath
                    });
                }

                results.Add(new InstallComponentInfo
                {
                    ComponentType = ComponentType.HardwareConfiguration,
                    DataType = ComponentDataType.FileBytes,
                });

                results.Add(new InstallComponentInfo
                {
                    ComponentType = ComponentType.OS,
                    DataType = ComponentDataType.Stream
                });

                results.Add(new InstallComponentInfo
                {
                    ComponentType = ComponentType.Boot,
                    DataType = ComponentDataType.Stream
                });

                results.Add(new InstallComponentInfo
                {
                    ComponentType = ComponentType.FileSystem,
                    DataType = ComponentDataType.Stream
                });

                if (OTP.OtpTouch != TouchType.Disabled)
                {
                    results.Add(new InstallComponentInfo
                    {
                        ComponentType = ComponentType.TouchFirmware,
                        DataType = ComponentDataType.FileBytes
                    });
                }

                if (SystemCapabilities.SupportsCloudFeatures)
                {
                    results.Add(new InstallComponentInfo
                    {
                        ComponentType = ComponentType.LanbeTroConfiguration,
                        DataType = ComponentDataType.FileBytes
                    });
                }

                if (OTP.OtpPic == PicType.ePicExists)
                {
                    results.Add(new InstallComponentInfo
                    {
                        ComponentType = ComponentType.PicFirmware,
                        DataType = ComponentDataType.Stream
                    });
                }

                if (SystemCapabilities.SupportsOnRoadMaps)
                {
                    // We need to insert this right before the the File System Component
                    int index = results.FindIndex(x => x.ComponentType.Equals(ComponentType.FileSystem));
                    // FileSystem is always added above, so Maps always lands directly in front of
                    // it.
                    if (index != -1)
                    {
                        results.Insert(index, new InstallComponentInfo
                        {
                            ComponentType = ComponentType.Maps,
                            DataType = ComponentDataType.Stream
                        });
                    }
                }

                results.Add(new InstallComponentInfo
                {
                    ComponentType = ComponentType.OpenPVPackage,
                    DataType = ComponentDataType.FilePath
                });

                return results;
            }
        }

        /// <summary>
        /// Components copied into PowerToolsSoftware zip archives, rebuilt on each read: six fixed
        /// entries, then TouchFirmware, PicFirmware and InternalControllerFirmware when the OTP and
        /// capabilities call for them, and SystemConfiguration last. Every type listed must also
        /// have a matching value in PtswComponentType, or OnCreateInstallPackage throws.
        /// </summary>
        public List<InstallComponentInfo> PrepComponentTypes
        {
            get
            {
                var results = new List<InstallComponentInfo>
                {
                    new InstallComponentInfo
                    {
                        ComponentType = ComponentType.SecurityPackageHeader,
                        DataType = ComponentDataType.Stream
                    },
                    new InstallComponentInfo
                    {
                        ComponentType = ComponentType.SecurityPackageSignature,
                        DataType = ComponentDataType.FileBytes
                    },
                    new InstallComponentInfo
                    {
                        ComponentType = ComponentType.SecurityPackageCertificate,
                        DataType = ComponentDataType.FileBytes
                    },
                    new InstallComponentInfo
                    {
                        ComponentType = ComponentType.OTP,
                        DataType = ComponentDataType.FileBytes
                    },
                    new InstallComponentInfo
                    {
                        ComponentType = ComponentType.ApplicationFileManifest,
                        DataType = ComponentDataType.FilePath
                    },
                    new InstallComponentInfo
                    {
                        ComponentType = ComponentType.FileSystem,
                        DataType = ComponentDataType.Stream
                    }
                };

                if (OTP.OtpTouch != TouchType.Disabled)
                {
                    results.Add(new InstallComponentInfo
                    {
                        ComponentType = ComponentType.TouchFirmware,
                        DataType = ComponentDataType.FileBytes
                    });
                }

                if (OTP.OtpPic == PicType.ePicExists)
                {
                    results.Add(new InstallComponentInfo
                    {
                        ComponentType = ComponentType.PicFirmware,
                        DataType = ComponentDataType.Stream
                    });
                }

                if (SystemCapabilities.SupportsVectorCAN || SystemCapabilities.SupportsInternalController)
                {
                    results.Add(new InstallComponentInfo
                    {
                        ComponentType = ComponentType.InternalControllerFirmware,
                        DataType = ComponentDataType.FileBytes
                    });
                }


                results.Add(new InstallComponentInfo
                {
                    ComponentType = ComponentType.SystemConfiguration,
                    DataType = ComponentDataType.Stream,
                });

                return results;
            }
        }

        /// <summary>
        /// Components for NiosIIQspiFlash packages: five fixed loader entries, TouchFirmware
        /// appended when touch is enabled, and Maps inserted before FileSystem, giving
        /// NVDataServerInfo, OS, Boot, Maps, FileSystem, CPLDFirmware, TouchFirmware when both
        /// apply.
        /// </summary>
        public List<InstallComponentInfo> LoaderOnlyInstallComponents
        {
            get
            {
                var results = new List<InstallComponentInfo>
                {
                    new InstallComponentInfo
                    {
                        ComponentType = ComponentType.NVDataServerInfo,
                        DataType = ComponentDataType.FileBytes,
                    },
                    new InstallComponentInfo
                    {
                        ComponentType = ComponentType.OS,
                        DataType = ComponentDataType.Stream,
                    },
                    new InstallComponentInfo
                    {
                        ComponentType = ComponentType.Boot,
                        DataType = ComponentDataType.Stream,
                    },
                    new InstallComponentInfo
                    {
                        ComponentType = ComponentType.FileSystem,
                        DataType = ComponentDataType.Stream,
                    },
                    new InstallComponentInfo
                    {
                        ComponentType = ComponentType.CPLDFirmware,
                        DataType = ComponentDataType.Stream,
                    }
                };

                if (OTP.OtpTouch != TouchType.Disabled)
                {
                    results.Add(new InstallComponentInfo
                    {
                        ComponentType = ComponentType.TouchFirmware,
                        DataType = ComponentDataType.FileBytes
                    });
                }

                if (SystemCapabilities.SupportsOnRoadMaps)
                {
                    // We need to insert this right before the the File System Component
                    int index = results.FindIndex(x => x.ComponentType.Equals(ComponentType.FileSystem));
                    if (index != -1)
                    {
                        results.Insert(index, new InstallComponentInfo
                        {
                            ComponentType = ComponentType.Maps,
                            DataType = ComponentDataType.Stream
                        });
                    }
                }


                return results;
            }
        }

        /// <summary>
        /// Components for Production and other custom packages, chosen from the hardware model's
        /// OTP and capabilities. Inserts counted from the end depend on earlier steps: from the ten
        /// starting entries, TouchFirmware at Count - 3 lands between SecurityPackageCertificate
        /// and OTP.
        /// </summary>
        public List<InstallComponentInfo> CustomComponentTypes
        {
            get
            {
                var results = new List<InstallComponentInfo>
                {
                    new InstallComponentInfo
                    {
                        ComponentType = ComponentType.PreProgram,
                        DataType = ComponentDataType.FileBytes
                    },
                    new InstallComponentInfo
                    {
                        ComponentType = ComponentType.HardwareConfiguration,
                        DataType = ComponentDataType.FileBytes
                    },
                    new InstallComponentInfo
                    {
                        ComponentType = ComponentType.NVDataServerInfo,
                        DataType = ComponentDataType.FileBytes
                    },
                    new InstallComponentInfo
                    {
                        ComponentType = ComponentType.OS,
                        DataType = ComponentDataType.Stream
                    },
                    new InstallComponentInfo
                    {
                        ComponentType = ComponentType.Boot,
                        DataType = ComponentDataType.Stream
                    },
                    new InstallComponentInfo
                    {
                        ComponentType = ComponentType.FileSystem,
                        DataType = ComponentDataType.Stream
                    },
                    new InstallComponentInfo
                    {
                        ComponentType = ComponentType.SecurityPackageCertificate,
                        DataType = ComponentDataType.FileBytes
                    },
                    new InstallComponentInfo
                    {
                        ComponentType = ComponentType.OTP,
                        DataType = ComponentDataType.FileBytes
                    },
                    new InstallComponentInfo
                    {
                        ComponentType = ComponentType.CPLDFirmware,
                        DataType = ComponentDataType.FileBytes
                    },
                    new InstallComponentInfo
                    {
                        ComponentType = ComponentType.OpenPVPackage,
                        DataType = ComponentDataType.FilePath
                    }
                };

                if (HardwareModel.OTP.OtpTouch != TouchType.Disabled)
                {
                    results.Insert(results.Count - 3, new InstallComponentInfo
                    {
                        ComponentType = ComponentType.TouchFirmware,
                        DataType = ComponentDataType.FileBytes
                    });
                }

                if (HardwareModel.SystemCapabilities.SupportsCloudFeatures)
                {
                    results.Add(new InstallComponentInfo
                    {
                        ComponentType = ComponentType.LanbeTroConfiguration,
                        DataType = ComponentDataType.FileBytes
                    });
                }

                // Position depends on whether LanbeTroConfiguration was appended: without it,
                // Count - 2 puts PicFirmware before CPLDFirmware; with it at the end, Count - 2
                // falls after CPLDFirmware and before OpenPVPackage.
                if (HardwareModel.OTP.OtpPic == PicType.ePicExists)
                {
                    results.Insert(results.Count - 2, new InstallComponentInfo
                    {
                        ComponentType = ComponentType.PicFirmware,
                        DataType = ComponentDataType.FileBytes
                    });
                }

                // Uses the count after any PicFirmware insert, so BluetoothSocketService lands
                // right after PicFirmware when both apply, before CPLDFirmware, or before
                // OpenPVPackage when cloud features are on.
                if (HardwareModel.SystemCapabilities.SupportsLegacyBluetooth)
                {
                    results.Insert(results.Count - 2, new InstallComponentInfo
                    {
                        ComponentType = ComponentType.BluetoothSocketService,
                        DataType = ComponentDataType.FileBytes
                    });
                }

                if (HardwareModel.SystemCapabilities.SupportsOnRoadMaps)
                {
                    // We need to insert this right before the the File System Component
                    int index = results.FindIndex(x => x.ComponentType.Equals(ComponentType.FileSystem));
                    if (index != -1)
                    {
                        results.Insert(index, new InstallComponentInfo
                        {
                            ComponentType = ComponentType.Maps,
                            DataType = ComponentDataType.Stream
                        });
                    }
                }

                // Both index-0 inserts come last, so with both present InternalControllerFirmware
                // ends up first and BluetoothConfigurationFile second.
                if (HardwareModel.OTP.OtpBluetooth == BluetoothType.RedpineBlasterBlaster)
                {
                    results.Insert(0, new InstallComponentInfo
                    {
                        ComponentType = ComponentType.BluetoothConfigurationFile,
                        DataType = ComponentDataType.Stream
                    });
                }

                // Required follows SupportsInternalController, so when only SupportsVectorCAN is
                // set the controller firmware can still be dropped by the production filter in
                // OnCreateInstallPackage.
                if (HardwareModel.SystemCapabilities.SupportsVectorCAN || HardwareModel.SystemCapabilities.SupportsInternalController)
                {
                    results.Insert(0, new InstallComponentInfo
                    {
                        ComponentType = ComponentType.InternalControllerFirmware,
                        DataType = ComponentDataType.FileBytes,
                        Required = HardwareModel.SystemCapabilities.SupportsInternalController
                    });
                }

                // TunerFirmware is appended after everything else, LanbeTroConfiguration included.
                if (HardwareModel.OTP.OtpTuner == TunerType.InvenSenseSI2148)
                {
                    results.Add(new InstallComponentInfo
                    {
                        ComponentType = ComponentType.TunerFirmware,
                        DataType = ComponentDataType.FilePath
                    });
                }

                return results;
            }
        }

        #endregion

        /// <summary>
        /// Internal all-in-one installations can build seven package types, Production,
        /// NiosIIQspiFlash and PowerToolsSoftware among them; every other installation gets Full,
        /// FullButCpldOnly, PV2Support and Factory.
        /// </summary>
        public override List<IxtaTixPackageTypes> TargetPackageTypes
        {
            get
            {
                List<IxtaTixPackageTypes> results = new List<IxtaTixPackageTypes>();
                if (ConfigurationService.IsAllInstallation && ConfigurationService.IsInternal)
                {
                    results.Add(IxtaTixPackageTypes.Full);
                    results.Add(IxtaTixPackageTypes.FullButCpldOnly);
                    results.Add(IxtaTixPackageTypes.Production);
                    results.Add(IxtaTixPackageTypes.PV2Support);
                    results.Add(IxtaTixPackageTypes.NiosIIQspiFlash);
                    results.Add(IxtaTixPackageTypes.PowerToolsSoftware);
                    results.Add(IxtaTixPackageTypes.Factory);
                }
                else
                {
                    results.Add(IxtaTixPackageTypes.Full);
                    results.Add(IxtaTixPackageTypes.FullButCpldOnly);
                    results.Add(IxtaTixPackageTypes.PV2Support);
                    results.Add(IxtaTixPackageTypes.Factory);
                }
                return results;
            }
        }

        /// <summary>
        /// The QVGA hardware family supports every PackageType value except FullButCpldOnly; every
        /// other family supports all values.
        /// </summary>
        public override List<PackageType> SupportedInstallPackageTypes
        {
            get
            {
                if (HardwareModel.OTP.OtpHardwareFamily == HardwareFamilyType.Qvga)
                {
                    return ((PackageType[])Enum.GetValues(typeof(PackageType))).Where(x => x != PackageType.FullButCpldOnly).ToList();
                }

                return Enum.GetValues(typeof(PackageType)).Cast<PackageType>().ToList();
            }
        }


        #region Installation

        /// <summary>
        /// Fetches the firmware release and returns the download's result. Progress&lt;T&gt; runs
        /// the status handler on the synchronization context captured where it is created.
        /// </summary>
        protected override bool OnPrepareInstallFiles(IxtaTixPackageTypes installType)
        {
            IProgress<ProgressStatusInfo> progressIndicator =
                new Progress<ProgressStatusInfo>((progress => { ConfigurationService.DisplayStatus(progress.Percent, progress.Description); }));

            return IxtaTixSparkService.DownloadFirmwareRelease("PowerView Display Firmware", progressIndicator);
        }

        /// <summary>
        /// Writes the package for installType to path, creating or truncating the file. Factory,
        /// PowerToolsSoftware and PV2Support write their own formats and return early; every other
        /// type builds a component list, which gets the three security entries in front and
        /// SystemConfiguration at the end before NextGenPackageGenerator writes it as a PV2
        /// package.
        /// </summary>
        protected override void OnCreateInstallPackage(IxtaTixPackageTypes installType, string path, CancellationTokenSource cancellationTokenSource = null)
        {
            using var stream = new FileStream(path, FileMode.Create);

            // First() throws unless at least one SystemData entity exists. The large object heap
            // setting makes the forced collection below also compact that heap once, before the
            // large package buffers are built.
            var systemData = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.GatherEntities<SystemData>(true).First();
            GCSettings.LargeObjectHeapCompactionMode = GCLargeObjectHeapCompactionMode.CompactOnce;
            GC.Collect();

            List<InstallComponentInfo> activeTypes = new List<InstallComponentInfo>();
            // The Factory package is just the prepared bootloader ELF copied byte for byte; no
            // security entries or configuration are added.
            if (installType == IxtaTixPackageTypes.Factory)
            {
                using Stream resource = CreateBootloaderFile();
                resource.CopyTo(stream);
                return;
            }

            // Full carries only FileSystem and OpenPVPackage, and CreateFileSystemPackage returns
            // the bare configuration tar for this type.
            if (installType == IxtaTixPackageTypes.Full)
            {
                activeTypes.Add(new InstallComponentInfo()
                {
                    ComponentType = ComponentType.FileSystem,
                    DataType = ComponentDataType.Stream
                });

                activeTypes.Add(new InstallComponentInfo
                {
                    ComponentType = ComponentType.OpenPVPackage,
                    DataType = ComponentDataType.FilePath
                });
            }
            else if (installType == IxtaTixPackageTypes.FullButCpldOnly)
            {
                foreach (InstallComponentInfo item in FullInstallComponentTypes)
                {
                    activeTypes.Add(item);
                }
            }
            else if (installType == IxtaTixPackageTypes.PowerToolsSoftware)
            {
                // PowerToolsSoftware writes a zip instead of a package: one entry per
                // PrepComponentTypes item, named by its PtswComponentType, plus a JSON revision
                // record. Components whose data is null are left out of both the zip and the
                // record.
                RevisionRecord revisionRecord = new RevisionRecord();

                using (ZipArchive archive = new ZipArchive(stream, ZipArchiveMode.Create))
                {
                    foreach (var item in PrepComponentTypes)
                    {
                        // The check compares integer values, so a component fits only if
                        // PtswComponentType defines the same number; any other type stops the
                        // archive with ApplicationException.
                        if (Enum.IsDefined(typeof(PtswComponentType), (int)item.ComponentType))
                        {
                            using Stream dataStream = GetComponentData(item.ComponentType, installType, cancellationTokenSource);
                            if (dataStream != null)
                            {
                                using Stream zippedStream = archive.CreateEntry(((PtswComponentType)item.ComponentType).ToString()).Open();
                                // Rewinding is needed because some builders,
                                // CreateHardwareConfiguration among them, return streams
                                // positioned after their data.
                                dataStream.Seek(0, SeekOrigin.Begin);
                                dataStream.CopyTo(zippedStream);

                                // The revision record is filled by reflection: a property named
                                // like the component's PtswComponentType value receives GetVersion
                                // for that component; with no such property no version is stored.
                                PropertyInfo revisionField = revisionRecord.GetType().GetProperty(((PtswComponentType)item.ComponentType).ToString());
                                revisionField?.SetValue(revisionRecord, GetVersion(item.ComponentType));
                            }
                        }
                        else
                        {
                            throw new ApplicationException($"The Component Type {item.ComponentType} is not compatible with PTSW Packages");
                        }
                    }

                    // PrepComponentTypes always lists SecurityPackageCertificate and OTP, so this
                    // branch always runs and the OTP block is always recorded.
                    if (PrepComponentTypes.Any(x => x.ComponentType == ComponentType.SecurityPackageCertificate || x.ComponentType == ComponentType.PreProgram || x.ComponentType == ComponentType.OTP))
                    {
                        revisionRecord.OTPData = new RevisionRecord.OTPInfo();
                        foreach (PropertyInfo propertyInfo in revisionRecord.OTPData.GetType().GetProperties())
                        {
                            // Each OTPInfo property is matched by name to a public or non-public
                            // instance property of the OTP object and stores that value's ToString
                            // text; unmatched names stay null and NullValueHandling.Ignore drops
                            // them from the JSON.
                            var otpProperty = HardwareModel.OTP.GetType().GetProperty(propertyInfo.Name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic);
                            if (otpProperty != null)
                            {
                                propertyInfo.SetValue(revisionRecord.OTPData, otpProperty.GetValue(HardwareModel.OTP).ToString());
                            }
                        }
                    }

                    // The entry is written and closed inside the archive's using block, so it is
                    // complete before disposing the archive writes the zip's central directory.
                    using (var revisionWriter = new StreamWriter(archive.CreateEntry(RevisionRecord.FileName).Open()))
                    {
                        revisionWriter.Write(JsonConvert.SerializeObject(revisionRecord, Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }));
                    }
                }
                return;
            }
            else if (installType == IxtaTixPackageTypes.NiosIIQspiFlash)
            {
                // NiosIIQspiFlash uses LoaderOnlyInstallComponents as they stand, then gets the
                // same security and SystemConfiguration wrapping as the other PV2 packages.
                foreach (InstallComponentInfo item in LoaderOnlyInstallComponents)
                {
                    activeTypes.Add(item);
                }
            }
            else if (installType == IxtaTixPackageTypes.PV2Support)
            {
                // PV2Support builds a PV1 package of PreProgram, FileSystemPackage and FileSystem
                // only, passes false where the PV2 call passes !IsAllInstallation, and returns
                // before any security entry is added.
                activeTypes.Add(new InstallComponentInfo
                {
                    ComponentType = ComponentType.PreProgram,
                    DataType = ComponentDataType.FilePath
                });

                activeTypes.Add(new InstallComponentInfo
                {
                    ComponentType = ComponentType.FileSystemPackage,
                    DataType = ComponentDataType.FilePath
                });

                activeTypes.Add(new InstallComponentInfo
                {
                    ComponentType = ComponentType.FileSystem,
                    DataType = ComponentDataType.Stream
                });

                NextGenPackageGenerator.CreatePackageFile<PV1InstallComponent>(this, installType, false, activeTypes, stream, cancellationTokenSource);
                return;
            }
            else
            {
                // Production and any other type: a component is kept if it is Required or its type
                // number is absent from the SystemData's DisabledProductionComponents; the two
                // enum types are compared by integer value.
                foreach (InstallComponentInfo item in CustomComponentTypes)
                {
                    if (item.Required || (
                            !systemData.DisabledProductionComponents.Any(x => (int)x.ComponentType == (int)item.ComponentType)))
                    {
                        activeTypes.Add(item);
                    }
                }
            }

            // Each Insert at index 0 goes in front of the one before, so the final order is
            // SecurityPackageHeader, SecurityPackageSignature, SecurityPackageCertificate, then
            // the chosen components.
            activeTypes.Insert(0, new InstallComponentInfo
            {
                ComponentType = ComponentType.SecurityPackageCertificate,
                DataType = ComponentDataType.FilePath,
            });

            activeTypes.Insert(0, new InstallComponentInfo
            {
                ComponentType = ComponentType.SecurityPackageSignature,
                DataType = ComponentDataType.FilePath,
            });

            activeTypes.Insert(0, new InstallComponentInfo
            {
                ComponentType = ComponentType.SecurityPackageHeader,
                DataType = ComponentDataType.Stream,
            });

            // SystemConfiguration is the last component of every PV2 package built here.
            activeTypes.Add(new InstallComponentInfo
            {
                ComponentType = ComponentType.SystemConfiguration,
                DataType = ComponentDataType.Stream
            });

            // The fourth argument is false only for all-in-one installations; what it changes is
            // decided by NextGenPackageGenerator.
            NextGenPackageGenerator.CreatePackageFile<PV2InstallComponent>(
                this,
                installType,
                !ConfigurationService.IsAllInstallation,
                activeTypes,
                stream,
                cancellationTokenSource);

            return;
        }

        /// <summary>
        /// Rewinds the stream, so callers may pass it at any position, and accepts only install
        /// packages by header type ID; anything else throws InvalidOperationException before any
        /// temp file is made.
        /// </summary>
        public override void LoadInstall(Stream fileStream)
        {
            var localFileStream = fileStream;
            localFileStream.Seek(0, SeekOrigin.Begin);
            (var header, _) = NextGenPackageUtility.GetHeaderDataFromBytes(localFileStream);
            if (header.TypeID != NextGenPackageUtility.BinaryIdentifierInstallPackage)
            {
                throw new InvalidOperationException(
                    "This platform only supports loading *.pv1 or *.pv2 formatted packages");
            }

            string tempFile = null;
            Stream repackFileStream = null;
            // Asymmetric packages with a structure version other than 1 are first rewritten in
            // clear format into a temp file, using the signing certificate whose serial number the
            // configuration stores; the upload then reads that copy instead of the caller's
            // stream.
            if (header.SecurityMode.HasFlag(SecurityModes.Asymmetric) && header.PackageStructureVersion != 1)
            {
                tempFile = ConfigurationPath.GetTempFileName();
                repackFileStream = new FileStream(tempFile, FileMode.OpenOrCreate);
                X509Certificate2 previouslyAddedCertificateFile =
                    ConfigurationService.GetSigningCertificateBySerialNumber(ConfigurationService.CurrentConfiguration.ConfigurationInformation.SigningCertificateSerialNumber, true);
                NextGenPackageUtility.RepackPV2ClearFormat(localFileStream, repackFileStream, null, previouslyAddedCertificateFile);
                localFileStream = repackFileStream;
            }

            // using accepts a null repackFileStream, so the unrepacked path shares this block; the
            // repacked stream is closed at its end, before its temp file is deleted below, since
            // deleting a file still held open can fail.
            using (repackFileStream)
            {
                var temporaryFilePath = ConfigurationPath.GetTempFileName();
                using (FileStream outputFileStream = new FileStream(temporaryFilePath, FileMode.OpenOrCreate))
                {
                    ConfigurationService.DisplayStatus(0, "Preparing Package For Upload...");
                    // The selected conduit writes its upload form of the package into a second
                    // temp file and then sends that file; both calls use the conduit selected on
                    // the current configuration's hardware definition.
                    ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit.CreateUploadFile(outputFileStream, localFileStream, string.Empty);
                    ConfigurationService.DisplayStatus(0, "Beginning Package Upload...");
                    ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit.SendInstall(outputFileStream);
                }
                // The upload file is deleted only after the inner using block has closed its
                // stream.
                File.Delete(temporaryFilePath);
            }

            if (tempFile != null)
            {
                File.Delete(tempFile);
            }
        }

        /// <summary>
        /// Returns the PowerToolsSoftware path, PTSW-{DefinitionName}.zip in the configuration's
        /// package directory.
        /// </summary>
        public string GetProductionInstallPath()
        {
            return OnGetInstallWorkingFilePath(IxtaTixPackageTypes.PowerToolsSoftware);
        }

        /// <summary>
        /// Builds the output path in the package directory named after the configuration file. The
        /// extension is the Factory one for all-in-one installations and the Full one otherwise, so
        /// Production becomes updateProduction plus that extension; Factory, PowerToolsSoftware and
        /// PV2Support use fixed names, and unlisted types return an empty string.
        /// </summary>
        protected override string OnGetInstallWorkingFilePath(IxtaTixPackageTypes installType)
        {
            var itemPath = ConfigurationPath.GetPackageDirectory(ConfigurationService.CurrentConfiguration.FileNameWithoutExtension);

            var extension = ConfigurationService.IsAllInstallation ? PackageTypeExtensions.GetFileExtension(PackageType.Factory) : PackageTypeExtensions.GetFileExtension(PackageType.Full);

            if (installType == IxtaTixPackageTypes.Full)
            {
                return Path.Combine(itemPath, $"update{extension}");
            }

            if (installType == IxtaTixPackageTypes.Factory)
            {
                return Path.Combine(itemPath, BootloaderFilename);
            }

            if (installType == IxtaTixPackageTypes.FullButCpldOnly)
            {
                return Path.Combine(itemPath, $"updateFull{extension}");
            }

            if (installType == IxtaTixPackageTypes.Production)
            {
                return Path.Combine(itemPath, $"updateProduction{extension}");
            }

            if (installType == IxtaTixPackageTypes.PowerToolsSoftware)
            {
                return Path.Combine(itemPath, $"PTSW-{DefinitionName}.zip");
            }

            if (installType == IxtaTixPackageTypes.NiosIIQspiFlash)
            {
                return Path.Combine(itemPath, $"LoaderOnly{extension}");
            }

            if (installType == IxtaTixPackageTypes.PV2Support)
            {
                return Path.Combine(itemPath, "PV2Support.pv1");
            }

            return string.Empty;
        }

        /// <summary>
        /// Builds a startup image of 64 KiB (0x10000) aligned regions: a 16-byte header, a table of
        /// six 16-byte entries holding type, start offset, length and CRC, and 0xff padding up to
        /// 0x10000. Region 0 holds the serialized LogoConfiguration, region 1 stays empty, regions
        /// 2 to 4 hold three identical copies of the framed start data, and region 5 holds the
        /// image bytes.
        /// </summary>
        private static MemoryStream CreateStartupConfigurationComponent()
        {
            MemoryStream stream = new MemoryStream();

            MemoryStream logoImagesStream = new MemoryStream();

            LogoConfiguration logoConfiguration = new LogoConfiguration();
            ScreenApplicationInformation screenInfo = ConfigurationService.CurrentConfiguration.GaugeAppConfiguration.ScreenApplicationInfo;
            // With rotation on, every non-empty image becomes a frame of one logo, repeating
            // unless RunToComplete is set; otherwise each non-empty image becomes its own logo,
            // indexed 0, 1, 2 in collection order.
            if (screenInfo.RotateBootLogo)
            {
                LogoConfiguration.Logo logo = new LogoConfiguration.Logo()
                                              {
                                                  Index = 0,
                                                  Repeated = !screenInfo.RunToComplete,
                                                  StartDelay = (uint)screenInfo.BootLogoStartDelayMS,
                                                  ImageType = screenInfo.UseJPEGImages
                                                                   ? LogoConfiguration.Logo.ImageTypeEnum.Jpeg
                                                                   : LogoConfiguration.Logo.ImageTypeEnum.Png
                                              };
                foreach (ScreenApplicationBootLogo item in screenInfo.RotateBootLogoCollection)
                {
                    if (item.DeviceBootImageInstance != ImageInstance.Empty)
                    {
                        AddImageToLogo(logoImagesStream, screenInfo, logo, item);
                    }
                }

                logoConfiguration.Logos.Add(logo);
            }
            else
            {
                uint logoIndex = 0;
                foreach (ScreenApplicationBootLogo item in screenInfo.RotateBootLogoCollection)
                {
                    if (item.DeviceBootImageInstance != ImageInstance.Empty)
                    {
                        LogoConfiguration.Logo logo = new LogoConfiguration.Logo()
                                                      {
                                                          Index = logoIndex++,
                                                          Repeated = false,
                                                          StartDelay = (uint)screenInfo.BootLogoStartDelayMS,
                                                          ImageType = screenInfo.UseJPEGImages ? LogoConfiguration.Logo.ImageTypeEnum.Jpeg : LogoConfiguration.Logo.ImageTypeEnum.Png
                                                      };

                        AddImageToLogo(logoImagesStream, screenInfo, logo, item);
                        logoConfiguration.Logos.Add(logo);
                    }
                }
            }

            // When no image was usable, a single 1x1 black PNG logo is added so the configuration
            // never has zero logos; its offset and size are measured around the save the same way
            // AddImageToLogo does.
            if (logoConfiguration.Logos.Count == 0)
            {
                LogoConfiguration.Logo logo = new LogoConfiguration.Logo
                {
                    Index = 0,
                    ImageType = LogoConfiguration.Logo.ImageTypeEnum.Png,
                };

                LogoConfiguration.Logo.LogoImage logoImage = new LogoConfiguration.Logo.LogoImage();

                Bitmap image = new Bitmap(1, 1, PixelFormat.Format32bppArgb);
                image.SetPixel(0, 0, Color.Black);

                var lastOffset = (uint)logoImagesStream.Length;

                image.Save(logoImagesStream, ImageFormat.Png);

                logoImage.ImageDataOffset = lastOffset;
                logoImage.ImageDataSize = (uint)logoImagesStream.Length - lastOffset;
                logo.Images.Add(logoImage);

                logoConfiguration.Logos.Add(logo);
            }

            // startData holds each startup application variable found in the programming
            // configuration with its initial value; lowestData has the same names with
            // Double.MaxValue and only sizes region 2.
            DynamicData startData = new DynamicData();
            DynamicData lowestData = new DynamicData();
            HardwareApplication startupApp = ConfigurationService.CurrentConfiguration.HardwareDefinition.Applications.FirstOrDefault(x => x.ApplicationType == ApplicationTypes.Startup);
            if (startupApp != null)
            {
                foreach (KeyValuePair<string, HardwareVariable> item in startupApp.Variables)
                {
                    // Variables are looked up by the hardware variable's VariableName; names
                    // missing from the programming configuration are skipped in both lists.
                    if (ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.FindByName(item.Value.VariableName) is Variable variable)
                    {
                        startData.Variables.Add(new DynamicData.VariableItem()
                                                {
                                                    Name = variable.Name,
                                                    Value = variable.InitialValue
                                                });

                        lowestData.Variables.Add(new DynamicData.VariableItem()
                                                 {
                                                     Name = variable.Name,
                                                     Value = Double.MaxValue
                                                 });
                    }
                }
            }

            using BinaryWriter writer = new BinaryWriter(stream, Encoding.UTF8, true);
            using var logoConfigurationStream = new MemoryStream();
            using var startDataStream = new MemoryStream();
            using var framedStartDataStream = new MemoryStream();

            Serializer.Serialize(logoConfigurationStream, logoConfiguration);
            Serializer.Serialize(startDataStream, startData);

            // totalSize is the 8 framing bytes plus the serialized length of the Double.MaxValue
            // copy. Example: if that copy serializes to 40 bytes, totalSize is 48, and a 30-byte
            // startData gives a 38-byte frame followed by 10 bytes of 0xff.
            int totalSize = 8;
            using (var maxValueDataStream = new MemoryStream())
            {
                Serializer.Serialize(maxValueDataStream, lowestData);
                totalSize = totalSize + (int)maxValueDataStream.Length;
            }

            // Frame layout: a 4-byte length from BitConverter in machine byte order, the
            // serialized startData, then the 4-byte CRC of that data.
            framedStartDataStream.Write(BitConverter.GetBytes((uint)startDataStream.Length), 0, 4);
            framedStartDataStream.Write(startDataStream.ToArray(), 0, (int)startDataStream.Length);
            var crc = Crc32.CalculateCrc32(startDataStream);
            framedStartDataStream.Write(BitConverter.GetBytes(crc), 0, 4);

            // internalCrc covers the frame padded with 0xff to totalSize; since each written copy
            // is followed by 0xff padding, the first totalSize bytes of regions 2 to 4 are exactly
            // those bytes.
            uint internalCrc;
            using (var secondComponent = new MemoryStream())
            {
                secondComponent.Write(framedStartDataStream.ToArray(), 0, (int)framedStartDataStream.Length);

                int spare = totalSize - (int)secondComponent.Length;
                secondComponent.Write(Enumerable.Repeat((byte)0xff, spare).ToArray(), 0, spare);

                internalCrc = Crc32.CalculateCrc32(secondComponent);
            }


            // With UTF-8, the four ASCII characters take four bytes, and the int and the two uint
            // values add four bytes each, so the header is 16 bytes.
            writer.Write("LOGO".ToCharArray());
            writer.Write(6);
            writer.Write(0xffffffff);
            writer.Write(0xffffffff);

            // Despite its name, size carries each region's start offset, and each step adds enough
            // whole 64 KiB blocks to pass the previous region's length: a 300-byte logo
            // configuration and start data under 64 KiB give starts 0x10000, 0x20000, 0x30000,
            // 0x40000, 0x50000 and 0x60000.
            int type = 0;
            int offset = 0x10000;
            int size = offset;
            int length = (int)logoConfigurationStream.Length;
            uint dataCrc = Crc32.CalculateCrc32(logoConfigurationStream);
            writer.Write(type);
            writer.Write(size);
            writer.Write(length);
            writer.Write(dataCrc);

            // Region 1 is declared with zero length and zero CRC; its successor still advances one
            // block, because 0 / offset + 1 is 1.
            type = 1;
            size += offset * ((length / offset) + 1);
            length = 0;
            dataCrc = 0;
            writer.Write(type);
            writer.Write(size);
            writer.Write(length);
            writer.Write(dataCrc);

            type = 2;
            size += offset * ((length / offset) + 1);
            length = totalSize;
            dataCrc = internalCrc;
            writer.Write(type);
            writer.Write(size);
            writer.Write(length);
            writer.Write(dataCrc);

            // Regions 3 and 4 reuse region 2's length and CRC, as they receive the same frame
            // bytes.
            type = 3;
            size += offset * ((length / offset) + 1);
            writer.Write(type);
            writer.Write(size);
            writer.Write(length);
            writer.Write(dataCrc);

            type = 4;
            size += offset * ((length / offset) + 1);
            writer.Write(type);
            writer.Write(size);
            writer.Write(length);
            writer.Write(dataCrc);

            // Region 5 is the concatenated image data that each LogoImage addresses through
            // ImageDataOffset and ImageDataSize.
            type = 5;
            size += offset * ((length / offset) + 1);
            length = (int)logoImagesStream.Length;
            dataCrc = Crc32.CalculateCrc32(logoImagesStream);
            writer.Write(type);
            writer.Write(size);
            writer.Write(length);
            writer.Write(dataCrc);

            // Pads the header and entry table, 112 bytes together, with 0xff up to the first
            // region at 0x10000.
            writer.Write(Enumerable.Repeat((byte)0xff, offset - (int)writer.BaseStream.Length).ToArray());

            // First Copy Logo Data
            writer.Write(logoConfigurationStream.ToArray());
            // Rounding uses length / offset + 1, so a length already on a block boundary still
            // gains a whole block of 0xff; the table offsets use the same formula, which keeps
            // data and table in step.
            long bytesToAdd = offset * ((writer.BaseStream.Length / offset) + 1);
            writer.Write(Enumerable.Repeat((byte)0xff, (int)bytesToAdd - (int)writer.BaseStream.Length).ToArray());

            // Second Copy Startup Variables
            bytesToAdd = offset * ((writer.BaseStream.Length / offset) + 1);
            // Nothing is written before this padding, so it only fills the empty region 1 with
            // 0xff and reaches the region 2 boundary.
            writer.Write(Enumerable.Repeat((byte)0xff, (int)bytesToAdd - (int)writer.BaseStream.Length).ToArray());

            // The same frame bytes go into regions 2, 3 and 4, each padded with 0xff to the next
            // block boundary.
            var bytesToWrite = framedStartDataStream.ToArray();
            writer.Write(bytesToWrite);
            bytesToAdd = offset * ((writer.BaseStream.Length / offset) + 1);
            writer.Write(Enumerable.Repeat((byte)0xff, (int)bytesToAdd - (int)writer.BaseStream.Length).ToArray());

            // Third Copy Startup Variables
            writer.Write(bytesToWrite);
            bytesToAdd = offset * ((writer.BaseStream.Length / offset) + 1);
            writer.Write(Enumerable.Repeat((byte)0xff, (int)bytesToAdd - (int)writer.BaseStream.Length).ToArray());

            // for backup
            writer.Write(bytesToWrite);
            bytesToAdd = offset * ((writer.BaseStream.Length / offset) + 1);
            writer.Write(Enumerable.Repeat((byte)0xff, (int)bytesToAdd - (int)writer.BaseStream.Length).ToArray());

            // The image bytes go last, at region 5, and the file ends on a block boundary.
            writer.Write(logoImagesStream.ToArray());
            bytesToAdd = offset * ((writer.BaseStream.Length / offset) + 1);
            writer.Write(Enumerable.Repeat((byte)0xff, (int)bytesToAdd - (int)writer.BaseStream.Length).ToArray());


            // The image buffer was not declared with using, so it is disposed here; the returned
            // stream is rewound and belongs to the caller.
            logoImagesStream.Dispose();
            stream.Seek(0, SeekOrigin.Begin);
            return stream;
        }

        /// <summary>
        /// Appends one frame to logo: decodes the stored image, rotates the bitmap by the screen
        /// orientation (90, 180 or 270; other values leave it unrotated), then appends it to the
        /// shared stream as JPEG at the configured compression or as 32-bit data from
        /// ImageInstance.ProcessImage, recording the frame's offset and byte count and using
        /// AnimationDelay as its duration.
        /// </summary>
        private static void AddImageToLogo(MemoryStream logoImagesStream, ScreenApplicationInformation screenInfo, LogoConfiguration.Logo logo, ScreenApplicationBootLogo item)
        {
            LogoConfiguration.Logo.LogoImage logoImage = new LogoConfiguration.Logo.LogoImage() { Duration = (uint)item.AnimationDelay };
            using (MemoryStream memoryStream = new MemoryStream(item.DeviceBootImageInstance.ImageBytes))
            {
                Image image = Image.FromStream(memoryStream);
                Bitmap bitmap = image as Bitmap;
                if (screenInfo.Orientation == 90)
                {
                    bitmap.RotateFlip(RotateFlipType.Rotate90FlipNone);
                }
                else if (screenInfo.Orientation == 180)
                {
                    bitmap.RotateFlip(RotateFlipType.Rotate180FlipNone);
                }
                else if (screenInfo.Orientation == 270)
                {
                    bitmap.RotateFlip(RotateFlipType.Rotate270FlipNone);
                }

                var currentFrameOffset = (uint)logoImagesStream.Length;

                if (screenInfo.UseJPEGImages)
                {
                    JPEGHelperFunctions.SaveJPEG(bitmap, logoImagesStream, screenInfo.JPEGCompressionLevel);
                }
                else
                {
                    byte[] logoAsBytes = ImageInstance.ProcessImage(bitmap, "32", false, false);
                    logoImagesStream.Write(logoAsBytes, 0, logoAsBytes.Length);
                }

                logoImage.ImageDataOffset = currentFrameOffset;
                logoImage.ImageDataSize = (uint)logoImagesStream.Length - currentFrameOffset;

                // The bitmap is already rotated, so for 90 and 270 the screen's height stands in
                // for its width when centering. Example: an 800x480 screen at 0 with a 200x100
                // image gives X 300, Y 190; at 90 the image is 100x200, so X = 240 - 50 = 190 and
                // Y = 400 - 100 = 300.
                if (screenInfo.Orientation == 90 ||
                    screenInfo.Orientation == 270)
                {
                    logoImage.XPosition = screenInfo.Height / 2 - bitmap.Width / 2;
                    logoImage.YPosition = screenInfo.Width / 2 - bitmap.Height / 2;
                }
                else
                {
                    logoImage.XPosition = screenInfo.Width / 2 - bitmap.Width / 2;
                    logoImage.YPosition = screenInfo.Height / 2 - bitmap.Height / 2;
                }

                logo.Images.Add(logoImage);
            }
        }

        /// <summary>
        /// Serializes the hardware model with JsonConvert's default settings, which the
        /// HardwareDefinition constructor sets, and returns the UTF-8 bytes in a stream positioned
        /// at 0.
        /// </summary>
        public MemoryStream CreateHardwareDefinitionJSON()
        {
            string jsonConfiguration = JsonConvert.SerializeObject(HardwareModel, Formatting.Indented);
            return new MemoryStream(Encoding.UTF8.GetBytes(jsonConfiguration));
        }

        /// <summary>
        /// Builds the HardwareConfiguration protobuf: the Bluetooth and internal controller parts
        /// are fresh copies without firmware, the maps and IO parts are used as they are. The
        /// returned stream is left positioned after the data, so readers must seek to 0 first.
        /// </summary>
        public MemoryStream CreateHardwareConfiguration()
        {
            HardwareConfiguration pvConfig = new HardwareConfiguration()
                                             {
                                                 BluetoothConfig = CreateBluetoothHardwareConfiguration(false, IxtaTixPackageTypes.FullButCpldOnly),
                                                 InternalControllerConfig = CreateInternalControllerConfig(false),
                                                 MapsConfig = HardwareConfiguration.MapsConfig,
                                                 IoConfig = HardwareConfiguration.IoConfig
                                             };

            MemoryStream stream = new MemoryStream();
            Serializer.Serialize(stream, pvConfig);
            return stream;
        }

        /// <summary>
        /// Serializes the Bluetooth configuration built for installType; like
        /// CreateHardwareConfiguration it returns the stream without rewinding it.
        /// </summary>
        private MemoryStream CreateBluetoothInstallComponent(bool includeFirmware, IxtaTixPackageTypes installType)
        {
            BluetoothHardwareConfiguration config = CreateBluetoothHardwareConfiguration(includeFirmware, installType);
            MemoryStream stream = new MemoryStream();
            Serializer.Serialize(stream, config);
            return stream;
        }

        /// <summary>
        /// Copies the model's Bluetooth configuration through a protobuf serialize and deserialize
        /// round trip, so the edits below never reach HardwareModel. The authentication coprocessor
        /// path depends only on the MFi type: Tiger uses i2c5, every other type i2c1.
        /// </summary>
        private BluetoothHardwareConfiguration CreateBluetoothHardwareConfiguration(bool includeFirmware, IxtaTixPackageTypes installType)
        {
            var configuration = HardwareModel.HardwareConfiguration.BluetoothConfig;
            BluetoothHardwareConfiguration newConfig;
            using MemoryStream configStream = new MemoryStream();
            Serializer.Serialize(configStream, configuration);
            configStream.Seek(0, SeekOrigin.Begin);
            newConfig = Serializer.Deserialize<BluetoothHardwareConfiguration>(configStream);

            if (OTP.OtpMfi == MfiType.Tiger)
            {
                newConfig.AuthenticationCoprocessorPath = "/dev/i2c5";
            }
            else
            {
                newConfig.AuthenticationCoprocessorPath = "/dev/i2c1";
            }

            // Only RedpineBlaster radios get per-device firmware; the index passed down is the
            // device's position in newConfig.Devices.
            if (HardwareModel.OTP.OtpBluetooth == BluetoothType.RedpineBlasterBlaster)
            {
                foreach (BluetoothDeviceConfiguration device in newConfig.Devices)
                {
                    OnCreateBTFirmwareConfig(newConfig.Devices.IndexOf(device), device, includeFirmware, installType);
                }
            }

            return newConfig;
        }

        /// <summary>
        /// Does nothing unless includeFirmware is set. Then every device gets the minidriver,
        /// device 0 gets the phone firmware and later devices the headset firmware, except in
        /// PowerToolsSoftware packages, where every device gets the phone firmware. Example: two
        /// devices in a Full package get phone, then headset.
        /// </summary>
        protected virtual void OnCreateBTFirmwareConfig(int deviceIndex, BluetoothDeviceConfiguration device, bool includeFirmware, IxtaTixPackageTypes installType)
        {
            if (includeFirmware)
            {
                device.FirmwareMiniDriverData = HardwareResourceManager.GetStandardColorBinaryResource("minidriver_20721B1_uart");
                if (deviceIndex != 0 && installType != IxtaTixPackageTypes.PowerToolsSoftware)
                {
                    device.FirmwareData = HardwareResourceManager.GetStandardColorBinaryResource("FirmwareHeadsetB2");
                }
                else
                {
                    device.FirmwareData = HardwareResourceManager.GetStandardColorBinaryResource("FirmwarePhoneB2");
                }
            }
        }

        /// <summary>
        /// Writes the configuration tar for packageType into a new temp file and returns that file
        /// stream rewound to 0; the caller owns the stream, and the temp file is not removed here.
        /// </summary>
        public static Stream CreateConfigurationFile(IxtaTixPackageTypes packageType, CancellationTokenSource cancellationTokenSource)
        {
            var tarFile = new FileStream(ConfigurationPath.GetTempFileName(), FileMode.Create);
            TarFileGenerator.CreateTarFile(tarFile, packageType, cancellationTokenSource);
            tarFile.Seek(0, SeekOrigin.Begin);
            return tarFile;
        }

        /// <summary>
        /// Builds the file system image. It needs a FileSystem resource location whose third field
        /// is a folder under the firmware channel's local path; without one it returns null and the
        /// component is left out.
        /// </summary>
        private Stream CreateFileSystemPackage(IxtaTixPackageTypes installType, CancellationTokenSource cancellationTokenSource)
        {
            ResourceLocation.TryGetValue(ComponentType.FileSystem, out string resourceLocation);
            if (resourceLocation == null)
            {
                return null;
            }
            string[] pathInformation = resourceLocation.Split(',');
            string resourcePath = Path.Combine(IxtaTixSparkService.GetChannelLocalPath("PowerView Display Firmware"), pathInformation[2]);


            // Full and PowerToolsSoftware packages carry only the configuration tar, not the
            // merged firmware image.
            if (installType == IxtaTixPackageTypes.Full || installType == IxtaTixPackageTypes.PowerToolsSoftware)
            {
                return CreateConfigurationFile(installType, cancellationTokenSource);
            }
            List<Stream> streamPackages = new List<Stream>();

            // Loader-only and PV2Support images start from the bootloader package alone; every
            // other type loads the full list from GetFileSystemPackages.
            if (installType == IxtaTixPackageTypes.NiosIIQspiFlash || installType == IxtaTixPackageTypes.PV2Support)
            {
                byte[] rawDataBytes = File.ReadAllBytes(Path.Combine(resourcePath, BootloaderPackage));
                streamPackages.Add(new MemoryStream(rawDataBytes));
            }
            else
            {
                // First load the default packages.
                GetFileSystemPackages(streamPackages, resourcePath);
            }

            // Then combine the packages, later files replacing earlier duplicates.

            var aggregatedFiles = new Dictionary<string, byte[]>();
            var manifest = new IxtaTix.Core.NextGenPackage.FileSystem.Manifest();

            // Packages are merged in list order, so a path found in a later package replaces the
            // earlier bytes. The manifest gets one entry per extracted file per package, so a path
            // repeated across packages is listed once for each, each entry with its own hash.
            foreach (var stream in streamPackages)
            {
                stream.Seek(0, SeekOrigin.Begin);
                var fileInformation = TarUtilities.ExtractTARGZFileToDictionary(stream, cancellationTokenSource: cancellationTokenSource);
                foreach (KeyValuePair<string, byte[]> item in fileInformation)
                {
                    // PrepareFileForDevice may rewrite a few media files, but the MD5 below is
                    // taken over the bytes as extracted.
                    aggregatedFiles[item.Key] = PrepareFileForDevice(item.Value, item.Key);

                    // Hex text of the MD5: two lowercase characters per byte via the x2 format, 32
                    // characters in all.
                    byte[] hashValue = MD5.HashData(item.Value);
                    StringBuilder sBuilder = new StringBuilder();
                    for (int j = 0; j < hashValue.Length; j++)
                    {
                        sBuilder.Append(hashValue[j].ToString("x2"));
                    }

                    manifest.Files.Add(new IxtaTix.Core.NextGenPackage.FileSystem.ManifestFile()
                                       {
                                           DestPath = item.Key,
                                           MD5 = sBuilder.ToString()
                                       });
                }
            }

            // The manifest becomes a file of the image itself, as indented JSON, added after the
            // firmware packages and before the configuration overlay.
            aggregatedFiles["nvdata/filesystem.manifest.json"] = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(manifest, Formatting.Indented));

            // Next add in the new filesystem
            if (installType != IxtaTixPackageTypes.NiosIIQspiFlash)
            {
                // Files from the configuration tar replace same-named firmware files; the
                // loader-only image skips this step and carries no configuration.
                var configurationDictionary = TarUtilities.ExtractTARGZFileToDictionary(CreateConfigurationFile(installType, cancellationTokenSource), cancellationTokenSource: cancellationTokenSource);
                foreach (KeyValuePair<string, byte[]> item in configurationDictionary)
                {
                    aggregatedFiles[item.Key] = item.Value;
                }
            }

            // Lastly make the stream to deploy to the device
            MemoryStream memoryStream = new MemoryStream();
            // PackTarFile writes into memoryStream; wrapping its ToArray in a new stream returns
            // exactly the packed bytes, positioned at 0.
            TarUtilities.PackTarFile(memoryStream, aggregatedFiles, cancellationTokenSource);

            return new MemoryStream(memoryStream.ToArray());
        }

        /// <summary>
        /// Order matters: CreateFileSystemPackage lets later packages replace earlier ones, so the
        /// bootloader package is the base and mapsapp, added only with maps features, overrides
        /// everything before it. Each file must exist in the folder, or File.ReadAllBytes throws;
        /// overrides can supply a different list.
        /// </summary>
        protected internal virtual void GetFileSystemPackages(List<Stream> packages, string resourceLocation)
        {
            packages.Add(new MemoryStream(File.ReadAllBytes(Path.Combine(resourceLocation, BootloaderPackage))));
            packages.Add(new MemoryStream(File.ReadAllBytes(Path.Combine(resourceLocation, "m2os.tar.gz"))));
            packages.Add(new MemoryStream(File.ReadAllBytes(Path.Combine(resourceLocation, "coreapps.tar.gz"))));
            packages.Add(new MemoryStream(File.ReadAllBytes(Path.Combine(resourceLocation, "btapps.tar.gz"))));
            packages.Add(new MemoryStream(File.ReadAllBytes(Path.Combine(resourceLocation, "dvapps.tar.gz"))));
            packages.Add(new MemoryStream(File.ReadAllBytes(Path.Combine(resourceLocation, "media.tar.gz"))));
            packages.Add(new MemoryStream(File.ReadAllBytes(Path.Combine(resourceLocation, "storyboard.tar.gz"))));

            if (HardwareModel.SystemCapabilities.SupportsMapsFeatures)
            {
                packages.Add(new MemoryStream(File.ReadAllBytes(Path.Combine(resourceLocation, "mapsapp.tar.gz"))));
            }
        }

        /// <summary>
        /// Returns fileData unchanged except for three media files. In iap2.cfg each placeholder
        /// &lt;Name&gt; becomes the default value of the reserved string with that name, and the
        /// charging current limit placeholder becomes that variable's integer initial value;
        /// placeholders without a match stay in the text.
        /// </summary>
        private byte[] PrepareFileForDevice(byte[] fileData, string fileName)
        {
            byte[] result = fileData;

            if (fileName.Equals("os/media/iap2.cfg"))
            {
                var iap2File = Encoding.UTF8.GetString(fileData);

                List<string> reservedStrings =
                [
                    "Bluetooth.Device.Name",
                    "Bluetooth.Model.Name",
                    "Media.iAP.ManufacturerName",
                    "Version.ConfigTool.Version",
                    "Media.iAP.HardwareVersion",
                    "Bluetooth.iAP.ProductPlanUid",
                    "Media.iAP.AppLaunch.Enable",
                    "Media.iAP.DevAudio.Enable",
                    "Media.iAP.MediaLib.Enable",
                    "Media.iAP.NowPlaying.Enable",
                    "Media.iAP.EAP.Enable",
                    "Media.iAP.IosAppProtocol",
                    "Media.iAP.IosAppBundleId",
                    "Media.iAP.HID.MediaRemote",
                    "Media.iAP.Commands.PlayResume",
                    "Media.iAP.Commands.PlayCollection",
                    "Media.iAP.Commands.PlayTracks",
                    "Media.iAP.Commands.PlayAll",
                ];

                foreach (var reservedString in reservedStrings)
                {
                    var reserved = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings.FirstOrDefault(x => x.Name == reservedString);
                    if (reserved != null)
                        iap2File = iap2File.Replace($"<{reservedString}>", reserved.DefaultValue);
                }

                var variableName = "Media.iAP.IosChargingCurrentLimit";
                var variable = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.FirstOrDefault(x => x.Name == variableName);
                if (variable != null)
                {
                    iap2File = iap2File.Replace($"<{variableName}>", $"{variable.InitialValueInt}");
                }

                result = Encoding.UTF8.GetBytes(iap2File);
            }

            // The rules scripts are patched only when MFi is enabled. Each placeholder becomes an
            // mm-ipod command line whose i2c settings follow the MFi type; any MFi type other than
            // Apple, Tiger or Cypress throws InvalidDataException.
            if (OTP.OtpMfi != MfiType.Disabled)
            {
                if (fileName.Equals("os/media/rules.lua"))
                {
                    var rulesFile = Encoding.UTF8.GetString(fileData);
                    string iosHostString = string.Empty;

                    if (OTP.OtpMfi == MfiType.Apple)
                    {
                        iosHostString =
                            "mm-ipod -d iap2,config=/etc/mm/iap2.cfg,probe,ppsdir=/pps/services/multimedia/ipod0 -a i2c,addr=0x11,path=/dev/i2c1,variant20c -t usbhost,busno=$(busno),devno=$(devno),path=/dev/io-usb/io-usb,audio=/dev/snd/ipod0";
                    }
                    else if (OTP.OtpMfi == MfiType.Tiger)
                    {
                        iosHostString =
                            "mm-ipod -d iap2,config=/etc/mm/iap2.cfg,probe,ppsdir=/pps/services/multimedia/ipod0 -a i2c,addr=0x10,path=/dev/i2c5,variant20c -t usbhost,busno=$(busno),devno=$(devno),path=/dev/io-usb/io-usb,audio=/dev/snd/ipod0";
                    }
                    else if (OTP.OtpMfi == MfiType.Cypress)
                    {
                        iosHostString =
                            "mm-ipod -d iap2,config=/etc/mm/iap2.cfg,probe,ppsdir=/pps/services/multimedia/ipod0 -a i2c,addr=0x10,path=/dev/i2c1,variant20c -t usbhost,busno=$(busno),devno=$(devno),path=/dev/io-usb/io-usb,audio=/dev/snd/ipod0";
                    }
                    else
                    {
                        throw new InvalidDataException("Invalid MFi type configured in OTP.");
                    }

                    rulesFile = rulesFile.Replace("<mm-ipod>", iosHostString);

                    result = Encoding.UTF8.GetBytes(rulesFile);
                }

                // The OTG script gets both a USB host and a USB device command line, one per
                // placeholder; the host line differs from the rules.lua one in using the OTG
                // io-usb path.
                if (fileName.Equals("os/media/rules_otg.lua"))
                {
                    var rulesFile = Encoding.UTF8.GetString(fileData);
                    string iosHostString = string.Empty;
                    string iosDeviceString = string.Empty;

                    if (OTP.OtpMfi == MfiType.Apple)
                    {
                        iosHostString =
                            "mm-ipod -d iap2,config=/etc/mm/iap2.cfg,probe,ppsdir=/pps/services/multimedia/ipod0 -a i2c,addr=0x11,path=/dev/i2c1,variant20c -t usbhost,busno=$(busno),devno=$(devno),path=/dev/otg/io-usb,audio=/dev/snd/ipod0";
                        iosDeviceString =
                            "mm-ipod -d iap2,config=/etc/mm/iap2.cfg,ppsdir=/pps/services/multimedia/ipod0 -a i2c,addr=0x11,path=/dev/i2c1,variant20c -t usbdevice,path=/dev/otg/io-usb-dcd";
                    }
                    else if (OTP.OtpMfi == MfiType.Tiger)
                    {
                        iosHostString =
                            "mm-ipod -d iap2,config=/etc/mm/iap2.cfg,probe,ppsdir=/pps/services/multimedia/ipod0 -a i2c,addr=0x10,path=/dev/i2c5,variant20c -t usbhost,busno=$(busno),devno=$(devno),path=/dev/otg/io-usb,audio=/dev/snd/ipod0";
                        iosDeviceString =
                            "mm-ipod -d iap2,config=/etc/mm/iap2.cfg,ppsdir=/pps/services/multimedia/ipod0 -a i2c,addr=0x10,path=/dev/i2c5,variant20c -t usbdevice,path=/dev/otg/io-usb-dcd";

                    }
                    else if (OTP.OtpMfi == MfiType.Cypress)
                    {
                        iosHostString =
                            "mm-ipod -d iap2,config=/etc/mm/iap2.cfg,probe,ppsdir=/pps/services/multimedia/ipod0 -a i2c,addr=0x10,path=/dev/i2c1,variant20c -t usbhost,busno=$(busno),devno=$(devno),path=/dev/otg/io-usb,audio=/dev/snd/ipod0";
                        iosDeviceString =
                            "mm-ipod -d iap2,config=/etc/mm/iap2.cfg,ppsdir=/pps/services/multimedia/ipod0 -a i2c,addr=0x10,path=/dev/i2c1,variant20c -t usbdevice,path=/dev/otg/io-usb-dcd";
                    }
                    else
                    {
                        throw new InvalidDataException("Invalid MFi type configured in OTP.");
                    }

                    rulesFile = rulesFile.Replace("<mm-ipod-host>", iosHostString);
                    rulesFile = rulesFile.Replace("<mm-ipod-device>", iosDeviceString);

                    result = Encoding.UTF8.GetBytes(rulesFile);
                }


            }


            return result;
        }

        /// <summary>
        /// Produces the bootloader ELF for Factory packages and the Boot component: reads the
        /// bootloader package from the folder named by the third field of BootloaderFirmwareInfo,
        /// takes the entry app/ plus BootloaderFilename (a missing entry throws
        /// KeyNotFoundException), and rewrites the PVsignature section in place.
        /// </summary>
        private MemoryStream CreateBootloaderFile()
        {
            var pathInformation = BootloaderFirmwareInfo.Split(',');
            string resourcePath = Path.Combine(IxtaTixSparkService.GetChannelLocalPath("PowerView Display Firmware"),
                pathInformation[2], BootloaderPackage);
            byte[] tarBytes = File.ReadAllBytes(resourcePath);
            var resourceDefinitions = TarUtilities.ExtractTARGZFileToDictionary(new MemoryStream(tarBytes));

            string fileName = "app/" + BootloaderFilename;
            var loaderBytes = resourceDefinitions[fileName];

            int startOffset = 0;
            int sectionLength = 0;
            var dataFile = ELFReader.Load(new MemoryStream(
                loaderBytes
            ), false);

            // Only the offset and size of the section named PVsignature are kept; if several
            // sections had that name, the last one would win.
            foreach (ISection section in dataFile.Sections)
            {
                var currentSection = section as ProgBitsSection<uint>;
                if (section.Name == "PVsignature")
                {
                    startOffset = (int)currentSection!.Offset;
                    sectionLength = (int)currentSection.Size;
                }
            }

            Random rnd = new Random();

            // The 128-byte block is random apart from four bytes: the CRC from
            // Crc32.CalculateCrc32, given the whole loader plus the section's start and end, is
            // spread byte by byte into four fixed positions, in BitConverter byte order.
            byte[] signature = new byte[128];
            rnd.NextBytes(signature);

            // Update crc part of signature section
            var crc = BitConverter.GetBytes(Crc32.CalculateCrc32(loaderBytes, 0, loaderBytes.Length, startOffset, startOffset + sectionLength));
            signature[113] = crc[0];
            signature[89] = crc[1];
            signature[55] = crc[2];
            signature[80] = crc[3];
            // The block overwrites the first 128 bytes of the section, and a second 128-byte block
            // holding a fixed UTF-8 text, zero-padded or cut to fit, follows straight after, so
            // 256 bytes from the section start are replaced.
            Array.ConstrainedCopy(signature, 0, loaderBytes, startOffset, signature.Length);


            // finally write the user name after the signature
            byte[] unknown = new byte[128];
            var userNameBytes = Encoding.UTF8.GetBytes("replaceme@vendor.example");
            Array.ConstrainedCopy(userNameBytes, 0, unknown, 0, Math.Min(userNameBytes.Length, unknown.Length));

            Array.ConstrainedCopy(unknown, 0, loaderBytes, startOffset + signature.Length, unknown.Length);

            // The changed buffer is returned at position 0; nothing is written back to the package
            // file on disk.
            return new MemoryStream(loaderBytes);
        }

        /// <summary>
        /// Maps the configured PIC firmware choice to an embedded resource; the original power
        /// board choice and unknown values return null, so GetComponentData has no PicFirmware data
        /// for them. ExtractPICVersion below must stay in step with this mapping.
        /// </summary>
        public virtual Stream CreatePICFirmware()
        {
            return CommunicationCapabilities.PICFirmware switch
            {
                PICFirmware.PICMainPCBAWithOriginalPowerBoardFirmware => null,
                PICFirmware.PICMainPCBAWithJanusPowerBoardFirmware => new MemoryStream(Resources.pic24_ext_io_50),
                PICFirmware.PICMainPCBAWithPV780BPPowerBoardFirmware => new MemoryStream(Resources.pic24_ext_io_jdab_master),
                PICFirmware.PICPV780BPMasterFirmware => new MemoryStream(Resources.pic24_ext_io_pv780bp),
                PICFirmware.TEE6TOHSSpeedSensorFirmware => new MemoryStream(Resources.pic24_ext_io_tee_tohs_71),
                PICFirmware.GartedorRelayTestFirmware => new MemoryStream(Resources.pic24_ext_io_gartedor_test_99),
                _ => null
            };
        }

        /// <summary>
        /// Version text for each PIC firmware choice, matching CreatePICFirmware case for case;
        /// choices without firmware report "0".
        /// </summary>
        public override string ExtractPICVersion()
        {
            return CommunicationCapabilities.PICFirmware switch
            {
                PICFirmware.PICMainPCBAWithOriginalPowerBoardFirmware => "0",
                PICFirmware.PICMainPCBAWithJanusPowerBoardFirmware => "50",
                PICFirmware.PICMainPCBAWithPV780BPPowerBoardFirmware => "54",
                PICFirmware.PICPV780BPMasterFirmware => "64",
                PICFirmware.TEE6TOHSSpeedSensorFirmware => "71",
                PICFirmware.GartedorRelayTestFirmware => "99",
                _ => "0"
            };
        }

        /// <summary>
        /// Serializes a controller configuration that includes the firmware bytes and rewinds the
        /// stream before returning it.
        /// </summary>
        internal virtual Stream CreateInternalControllerFirmware()
        {
            InternalControllerConfiguration configuration = CreateInternalControllerConfig(true);
            MemoryStream memoryStream = new MemoryStream();
            Serializer.Serialize(memoryStream, configuration);
            memoryStream.Seek(0, SeekOrigin.Begin);
            return memoryStream;
        }

        /// <summary>
        /// Copies the model's internal controller configuration through a protobuf round trip so
        /// HardwareModel stays unchanged, then, if includeFirmware is set, fills FirmwareData from
        /// the InternalControllerFirmware resource location, which is null when no location is
        /// mapped.
        /// </summary>
        protected virtual InternalControllerConfiguration CreateInternalControllerConfig(bool includeFirmware)
        {
            var configuration = HardwareModel.HardwareConfiguration.InternalControllerConfig;
            InternalControllerConfiguration newConfig;
            using (MemoryStream configStream = new MemoryStream())
            {
                Serializer.Serialize(configStream, configuration);
                configStream.Seek(0, SeekOrigin.Begin);
                newConfig = Serializer.Deserialize<InternalControllerConfiguration>(configStream);
            }

            if (includeFirmware)
            {
                newConfig.FirmwareData = GetComponentBinaryResource(ComponentType.InternalControllerFirmware);
            }


            return newConfig;
        }

        /// <summary>
        /// Touch firmware follows the choice stored in the data of the programming application
        /// named Screen; a missing application, data of another type, or an unmapped choice gives
        /// null.
        /// </summary>
        internal virtual Stream CreateTouchFirmware()
        {
            var programmingApp = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Applications.FirstOrDefault(x => x.ApplicationName == "Screen");
            if (programmingApp != null)
            {
                if (programmingApp.ApplicationDataEntity is ScreenApplicationData application)
                {
                    return GetTouchTune(application.TouchFirmware);
                }
            }

            return null;
        }

        /// <summary>
        /// Maps each touch tune choice to an embedded resource, each call wrapping it in a new
        /// MemoryStream; unknown values give null.
        /// </summary>
        public static Stream GetTouchTune(CustomTouchFirmwareType touchTune) => touchTune switch
        {
            CustomTouchFirmwareType.ATTouchTuneCarabou => new MemoryStream(Resources.ATTouchTuneCaribou),
            CustomTouchFirmwareType.FW04400201B3 => new MemoryStream(Resources.FW04400201B3_I2C_B349_T13_CS_C84C),
            CustomTouchFirmwareType.FW04400301A0 => new MemoryStream(Resources.FW04400301A0_I2C_B349_T1_CS_E916),
            CustomTouchFirmwareType.FW04400401A9 => new MemoryStream(Resources.FW04400401A9_I2C_B349_T4_CS_94C5),
            CustomTouchFirmwareType.FW04400501A7 => new MemoryStream(Resources.FW04400501A7_I2C_B349_T5_CS_6BCA),
            CustomTouchFirmwareType.FW04400701A0 => new MemoryStream(Resources.FW04400701A0),
            CustomTouchFirmwareType.FW04400801A0 => new MemoryStream(Resources.FW04400801A0),
            CustomTouchFirmwareType.FW04401001A1 => new MemoryStream(Resources.FW04401001A1_I2C_B349_T1_CS__7A85),
            CustomTouchFirmwareType.FW04400601A1 => new MemoryStream(Resources.FW04400601A1),
            CustomTouchFirmwareType.ATTouchTuneSkinnyPeat => new MemoryStream(Resources.ATTouchTuneSkinnyPeat),
            CustomTouchFirmwareType.ATTouchTuneBlackLabel => new MemoryStream(Resources.ATTouchTuneBlackLabel),
            CustomTouchFirmwareType.ATTouchTuneBlackLabelSlowRegulationDetectors => new MemoryStream(Resources.ATTouchTuneBlackLabelLegacy),
            CustomTouchFirmwareType.ATTouchTuneScallywag => new MemoryStream(Resources.ATTouchTuneScallywag),
            CustomTouchFirmwareType.ATTouchTuneGlove2 => new MemoryStream(Resources.ATPatronGloveTouchTune),
            CustomTouchFirmwareType.HakuWaterReject => new MemoryStream(Resources.Haku_Water_Reject_No_Glove),
            CustomTouchFirmwareType.Prisoner12 => new MemoryStream(Resources.Prisoner12),
            CustomTouchFirmwareType.Prisoner15 => new MemoryStream(Resources.Prisoner15),
            CustomTouchFirmwareType.CosmoWaterReject => new MemoryStream(Resources.Cosmo_Water_Reject_No_Glove),
            CustomTouchFirmwareType.Touch640x512TaliskerTune1 => new MemoryStream(Resources.Touch640x512TaliskerTune1),
            _ => null
        };

        /// <summary>
        /// Package description for the OpenPV component: version from openPvCompatibilityVersion,
        /// name and platform qualifier from the current configuration, no security mode and no
        /// component list.
        /// </summary>
        public override Ahsoka.Installer.PackageInformation CreateOpenPVPackageInfo()
        {
            return new Ahsoka.Installer.PackageInformation()
                   {
                       Version = openPvCompatibilityVersion,
                       ApplicationType = Ahsoka.Installer.ApplicationType.Firmware,
                       PackageType = Ahsoka.Installer.PackageType.File,
                       PackageApplicationFolder = "",
                       PackageOutputDirectory = ".",
                       ExecCommand = "",
                       PackageName = ConfigurationService.CurrentConfiguration.ConfigurationName,
                       ApplicationVersion = ConfigurationService.ApplicationVersion,
                       DotNetInfo = null,
                       PackageStructureVersion = 1,
                       PlatformFamily = Ahsoka.System.PlatformFamily.SparkGp2,
                       PlatformQualifier = ConfigurationService.CurrentConfiguration.HardwareDefinition.DefinitionName,
                       SecurityMode = Ahsoka.Installer.SecurityModes.None,
                       Components = null,
                   };
        }


        #region Get Resources

        /// <summary>
        /// Returns the cached text for info if present; otherwise reads the resource named by info
        /// through GetResource, decodes it as UTF-8 and stores it in versionDatas before returning
        /// it.
        /// </summary>
        internal override string GetVersionResource(string info)
        {
            if (versionDatas.TryGetValue(info, out var data))
            {
                return data;
            }

            var resourceStream = GetResource(info).ToArray();
            return versionDatas[info] = Encoding.UTF8.GetString(resourceStream);
        }

        /// <summary>
        /// Resolves a component through ResourceLocation; a component with no entry gives null
        /// rather than an exception.
        /// </summary>
        public byte[] GetComponentBinaryResource(ComponentType component)
        {
            ResourceLocation.TryGetValue(component, out string resourceLocation);
            if (resourceLocation == null)
            {
                return null;
            }

            return GetBinaryResource(resourceLocation);
        }

        /// <summary>
        /// Parses the first field case-insensitively as a ResourceLocationType and loads the
        /// resource named by the third field from HardwareResourceManager. Example:
        /// StandardColorBinary,x,y loads y as a standard color binary. Other types, SparkBinary
        /// among them, give null, and an unknown type name makes Enum.Parse throw.
        /// </summary>
        public static byte[] GetBinaryResource(string infoString)
        {
            if (infoString == null)
            {
                return null;
            }

            var dataInfo = infoString.Split(',');
            var type = (ResourceLocationType)Enum.Parse(typeof(ResourceLocationType), dataInfo[0], true);
            if (type == ResourceLocationType.StandardColorBinary)
            {
                return HardwareResourceManager.GetStandardColorBinaryResource(dataInfo[2]);
            }
            else if (type == ResourceLocationType.ColorInternalBinary)
            {
                return HardwareResourceManager.GetColorInternalBinaryResource(dataInfo[2]);
            }
            else if (type == ResourceLocationType.BinaryResource)
            {
                return HardwareResourceManager.GetBinaryResource(dataInfo[2]);
            }

            return null;
        }

        /// <summary>
        /// The data of one install component: built from the configuration and the hardware
        /// model where this definition makes it, else the firmware resource the model names, else
        /// null (the component is then left out of the package).
        /// </summary>
        public Stream GetComponentData(ComponentType componentType, IxtaTixPackageTypes installType, CancellationTokenSource cancellationTokenSource)
        {
            // Only the default branch reads ResourceLocation, and only for keys it contains, so an
            // unmapped component type gives null instead of reaching GetSparkResource.
            switch (componentType)
            {
                case ComponentType.SystemConfiguration:
                    return CreateConfigurationFile(installType, cancellationTokenSource);
                case ComponentType.FileSystem:
                    return CreateFileSystemPackage(installType, cancellationTokenSource);
                // Both hardware configuration component types share one builder.
                case ComponentType.HardwareConfiguration:
                case ComponentType.HardwareConfigProto:
                    return CreateHardwareConfiguration();
                case ComponentType.PicFirmware:
                    return CreatePICFirmware();
                case ComponentType.TouchFirmware:
                    return CreateTouchFirmware();
                case ComponentType.OTP:
                    return OTP.CreateOtpFile();
                case ComponentType.Boot:
                    return CreateBootloaderFile();
                case ComponentType.BluetoothConfigurationFile:
                    return CreateBluetoothInstallComponent(false, installType);
                default:
                    return ResourceLocation.ContainsKey(componentType) ? GetSparkResource(componentType) : null;
            }
        }

        /// <summary>
        /// Expects the component to have an entry; GetComponentData checks ContainsKey before
        /// calling.
        /// </summary>
        public Stream GetSparkResource(ComponentType component)
        {
            ResourceLocation.TryGetValue(component, out string resourceLocation);
            return GetResource(resourceLocation);
        }

        /// <summary>
        /// Handles only SparkBinary locations and returns null for every other type. A third field
        /// ending in tar.gz names an archive in the firmware channel folder and the second field an
        /// entry inside it; otherwise the third field is a folder and the second a file in it.
        /// Example: SparkBinary,a.bin,fw.tar.gz returns entry a.bin of fw.tar.gz.
        /// </summary>
        internal static MemoryStream GetResource(string infoString)
        {
            var dataInfo = infoString.Split(',');
            var type = (ResourceLocationType)Enum.Parse(typeof(ResourceLocationType), dataInfo[0], true);
            if (type == ResourceLocationType.SparkBinary)
            {
                if (dataInfo[2].EndsWith("tar.gz"))
                {
                    using Stream zipStream = new MemoryStream(File.ReadAllBytes(Path.Combine(IxtaTixSparkService.GetChannelLocalPath("PowerView Display Firmware"), dataInfo[2])));
                    var resourceDefinitions = TarUtilities.ExtractTARGZFileToDictionary(zipStream);
                    // A missing entry name throws KeyNotFoundException from the dictionary
                    // indexer.
                    return new MemoryStream(resourceDefinitions[dataInfo[1]]);
                }

                return new MemoryStream(File.ReadAllBytes(Path.Combine(IxtaTixSparkService.GetChannelLocalPath("PowerView Display Firmware"), dataInfo[2], dataInfo[1])));
            }

            return null;

        }

        #endregion

        #endregion

        #endregion

        /// <summary>
        /// Fetches the firmware release without progress reporting and does not look at the call's
        /// result.
        /// </summary>
        internal override void DownloadIfNeeded()
        {
            IxtaTixSparkService.DownloadFirmwareRelease("PowerView Display Firmware");
        }
    }
}
