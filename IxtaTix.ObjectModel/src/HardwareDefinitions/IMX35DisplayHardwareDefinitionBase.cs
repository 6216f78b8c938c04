/*
 * Describes color displays built on this board family. Version strings are cut from a shared
 * resource, and the working package path depends on the install type. OnCreateInstallPackage
 * writes a tar archive wrapped in a LoadApplicationFileMessage, serialized in the large-device
 * format. LoadInstall reads the stream's first four bytes to choose between building an upload
 * file through the selected conduit and sending the stream as is. SavePackageFile copies the
 * working file for an install type, unwrapping the tar bytes when a tar.gz name is requested.
 * FullInstallFiles lists the entries of a full-update tar, with subclasses supplying the OS and
 * apps images.
 */
using IxtaTix.Core.NextGenPackage;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Utility;
using IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter;
using IxtaTix.ObjectModel.Properties;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;

namespace IxtaTix.ObjectModel.HardwareDefinitions
{
    /// <summary>
    /// Hardware definition base class for IMX35 color displays
    /// </summary>
    public abstract class IMX35DisplayHardwareDefinitionBase : DisplayHardwareDefinitionBase
    {
        #region Public Properties
        /// <summary>
        /// Gets an image representing the connector pinout.
        /// </summary>
        public override Image ConnectorPinoutImage => Resources.PV780PinOut;

        /// <summary>
        /// Takes nine characters starting at index 5 of the version resource; a shorter string
        /// makes Substring throw ArgumentOutOfRangeException.
        /// </summary>
        public override string AppVersion => HardwareResourceManager.GetStandardColorStringResource("imx_VersionData").Substring(5,9);

        /// <summary>
        /// Uses the same resource as AppVersion, but starts at index 19, so the string must be at
        /// least 28 characters long.
        /// </summary>
        public override string OSVersion => HardwareResourceManager.GetStandardColorStringResource("imx_VersionData").Substring(19,9);

        public override string LoaderVersion { get { return string.Empty; } }

        /// <summary>
        /// A new list is built on every access, so a caller that changes it does not alter the
        /// definition.
        /// </summary>
        public override List<IxtaTixPackageTypes> TargetPackageTypes => new List<IxtaTixPackageTypes>() { IxtaTixPackageTypes.Configuration, IxtaTixPackageTypes.ConfigurationFull};
        #endregion

        /// <summary>
        /// Base preparation runs first, so the group set here is the one left in place afterwards.
        /// </summary>
        public override void PrepareDefinition()
        {
            base.PrepareDefinition();
            Group = "Color Displays";
        }

        protected override string OnGetInstallWorkingFilePath(IxtaTixPackageTypes installType)
        {
            // The directory is derived from the current configuration's file name, so a
            // configuration must be loaded before this is called.
            string packageDirectory = ConfigurationPath.GetPackageDirectory(ConfigurationService.CurrentConfiguration.FileNameWithoutExtension);
            if (installType == IxtaTixPackageTypes.Configuration)
            {
                return Path.Combine(packageDirectory, "configuration.gciBin");
            }
            else if (installType == IxtaTixPackageTypes.ConfigurationFull)
            {
                return Path.Combine(packageDirectory, "configurationFull.gciBin");
            }
            // Install types other than the two configuration types have no working file.
            throw new InvalidOperationException("Could not create package path for the installation type");
        }

        protected override void OnCreateInstallPackage(IxtaTixPackageTypes installType, string path, System.Threading.CancellationTokenSource cancellationTokenSource = null)
        {
            using Stream stream = File.Create(path);
            EntityDataSerializer ser = new EntityDataSerializer(SerializerFormats.LargeDeviceFormat);
            // Only the two configuration types produce content: the tar is built in memory, its
            // bytes become the message's Data, and the whole message is serialized into the file.
            if (installType == IxtaTixPackageTypes.ConfigurationFull || installType == IxtaTixPackageTypes.Configuration)
            {
                var message = new LoadApplicationFileMessage();

                using (MemoryStream mem = new MemoryStream())
                {
                    // The cancellation source is passed straight to the tar builder and may be
                    // null, which is the parameter's default.
                    TarFileGenerator.CreateTarFile(mem, installType, cancellationTokenSource);
                    message.Data = mem.ToArray();
                }

                ser.SerializeToStream(message, stream);
            }
        }



        /// <summary>
        /// The package is built from the configuration and the shipped images, so there is
        /// nothing to prepare.
        /// </summary>
        protected override bool OnPrepareInstallFiles(IxtaTixPackageTypes installType)
        {
            return true;
        }

        /// <summary>
        /// These displays take tar packages, not OpenPV packages.
        /// </summary>
        public override Ahsoka.Installer.PackageInformation CreateOpenPVPackageInfo()
        {
            throw new NotSupportedException(DefinitionName + " does not use OpenPV packages.");
        }

        /// <summary>
        /// The display keeps the address in the configuration's TCP/IP setup.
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

        public override void LoadInstall(Stream fileStream)
        {
            // Rewinding makes the identifier check independent of the stream's current position;
            // BinaryReader reads the first four bytes as a little-endian Int32.
            fileStream.Seek(0, SeekOrigin.Begin);
            var br = new BinaryReader(fileStream);
            int typeIdentifier = br.ReadInt32();
            // Either of these two identifiers marks a package that the conduit must first turn
            // into an upload file.
            if (typeIdentifier == 559903 || typeIdentifier == NextGenPackageUtility.BinaryIdentifierInstallPackage)
            {
                string tempfile = ConfigurationPath.GetTempFileName();

                // The upload file is written to and sent from the same open stream; OpenOrCreate
                // opens the file without truncating it if it already exists.
                using (Stream str = new FileStream(tempfile, System.IO.FileMode.OpenOrCreate))
                {
                    ConfigurationService.DisplayStatus(0, "Preparing Package For Upload...");
                    ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit.CreateUploadFile(str, fileStream, string.Empty);
                    ConfigurationService.DisplayStatus(0, "Beginning Package Upload...");
                    ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit.SendInstall(str);
                }
                // Runs only after the using block has closed the temporary stream.
                File.Delete(tempfile);
            }
            else if (typeIdentifier == LoadApplicationFileMessage.LoadApplicationFileMessageClass.BinaryIdentifier || typeIdentifier == LoadConfigurationFileMessage.LoadConfigurationFileMessageClass.BinaryIdentifier)
            {
                // Streams carrying either load-message identifier go to the conduit unchanged.
                ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit.SendInstall(fileStream);
            }
            else
            {
                throw new InvalidOperationException("This platform only supports loading *.tar.gz or *.gciBin formatted packages");
            }
        }



        public override void SavePackageFile(IxtaTixPackageTypes modelObject, string fileName, bool suppressMessage = false)
        {
            // The path comes from the current configuration's hardware definition, which is not
            // necessarily this instance, and FileMode.Open requires the file to exist already.
            string workingPath = ConfigurationService.CurrentConfiguration.HardwareDefinition.GetInstallWorkingFilePath(modelObject);
            if (fileName.EndsWith("tar.gz"))
            {
                EntityDataSerializer ser = new EntityDataSerializer(SerializerFormats.LargeDeviceFormat);
                using (var file = new FileStream(workingPath, FileMode.Open))
                {
                    // For tar.gz names only the deserialized message's Data bytes are copied out,
                    // which is the tar that OnCreateInstallPackage stored; any other name receives
                    // the serialized file as is.
                    var message = ser.DeserializeEntity<LoadMessage>(file);
                    ConfigurationService.CopyFile(fileName, new MemoryStream(message.Data), suppressMessage);
                }
            }
            else
            {
                using (var file = new FileStream(workingPath, FileMode.Open))
                {
                    ConfigurationService.CopyFile(fileName, file, suppressMessage);
                }
            }
        }



        /// <summary>
        /// The operating system image (update-os.tar.gz) of the model; null when the model ships
        /// none, and the tar then leaves the file out (TarFileGenerator skips empty files).
        /// </summary>
        protected virtual byte[] StandardOperatingSystem => null;

        /// <summary>
        /// The applications image (update-apps.tar.gz) of the model; null when the model ships none.
        /// </summary>
        protected virtual byte[] StandardApps => null;

        /// <summary>
        /// Each FileName is the entry's path inside the tar; StandardOperatingSystem and
        /// StandardApps may be null, and configFile becomes tmp/update-config.tar.gz.
        /// </summary>
        public virtual IEnumerable<FileDefinition> FullInstallFiles(byte[] configFile)
        {
            var files = new List<FileDefinition>
            {
                new FileDefinition { FileName = "tmp/update.sh", File = HardwareResourceManager.GetStandardColorBinaryResource("_700_fullupdate") },
                new FileDefinition { FileName = "tmp/update-os.tar.gz", File = StandardOperatingSystem },
                new FileDefinition { FileName = "tmp/update-apps.tar.gz", File = StandardApps },
                new FileDefinition { FileName = "tmp/hw-ecc", File = HardwareResourceManager.GetStandardColorBinaryResource("hw_ecc") },
                new FileDefinition { FileName = "tmp/hw-platform", File = HardwareResourceManager.GetStandardColorBinaryResource("hw_platform") },
                new FileDefinition { FileName = "tmp/out16", File = HardwareResourceManager.GetStandardColorBinaryResource("out16") },
                new FileDefinition { FileName = "tmp/update-config.tar.gz", File = configFile },
            };
            return files;
        }


        public override string PathToConfigInTarFile => "fs/etfs/temp/configtemp/config/config0/";
    }
}
