/*
 * Sets up monochrome low-cost controllers: PrepareDefinition fixes their display, keys, ports,
 * limits and conduits, and the rest builds, checks and sends their install packages.
 * OnCreateInstallPackage writes one of three messages in the large device format. A configuration
 * message holds the serialized configuration with its CRC, and a full message puts the stripped
 * application image from OnCreateApplicationFile ahead of that. A boot loader message wraps
 * OnCreateBootloaderFile. LoadInstall reads such a file back, runs the device or version checks
 * that fit its message kind, and sends it over the current configuration's conduit.
 * StaticBlockGetBytes separately builds a fixed-size, CRC-protected identity block.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.Xml.Schema;
using IxtaTix.Core.Framework;
using IxtaTix.Core.NextGenPackage;
using IxtaTix.ObjectModel.Applications;
using IxtaTix.ObjectModel.CultureInformation;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Utility;
using IxtaTix.ObjectModel.GaugeInformation;
using IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter;
using IxtaTix.ObjectModel.Properties;
using static IxtaTix.ObjectModel.Framework.SerializerFormats;

namespace IxtaTix.ObjectModel.HardwareDefinitions
{
    /// <summary>
    /// Derived classes supply the two raw images and may override CustomerApplicationLocation,
    /// FullInstallFiles and BootloaderFiles; the rest of the family's behaviour is fixed here.
    /// </summary>
    public abstract class LowCostHardwareDefinitionBase : HardwareDefinitionBase
    {
        public LowCostHardwareDefinitionBase()
        {
            // Each instance built adds its DefinitionName to HardwareApplication's LCP hardware
            // list.
            HardwareApplication.AddAllLCPHardwareList(DefinitionName);
        }

        /// <summary>
        /// Raw boot loader image, which CreateBootloaderFile places unchanged in a
        /// LoadBootloaderFileMessage.
        /// </summary>
        protected abstract byte[] OnCreateBootloaderFile();
        /// <summary>
        /// Raw application image; the code treats its first four bytes as a CRC over the rest and
        /// reads a 32-bit end-of-code address at offset 260.
        /// </summary>
        protected abstract byte[] OnCreateApplicationFile();
        public override List<IxtaTixPackageTypes> TargetPackageTypes
        {
            // A new list is built on each get, so a caller that changes it does not change the
            // definition.
            get { return new List<IxtaTixPackageTypes>() { IxtaTixPackageTypes.Configuration, IxtaTixPackageTypes.Full, IxtaTixPackageTypes.BootLoader };}
        }
        /// <summary>
        /// Declared with new, so it hides the base member: only code that holds the object as this
        /// class sees "LCP".
        /// </summary>
        public new string DeviceFamily
        {
            get { return "LCP"; }
        }
        public override bool CanFullInstall()
        {
            return true;
        }
        public override Image ConnectorPinoutImage
        {
            get
            {
                return Resources.MissingPinout;
            }
        }

        /// <summary>
        /// Byte offset in the application image where a customer Application extension is copied; 0
        /// makes CreateConfigurationFile reject any customer extension in the configuration.
        /// </summary>
        public virtual int CustomerApplicationLocation => 0;

        /// <summary>
        /// Runs after the base preparation and replaces its capability values; the default conduit
        /// is taken last, from the list built just before it.
        /// </summary>
        public override void PrepareDefinition()
        {
            base.PrepareDefinition();

            Group = "Monochrome Controllers";

            Keys.Clear();


            // PowerPro definitions list their applications in their constructor.
            if (Applications.Count == 0)
            {
                Applications.Add(new CCMApplication());
                Applications.Add(new NVMgrApplication());
                Applications.Add(new IOApplication());
                Applications.Add(new CANProMgrApplication());
                Applications.Add(new KeysApplication());
                Applications.Add(new J1939Application());
                Applications.Add(new MhrsApplication());
                Applications.Add(new UIApplication());
                Applications.Add(new LCPSystemApplication());
                Applications.Add(new LCPDMApplication());
                Applications.Add(new ScreenApplication());
                Applications.Add(new MenuApplication());
                Applications.Add(new ModbusApplication());
            }

            // A fresh ScreenCapabilities replaces the base one: a 320 by 240 monochrome screen on
            // layers 1 and 7, placed at (30, 13) on a 385 by 360 bezel image.
            ScreenCapabilities = new ScreenCapabilities();
            ScreenCapabilities.SupportedLayers = new List<int>() {1, 7};
            ScreenCapabilities.ColorDisplay = false;
            ScreenCapabilities.ScreenSize = new Size(320, 240);
            ScreenCapabilities.BezelSize = new Size(385, 360);
            //Location of Screen on bezel
            ScreenCapabilities.ScreenLocationOnBezel = new Point(30, 13);
            ScreenCapabilities.NumberOfCameras = 0;
            // Only the gauge and widget types added here can be placed on this screen.
            ScreenCapabilities.SupportedGauges = new List<Type>();
            ScreenCapabilities.SupportedGauges.Add(typeof(TextGauge));
            ScreenCapabilities.SupportedGauges.Add(typeof(TextWidget));
            ScreenCapabilities.SupportedGauges.Add(typeof(ImageWidget));
            ScreenCapabilities.SupportedGauges.Add(typeof(ContainerWidget));
            ScreenCapabilities.SupportedGauges.Add(typeof(RectangleWidget));
            ScreenCapabilities.SupportedGauges.Add(typeof(EllipseWidget));
            ScreenCapabilities.SupportedGauges.Add(typeof(RotaryGauge));
            ScreenCapabilities.SupportedGauges.Add(typeof(BarGauge));
            ScreenCapabilities.SupportedGauges.Add(typeof(MenuWidget));
            ScreenCapabilities.SupportedGauges.Add(typeof(SmartTextGauge));
            ScreenCapabilities.SupportedGauges.Add(typeof(SmartTextWidget));

            // Twelve keys numbered 1 to 12, each reporting up, press and hold.
            Keys.Clear();
            Keys.Add(new KeyDefinition("1", 1, 15, 262, KeyPressTypes.Up | KeyPressTypes.Press | KeyPressTypes.Hold));
            Keys.Add(new KeyDefinition("2", 2, 61, 262, KeyPressTypes.Up | KeyPressTypes.Press | KeyPressTypes.Hold));
            Keys.Add(new KeyDefinition("3", 3, 15, 306, KeyPressTypes.Up | KeyPressTypes.Press | KeyPressTypes.Hold));
            Keys.Add(new KeyDefinition("4", 4, 61, 306, KeyPressTypes.Up | KeyPressTypes.Press | KeyPressTypes.Hold));
            Keys.Add(new KeyDefinition("5", 5, 130, 288, KeyPressTypes.Up | KeyPressTypes.Press | KeyPressTypes.Hold));
            Keys.Add(new KeyDefinition("6", 6, 176, 262, KeyPressTypes.Up | KeyPressTypes.Press | KeyPressTypes.Hold));
            Keys.Add(new KeyDefinition("7", 7, 176, 306, KeyPressTypes.Up | KeyPressTypes.Press | KeyPressTypes.Hold));
            Keys.Add(new KeyDefinition("8", 8, 222, 288, KeyPressTypes.Up | KeyPressTypes.Press | KeyPressTypes.Hold));
            Keys.Add(new KeyDefinition("9", 9, 277, 262, KeyPressTypes.Up | KeyPressTypes.Press | KeyPressTypes.Hold));
            Keys.Add(new KeyDefinition("10", 10, 277, 306, KeyPressTypes.Up | KeyPressTypes.Press | KeyPressTypes.Hold));
            Keys.Add(new KeyDefinition("11", 11, 323, 262, KeyPressTypes.Up | KeyPressTypes.Press | KeyPressTypes.Hold));
            Keys.Add(new KeyDefinition("12", 12, 324, 306, KeyPressTypes.Up | KeyPressTypes.Press | KeyPressTypes.Hold));

            // All four CAN port ids get an entry, but only ports 1 and 2 are supported, which
            // matches NumberOfCanPorts below.
            CanPorts.Clear();
            CanPorts.Add(new CANPortDefinition(CanPortId.CANPort1, "CAN Port 1", SupportMode.Supported));
            CanPorts.Add(new CANPortDefinition(CanPortId.CANPort2, "CAN Port 2", SupportMode.Supported));
            CanPorts.Add(new CANPortDefinition(CanPortId.CANPort3, "CAN Port 3", SupportMode.NotSupported));
            CanPorts.Add(new CANPortDefinition(CanPortId.CANPort4, "CAN Port 4", SupportMode.NotSupported));
            //Clear these ports
            CommunicationCapabilities.NumberOfCanPorts = 2;
            CommunicationCapabilities.NumberOfRS232Ports = 0;
            // There are no RS232 ports; the ?. skips the clear when no rate list exists.
            CommunicationCapabilities.SupportedRS232BaudRates?.Clear();
            CommunicationCapabilities.NumberOfRS485Ports = 1;

            CommunicationCapabilities.SupportsTcpIp = true; //for TCP/IP Connections

            // One RS485 port with seven rates, each pairing its display text with the numeric baud
            // rate.
            CommunicationCapabilities.SupportedRS485BaudRates = new ConfigListItemCollection()
            {
                {"2400", 2400},
                {"4800", 4800},
                {"9600", 9600},
                {"19200", 19200},
                {"38400", 38400},
                {"57600", 57600},
                {"115200", 115200}
            };

            CapacitiesLimitsAndFeatures.DataLoggerInstanceLimit = 6;
            CapacitiesLimitsAndFeatures.SupportsScripting = false;  //Old LCP120 Nodes do not
            // Taken from the application image. With endOfFlash 0x80000 and an image end address
            // of 0x40000 this gives (524288 - 262144) / 1024 = 256. CreateConfigurationFile later
            // reads the value as kilobytes.
            CapacitiesLimitsAndFeatures.UserMemoryLimit = ComputeUserMemoryLimit(0x80000);

            Conduits.Clear();
            //For rev 2.6 and higher and ECOMCI version 2 or higher communication method can send/receive through ECOMCI
            Conduits.Add(new ECOMCommunicationConduit());
            Conduits.Add(new KvaserCommunicationConduit());
            Conduits.Add(new RP1210CommunicationConduit());

            // The first conduit added, ECOM, becomes the default selection.
            SelectedCommuncationConduit = Conduits[0];
        }

        /// <summary>
        /// Creates or overwrites the file at path and writes one serialized message into it. The
        /// using closes the stream when the method returns, and a type outside the three cases
        /// leaves the file empty.
        /// </summary>
        protected override void OnCreateInstallPackage(IxtaTixPackageTypes installType, string path, System.Threading.CancellationTokenSource cancellationTokenSource = null)
        {
            using Stream stream = System.IO.File.Create(path);
            switch (installType)
            {
                case IxtaTixPackageTypes.Configuration:
                    // Configuration only, unless a customer Application extension forces a full
                    // build inside CreateConfigurationFile.
                    CreateConfigurationFile(false, stream);
                    break;
                case IxtaTixPackageTypes.Full:
                    CreateConfigurationFile(true, stream);
                    break;
                case IxtaTixPackageTypes.BootLoader:
                    CreateBootloaderFile(stream);
                    break;
            }
        }

        protected override string OnGetInstallWorkingFilePath(IxtaTixPackageTypes installType)
        {
            // Every package type gets a fixed name in the package directory of the current
            // configuration's file; a Full build, for example, goes to configurationFull.gciBin
            // there.
            string workingPath = ConfigurationPath.GetPackageDirectory(ConfigurationService.CurrentConfiguration.FileNameWithoutExtension);
            switch (installType)
            {
                case IxtaTixPackageTypes.Configuration:
                    return Path.Combine(workingPath, "configuration.gciBin");
                case IxtaTixPackageTypes.BootLoader:
                    return Path.Combine(workingPath, "configurationLoader.gciBin");
                case IxtaTixPackageTypes.Full:
                    return Path.Combine(workingPath, "configurationFull.gciBin");
            }
            // Any type other than the three named ones gets no path.
            throw new InvalidOperationException("Could not create package path for the installation type");
        }

        /// <summary>
        /// The packages are built from the configuration alone, so there is nothing to prepare.
        /// </summary>
        protected override bool OnPrepareInstallFiles(IxtaTixPackageTypes installType)
        {
            return true;
        }

        /// <summary>
        /// These controllers are programmed over CAN, not with OpenPV packages.
        /// </summary>
        public override Ahsoka.Installer.PackageInformation CreateOpenPVPackageInfo()
        {
            throw new NotSupportedException(DefinitionName + " does not use OpenPV packages.");
        }

        /// <summary>
        /// Reached over CAN, so there are no IP defaults.
        /// </summary>
        internal override void UpdateIPDefaults()
        {
        }

        /// <summary>
        /// The images ship inside the definition, so nothing is downloaded.
        /// </summary>
        internal override void DownloadIfNeeded()
        {
        }

        /// <summary>
        /// Files of a full install (the application image first).
        /// </summary>
        public virtual IEnumerable<FileDefinition> FullInstallFiles(byte[] configFile)
        {
            return new List<FileDefinition>();
        }

        /// <summary>
        /// Files of a boot loader install.
        /// </summary>
        public virtual IEnumerable<FileDefinition> BootloaderFiles()
        {
            return new List<FileDefinition>();
        }

        /// <summary>
        /// The serialized configuration of the current configuration.
        /// </summary>
        public override byte[] CreateConfigurationFile(bool buildFullInstall) => OnCreateConfigurationFile(buildFullInstall);

        /// <summary>
        /// Serializes the current configuration in the small device format. buildFullInstall is not
        /// used here, and the bytes carry no CRC, unlike the configuration part that
        /// CreateConfigurationFile(bool, Stream) writes.
        /// </summary>
        protected virtual byte[] OnCreateConfigurationFile(bool buildFullInstall)
        {
            return new EntityDataSerializer(SmallDeviceFormat, true).SerializeEntity(ConfigurationService.CurrentConfiguration).ToArray();
        }

        /// <summary>
        /// Sends the configuration package to the device.
        /// </summary>
        public virtual void LoadConfigurationFile()
        {
            LoadInstallPackage(IxtaTixPackageTypes.Configuration);
        }

        /// <summary>
        /// Sends the full install package (application and configuration) to the device.
        /// </summary>
        public virtual void LoadFullConfigurationFile()
        {
            LoadInstallPackage(IxtaTixPackageTypes.Full);
        }

        /// <summary>
        /// Sends the boot loader package to the device.
        /// </summary>
        public virtual void LoadBootloaderFile()
        {
            LoadInstallPackage(IxtaTixPackageTypes.BootLoader);
        }

        /// <summary>
        /// Picks the checks by message kind. A boot loader message checks only the device name. An
        /// application (full) message also checks its recorded version against the connected
        /// loader. Any other message, such as a configuration, must match the device's installed
        /// application and OS versions. Each check throws on failure, so in that case nothing is
        /// sent.
        /// </summary>
        public override void LoadInstall(Stream fileStream)
        {
            // Packages are always written in LargeDeviceFormat, so the same format has to be used
            // to read them back.
            var serializer = new EntityDataSerializer(LargeDeviceFormat);
            Message message = serializer.DeserializeEntity<Message>(fileStream);

            // The checks run on the current configuration's hardware definition, which need not be
            // this instance.
            if (message is LoadBootloaderFileMessage)
            {
                (ConfigurationService.CurrentConfiguration.HardwareDefinition as LowCostHardwareDefinitionBase).CheckDeviceCompatibility(((LoadBootloaderFileMessage) message).ConfigurationInfo.DeviceName);
            }
            else if (message is LoadApplicationFileMessage)
            {
                var loadApplicationMessage = message as LoadApplicationFileMessage;
                LowCostHardwareDefinitionBase lcphardware = ConfigurationService.CurrentConfiguration.HardwareDefinition as LowCostHardwareDefinitionBase;
                lcphardware.CheckDeviceCompatibility(loadApplicationMessage.ConfigurationInfo.DeviceName);
                // The version checked is the one recorded in the package, not the current
                // configuration's.
                lcphardware.CheckLoadApplicationCompatibility(loadApplicationMessage.ConfigurationInfo.ConfigurationVersion);
            }

            if (!(message is LoadBootloaderFileMessage || message is LoadApplicationFileMessage))
            {
                CheckVersionCompatibility();
            }

            // Sent through the conduit selected on the current configuration's hardware
            // definition.
            ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit.SendMessage(message);
        }

        private void CreateBootloaderFile(Stream outputStream)
        {
            // Progress is reported at 10 before the derived image is built.
            ConfigurationService.DisplayStatus(10, "Generating Bootloader File");
            var message = new LoadBootloaderFileMessage();
            message.Data = OnCreateBootloaderFile();

            var serializer = new EntityDataSerializer(LargeDeviceFormat);
            serializer.SerializeToStream(message, outputStream);
        }

        private byte[] CreateApplicationFile()
        {
            return OnCreateApplicationFile();
        }

        /// <summary>
        /// Writes one message whose payload is laid out as follows. A full install starts with a
        /// 4-byte length N and the first N bytes of the application image. In both kinds, the
        /// serialized configuration and its 4-byte CRC32 follow.
        /// </summary>
        private void CreateConfigurationFile(bool buildFullInstall, Stream outputStream)
        {
            ConfigurationRoot config = ConfigurationService.CurrentConfiguration;
            Stopwatch timer = new Stopwatch();
            timer.Start();

            var configurationSerializer = new EntityDataSerializer(SmallDeviceFormat, true);
            // Uses the same serializer settings as OnCreateConfigurationFile, so these bytes match
            // what that method returns.
            byte[] configurationBuffer = configurationSerializer.SerializeEntity(config).ToArray();

            //Check sizes
            if (configurationBuffer.Length + 4 > CapacitiesLimitsAndFeatures.UserMemoryLimit * 1024)
            {
                // The check adds 4 bytes for the CRC appended later, and the limit is in
                // kilobytes. With a limit of 312, a 319485-byte configuration plus 4 is 319489,
                // one byte over 312 * 1024 = 319488, so it throws.
                throw new ApplicationException($"Configuration file size ({configurationBuffer.Length + 4} bytes) is beyond the limit ({CapacitiesLimitsAndFeatures.UserMemoryLimit * 1024} bytes).  Reduce boot logo size or the length of strings to reduce file size.");
            }

            // collector gathers the whole payload so that it can be given to the message's Data as
            // one array.
            using (MemoryStream collector = new MemoryStream())
            {               
                // Remains null unless one Application extension is found.
                CustomerExtension applicationExtension = null;

                //Validate Customer Extensions
                if (CustomerApplicationLocation > 0)
                {
                    // Only Application extensions are accepted, at most one; any other type, or a
                    // second Application, throws. Finding one turns the build into a full install,
                    // because the extension travels inside the application image.
                    if (config.CultureConfiguration.CustomerExtensions.Count > 0)
                    {
                        //Check Customer Extensions
                        foreach (CustomerExtension ce in config.CultureConfiguration.CustomerExtensions)
                        {
                            if (ce.ResourceType == CustomerExtensionType.Application)
                            {
                                if (applicationExtension == null)
                                {
                                    applicationExtension = ce;
                                    buildFullInstall = true;
                                }
                                else
                                {
                                    throw new InvalidOperationException("Customer Extensions: " + DefinitionName + " only supports one " + ce.ResourceType + " type.");
                                }
                            }
                            else
                            {
                                throw new InvalidOperationException("Customer Extensions: " + DefinitionName + " doesn't support " + ce.ResourceType + " type.");
                            }
                        }
                    }
                }
                else if (config.CultureConfiguration.CustomerExtensions.Count > 0)
                {
                    // Definitions whose CustomerApplicationLocation is 0 reject every extension.
                    throw new InvalidOperationException(DefinitionName + " doesn't support Customer Extensions.");
                }


                if (buildFullInstall)
                {
                    // The derived image is fetched directly here, while ComputeUserMemoryLimit
                    // reaches the same method through CreateApplicationFile.
                    byte[] applicationBuffer = OnCreateApplicationFile();

                    if (applicationExtension != null)
                    {
                        // The extension may fill the image from CustomerApplicationLocation to its
                        // end: a 65536-byte image with location 49152 leaves room for 16384 bytes.
                        int extLength = applicationBuffer.Length - CustomerApplicationLocation;
                        if (applicationExtension.FileData.Length > extLength)
                        {
                            throw new InvalidOperationException("Customer Extensions: " + applicationExtension.Name + " exceeds " + extLength + " bytes.");
                        }
                        // The extension overwrites the image bytes in place from that offset.
                        Buffer.BlockCopy(applicationExtension.FileData, 0, applicationBuffer, CustomerApplicationLocation, applicationExtension.FileData.Length);
                        // The header CRC is recomputed over every byte after the first four and
                        // stored least significant byte first, so the changed image still carries
                        // a matching CRC.
                        uint crc = Crc32.CalculateCrc32(applicationBuffer, 4, applicationBuffer.Length - 4);
                        applicationBuffer[0] = (byte)crc;
                        applicationBuffer[1] = (byte)(crc >> 8);
                        applicationBuffer[2] = (byte)(crc >> 16);
                        applicationBuffer[3] = (byte)(crc >> 24);
                    }
                    //Strip off trailing 0xFF from application file
                    int stripedBytes = 0;
                    // Counts the 0xFF bytes at the end of the image so they are not sent. A
                    // 1000-byte image ending in 200 bytes of 0xFF gives stripedBytes 200 and
                    // fileIndex 800.
                    for (int i = applicationBuffer.Length - 1; i > 0; i--)
                    {
                        if (applicationBuffer[i] != 0xFF)
                            break;
                        stripedBytes++;
                        
                    }
                    int fileIndex = applicationBuffer.Length - stripedBytes;

		            // The kept length goes first as 4 bytes in BitConverter's byte order; it marks
		            // where the application ends and the configuration begins.
		            collector.Write(BitConverter.GetBytes(fileIndex), 0, 4);
                    collector.Write(applicationBuffer, 0, fileIndex);
                }

                // The configuration and its CRC32 come last in both package kinds, and the CRC
                // covers only the configuration bytes.
                collector.Write(configurationBuffer, 0, configurationBuffer.Length);
                collector.Write(BitConverter.GetBytes(Crc32.CalculateCrc32(configurationBuffer, 0, configurationBuffer.Length)), 0, 4);

                // buildFullInstall may have been forced true above, so the message type follows
                // that and not the caller's argument.
                if (buildFullInstall)
                {
                    var message = new LoadApplicationFileMessage();
                    message.Data = collector.ToArray();

                    var serializer = new EntityDataSerializer(LargeDeviceFormat);
                    serializer.SerializeToStream(message, outputStream);
                }
                else
                {
                    var message = new LoadConfigurationFileMessage();
                    message.Data = collector.ToArray();

                    var serializer = new EntityDataSerializer(LargeDeviceFormat);
                    serializer.SerializeToStream(message, outputStream);
                }
            }
            // The elapsed time only goes to the console and has no effect on the package.
            timer.Stop();
            System.Console.WriteLine("Binary File created in " + timer.ElapsedMilliseconds);
        }

        /// <summary>
        /// Returns the whole kilobytes of flash left after the application code. The end address is
        /// a 32-bit value read at offset 260, so an image that is null or shorter than 264 bytes
        /// returns the default 312 instead.
        /// </summary>
        public uint ComputeUserMemoryLimit(uint endOfFlash)
        {
            var appData = CreateApplicationFile();

            if (appData == null || appData.Length < 264)
                return 312; //Reasonable default
            var endOfAppCode = BitConverter.ToUInt32(appData, 260);
            // Integer division rounds down: 0x80000 minus an end of 0x7A000 is 24576 bytes, which
            // gives 24.
            return (endOfFlash - endOfAppCode) / 1024;
        }

        /// <summary>
        /// Requires a connected boot loader newer than 2.6. The version comes from the conduit's
        /// connection info, or from a GetHardwareInfo reply when that is empty. Only the first two
        /// dot-separated parts count, so "2.6.9" is taken as 2.6 and rejected, "2.10" passes, and a
        /// version with no dot throws InvalidOperationException.
        /// </summary>
        public void CheckGetDataCompatibility()
        {
            string bootLoaderVersion = ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit.ConnectedConfigurationInfo.LoaderVersion;
	    
            if (string.IsNullOrEmpty(bootLoaderVersion))
            {
                //LoadBootoader() command does not get all data.  Send a GetHardwareInfo.
                GetHardwareInfoMessage getInfo = new GetHardwareInfoMessage();
                GetHardwareInfoMessageReceipt response = (GetHardwareInfoMessageReceipt)ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit.SendMessage(getInfo);
                if (response != null)
                {
                    if (response.Status == MessageReceiptStatus.Success)
                    {
                        // Trailing NUL characters from the device reply are trimmed before
                        // parsing.
                        bootLoaderVersion = response.ConfigurationInfo.LoaderVersion.TrimEnd('\0');
                    }
                }
            }
            string[] bootLoaderComponents = bootLoaderVersion.Split(new char[] { '.' });
            if (bootLoaderComponents.Length < 2 || !int.TryParse(bootLoaderComponents[0], out int bootLoaderMajorVersion) || !int.TryParse(bootLoaderComponents[1], out int bootLoaderMinorVersion))
            {
                throw new InvalidOperationException("Could not determine the connected boot loader version.");
            }
            //Versions 2.6 or earlier did not support static block.
            if (bootLoaderMajorVersion < 2 || (bootLoaderMajorVersion == 2 && bootLoaderMinorVersion <= 6))
            {
                throw new IxtaTixException("The boot loader version does not support reading the static block.");
            }
        }
        /// <summary>
        /// Checks the current configuration's own version against the connected boot loader.
        /// </summary>
        public void CheckLoadApplicationCompatibility()
        {
            string configurationVersion = ConfigurationService.CurrentConfiguration.ConfigurationInformation.ConfigurationVersion;
            CheckLoadApplicationCompatibility(configurationVersion);
        }
        /// <summary>
        /// Checks the current configuration's definition name against the connected device.
        /// </summary>
        public void CheckDeviceCompatibility()
        {
            string deviceName = ConfigurationService.CurrentConfiguration.HardwareDefinition.DefinitionName;
            CheckDeviceCompatibility(deviceName);
        }

        /// <summary>
        /// An application up to 2.6 is accepted on any loader, but one newer than 2.6 needs a
        /// loader newer than 2.6. Loader 2.6 with application 2.7 throws; loader 2.7 with
        /// application 3.0 passes. The application version is parsed first, so a malformed one
        /// throws before any message goes to the device.
        /// </summary>
        public void CheckLoadApplicationCompatibility(string configurationVersion)
        {
            //Check compatibility of the configuration's (applications Version and the boot loader
            string[] configVersionComponents = configurationVersion.Split(new char[] { '.' });
            if (configVersionComponents.Length < 2 || !int.TryParse(configVersionComponents[0], out int configMajorVersion) || !int.TryParse(configVersionComponents[1], out int configMinorVersion))
            {
                throw new InvalidOperationException("Could not determine the application version.");
            }
            string bootLoaderVersion = ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit.ConnectedConfigurationInfo.LoaderVersion;
            if (string.IsNullOrEmpty(bootLoaderVersion))
            {
                //LoadBootoader() command does not get all data.  Send a GetHardwareInfo.
                GetHardwareInfoMessage getInfo = new GetHardwareInfoMessage();
                GetHardwareInfoMessageReceipt response = (GetHardwareInfoMessageReceipt)ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit.SendMessage(getInfo);
                if (response != null)
                {
                    if (response.Status == MessageReceiptStatus.Success)
                    {
                        bootLoaderVersion = response.ConfigurationInfo.LoaderVersion.TrimEnd('\0');
                    }
                }
            }
            string[] bootLoaderComponents = bootLoaderVersion.Split(new char[] { '.' });
            if (bootLoaderComponents.Length < 2 || !int.TryParse(bootLoaderComponents[0], out int bootLoaderMajorVersion) || !int.TryParse(bootLoaderComponents[1], out int bootLoaderMinorVersion))
            {
                throw new InvalidOperationException("Could not determine the connected boot loader version.");
            }
            if (bootLoaderMajorVersion < 2 || (bootLoaderMajorVersion == 2 && bootLoaderMinorVersion <= 6))//Older Boot Loaders
            {
                if (configMajorVersion > 2 || (configMajorVersion == 2 && configMinorVersion > 6))
                {
                    throw new IxtaTixException(string.Format("Could not load this application version ({0}.{1}).  The boot loader needs to be updated.",
                        configMajorVersion, configMinorVersion));
                }
            }
        }
        /// <summary>
        /// Passes when the embedded compatibility list has a ConnectedDevice whose DeviceName
        /// attribute equals the connected name and which contains a WrapperDeviceName equal to
        /// deviceName; otherwise it throws. A connected name that is empty or "Unknown" is first
        /// replaced by the NUL-trimmed name from a GetHardwareInfo reply.
        /// </summary>
        public void CheckDeviceCompatibility(string deviceName)
        {
            Arg.ValidateNotNull(nameof(deviceName), deviceName);
            ConfigurationInfo connectedDeviceInfo = ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit.ConnectedConfigurationInfo;
            string connectedDeviceName = connectedDeviceInfo.DeviceName;
            if (string.IsNullOrEmpty(connectedDeviceName) || connectedDeviceName == "Unknown")
            {
                //Old boot loader does not get all data.  Send a GetHardwareInfo.
                GetHardwareInfoMessage getInfo = new GetHardwareInfoMessage();
                var response = (GetHardwareInfoMessageReceipt)ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit.SendMessage(getInfo);
                if (response != null)
                {
                    if (response.Status == MessageReceiptStatus.Success)
                    {
                        connectedDeviceName = response.ConfigurationInfo.DeviceName.TrimEnd('\0');
                    }
                }
            }
            
            // The compatibility list is parsed from the resource again on every call.
            if (
                XDocument.Parse(Resources.DeviceCompatibilityList.ToString()).Descendants("ConnectedDevice").Where(dev => dev.Attribute("DeviceName").Value == connectedDeviceName).SelectMany(dev => dev.Descendants("WrapperDeviceName"), (dev, d) => new { dev, d }).Where(a => a.d.Value == deviceName).Select(a => a.dev).Count()  == 0
            )
            {
                throw new InvalidOperationException("The configuration hardware definition is not compatible with the connected device.");
            }           
        }

        /// <summary>
        /// Before a configuration-only load, the definition's AppVersion and OSVersion must both
        /// equal the device's exactly. An empty device application version is read as the device
        /// running its boot loader.
        /// </summary>
        public void CheckVersionCompatibility()
        {
            string AppVersion = ConfigurationService.CurrentConfiguration.HardwareDefinition.AppVersion;
            string OSVersion = ConfigurationService.CurrentConfiguration.HardwareDefinition.OSVersion.TrimStart(' ');
            ConfigurationInfo connectedDeviceInfo = ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit.ConnectedConfigurationInfo;
            string connectedAppVersion = connectedDeviceInfo.AppVersion;
            string connectedOSVersion = connectedDeviceInfo.OSVersion;
            if (String.IsNullOrEmpty(connectedAppVersion) || String.IsNullOrEmpty(connectedOSVersion))
            {
                //Old boot loader does not get all data.  Send a GetHardwareInfo.
                GetHardwareInfoMessage getInfo = new GetHardwareInfoMessage();
                GetHardwareInfoMessageReceipt response = (GetHardwareInfoMessageReceipt)ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit.SendMessage(getInfo);
                if (response != null)
                {
                    if (response.Status == MessageReceiptStatus.Success)
                    {
                        connectedAppVersion = response.ConfigurationInfo.AppVersion.TrimEnd('\0');
                        connectedOSVersion = response.ConfigurationInfo.OSVersion.TrimEnd('\0');
                        if (!string.IsNullOrEmpty(connectedOSVersion) && connectedOSVersion.Contains(' '))
                        {
                            // An OS version with spaces is cut to the text after its last space,
                            // so a reply such as "X 1.2" compares as "1.2" against the
                            // definition's OSVersion, which only loses leading spaces.
                            connectedOSVersion = connectedOSVersion.Substring(connectedOSVersion.LastIndexOf(' ')).TrimStart(' ');
                        }
                    }
                }
            }

            if (String.IsNullOrEmpty(connectedAppVersion))
            {
                throw new InvalidOperationException("Can't load a configuration when the device is in the Boot Loader. Try doing a Tools Full Install.");
            }

            if (AppVersion != connectedAppVersion || OSVersion != connectedOSVersion)
            {
                throw new InvalidOperationException("The device's software version(s) does not match.  Update the software with the Tools Full Install.");
            }
        }

        /// <summary>
        /// Layout: length (4), CRC (4), structVersion (4), then serial, part and product name (32
        /// ASCII bytes each), manufactureDate (4), pcbSerial (4), MAC (6) and reserved (128). That
        /// is 250 bytes in all, with integers in BitConverter's byte order. CLSCompliant(false)
        /// marks the public uint parameters.
        /// </summary>
        [CLSCompliant(false)]
        public byte[] StaticBlockGetBytes(uint structVersion, char[] serialNumber, char[] partNumber, char[] productName, uint manufactureDate, uint pcbSerial, byte[] macAddress, byte[] reserved)
        {
            ByteBuilder builder = new ByteBuilder();

            //Always zero
            uint length = 0;
            // Placeholders that reserve the header bytes; both are overwritten once the block is
            // complete.
            uint crc = 0;

            builder.AddBytes(BitConverter.GetBytes(length));
            builder.AddBytes(BitConverter.GetBytes(crc));
            builder.AddBytes(BitConverter.GetBytes(structVersion));

            //Serial Number
            byte[] serial = Encoding.ASCII.GetBytes(serialNumber);
            // Array.Resize pads a shorter string with zero bytes and drops anything past 32.
            Array.Resize(ref serial, 32);
            builder.AddBytes(serial);
            byte[] part = Encoding.ASCII.GetBytes(partNumber);
            Array.Resize(ref part, 32);
            builder.AddBytes(part);
            byte[] product = Encoding.ASCII.GetBytes(productName);
            Array.Resize(ref product, 32);
            builder.AddBytes(product);
            builder.AddBytes(BitConverter.GetBytes(manufactureDate));
            builder.AddBytes(BitConverter.GetBytes(pcbSerial));
            // Resize assigns a new array to the local parameter, so the caller's MAC and reserved
            // arrays keep their size.
            Array.Resize(ref macAddress, 6);
            builder.AddBytes(macAddress);
            Array.Resize(ref reserved, 128);
            builder.AddBytes(reserved);

            byte[] buffer = builder.GetBytes();
            // The real length replaces its placeholder before the CRC is taken. The CRC starts at
            // offset 8, so it covers neither header field.
            length = (uint)buffer.Length;
            Array.Copy(BitConverter.GetBytes(length), 0, buffer, 0, 4);
            int offset = 8;
            crc = Crc32.CalculateCrc32(buffer, offset, buffer.Length - offset);
            Array.Copy(BitConverter.GetBytes(crc), 0, buffer, 4, 4);
            return buffer;
        }

        /// <summary>
        /// Only when fileName has the ".gciBin" extension (exact match) is the working file for the
        /// package type copied there; other names do nothing. The working file is opened with
        /// FileMode.Open, so it must already exist.
        /// </summary>
        public override void SavePackageFile(IxtaTixPackageTypes modelObject, string fileName, bool suppressMessage = false)
        {
            if (Path.GetExtension(fileName) == ".gciBin")
            {
                using (FileStream temp = new FileStream(ConfigurationService.CurrentConfiguration.HardwareDefinition.GetInstallWorkingFilePath(modelObject), FileMode.Open))
                {
                    ConfigurationService.CopyFile(fileName, temp, suppressMessage);
                }
            }
        }
    }
}
