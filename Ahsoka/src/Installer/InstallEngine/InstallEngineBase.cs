/*
 * Creates, reads, validates and installs package files, and picks the platform-specific engine
 * class that handles each one. Packaging runs generator commands and plugin prerequisite checks,
 * and then lets each enabled component pack its data. It then writes a file made of a 4-byte
 * header length, a protobuf header, an RSA-encrypted block, and each component's data; for
 * encrypted packages the RSA block also carries the AES IV and key. Reading goes the other way: a
 * key is chosen, the contents are parsed, components are CRC-checked, and then they are extracted
 * or installed one at a time. All instance methods share one cancellation source and one component
 * list, which is filled at construction.
 */
using Ahsoka.System;
using Hardware = Ahsoka.System.Hardware;
using static Ahsoka.System.SystemInfo;
using Ahsoka.Utility;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Ahsoka.ServiceFramework;
using Ahsoka.Services.Install;
using System.Security.Cryptography;
using Ahsoka.Installer.Components;
using ProtoBuf;
using Ahsoka.Properties;
using System.Xml;


namespace Ahsoka.Installer.InstallEngine
{
    /// <summary>
    /// The attribute claims every family, so when this class's assembly is among those scanned by
    /// SelectInstallEngine, this class is itself a candidate. Any other attributed type that also
    /// matches the requested family then makes that search throw.
    /// </summary>
    [PlatformFamily(PlatformFamily.Any, "")]
    public class InstallEngineBase
    {
        /// <summary>
        /// Ordered list filled by LoadComponents in the constructor. Packing walks it in this
        /// order, and the manifest and install steps look components up in it by type Guid.
        /// </summary>
        readonly List<InstallEngineComponent> components = new List<InstallEngineComponent>();
        /// <summary>
        /// One source for the engine's whole lifetime, and it is never reset. After Cancel, every
        /// later packaging call on the same engine returns "Process Cancelled" at its first enabled
        /// component.
        /// </summary>
        readonly CancellationTokenSource cancelToken = new CancellationTokenSource();
        /// <summary>
        /// Holds a PackageContents when the engine was opened from a stream, and a
        /// PackageInformation when it was created for packaging. The two properties below cast it
        /// with as, so whichever type does not match reads as null.
        /// </summary>
        readonly PackageHeader packageInfo;

        #region Protected Members...

        //=============================================================================
        /// <summary>
        /// Gets the private signing key.
        /// </summary>
        /// <value>The signing key.</value>
        //-----------------------------------------------------------------------------
        static private string PrivateSigningkey => Resources.UntrustedPrivateKeyPEM;

        //=============================================================================
        /// <summary>
        /// Gets or sets the public signature key.
        /// </summary>
        /// <value>The public signature key.</value>
        //-----------------------------------------------------------------------------
        static private string PublicSigningkey => Resources.UntrustedPublicKeyPEM;


        //=============================================================================
        /// <summary>
        /// Gets the content information if the engine was opened for reading.
        /// If the engine was opened for writing, this will be null.
        /// </summary>
        /// <value>The content info.</value>
        //-----------------------------------------------------------------------------
        public PackageContents PackageContents => packageInfo as PackageContents;

        //=============================================================================
        /// <summary>
        /// Gets a reference to the package information supplied by the package file.
        /// </summary>
        /// <value>The package information.</value>
        //-----------------------------------------------------------------------------
        public PackageInformation PackageInformation => packageInfo as PackageInformation;

        //=============================================================================
        /// <summary>
        /// Gets the components that make up an install package.
        /// </summary>
        /// <value>The components.</value>
        //-----------------------------------------------------------------------------
        internal List<InstallEngineComponent> Components => components;

        #endregion

        //=============================================================================
        /// <summary>
        /// Initializes a new instance of the install engine and loads its components.
        /// </summary>
        /// <param name="packageInfo">Package info.</param>
        //-----------------------------------------------------------------------------
        public InstallEngineBase(PackageHeader packageInfo)
        {
            this.packageInfo = packageInfo;
            // LoadComponents is virtual and is called from this constructor. A derived override
            // therefore runs before the derived class's own constructor body.
            LoadComponents(packageInfo, components);
        }

        #region Public Methods...

        //=============================================================================
        /// <summary>
        /// Gets the packaging engine for an install package.  The packaging engine is
        /// specific to the device platform that the package is being created for
        /// including the application type, operating system and architecture so that the
        /// correct components can be installed.
        /// </summary>
        /// <returns>The packaging engine.</returns>
        /// <param name="packageInfo">Package info.</param>
        //-----------------------------------------------------------------------------
        public static InstallEngineBase GetPackagingEngine(PackageInformation packageInfo)
        {
            // The engine type is chosen only by the family in the PlatformFamily attribute,
            // through the same search that GetInstallEngine uses.
            var requestedInstallEngine = SelectInstallEngine(packageInfo.PlatformFamily,packageInfo.PlatformQualifier);
            // The chosen type needs a public constructor that accepts the package information. If
            // no type matches, null reaches Activator.CreateInstance, which throws.
            return Activator.CreateInstance(requestedInstallEngine, packageInfo) as InstallEngineBase;
        }

        //=============================================================================
        /// <summary>
        /// Reads the install package from the specified file stream and
        /// returns the PackageContents that is opened for install.  This 
        /// method should be used when it is desired to install the components
        /// that are contained within the package with the InstallComponent method.
        /// </summary>
        /// <returns>The package for install.</returns>
        /// <param name="fileStream">File stream.</param>
        //-----------------------------------------------------------------------------
        public static InstallEngineBase GetInstallEngine(Stream fileStream, string privateKey =  null)
        {
            try {
                // A device key file, when one exists, takes precedence over any key passed in as
                // an argument.
                string deviceKeyPath = SystemInfo.HardwareInfo.TargetPathInfo.GetInstallerPath(Hardware.InstallerPaths.ApplicationSigningKeyPath,true);
                if (File.Exists(deviceKeyPath)) {
                    Console.WriteLine("Decrypting Key Information");

                    var keyFileContents = File.ReadAllBytes(deviceKeyPath);
                    // The AES key and IV used to open the key file are derived from this device's
                    // factory device id.
                    var keyDecryptParams = AesEncryption.KeyFromDeviceId(SystemInfo.HardwareInfo.FactoryInfo.DeviceId);

                    var keyFileContentsDecrypt = AesEncryption.Decrypt(new MemoryStream(keyFileContents),keyDecryptParams.Key,keyDecryptParams.IV);
                    // The decrypted bytes are UTF-8 JSON for a DeviceKeyInfo, and its PrivateKey
                    // replaces the caller's key.
                    var keyInfo = JsonUtility.Deserialize<DeviceKeyInfo>(Encoding.UTF8.GetString(keyFileContentsDecrypt.ToArray()));
                    privateKey = keyInfo.PrivateKey;
                    Console.WriteLine("Using Private Device Key (" + Path.GetFileName(deviceKeyPath) + ") to Read Package");
                }

                // The key is chosen in this order: device key file, then the argument, then the
                // built-in resource key.
                if (privateKey == null) privateKey = PrivateSigningkey;
                var packageContents = PackageContents.ReadPackageContents(fileStream,privateKey);
                // The engine type is picked from the family stored in the parsed contents, so
                // reading uses the same selection as packaging.
                var requestedInstallEngine = SelectInstallEngine(packageContents.PlatformFamily,packageContents.PlatformQualifier);
                return Activator.CreateInstance(requestedInstallEngine, packageContents) as InstallEngineBase;
            }
            catch(Exception ex) {
                // Any failure, such as an unreadable key file, a wrong key or no matching engine
                // type, is printed and turned into a null return.
                Console.WriteLine(ex.Message);
                return null;
            }
        }

        //=============================================================================
        /// <summary>
        /// Reads the specified package and outputs to a progress interface.
        /// </summary>
        /// <param name="packageFile">Package file.</param>
        /// <param name="progress">Progress.</param>
        //-----------------------------------------------------------------------------
        public static void PrintPackageManifest(string packageFile, string privateKey = null,IProgress<string> progress = null)
        {
            using (var fs = new FileStream(packageFile, FileMode.Open)) {
                var engine = GetInstallEngine(fs,privateKey);
                var package = engine.PackageContents;
                var completeOutput = new StringBuilder();
                completeOutput.AppendLine("");
                completeOutput.AppendLine($"Contents of {Path.GetFileName(packageFile)}");
                completeOutput.AppendLine("");
                completeOutput.AppendLine($"  ApplicationID:         {package.ApplicationId}");
                completeOutput.AppendLine($"  Package Type:          {package.PackageType}");
                completeOutput.AppendLine($"  Platform Family:       {package.PlatformFamily}");
                completeOutput.AppendLine($"  Platform Qualifier:    {package.PlatformQualifier}");
                completeOutput.AppendLine($"  Header CRC:            {package.HeaderCRC}");
                completeOutput.AppendLine($"  Signature Is Valid:    {package.IsSignatureValid}");
                completeOutput.AppendLine($"  Contents Count:        {package.Components.Count}");
                completeOutput.AppendLine("");
                // Column layout: name left-aligned in 20, size left-aligned in 10, CRC
                // right-aligned in 10, version right-aligned in 20. The rows use the same format
                // string, so they line up under the header.
                completeOutput.AppendLine(string.Format("{0,-20} {1,-10} {2, 10} {3,20}","Package","Size","CRC","Version"));
                foreach (var item in package.Components) {
                    // The package stores only a component type Guid, so the display name comes
                    // from this engine's loaded component that has the same type.
                    var data = string.Format("{0,-20} {1,-10} {2, 10} {3,20}",
                                             engine.Components.FirstOrDefault(x => x.ComponentType == item.ComponentType).ComponentName,
                                             item.DataSize.GetByteFormattedSize (),
                                             item.DataCrc,
                                             item.Version);
                    completeOutput.AppendLine(data);
                }
                completeOutput.AppendLine("");
                completeOutput.AppendLine("End of PackageOutput");
                completeOutput.AppendLine("");
                // The whole manifest is delivered as one string in a single report. Nothing is
                // output when progress is null.
                progress?.Report(completeOutput.ToString());
            }
        }

        //=============================================================================
        /// <summary>
        /// Creates an install package based upon an install configuration.
        /// </summary>
        /// <param name="pemKey">The key used to sign the package.</param>
        //-----------------------------------------------------------------------------
        public string CreateInstallPackage(string pemKey = null, IProgress<PackageProgressInfo> progress = null, CustomPackageInfo customInfo = null)
        {
            // Returns the output file path on success, or a short message string when it stops
            // early, so callers tell the two apart by comparing the result.
            var includeApp = true;
            var isCustom = customInfo != null;

            //==================================================
            // Modify Install Components based upon Custom Setting
            //--------------------------------------------------

            if (isCustom == false) {
                // Standard build: every component except firmware update and installer UI is
                // enabled.
                foreach (var componentModifier in this.Components) {
                    if (componentModifier is FirmwareUpdateComponent || componentModifier is InstallerUIComponent) {
                        componentModifier.IsEnabled = false;
                    } else {
                        componentModifier.IsEnabled = true;
                    }
                }
                includeApp = true;
            } else {
                // Custom build: begin, end and command line are always on. Firmware update, start
                // logo and installer UI follow their own flags and paths. Every other component
                // follows IncludeApplication. For example, IncludeApplication false with only
                // IncludeBootLogo true leaves begin, command line, start logo and end enabled.
                foreach (var componentModifier in this.Components) {
                    if (componentModifier is BeginInstallEngineComponent || componentModifier is EndInstallEngineComponent || componentModifier is CommandLineComponent) {
                        componentModifier.IsEnabled = true;
                    }
                    else if (componentModifier is FirmwareUpdateComponent firmUC) {
                        firmUC.IsEnabled = customInfo.IncludeFirmwareUpdate;
                        firmUC.UpdatePath = customInfo.FirmwareUpgradePath;
                    }
                    else if (componentModifier is StartLogoComponent startLogo) {
                        startLogo.IsEnabled = customInfo.IncludeBootLogo;
                    }
                    else if (componentModifier is InstallerUIComponent installerUI) {
                        installerUI.IsEnabled = customInfo.IncludeInstallerUI;
                        installerUI.InstallerPath = customInfo.InstallerUpgradePath;
                    }
                    else {
                        componentModifier.IsEnabled = customInfo.IncludeApplication;
                    }

                }
                includeApp = customInfo.IncludeApplication;
            }

            //==================================================
            // Prerequisite Checks
            //--------------------------------------------------
            var pluginList = new List<InstallerPlugin>();

            // Generators and plugin prerequisite checks run only when the application is included.
            // Otherwise the plugin list handed to each Pack call stays empty.
            if (includeApp == true) {

                RunGeneratorCommands(progress);

                //=============================================================================
                // Check for prerequistes and load capabilities
                //-----------------------------------------------------------------------------
                pluginList = RunInstallerPreReqs(progress);
            }

            //==================================================
            // File Staging
            //--------------------------------------------------

            var applicationSourcePath = this.PackageInformation.GetApplicationFullPath();
            // Custom builds get their own output path. Its directory is created up front so the
            // FileStream opened with Create later has a folder to write into.
            var outputFileName = this.PackageInformation.GetOutputFullPath(isCustom);
            if (Directory.Exists(Path.GetDirectoryName(outputFileName)) == false)
                Directory.CreateDirectory(Path.GetDirectoryName(outputFileName));

            var commonOutputPath = this.PackageInformation.GetOutputRelativePath(isCustom);
            progress?.Report(new PackageProgressInfo { Message = "Begin Package Creation at " + commonOutputPath });
            var applicationFileName = Path.Combine(applicationSourcePath,this.PackageInformation.ExecCommand);

            // This check also runs when the application is excluded, so even a custom logo-only
            // package needs a non-empty application folder.
            if (Directory.Exists(applicationSourcePath) == false || Directory.EnumerateFiles(applicationSourcePath).Any() == false) {
                progress?.Report(new PackageProgressInfo { Message = "An Application Folder was not found at " + applicationSourcePath + "." });
                return "Application Folder Missing or Empty";
            }

            // An ExecCommand that contains a space is treated as a command with arguments, and the
            // file check is skipped. "app" must exist in the folder, but "app --run" is not
            // checked.
            if (this.PackageInformation.ExecCommand.Contains(' ') == false && File.Exists(applicationFileName) == false) {
                progress?.Report(new PackageProgressInfo { Message = "An Application Executable was not found at " + applicationFileName + "." });
                return "Application Executable Missing";
            }

            if (pemKey == null) pemKey = PublicSigningkey;
            //==================================================
            // Do Packaging
            //--------------------------------------------------
            var results = new Dictionary<Guid, PackageComponent>();
            try {

                foreach (var item in this.Components) {
                    if (item.IsEnabled == false) continue;
                    // Cancellation is checked before each enabled component. The remaining
                    // components are skipped, and the finally block still cleans up the ones
                    // already packed.
                    if (cancelToken.IsCancellationRequested == true) return "Process Cancelled";

                    // Pack may return null. Only non-null results are written into the package and
                    // later handed to Cleanup.
                    var result = item.Pack(applicationSourcePath, pluginList, this.PackageInformation, progress);
                    if (result != null) {
                        results.Add(item.ComponentType, result);
                    }
                }

                // FileMode.Create truncates any existing package with the same name.
                using(var fs = new FileStream(outputFileName, FileMode.Create)) {
                    WriteOutputPackage(this.PackageInformation,fs,results.Values.ToList(),pemKey);
                }

            }
            catch(Exception ex) {
                // The error is reported and then rethrown. The finally block still runs component
                // cleanup.
                progress?.Report(new PackageProgressInfo { Message = "Package Error\r\n" + ex.Message + "\r\n" + ex.StackTrace });
                throw;
            }
            finally {

                // Cleanup runs after success, failure or cancellation, but only for components
                // whose Pack returned a result. Each one receives the PackageComponent it
                // produced.
                foreach (var item in this.Components) {
                    if (results.TryGetValue(item.ComponentType, out PackageComponent component)) {
                        item.Cleanup(applicationSourcePath, component, this.PackageInformation, progress);
                    }
                }
            }

            progress?.Report(new PackageProgressInfo { Message = "Finished Package Creation at " + commonOutputPath });

            return outputFileName;
        }

        //=============================================================================
        /// <summary>
        /// Validates the packages contained within the package engine.  This will check
        /// all files for proper CRC within the package file data.  If the security mode
        /// is set to use a passkey, it will also validate that the passkey is correct.
        /// </summary>
        /// <returns>The packages.</returns>
        //-----------------------------------------------------------------------------
        public InstallResult ValidatePackages(string passKey = null, IProgress<InstallProgressInfo> progress = null)
        {
            if (this.PackageContents == null) throw new InvalidOperationException("The install engine must be opened with PackageContents or Stream to validate packages  ");
            // The passkey is compared only in HardwareKey and SoftwareKey modes, by exact string
            // equality. Other modes ignore passKey, and a null passKey matches only a null stored
            // key.
            if ((this.PackageContents.SecurityMode == SecurityModes.HardwareKey || this.PackageContents.SecurityMode == SecurityModes.SoftwareKey) && this.PackageContents.SecurityPassKey != passKey) {
                return InstallResult.PassKeyIncorrect;
            }

            // Stops at the first component whose CRC does not match. Each check moves the contents
            // stream position.
            foreach (var item in this.PackageContents.Components) {
                if (ValidateComponent(this.PackageContents.ContentsStream, item) == false) {
                    return InstallResult.InvalidComponentFile;
                }
            }

            return InstallResult.Success;
        }

        //=============================================================================
        /// <summary>
        /// Installs the specified install component argument from the stream.
        /// </summary>
        /// <returns>The stream.</returns>
        /// <param name="outputStream">Output stream.</param>
        //-----------------------------------------------------------------------------
        public InstallResult ExtractPackage(Guid packageId, Stream outputStream, IProgress<InstallProgressInfo> progress = null)
        {
            // Writes one component's decrypted data into outputStream. The stream must be
            // writable, seekable and readable, because the padding step below reads back its last
            // byte.
            if (this.PackageContents == null) throw new InvalidOperationException("The install engine must be opened with PackageContents or Stream to validate packages  ");

            // The AES key and IV come from decrypting the package's signature block with its
            // private key. The using declaration disposes the Aes object when the method ends.
            using var decrypt = CreateDecryptKey(this.PackageContents, this.PackageContents.PrivateKey);

            // If packageId is not in the package, nothing is written and Success is still
            // returned.
            var packageItem = this.PackageContents.Components.Where(x => x.ComponentType == packageId).FirstOrDefault();

            if (packageItem != null) {

                if (ValidateComponent(this.PackageContents.ContentsStream, packageItem) == false) {
                    return InstallResult.InvalidComponentFile;
                }
                // DataSize is the encrypted length recorded by WriteOutputPackage, so maxWrite
                // counts bytes at the size of the stored data.
                this.PackageContents.ContentsStream.Seek(packageItem.DataFileOffset, SeekOrigin.Begin);
                long maxWrite = packageItem.DataSize;
                // leaveOpen keeps the contents stream usable for other components and for the
                // position checks after this block.
                using (CryptoStream decryptData = new CryptoStream(this.PackageContents.ContentsStream, decrypt.CreateDecryptor(), CryptoStreamMode.Read, leaveOpen: true)) {

                    var buffer = new byte[65536];
                    while (maxWrite > 0) {
                        // Each read is capped at the buffer size or the bytes left. For example,
                        // 100000 bytes left reads 65536 and then 34464.
                        int bytesRead = Math.Min((int)maxWrite, buffer.Length);
                        int realBytesRead = decryptData.Read(buffer, 0, bytesRead);

                        if (realBytesRead > 0) {
                            // Write to output file if any bytes were read...otherwise stop.
                            outputStream.Write(buffer, 0, realBytesRead);
                            maxWrite -= realBytesRead;
                        } else {
                            // If we haven't reached the packed file end...this is a failure
                            if (this.PackageContents.ContentsStream.Position < this.PackageContents.ContentsStream.Length) {
                                throw new ApplicationException("Error Reading Encrypted Package Data");
                            }
                            else maxWrite = 0;
                        }
                    }
                }

                // Handle ANSIX923 Padding Stripping at End of File
                if (this.PackageContents.ContentsStream.Position < this.PackageContents.ContentsStream.Length) {
                    outputStream.Position -= 1;
                    int paddingByte = outputStream.ReadByte();
                    outputStream.SetLength(outputStream.Length - paddingByte);
                }
            }

            return InstallResult.Success;
        }

        /// <summary>
        /// Requires an engine opened for reading and a componentId present in the package. Returns
        /// the attribute dictionary stored with that component.
        /// </summary>
        internal Dictionary<string, string> GetComponentAttributes(Guid componentId)
        {
            var item = this.PackageContents.Components.Where(x => x.ComponentType == componentId).FirstOrDefault();
            return item.Attributes;
        }

        //=============================================================================
        /// <summary>
        /// Runs the install from the installer runtime environment.
        /// </summary>
        /// <returns>The install.</returns>
        /// <param name="service">Service.</param>
        /// <param name="passKey">Pass key.</param>
        //-----------------------------------------------------------------------------
        internal InstallCompleteInfo RunInstall(InstallService service, string passKey = null)
        {
            // The result starts as Success and becomes the first non-success from validation, from
            // a component, or from an exception. The finally block turns it into the returned
            // message.
            var complete = new InstallCompleteInfo();
            var result = InstallResult.Success;


            // The log is opened here and closed in finally, whatever the outcome.
            var context = new InstallContext(this, service, passKey);
            context.OpenLog();
            try {
                service.SendLog(new InstallLogInfo { LogMessage = "Validating Package",LogMessageType = LogMessageType.Information });
                result = ValidatePackages(passKey);

                if (result == InstallResult.Success) {
                    
                    // The context's step advances once after validation and once after each
                    // installed component. A failing component breaks out before its own step is
                    // advanced.
                    context.MoveNext();
                    foreach (var item in this.PackageContents.Components) {
                        // The command line component is skipped at install time and does not
                        // advance the context.
                        if (item.ComponentType == CommandLineComponent.CommandLineComponentType) {
                            continue;
                        }
                        // Stored components are matched to loaded engine components by type Guid.
                        // Install order follows the order stored in the package, not this engine's
                        // list.
                        var engineComponent = this.Components.Where(x => x.ComponentType == item.ComponentType).FirstOrDefault();
                        var componentResult = engineComponent.InstallComponent(context, item);
                        // The first failing component ends the loop, and later components are not
                        // installed.
                        if (componentResult != InstallResult.Success) {
                            result = componentResult;
                            break;
                        }
                        context.MoveNext();
                    }
                    
                    service.SendInstallProgress(new InstallProgressInfo {
                        Message = "Install Completed",
                        PercentComplete = 100                            
                    });
                    // The contents stream is disposed here, so the engine cannot validate or
                    // extract from it again afterwards.
                    this.PackageContents.ContentsStream.Dispose();
                }
            }
            catch(Exception ex) {
                // Any exception becomes ExceptionThrownDuringInstall, and its message is sent as
                // an error log.
                result = InstallResult.ExceptionThrownDuringInstall;
                service.SendLog(new InstallLogInfo { LogMessage = ex.Message,LogMessageType = LogMessageType.Error });
            }
            finally {
                complete = CreateFinalResultMessage(result);
                service.SendLog(new InstallLogInfo { LogMessage = "Cleaning Previous Install Data", LogMessageType = LogMessageType.Information });
                // Temp and log cleanup run after every install attempt, whether it succeeded or
                // not.
                CleanupPreviousInstalls(service);
                context.CloseLog();
            }

            return complete;
        }

        //=============================================================================
        /// <summary>
        /// Cancel the Package or Install...works through the TokenSource for cancellation
        /// </summary>
        //-----------------------------------------------------------------------------
        public void Cancel()
        {
            cancelToken.Cancel();
        }


        #endregion

        #region Internal and Private Members...

        //=============================================================================
        /// <summary>
        /// Loads the components into a list, it is safe to modify this list and possibly 
        /// reorder if necessary.  It is important to understand that the packedComponentData
        /// parameter may be null when creating an install archive file.
        /// </summary>
        /// <param name="components">Components.</param>
        //-----------------------------------------------------------------------------
        internal virtual void LoadComponents(PackageHeader packedComponentData, List<InstallEngineComponent> components)
        {
            // Clear lets a repeated call rebuild the list from scratch. Packing runs in this list
            // order, which is also the order of the data in a new package.
            components.Clear();
            components.Add(new BeginInstallEngineComponent());
            components.Add(new CommandLineComponent());
            components.Add(new ApplicationOutputComponent());
            components.Add(new StartLogoComponent());
            components.Add(new InstallerUIComponent());
            components.Add(new DeviceFirmwareComponent());

            // Add External Components to the List...from our Library
            var extensions = Extensions.GetExtensions<InstallEngineComponent>();
            // Extension components are placed between the built-in components and firmware update,
            // in the order GetExtensions returns them.
            foreach (var item in extensions) {
                components.Add(item);
                AhsokaLogging.LogMessage(AhsokaVerbosity.High, $"Loading {item.ComponentName} Installer Extension");
            }
            
            // Firmware update must go last because it will cause a system reset
            components.Add(new FirmwareUpdateComponent());
            components.Add(new EndInstallEngineComponent());
        }

        //=============================================================================
        /// <summary>
        /// Validates the component.
        /// </summary>
        /// <returns><c>true</c>, if component was validated, <c>false</c> otherwise.</returns>
        /// <param name="packageStream">Package stream.</param>
        /// <param name="contentItem">Content item.</param>
        //-----------------------------------------------------------------------------
        bool ValidateComponent(Stream packageStream, PackageComponent contentItem)
        {
           // Computes the CRC over exactly DataSize bytes starting at DataFileOffset. DataSize is
           // cast to int, so a component's stored size must fit in an int. The check leaves the
           // stream position moved.
           packageStream.Seek(contentItem.DataFileOffset, SeekOrigin.Begin);
            var dataCrc = Crc32.CalculateCrc32(packageStream, false, (int)contentItem.DataSize);
            return dataCrc == contentItem.DataCrc;
        }

        //=============================================================================
        /// <summary>
        /// Writes the output package.  The installs is the list of installable files that are going 
        /// to be included in the package.
        /// </summary>
        /// <param name="installInfo">Install info.</param>
        /// <param name="installs">Installs.</param>
        //-----------------------------------------------------------------------------
        void WriteOutputPackage(PackageInformation installInfo, Stream outputStream, List<PackageComponent> installs, string signingKey)
        {
            // The header is copied along with the signing key, and the component entries are added
            // below.
            PackageHeader info = installInfo.CopyAsPackageHeader(signingKey);

            // Maps each component to its data stream. For encrypted packages, each entry is later
            // replaced by an encrypted copy.
            Dictionary<PackageComponent, Stream> contents = new Dictionary<PackageComponent, Stream>();

            foreach (var item in installs) {
                contents.Add(item, item.Data);
            }

            byte[] keyData = null;
            byte[] IV = null;

            // Only opvEncrypted packages are encrypted. For other types the raw streams are
            // written, and the RSA block carries only the header CRC.
            if (installInfo.PackageType == PackageType.opvEncrypted) {
                // A fresh 256-bit key and IV are generated per package and shared by all of its
                // components. The ANSI X9.23 padding must match CreateDecryptKey.
                using (Aes crypto = Aes.Create()) {
                    crypto.KeySize = 256;
                    crypto.GenerateKey();
                    crypto.GenerateIV();
                    crypto.Padding = PaddingMode.ANSIX923;

                    IV = crypto.IV;
                    keyData = crypto.Key;
                    // Pack the files with encryption

                    foreach (var file in contents.ToArray()) {
                        if (cancelToken.IsCancellationRequested) {
                            // Cancellation here returns before anything has been written to
                            // outputStream.
                            return;
                        }
                        var encStream = new MemoryStream();
                        // Each component is encrypted on its own from the shared IV, so
                        // ExtractPackage can decrypt any one of them alone. leaveOpen keeps the
                        // memory stream alive after the CryptoStream is disposed.
                        using (CryptoStream cryptoStream = new CryptoStream(encStream, crypto.CreateEncryptor(), CryptoStreamMode.Write, leaveOpen: true)) {
                            file.Value.CopyTo(cryptoStream);
                            // FlushFinalBlock writes the padded last block. The output length is
                            // the next multiple of 16 above the input, with at least one pad byte:
                            // 100 bytes become 112, and 32 bytes become 48.
                            cryptoStream.FlushFinalBlock();
                            contents[file.Key] = encStream;
                        }

                    }
                }
            }

            // Each header entry records the final, possibly encrypted, length and CRC, which
            // ValidatePackages checks against the stored data.
            foreach (var item in contents) {
                var sysItem = new PackageComponent {
                    ComponentTypeId = item.Key.ComponentTypeId,
                    DataSize = item.Value.Length,
                    DataCrc = Crc32.CalculateCrc32(item.Value, true, -1),
                    Version = item.Key.Version,
                    Attributes = item.Key.Attributes
                };
                info.Components.Add(sysItem);
            }

            using (MemoryStream systemInfo = new MemoryStream()) {

                // The header, including the component entries just added, is serialized with
                // protobuf.
                Serializer.Serialize(systemInfo, info);

                byte[] systemInfoData = systemInfo.ToArray();
                List<byte> toEncrypt = new List<byte>();

                // The RSA payload is 4 bytes of header CRC, then 16 bytes of IV, then 32 bytes of
                // key, 52 bytes in all for an encrypted package. Otherwise it is only 4 bytes.
                // CreateDecryptKey reads it in the same order.
                toEncrypt.AddRange(BitConverter.GetBytes(Crc32.CalculateCrc32(systemInfo,true,-1)));
                if (IV != null) toEncrypt.AddRange(IV);
                if (keyData != null) toEncrypt.AddRange(keyData);

                // The payload is encrypted with the signing key passed to CreateInstallPackage.
                byte[] encryptedData = RSAEncryption.EncryptWithPEMKey(toEncrypt.ToArray(), signingKey,2048);

                // The header length is written as a 4-byte int in machine byte order, so a reader
                // can find where the header ends and the RSA block begins.
                outputStream.Write(BitConverter.GetBytes(systemInfoData.Length));
                outputStream.Write(systemInfoData);
                outputStream.Write(encryptedData);

                // This enumerates the same dictionary as the header loop, so the data blocks
                // follow the order of the header entries.
                foreach (var item in contents) {
                    using (item.Value) {
                        // Each stream is rewound because encryption and the CRC pass left it at
                        // its end. The using block then disposes it after the copy.
                        item.Value.Seek(0, SeekOrigin.Begin);
                        item.Value.CopyTo(outputStream);
                    }
                }
            }
        }

        //=============================================================================
        /// <summary>
        /// Creates the decrypt key from the contents signature data and the
        /// private key.  This is used to decrypt data inside of package files.
        /// </summary>
        /// <returns>The decrypt key.</returns>
        /// <param name="xmlPrivatekey">Xml privatekey.</param>
        //-----------------------------------------------------------------------------
        Aes CreateDecryptKey(PackageContents contents, string xmlPrivatekey)
        {
            // Decrypts the RSA block laid out by WriteOutputPackage, using the package's private
            // key.
            var packedKeyAndIV = new MemoryStream(RSAEncryption.DecryptWithPEMKey(contents.SignatureData, xmlPrivatekey,2048));

            var reader = new BinaryReader(packedKeyAndIV, Encoding.UTF8, true);

            // Skips the 4-byte header CRC at the front of the block.
            reader.ReadInt32();
            // Reads the 16-byte IV and then the 32-byte key, in the order WriteOutputPackage
            // appended them.
            var cryptoIV = reader.ReadBytes(16);
            var cryptoKey = reader.ReadBytes(32);



            var aes = Aes.Create();
            aes.IV = cryptoIV;
            aes.Key = cryptoKey;
            // Must match the padding used at encryption. The returned Aes is owned and disposed by
            // the caller.
            aes.Padding = PaddingMode.ANSIX923;
            return aes;
        }


        //=============================================================================
        /// <summary>
        /// Selects the install engine by evaluating the assemblies in the system assemblies
        /// and looking for platform family support as defined through the PlatformFamilyAttribute...
        /// </summary>
        /// <returns>The install engine.</returns>
        /// <param name="family">Family.</param>
        //-----------------------------------------------------------------------------
        static Type SelectInstallEngine(PlatformFamily family, string platformQualifier)
        {
            var platformMatches = new List<Type>();
            // Every type in every reachable system assembly is checked for a PlatformFamily
            // attribute.
            foreach (var item in ClassLoader.GetSystemAssemblies()) {
                // Assemblies are held through weak references, and any that have been collected
                // are skipped.
                if (item.TryGetTarget(out Assembly target)) {
                    foreach (var type in target.GetTypes()) {
                        var platform = type.GetCustomAttribute<PlatformFamilyAttribute>();
                        if (platform != null) {
                            // A type matches when its attribute's flags include the requested
                            // family or the attribute is Any. An attribute naming two families
                            // matches a request for either one.
                            if (platform.PlatformFamily.HasFlag(family) || platform.PlatformFamily == PlatformFamily.Any) {
                                platformMatches.Add(type);
                            }
                        }
                    }
                }
            }

            // Exactly one match returns that type. More than one throws. None returns null.
            if (platformMatches.Count == 1) return platformMatches[0];
            if (platformMatches.Count > 1) throw new NotImplementedException("Multiple Installers Found");
            return null;
        }

        //=============================================================================
        /// <summary>
        /// Creates the final result message.
        /// </summary>
        /// <returns>The final result message.</returns>
        /// <param name="finalResult">Final result.</param>
        //-----------------------------------------------------------------------------
        static InstallCompleteInfo CreateFinalResultMessage(InstallResult finalResult)
        {
            // Only Success and PreviousInstallInProgress have their own text. The actual result
            // code is still returned in Result.
            var message = finalResult switch {
                InstallResult.Success => "Install Completed Successfully",
                InstallResult.PreviousInstallInProgress => "Previous Install is in Progress",
                _ => "Unknown Result",
            };

            return new InstallCompleteInfo { Message = message,Result = finalResult };
        }

        //=============================================================================
        /// <summary>
        /// Cleanups the previous installs.
        /// </summary>
        //-----------------------------------------------------------------------------
        void CleanupPreviousInstalls(InstallService service)
        {
            var tempRoot = SystemInfo.HardwareInfo.TargetPathInfo.GetRootPaths(Hardware.RootPaths.TempRoot);
            service.SendLog(new InstallLogInfo {
                LogMessageType = LogMessageType.Information,
                LogMessage = "Temp Path " + tempRoot
            });
            // Every file directly under the temp root is deleted. Deletion failures are ignored so
            // cleanup continues.
            if (Directory.Exists(tempRoot)) {
                var files = Directory.GetFiles(tempRoot);
                foreach (var file in files) {
                    if (File.Exists(file)) {
                        service.SendLog(new InstallLogInfo {
                            LogMessageType = LogMessageType.Information,
                            LogMessage = "Deleted Temp File " + file
                        });
                        try {
                            File.Delete(file);
                        }
                        catch(Exception) {
                            
                        }
                    }
                }
            }

            if (Directory.Exists(tempRoot)) {
                // Subdirectories are ordered by creation time, and all but the newest are deleted.
                // For example, with three directories the two oldest go. Failures are ignored.
                var sortedDirs = new DirectoryInfo(tempRoot).GetDirectories().OrderBy(x => x.CreationTime);
                foreach (var dir in sortedDirs) {

                    if (dir == sortedDirs.Last()) {
                        service.SendLog(new InstallLogInfo {
                            LogMessageType = LogMessageType.Information,
                            LogMessage = $"Skip Delete for Current Temp Files"
                        });
                    }
                    else {
                        service.SendLog(new InstallLogInfo {
                            LogMessageType = LogMessageType.Information,
                            LogMessage = $"Deleted Temp Directory {dir}"
                        });
                        try {
                            Directory.Delete(dir.FullName, true);
                        }
                        catch(Exception) {

                        }
                    }
                }
            }

            // Delete older log files
            var logFilesPath = Path.Combine(SystemInfo.HardwareInfo.TargetPathInfo.GetRootPaths(Hardware.RootPaths.LogRoot),"installer");
            // Installer log files are sorted by name, and the first names are deleted until five
            // remain. Eight files lose their first three.
            var logFiles = Directory.GetFiles(logFilesPath).Order().ToList();
            while (logFiles.Count > 5) {
                var deleteFile = logFiles.First();
                File.Delete(deleteFile);
                logFiles.Remove(deleteFile);
                service.SendLog(new InstallLogInfo {
                    LogMessageType = LogMessageType.Information,
                    LogMessage = $"Deleted Log File {Path.GetFileName(deleteFile)}"
                });
            }
        }



        private void RunGeneratorCommands(IProgress<PackageProgressInfo> progress)
        {
            progress?.Report(new PackageProgressInfo { Message = "Running Code Generators..." });
            // Each extension listed in the runtime configuration contributes its generator
            // commands, which run one after another before packing.
            foreach (var extensions in this.PackageInformation.ServiceInfo.RuntimeConfiguration.ExtensionInfo) {
                // Each entry's Key is the command text, and its Value says how to run it.
                var generatorsForExt = Extensions.GetCommands(this.PackageInformation, extensions.ExtensionName, CommandTypes.Generator);

                foreach (var commandLine in generatorsForExt) {
                    if (commandLine.Value == GeneratorCommandType.AhsokaCommandLine) {
                        // Prepare the parameters (including isolating quotes)
                        List<string> components = new List<string>();
                        // Splits the text into quoted groups or runs of non-space characters and
                        // strips the quotes. For example, generate --out "My Dir" becomes
                        // generate, --out and My Dir.
                        components.AddRange(Regex.Matches(commandLine.Key, @"[\""].+?[\""]|[^ ]+").Cast<Match>().Select(m => {
                            return m.Value.Trim('"');
                        }).ToList());

                        // Runs the command in-process through the command line handler, without
                        // starting a separate process.
                        CommandLine.Execute(components.ToArray());
                    }
                    else {
                        // The text must begin with a quoted executable. For "/opt/gen.sh" -a b,
                        // the closing quote is at index 12, the executable is /opt/gen.sh, and the
                        // arguments start at index 14 as -a b.
                        var executable = commandLine.Key.Substring(0, commandLine.Key.IndexOf('"',2) + 1).Trim('"');
                        var arguments = commandLine.Key.Substring(commandLine.Key.IndexOf('"',2) + 2);

                        progress?.Report(new PackageProgressInfo { Message = "Executing Shell Command from..." });
                        progress?.Report(new PackageProgressInfo { Message = "   " + executable });
                        progress?.Report(new PackageProgressInfo { Message = " "}) ;
                        progress?.Report(new PackageProgressInfo { Message = "With Arguments..." });
                        progress?.Report(new PackageProgressInfo { Message = "   " + arguments });
                        progress?.Report(new PackageProgressInfo { Message = " " });
                        // Each output line from the process is relayed to the packaging progress
                        // as a message.
                        var runResult = new Progress<CommandOutput>((info) => {
                            progress?.Report(new PackageProgressInfo { Message = info.Data });
                        });
                        if (OperatingSystem.IsLinux()) {
                            // On Linux the executable is marked executable before it runs.
                            ProcessUtility.RunProcessAsync("chmod", "+x " + executable, Environment.CurrentDirectory, runResult, CancellationToken.None).Wait();
                        }
                        // Wait blocks until the process finishes, so generators run in sequence
                        // from the current directory.
                        ProcessUtility.RunProcessAsync(executable, arguments, Environment.CurrentDirectory, runResult, CancellationToken.None).Wait();

                    }
                
                }
            }
        }


        //=============================================================================
        /// <summary>
        /// Runs the installer preps from the installer plugins
        /// </summary>
        /// <returns>The installer preps.</returns>
        //-----------------------------------------------------------------------------
        private List<InstallerPlugin> RunInstallerPreReqs(IProgress<PackageProgressInfo> progress)
        {

            // The application-type plugin comes first, then the startup, layer manager and device
            // manager plugins, and then any extension plugins.
            var prepareList = new List<InstallerPlugin>() {
                InstallerPlugin.GetApplicationPlugin(this.PackageInformation.ApplicationType),
                new StartupInstallerPlugin(),
                new LayerManagerPlugin(),
                new DeviceManagerPlugin()
            };
            prepareList.AddRange(Extensions.GetExtensions<InstallerPlugin>());

            // GetApplicationPlugin may yield null, and nulls are dropped before the checks run.
            prepareList = prepareList
                .Where(x => x != null)
                .ToList();
            foreach (var plugin in prepareList) {
                // Each plugin checks prerequisites in list order and receives the engine's
                // cancellation token.
                plugin.CheckPrerequisites(this.PackageInformation, progress, cancelToken.Token);
            }

            // The same list is passed to every component's Pack call.
            return prepareList;
        }
        #endregion
    }
}
