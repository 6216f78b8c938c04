/*
 * Prepares a Linux display over SSH and SCP so that it boots into the installer. It also turns
 * remote desktop on and off, reads and clears service journals, reboots the target and stops the
 * application. Prep checks the installed BSP, then PrepDisplayInternal runs a fixed sequence:
 * clear old provisioning data, push the command-line installer, write factory and key files plus a
 * license, push the installer UI and a start script, replace the systemd services and SSH host
 * keys, and queue a reboot. Every prep step shares the progress field set by Prep and the
 * tokenSource cancelled by Cancel, and the cancellation flag is checked between steps. Subclasses
 * hook in through the virtual methods for firmware checks, dependencies, services and network
 * setup.
 */
using Ahsoka.Installer;
using Ahsoka.Installer.InstallEngine;
using Ahsoka.Services.Install;
using Ahsoka.Services.Spark;
using Ahsoka.Services.System;
using Ahsoka.Spark;
using Ahsoka.System.Hardware;
using Ahsoka.Utility;
using LanbeTro.Core;
using LanbeTro.Core.Client;
using LanbeTro.Core.DataTransferObjects;
using ProtoBuf;
using Renci.SshNet;
using Renci.SshNet.Common;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace Ahsoka.System
{
    /// <summary>
    /// One instance carries the progress sink and the cancellation source through a whole prep run,
    /// so two preps on the same instance would share both fields. The cancellation source is never
    /// reset, so once cancelled it stays cancelled for this instance.
    /// </summary>
    internal abstract class LinuxRemoteTargetTool : IRemoteTargetTool, ICanCancel
    {
        /// <summary>
        /// Holds the last BSP version read from the target. IsCompatibleFirmware and EnableRDP each
        /// overwrite it with what `bsp-info -v` printed.
        /// </summary>
        private string bspVersion;
        /// <summary>
        /// Sent as the package name of the license request in InstallExistingLicenseData.
        /// </summary>
        private const string ReleaseName = "System Updates";
        /// <summary>
        /// Set by Prep. The private prep steps report through this field rather than through a
        /// parameter, so they depend on Prep having run first on this instance.
        /// </summary>
        protected IProgress<string> progress;
        /// <summary>
        /// Cancelled by Cancel. PrepDisplayInternal checks it between steps, so a cancel stops the
        /// sequence at the next check but does not interrupt a command already running on the
        /// target.
        /// </summary>
        protected readonly CancellationTokenSource tokenSource = new CancellationTokenSource();

        /// <summary>
        /// Looks up the hardware description for the connection's family and qualifier and hands
        /// the work to OnPrepTarget. Callers see only true or false; details of a failure reach
        /// them through the progress messages.
        /// </summary>
        public bool Prep(ITargetConnectionInfo connectionInfo, SparkConnectionInfo sparkInfo, IProgress<string> progress, ManufacturingInfo manufacturingInfo = null)
        {
            this.progress = progress;
            HardwareInfo hardwareInfo = HardwareInfo.GetHardwareInfo(connectionInfo.PlatformFamily, connectionInfo.PlatformQualifier);

            try
            {
                return OnPrepTarget(hardwareInfo, connectionInfo, sparkInfo, progress, manufacturingInfo);
            }
            catch { }

            return false;
        }

        /// <summary>
        /// Checks that the local installer package exists, opens SSH and SCP sessions, and runs the
        /// full prep only when the installed firmware passes IsCompatibleFirmware. Both sessions
        /// are closed on every path.
        /// </summary>
        protected virtual bool OnPrepTarget(HardwareInfo hardwareInfo, ITargetConnectionInfo connectionInfo,
            SparkConnectionInfo sparkInfo, IProgress<string> progress, ManufacturingInfo manufacturingInfo = null)
        {
            // The command-line installer package must exist locally before any connection is
            // opened, so a missing package leaves the target untouched.
            string installerPath = InstallerToolPaths.GetInstallerPackagePath(connectionInfo.PlatformFamily);
            if (!Directory.Exists(installerPath))
            {
                progress.Report($"Path to Installer (Command Line) was not found {installerPath} in {Environment.CurrentDirectory}");
                return false;
            }

            SshClient sshClient;

            // The SSH connection is tried twice. If the second attempt also throws, the exception
            // leaves this method and Prep returns false.
            try
            {
                sshClient = SshUtility.CreateSshClient(connectionInfo);
            }
            catch (Exception)
            {
                sshClient = SshUtility.CreateSshClient(connectionInfo);
            }

            ScpClient scpClient = SshUtility.CreateScpClient(connectionInfo);

            // Only IsCompatibleFirmware sets isCurrent. While it stays false, the finally block
            // adds the notice about an older BSP.
            bool isCurrent = false;

            try
            {
                if (IsCompatibleFirmware(hardwareInfo, sshClient, out isCurrent, progress))
                {
                    return PrepDisplayInternal(hardwareInfo, sshClient, scpClient, sparkInfo, manufacturingInfo);
                }
            }
            catch (Exception ex)
            {
                progress.Report("An Error Occured during Prep - " + ex.Message);
            }
            finally
            {
                sshClient.Disconnect();
                scpClient.Disconnect();

                if (!isCurrent)
                {
                    progress.Report("\r\n***** Information - While compatible, the currently installed BSP is older than the latest available BSP Distribution. *****");
                }
            }

            // False is returned when the firmware is incompatible or an error was reported during
            // prep.
            return false;
        }

        /// <summary>
        /// Runs the prep steps in a fixed order on open SSH and SCP sessions. It returns false when
        /// a local package is missing or the factory family does not match, and true only if no
        /// cancel was requested by the end. Exceptions from any step pass up to OnPrepTarget.
        /// </summary>
        protected bool PrepDisplayInternal(HardwareInfo info, SshClient sshClient, ScpClient scpClient, SparkConnectionInfo sparkInfo, ManufacturingInfo manufacturingInfo = null)
        {
            var installerUIPath = InstallerToolPaths.GetInstallerUIPackagePath(info.PlatformFamily);
            if (!Directory.Exists(installerUIPath))
            {
                progress.Report($"Path to InstallerUI was not found {installerUIPath} in {Environment.CurrentDirectory}");
                return false;
            }

            var installerPath = InstallerToolPaths.GetInstallerPackagePath(info.PlatformFamily);
            if (!Directory.Exists(installerPath))
            {
                progress.Report($"Path to Installer (Command Line) was not found {installerPath} in {Environment.CurrentDirectory}");
                return false;
            }

            // Manufacturing info selects the provisioning login; otherwise the team login is used.
            // This mirrors the two branches in PushHardwareInfo.
            if (manufacturingInfo != null)
            {
                sparkInfo.LoginToProvisioningClient();
            }
            else
            {
                sparkInfo.LoginToTeamClient();
            }

            // Old data and the running services are cleared before anything is pushed. BeforePrep
            // then gives subclasses a hook on the same connection.
            ClearAndStopInstaller(info, sshClient);
            BeforePrep(sshClient);

            if (!tokenSource.IsCancellationRequested)
            {
                // The command-line installer goes first because GetHardwareId, called from
                // PushHardwareInfo, runs that executable on the target with
                // --GetHardwareSerialNumber.
                PushFactoryExecutable(info, sshClient, scpClient, installerPath, info.TargetPathInfo.GetInstallerPath(InstallerPaths.CommandLineRoot),
                    info.TargetPathInfo.GetInstallerPath(InstallerPaths.CommandLineExecutablePath));
            }

            if (!tokenSource.IsCancellationRequested)
            {
                // A false result here (a factory family or qualifier mismatch) ends prep before
                // the UI is pushed or a reboot is sent.
                if (!PushHardwareInfo(info, sshClient, scpClient, sparkInfo, manufacturingInfo))
                    return false;
            }

            if (!tokenSource.IsCancellationRequested)
            {
                // Only the two OpenView Linux families get the extra profile, generator, service
                // and journald changes.
                if (info.PlatformFamily == PlatformFamily.OpenViewLinux || info.PlatformFamily == PlatformFamily.OpenViewLinuxPro)
                {
                    InstallDependencies(info, sshClient, scpClient);
                }
            }

            if (!tokenSource.IsCancellationRequested)
            {
                PushFactoryExecutable(info, sshClient, scpClient, installerUIPath, info.TargetPathInfo.GetInstallerPath(InstallerPaths.InstallerUIRoot),
                    info.TargetPathInfo.GetInstallerPath(InstallerPaths.InstallerUIExecutablePath));
            }

            if (!tokenSource.IsCancellationRequested)
            {
                PushStartScript(info, sshClient, scpClient);
            }

            if (!tokenSource.IsCancellationRequested)
            {
                TempInstallScript(info, sshClient, scpClient);
            }

            // InstallNetwork is called without a cancellation check. The base version does
            // nothing.
            InstallNetwork(info, sshClient, scpClient);

            if (!tokenSource.IsCancellationRequested)
            {
                Reboot(info, sshClient, scpClient);
            }

            // A cancel that arrives after the reboot was sent still makes this return false.
            return !tokenSource.IsCancellationRequested;
        }

        /// <summary>
        /// Subclass hook that runs after the services and host keys are set up and before the
        /// reboot. It is empty in this class.
        /// </summary>
        protected virtual void InstallNetwork(HardwareInfo info, SshClient sshClient, ScpClient scpClient)
        {

        }

        /// <summary>
        /// Subclass hook that runs after old provisioning data is removed and the services are
        /// killed, and before any installer is pushed. It is empty in this class.
        /// </summary>
        protected virtual void BeforePrep(SshClient sshClient)
        {

        }

        /// <summary>
        /// Removes the factory root folder on the target, then kills the application and installer
        /// units. A delete error containing "No such" is treated as an already absent folder; any
        /// other error output throws.
        /// </summary>
        private void ClearAndStopInstaller(HardwareInfo info, SshClient sshClient)
        {
            progress.Report("Removing Existing Provisioning Data...");
            // ExpandEnvironmentVariables runs on this machine, so any variables in RootPath take
            // this host's values, not the target's. A null RootPath becomes an empty argument to
            // rm.
            string root = Environment.ExpandEnvironmentVariables(info.FactoryInfo.RootPath ?? "");
            SshCommand result = sshClient.RunCommand($"rm -r {root}");

            if (result.Error != string.Empty && !result.Error.Contains("No such"))
            {
                throw new Exception(result.Result);
            }

            progress.Report("Stop Application if Running...");
            sshClient.RunCommand($"systemctl kill Ahsoka.Application");
            // The one-second pause separates killing the application from killing the installer.
            // The output of both kill commands is not checked.
            Thread.Sleep(1000);
            progress.Report("Stop Installer if Running...");
            sshClient.RunCommand($"systemctl kill Ahsoka.Installer");
        }

        /// <summary>
        /// Builds the device's factory record and keys, writes them with a checksum manifest into
        /// the factory folder on the target, and then installs a license. With manufacturing info
        /// the record is registered with the provisioning service. Without it, an existing record
        /// is fetched, or fixed values are used. It returns false only for a family or qualifier
        /// mismatch.
        /// </summary>
        private bool PushHardwareInfo(HardwareInfo info, SshClient sshClient, ScpClient scpClient, SparkConnectionInfo sparkInfo, ManufacturingInfo manufacturingInfo = null)
        {
            bool isProvisioned = false;
            Dictionary<string, MemoryStream> memoryStreamsToSave = new Dictionary<string, MemoryStream>();
            string targetHardwareId = GetHardwareId(info, sshClient);
            // A new 2048-bit key pair is generated on every prep, so each run gives the device new
            // signing keys. The public half is the one registered and sent with the subscription
            // info.
            var keyPair = RSAEncryption.GenerateNewKeyPair(false, 2048);
            string privateKey = keyPair.Key;
            string publicKey = keyPair.Value;
            string publicKeyToSend = publicKey;
            string factoryInfoJson;

            // The provisioning service's reply is compared with the sent record field by field.
            // Any difference throws before files are written, so a partly saved record never
            // reaches the target.
            if (manufacturingInfo != null)
            {
                var deviceId = FactoryInfo.CreateDeviceId(info.PlatformFamily, targetHardwareId);

                info.FactoryInfo.PartNumber = manufacturingInfo.PartNumber;
                info.FactoryInfo.SerialNumber = manufacturingInfo.SerialNumber;
                info.FactoryInfo.MacAddress = manufacturingInfo.MacAddress;
                info.FactoryInfo.DeviceId = deviceId;

                // The JSON is serialized only after the factory fields are filled in. That way the
                // record sent to the service and the file written to the target carry the same
                // values.
                factoryInfoJson = JsonUtility.Serialize(info);
                var factoryTryToSend = new LanbeTro.Core.DataTransferObjects.DeviceFactoryInfoDTO
                {
                    DeviceID = info.FactoryInfo.DeviceId,
                    DeviceHardwareID = targetHardwareId,
                    MacAddress = manufacturingInfo.MacAddress,
                    PartNumber = manufacturingInfo.PartNumber,
                    SerialNumber = manufacturingInfo.SerialNumber,
                    PlatformFamily = info.PlatformFamily.ToString(),
                    PlatformQualifier = info.PlatformQualifier,
                    FactoryInfo = factoryInfoJson,
                    DevicePublicKey = publicKeyToSend
                };

                var tryToSend = SparkProvisioningClient.SharedSparkClient.CreateFactoryInfo(factoryTryToSend);
                bool worked = factoryTryToSend.SerialNumber == tryToSend.SerialNumber
                              && factoryTryToSend.PartNumber == tryToSend.PartNumber
                              && factoryTryToSend.MacAddress == tryToSend.MacAddress
                              && factoryTryToSend.DeviceHardwareID == tryToSend.DeviceHardwareID
                              && factoryTryToSend.DeviceID == tryToSend.DeviceID
                              && factoryTryToSend.DevicePublicKey == tryToSend.DevicePublicKey;

                if (!worked)
                {
                    throw new ApplicationException("\r\nThe Factory Info Was not Completely Saved...Erroring Out.");
                }

                isProvisioned = true;
            }
            else
            {
                // A failed lookup is swallowed and leaves factoryInfo null. The device is then
                // treated as not provisioned.
                DeviceFactoryInfoDTO factoryInfo = null;

                try
                {
                    factoryInfo = SparkAccountClient.SharedSparkClient.GetFactoryInfo(info.PlatformFamily.ToString(), targetHardwareId);
                    // A record whose DeviceID is Guid.Empty counts as not provisioned, even though
                    // it came back from the service.
                    isProvisioned = factoryInfo.DeviceID != Guid.Empty;
                }
                catch { }

                if (factoryInfo != null)
                {
                    bool matchingVariant = factoryInfo.PlatformFamily == info.PlatformFamily.ToString() && factoryInfo.PlatformQualifier == info.PlatformQualifier;

                    if (!matchingVariant)
                    {
                        // A family or qualifier mismatch is ignored only for Ubuntu64 with the
                        // qualifier "Desktop". Any other mismatch reports an error and returns
                        // before anything is written.
                        if (!(info.PlatformFamily is PlatformFamily.Ubuntu64 && info.PlatformQualifier == "Desktop"))
                        {
                            progress.Report($"\r\n***** Error - The factory Family / Qualifier ({factoryInfo.PlatformFamily}) / {factoryInfo.PlatformQualifier} does not match the specified family and qualifier ({info.PlatformFamily} / {info.PlatformQualifier}) *****\r\n");
                            return false;
                        }
                    }
                }

                // With no provisioned record, a device ID is derived from the family and the
                // hardware ID, and fixed part and serial numbers are used. The MAC address is left
                // null.
                if (!isProvisioned)
                {
                    factoryInfo = new DeviceFactoryInfoDTO()
                    {
                        DeviceID = FactoryInfo.CreateDeviceId(info.PlatformFamily, targetHardwareId),
                        PartNumber = "1111111",
                        SerialNumber = "22222222"
                    };
                }

                info.FactoryInfo.PartNumber = factoryInfo.PartNumber;
                info.FactoryInfo.SerialNumber = factoryInfo.SerialNumber;
                info.FactoryInfo.MacAddress = factoryInfo.MacAddress;
                info.FactoryInfo.DeviceId = factoryInfo.DeviceID;

                factoryInfoJson = JsonUtility.Serialize(info);
            }

            string systemLibPath = info.TargetPathInfo.GetFactoryPath(FactoryPaths.HardwareRoot);

            progress.Report("");
            progress.Report("Creating Factory Info Folder at " + systemLibPath);
            // mkdir -p succeeds when the folder already exists, so only error output makes this
            // throw.
            SshCommand sshCommand = sshClient.RunCommand($"mkdir -p {systemLibPath}");
            if (sshCommand.Error != string.Empty)
            {
                throw new Exception(sshCommand.Result);
            }

            progress.Report($"Pushing new Factory Info File for Platform {info.FactoryInfo.PlatformFamily}...");
            // The JSON, the private XML key and the public XML key are written as plain UTF-8
            // text. The PEM forms below are AES-encrypted with a key and IV derived from the
            // device ID, so reading them back needs that same device ID.
            memoryStreamsToSave.Add(info.TargetPathInfo.GetFactoryPath(FactoryPaths.HardwareInformationFile), new MemoryStream(Encoding.UTF8.GetBytes(factoryInfoJson)));
            memoryStreamsToSave.Add(info.TargetPathInfo.GetFactoryPath(FactoryPaths.HardwareDeviceSigningXmlKeyFile), new MemoryStream(Encoding.UTF8.GetBytes(privateKey)));
            memoryStreamsToSave.Add(info.TargetPathInfo.GetFactoryPath(FactoryPaths.HardwareDeviceSigningXmlPublicKeyFile), new MemoryStream(Encoding.UTF8.GetBytes(publicKey)));

            var key = AesEncryption.KeyFromDeviceId(info.FactoryInfo.DeviceId);
            MemoryStream encryptedPrivateKeyStream = AesEncryption.Encrypt(new MemoryStream(Encoding.UTF8.GetBytes(RSAEncryption.ConvertXMLToPrivatePEM(privateKey, 2048))), key.Key, key.IV);
            MemoryStream encryptedPublicKeyStream = AesEncryption.Encrypt(new MemoryStream(Encoding.UTF8.GetBytes(RSAEncryption.ConvertXMLToPublicPEM(publicKey, 2048))), key.Key, key.IV);
            memoryStreamsToSave.Add(info.TargetPathInfo.GetFactoryPath(FactoryPaths.HardwareDeviceSigningKeyPEMFile), encryptedPrivateKeyStream);
            memoryStreamsToSave.Add(info.TargetPathInfo.GetFactoryPath(FactoryPaths.HardwareDeviceSigningPublicKeyPEMFile), encryptedPublicKeyStream);

            // The manifest ties the hardware ID to the new public key and lists a checksum per
            // file. It is built before its own entry is added, so it lists neither itself nor the
            // signature.
            FactoryManifest manifest = new FactoryManifest()
            {
                DeviceId = targetHardwareId,
                DevicePublicKey = publicKey
            };

            foreach (var kvp in memoryStreamsToSave)
            {
                // Streams are rewound here and again before upload, so each read starts at the
                // first byte whatever position the previous reader left.
                kvp.Value.Seek(0, SeekOrigin.Begin);
                manifest.FileInfo.Add(new FactoryManifestFileInfo() { CheckSum = RSAEncryption.GetChecksum(kvp.Value), Path = kvp.Key });
            }

            byte[] manifestBytes = Encoding.UTF8.GetBytes(JsonUtility.Serialize(manifest));

            memoryStreamsToSave.Add(info.TargetPathInfo.GetFactoryPath(FactoryPaths.HardwareManifestFile), new MemoryStream(manifestBytes));

            // Only a provisioned device gets a manifest signature, made over the exact manifest
            // bytes with the embedded UntrustedPrivateKeyPEM resource. An unprovisioned device
            // gets the files without a signature, plus a warning.
            if (isProvisioned)
            {
                byte[] signature = RSAEncryption.GetSignatureWithKey(
                    manifestBytes,
                    Ahsoka.Properties.Resources.UntrustedPrivateKeyPEM,
                    2048);

                memoryStreamsToSave.Add(info.TargetPathInfo.GetFactoryPath(FactoryPaths.HardwareManifestSignatureFile), new MemoryStream(signature));
            }
            else
            {
                progress.Report("*************************************************************************************************");
                progress.Report("****** WARNING - Device has not been Factory Provisioned. Some Features May NOT Work ************");
                progress.Report("*************************************************************************************************");
            }

            foreach (var fileinfo in memoryStreamsToSave)
            {
                fileinfo.Value.Seek(0, SeekOrigin.Begin);
                scpClient.Upload(fileinfo.Value, fileinfo.Key);
            }

            progress.Report("Hardware ID: " + targetHardwareId);
            progress.Report($"Device ID: {info.FactoryInfo.DeviceId}");

            // The subscription carries the same device ID and public key that were just written,
            // so the license requested next matches the files on the target.
            var subInfo = new SparkSubscriptionInfo()
            {
                DeviceId = info.FactoryInfo.DeviceId.ToString(),
                DeviceKey = publicKeyToSend,
                PartNumber = info.FactoryInfo.PartNumber,
                SerialNumber = info.FactoryInfo.SerialNumber
            };

            return InstallExistingLicenseData(info, subInfo, sshClient, scpClient, sparkInfo, progress);
        }

        /// <summary>
        /// Requests a license for the device from the cloud and writes it to the target. The
        /// current authorization is saved and cleared so the team login takes effect, and it is put
        /// back after the upload.
        /// </summary>
        private bool InstallExistingLicenseData(HardwareInfo info, SparkSubscriptionInfo subInfo, SshClient sshClient, 
            ScpClient scpClient, SparkConnectionInfo sparkInfo, IProgress<string> progress)
        {
            var authorization = sparkInfo.CurrentAuthorization;
            sparkInfo.CurrentAuthorization = null;
            sparkInfo.LoginToTeamClient();

            var requestNewJson = new ProvisionDisplayRequest()
            {
                ApplicationId = Guid.Empty,
                PackageName = ReleaseName,
            };

            progress.Report("Requesting License File from Cloud");
            
            // The request carries empty application and package GUIDs and the release name defined
            // at the top of this class.
            ModuleLicenseInfo licenseInfo = SparkCustomerTools.PushSparkLicenseInfo(subInfo, Guid.Empty, Guid.Empty, requestNewJson, progress, true);

            progress.Report("Restoring Module License File from Cloud");
            string modulePath = info.TargetPathInfo.GetFactoryPath(FactoryPaths.ModuleLicenseFile);

            using (MemoryStream memoryStream = new MemoryStream())
            {
                // The license is serialized with protobuf-net into memory and rewound, so the
                // upload sends it from the first byte.
                Serializer.Serialize(memoryStream, licenseInfo);
                memoryStream.Seek(0, SeekOrigin.Begin);
                scpClient.Upload(memoryStream, modulePath);
            }

            sparkInfo.CurrentAuthorization = authorization;
            return true;
        }

        /// <summary>
        /// Runs the command-line installer on the target and takes everything after the
        /// "HardwareSerialNumber:" label as the hardware ID. The installer must already be pushed.
        /// Any error output throws.
        /// </summary>
        public string GetHardwareId(HardwareInfo info, SshClient sshClient)
        {
            string executablePath = info.TargetPathInfo.GetInstallerPath(InstallerPaths.CommandLineExecutablePath);
            SshCommand sshCommand = sshClient.RunCommand(executablePath + " --GetHardwareSerialNumber");

            if (sshCommand.Error != string.Empty)
            {
                throw new Exception(sshCommand.Error);
            }

            string raw = sshCommand.Result;

            // For output "HardwareSerialNumber:ABC123\n" the label is 21 characters, so startIndex
            // is 21 and the result is "ABC123". If the label is missing, IndexOf gives -1 and
            // startIndex becomes 20.
            int startIndex = raw.IndexOf("HardwareSerialNumber:") + "HardwareSerialNumber:".Length;
            int length = raw.Length - startIndex;

            // Trailing whitespace is trimmed and NUL characters are removed from the whole value.
            return raw.Substring(startIndex, length).TrimEnd().Replace("\0", "");
        }

        /// <summary>
        /// Zips a local folder into a temp file, uploads it as Package.zip into pathOnDisplay,
        /// unzips it there, deletes the zip and marks pathToExecutable as executable. Each failed
        /// remote step throws. The local temp file is deleted on every path.
        /// </summary>
        protected void PushFactoryExecutable(HardwareInfo info, SshClient sshClient, ScpClient scpClient, string pathToZip = "", string pathOnDisplay = "", string pathToExecutable = "")
        {
            progress.Report("");
            progress.Report("Creating Installer Folder at " + pathOnDisplay);
            SshCommand sshCommand = sshClient.RunCommand($"mkdir -p {pathOnDisplay}");

            if(sshCommand.Result != string.Empty)
            {
                throw new Exception(sshCommand.Result);
            }

            string pathToZipFile = Path.GetTempFileName();

            try
            {
                progress.Report("Creating Executable Package for Display");

                // Packaging messages are indented and forwarded to the shared progress sink.
                LocalProgress<InstallProgressInfo> localProgress = new LocalProgress<InstallProgressInfo>((a) =>
                {
                    progress.Report($"  {a.Message}");
                });

                PackagingUtility.CreateZipPackage(pathToZip, pathToZipFile, info.FactoryInfo.PlatformFamily, localProgress, null);

                using (FileStream fileStream = new FileStream(pathToZipFile, FileMode.Open))
                {
                    progress.Report("");
                    string remotePath = $"{pathOnDisplay}/Package.zip";

                    progress.Report("Uploading Package");
                    int percentComplete = 0;

                    EventHandler<ScpUploadEventArgs> progressCall = (s, e) =>
                    {
                        // Example: 512 of 1024 bytes gives 50. A report is made only when the
                        // value changes and is a multiple of 5. The message prints the previously
                        // stored value before storing the new one, so reaching 50 after 45 prints
                        // "45% Uploaded".
                        int value = (int)(((float)e.Uploaded / (float)e.Size) * 100);

                        if (value != percentComplete && value % 5 == 0)
                        {
                            progress.Report($"   {percentComplete}% Uploaded");
                            percentComplete = value;
                        }
                    };

                    // The handler is removed after the upload, so later uploads on the same SCP
                    // client do not report through this closure.
                    scpClient.Uploading += progressCall;
                    scpClient.Upload(fileStream, remotePath);
                    scpClient.Uploading -= progressCall;

                    progress.Report("   100% Uploaded");

                    progress.Report("");
                    progress.Report("Unzipping Package on Target");
                    // The archive is extracted into the same folder that holds Package.zip. A
                    // nonzero exit status throws with the error text.
                    SshCommand fileResult = sshClient.RunCommand($"unzip {remotePath} -d {pathOnDisplay}");
                    progress.Report(fileResult.Result);

                    if(fileResult.ExitStatus != 0)
                    {
                        throw new Exception($"Unable to unzip {remotePath}: {fileResult.Error}");
                    }

                    progress.Report("Removing Temp File");

                    SshCommand fileRemove = sshClient.RunCommand($"rm {remotePath}");
                    if (fileRemove.Error != string.Empty)
                    {
                        throw new Exception(fileRemove.Result);
                    }
                }

                progress.Report("");
                progress.Report("Granting Execute to Installer UI");

                SshCommand sshCommandChmod = sshClient.RunCommand($"chmod +x {pathToExecutable}");

                if (sshCommandChmod.Error != string.Empty)
                {
                    throw new Exception(sshCommandChmod.Result);
                }
            }
            finally
            {
                if (File.Exists(pathToZipFile))
                {
                    File.Delete(pathToZipFile);
                }
            }
        }

        /// <summary>
        /// Fills the embedded start-script template with the installer UI file name and its two
        /// folders, uploads it as start.sh under the factory root, and makes it executable.
        /// </summary>
        private void PushStartScript(HardwareInfo info, SshClient sshClient, ScpClient scpClient)
        {
            progress.Report("");
            progress.Report("Adding Start Script");

            string startPath = info.TargetPathInfo.GetRootPaths(RootPaths.FactoryRoot) + "/start.sh";
            string text = Ahsoka.Properties.Resources.Ahsoka_Installer_Start;
            string exe = Path.GetFileName(info.TargetPathInfo.GetInstallerPath(InstallerPaths.InstallerUIExecutablePath));
            string factoryInstallerFolder = info.TargetPathInfo.GetInstallerPath(InstallerPaths.InstallerUIRoot);
            // The two folder lookups differ only in the false argument, which gives the field
            // folder instead of the factory folder.
            string fieldInstallerFolder = info.TargetPathInfo.GetInstallerPath(InstallerPaths.InstallerUIRoot, false);
            text = text.Replace("${ExecCommand}", exe);
            text = text.Replace("${FieldInstallerFolder}", fieldInstallerFolder);
            text = text.Replace("${FactoryInstallerFolder}", factoryInstallerFolder);

            using(MemoryStream stream = new MemoryStream(Encoding.ASCII.GetBytes(text)))
            {
                scpClient.Upload(stream, startPath);
            }

            progress.Report("Granting Execute to Install Script");

            SshCommand chmodCommand = sshClient.RunCommand($"chmod +x {startPath}");

            if (chmodCommand.Result != string.Empty)
            {
                throw new Exception(chmodCommand.Result);
            }
        }

        /// <summary>
        /// Only sets the shared flag. PrepDisplayInternal stops at its next check.
        /// </summary>
        public void Cancel()
        {
            tokenSource.Cancel();
        }

        /// <summary>
        /// The reboot runs in a background subshell after 5 seconds, so RunCommand returns before
        /// the connection drops.
        /// </summary>
        private void Reboot(HardwareInfo info, SshClient sshClient, ScpClient scpClient)
        {
            progress.Report("Reboot Display in 5 Seconds");
            sshClient.RunCommand($"(sleep 5;/sbin/reboot)&");
        }

        /// <summary>
        /// Replaces the services, reloads systemd, enables the installer unit, regenerates the
        /// dropbear host keys and uploads a dropbear unit file. daemon-reload must come after
        /// AddServices writes the new unit and before EnableServices enables it, so that systemd
        /// knows about the unit being enabled.
        /// </summary>
        private void TempInstallScript(HardwareInfo info, SshClient sshClient, ScpClient scpClient)
        {
            progress.Report("");

            SshCommand result = AddServices(info, sshClient, scpClient);

            progress.Report("Refresh Services");
            result = sshClient.RunCommand("systemctl daemon-reload");

            if (result.Result != string.Empty)
            {
                throw new Exception(result.Result);
            }

            result = EnableServices(info, sshClient);

            string command = "/usr/sbin/dropbearkey";
            bool isLocal = sshClient.ConnectionInfo.Host == "127.0.0.1";
            if(isLocal)
            {
                command = "dropbearkey";
            }

            // The results of the rm commands are overwritten without a check, so a missing key
            // file does not stop prep.
            result = sshClient.RunCommand("rm /etc/dropbear/dropbear_ecdsa_host_key");
            result = sshClient.RunCommand($"{command} -t ecdsa -f /etc/dropbear/dropbear_ecdsa_host_key");

            if (!result.Result.Contains("Fingerprint:") && !isLocal)
            {
                throw new Exception(result.Result);
            }

            result = sshClient.RunCommand("rm /etc/dropbear/dropbear_ed25519_host_key");
            result = sshClient.RunCommand($"{command} -t ed25519 -f /etc/dropbear/dropbear_ed25519_host_key");

            if (!result.Result.Contains("Fingerprint:") && !isLocal)
            {
                throw new Exception(result.Result);
            }

            progress.Report("Securing SSH Communication");
            string dropbear_file = $"/lib/systemd/system/dropbear@.service";

            using (MemoryStream stream = new MemoryStream(Encoding.ASCII.GetBytes(Ahsoka.Properties.Resources.dropbear)))
            {
                scpClient.Upload(stream, dropbear_file);
            }
        }

        /// <summary>
        /// Enables the installer unit written by AddServices. Any standard output throws.
        /// </summary>
        protected virtual SshCommand EnableServices(HardwareInfo info, SshClient sshClient)
        {
            progress.Report("Enable System Service");
            SshCommand sshCommand = sshClient.RunCommand($"systemctl enable Ahsoka.Installer.service");

            if (sshCommand.Result != string.Empty)
            {
                throw new Exception(sshCommand.Result);
            }

            return sshCommand;
        }

        /// <summary>
        /// Disables both units, deletes every Ahsoka.* unit file, uploads the installer unit from
        /// resources and sets its mode to 644. Any command that prints to standard output throws,
        /// and the last command is returned.
        /// </summary>
        protected virtual SshCommand AddServices(HardwareInfo info, SshClient sshClient, ScpClient scpClient)
        {
            progress.Report("Disable Ahsoka Services");
            SshCommand sshCommand = sshClient.RunCommand($"systemctl disable Ahsoka.Application.service");

            if (sshCommand.Result != string.Empty)
            {
                throw new Exception(sshCommand.Result);
            }

            sshCommand = sshClient.RunCommand($"systemctl disable Ahsoka.Installer.service");

            if (sshCommand.Result != string.Empty)
            {
                throw new Exception(sshCommand.Result);
            }

            progress.Report("Remove Ahsoka Services");

            // The wildcard also removes the application unit, so after prep only the installer
            // unit exists until it is installed again.
            sshCommand = sshClient.RunCommand($"rm -f /etc/systemd/system/Ahsoka.*");

            if (sshCommand.Result != string.Empty)
            {
                throw new Exception(sshCommand.Result);
            }

            progress.Report("Adding Ahsoka Installer Service");
            string path = $"/etc/systemd/system/Ahsoka.Installer.service";

            using (MemoryStream stream = new MemoryStream(Encoding.ASCII.GetBytes(Ahsoka.Properties.Resources.Ahsoka_Installer)))
            {
                scpClient.Upload(stream, path);
            }

            progress.Report("Create System Service");

            sshCommand = sshClient.RunCommand($"chmod 644 {path}");

            if (sshCommand.Result != string.Empty)
            {
                throw new Exception(sshCommand.Result);
            }

            return sshCommand;
        }

        /// <summary>
        /// Used only for the OpenView Linux families. It uploads a profile script, removes systemd
        /// generators, disables the ESP services, stops and disables netdata, and uploads a
        /// journald override. Standard output from any rm or systemctl command throws.
        /// </summary>
        [ExcludeFromCodeCoverage]
        protected virtual SshCommand InstallDependencies(HardwareInfo info, SshClient sshClient, ScpClient scpClient)
        {
            var stream = new MemoryStream(Ahsoka.Properties.Resources.LinuxAppProfile);
            scpClient.Upload(stream, "/etc/profile.d/app_profile.sh");

            progress.Report("Remove systemd generators");

            SshCommand sshCommand = sshClient.RunCommand($"rm -f /lib/systemd/system-generators/system-generator-alsa-*");

            if (sshCommand.Result != string.Empty)
            {
                throw new Exception(sshCommand.Result);
            }

            sshCommand = sshClient.RunCommand($"rm -f /lib/systemd/system-generators/systemd-fstab-generator");

            if (sshCommand.Result != string.Empty)
            {
                throw new Exception(sshCommand.Result);
            }

            progress.Report("Disable ESP Utils");

            sshCommand = sshClient.RunCommand($"systemctl disable esp-firmware");

            if (sshCommand.Result != string.Empty)
            {
                throw new Exception(sshCommand.Result);
            }

            sshCommand = sshClient.RunCommand($"systemctl disable esp-devnode");

            if (sshCommand.Result != string.Empty)
            {
                throw new Exception(sshCommand.Result);
            }

            progress.Report("Disable Netdata");

            sshCommand = sshClient.RunCommand($"systemctl stop netdata");

            if (sshCommand.Result != string.Empty)
            {
                throw new Exception(sshCommand.Result);
            }

            sshCommand = sshClient.RunCommand($"systemctl disable netdata");
            if (sshCommand.Result != string.Empty)
            {
                throw new Exception(sshCommand.Result);
            }

            string destination = $"/lib/systemd/journald.conf.d/02-openview.conf";
            var customJournalStream = new MemoryStream(Ahsoka.Properties.Resources.JournalOverride);
            scpClient.Upload(customJournalStream, destination);

            return sshCommand;
        }

        /// <summary>
        /// Adds the RDP backend to weston on the target and reboots. A BSP older than the cut-off
        /// is skipped with a true result, and the certificate step throws when its output lacks
        /// "Certificate:".
        /// </summary>
        public bool EnableRDP(HardwareInfo hardwareInfo, IConnectionInfo info, int rdpPort, IProgress<string> progressString)
        {
            var ssh_client = SshUtility.CreateSshClient(info);
            var scp_client = SshUtility.CreateScpClient(info);
            FirmwarePreRequisites hardware = FirmwarePreRequisites.GetBSPInfo(hardwareInfo.PlatformFamily);
            SshCommand result = ssh_client.RunCommand("bsp-info -v");
            bspVersion = result.Result.Remove(0, "BSP Version:".Length).Trim();
            // This is a string comparison, so versions are ordered character by character.
            // Versions starting with 2099 are also accepted.
            if (bspVersion.CompareTo("3.2024-06-28") >= 0 || bspVersion.StartsWith("2099"))
            {
                progressString.Report("Add RDP Support");
            }
            else
            {
                progressString.Report("Skipping RDP Install Due to Older BSP");
                return true;
            }
            progressString.Report("Generating Certificate for Device");
            result = ssh_client.RunCommand("rmdir -r /etc/freerdp");
            result = ssh_client.RunCommand("mkdir /etc/freerdp");
            result = ssh_client.RunCommand("mkdir /etc/freerdp/keys");
            result = ssh_client.RunCommand($"winpr-makecert -path /etc/freerdp/keys");
            if (!result.Result.Contains("Certificate:"))
            {
                throw new Exception(result.Result);
            }

            progressString.Report(result.Result);

            progressString.Report("Modifying Display Configuration");
            string weston_file = "/etc/xdg/weston/weston.ini";

            // Edits weston.ini line by line. It adds a modules line to [core] when that section
            // has none, and adds the RDP command to [screen-share] when that section has no
            // command line. If [screen-share] is missing, it is appended. The file is written back
            // and the display is rebooted.
            using (MemoryStream stream = new MemoryStream())
            {
                scp_client.Download(weston_file, stream);
                string file_contents = Encoding.UTF8.GetString(stream.ToArray());
                List<string> contents = file_contents.Split('\n').ToList();
                string currentSection = string.Empty;
                string defaultModules = string.Empty;
                bool foundModuleInCore = false;
                bool foundRDP = false;
                bool foundScreenShare = false;

                // This text is placed in front of the header that ends [core]. The blank line
                // keeps it apart from that header.
                string addModuleInCore = $"modules=screen-share.so\n\n";

                string addRDP = $"command=/usr/bin/weston --backend=rdp-backend.so --rdp-tls-cert=/etc/freerdp/keys/openview.crt --rdp-tls-key=/etc/freerdp/keys/openview.key " +
                    $"--shell=fullscreen-shell.so --port={IRemoteTargetTool.DefaultRdpPort} --address=127.0.0.1 --no-clients-resize\nstart-on-startup=true\n";

                List<int> indexList = new();

                for (int i = 0; i < contents.Count; i++)
                {
                    string line = contents[i];

                    if (currentSection.StartsWith("[core]"))
                    {
                        // An existing module line in [core] is left as it is.
                        if (line.StartsWith("module"))
                        {
                            foundModuleInCore = true;
                        }
                        else if (line.StartsWith("[") || (i == contents.Count - 1))
                        {
                            if (!foundModuleInCore)
                            {
                                contents[i] = addModuleInCore + line;
                                if (contents[i - 1] == "")
                                {
                                    indexList.Add(i - 1);
                                }
                            }
                        }
                    }

                    // foundScreenShare is set by any line after the [screen-share] header. The
                    // header line itself sees the previous section.
                    if (currentSection.StartsWith("[screen-share]"))
                    {
                        foundScreenShare = true;
                        if (line.StartsWith("command"))
                        {
                            foundRDP = true;
                        }
                        else if (line.StartsWith("[") || (i == contents.Count - 1))
                        {
                            if (!foundRDP)
                            {
                                contents[i] = addRDP + line;
                                if (contents[i - 1] == "")
                                {
                                    indexList.Add(i - 1);
                                }
                            }
                        }
                    }

                    if (line.StartsWith("["))
                    {
                        currentSection = line;
                    }
                }

                // Queued indices are removed from highest to lowest, so earlier removals do not
                // shift the ones still to be removed.
                foreach (int index in indexList.ToArray().Reverse())
                {
                    contents.RemoveAt(index);
                }

                // The missing section is appended at the end together with its header.
                if (!foundScreenShare)
                {
                    string screenShare = "[screen-share]\n" + addRDP;
                    contents.Add(screenShare);
                }

                file_contents = string.Join('\n', contents);
                using (MemoryStream newStream = new MemoryStream(Encoding.UTF8.GetBytes(file_contents)))
                {
                    scp_client.Upload(newStream, weston_file);
                }
            }

            progressString.Report("Rebooting Display");
            Thread.Sleep(2000);
            result = ssh_client.RunCommand($"(sleep 5;/sbin/reboot)&");

            return true;
        }

        public void RunRDPSession(IConnectionInfo info, uint tunnelPort, Task<bool> waitForTask)
        {
            var client = SshUtility.CreateSshClient(info);

            ForwardedPortLocal port = new ForwardedPortLocal("127.0.0.1", tunnelPort, "127.0.0.1", tunnelPort);

            client.AddForwardedPort(port);
            port.Start();

            Task task = Task.Run(() =>
            {
                if (OperatingSystem.IsWindows())
                {
                    ProcessUtility.RunProcess("mstsc", $"/v:127.0.0.1:{tunnelPort}", null, out string output, out string error, -1);
                }
            });

            // On other systems the launched task finishes at once, so the tunnel closes straight
            // away.
            Task.WaitAny(task, waitForTask);
            port.Stop();
            client.Disconnect();
        }

        /// <summary>
        /// Undoes EnableRDP in weston.ini, writes the file back and reboots the display. Like
        /// EnableRDP, it always returns true when it completes.
        /// </summary>
        public bool DisableRDP(HardwareInfo hardwareInfo, IConnectionInfo info, IProgress<string> progressString)
        {
            var ssh_client = SshUtility.CreateSshClient(info);
            var scp_client = SshUtility.CreateScpClient(info);

            progressString.Report("Removing Device Certificate");
            SshCommand result = ssh_client.RunCommand("rmdir -r /etc/freerdp");
            progressString.Report("Modifying Display Configuration");
            string weston_file = "/etc/xdg/weston/weston.ini";

            using (MemoryStream stream = new MemoryStream())
            {
                scp_client.Download(weston_file, stream);
                string file_contents = Encoding.UTF8.GetString(stream.ToArray());
                List<string> contents = file_contents.Split('\n').ToList();
                string currentSection = string.Empty;

                List<int> indexList = new();

                for (int i = 0; i < contents.Count; i++)
                {
                    string line = contents[i];

                    // This is the reverse of EnableRDP. It removes screen-share.so from the module
                    // line in [core] (dropping the line if no module is left) and the command and
                    // start-on-startup lines in [screen-share], but leaves the section headers in
                    // place.
                    if (currentSection.StartsWith("[core]") && line.StartsWith("module"))
                    {
                        int eq = line.IndexOf('=');
                        // Example: "modules=a.so,screen-share.so" becomes "modules=a.so", and
                        // "modules=screen-share.so" leaves no module, so the line is queued for
                        // removal.
                        List<string> modules = line.Substring(eq + 1).Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                            .Where(m => m != "screen-share.so").ToList();
                        if (modules.Count == 0)
                        {
                            indexList.Add(i);
                        }
                        else
                        {
                            contents[i] = line.Substring(0, eq + 1) + string.Join(",", modules);
                        }
                    }

                    if (currentSection.StartsWith("[screen-share]"))
                    {
                        if ((line.StartsWith("command") || line.StartsWith("start-on-startup")))
                        {
                            indexList.Add(i);
                        }
                    }

                    if (line.StartsWith("["))
                    {
                        currentSection = line;
                    }
                }

                // Removing from the highest index down keeps the remaining queued indices valid.
                foreach (int index in indexList.ToArray().Reverse())
                {
                    contents.RemoveAt(index);
                }

                file_contents = string.Join('\n', contents);
                using (MemoryStream newStream = new MemoryStream(Encoding.UTF8.GetBytes(file_contents)))
                {
                    scp_client.Upload(newStream, weston_file);
                }
            }

            progressString.Report("Rebooting Display");
            result = ssh_client.RunCommand($"(sleep 5;/sbin/reboot)&");
            Thread.Sleep(2000);
            return true;
        }

        /// <summary>
        /// Reads the BSP version and code name from the target. The firmware is compatible when the
        /// version text sorts at or after MinVersion and the code-name output contains
        /// RequiredCodeName. isExactMatch is true when the version also starts with FirmwareFilter.
        /// </summary>
        protected virtual bool IsCompatibleFirmware(HardwareInfo info, SshClient client, out bool isExactMatch, IProgress<string> progress)
        {
            FirmwarePreRequisites firmware = FirmwarePreRequisites.GetBSPInfo(info.PlatformFamily);
            SshCommand result = client.RunCommand("bsp-info -v");
            // The label's length is cut off the front and the rest trimmed: "BSP Version: 3.1"
            // gives "3.1". Output shorter than the label makes Remove throw.
            bspVersion = result.Result.Remove(0, "BSP Version:".Length).Trim();

            result = client.RunCommand("bsp-info -a");
            string installedCodeName = result.Result;

            if (bspVersion.CompareTo(firmware.MinVersion) >= 0 &&
                installedCodeName.Contains(firmware.RequiredCodeName))
            {
                isExactMatch = bspVersion.StartsWith(firmware.FirmwareFilter);
                progress.Report($"Prep is compatible with {bspVersion} bsp version.  Continuing...");
                return true;
            }

            isExactMatch = false;
            progress.Report($"Prep is incompatible with {bspVersion} bsp version.");
            progress.Report($"Please update the target to {firmware.MinVersion} of {firmware.RequiredCodeName} or newer Firmware in Add-Ins.");
            return false;
        }

        /// <summary>
        /// Returns the installer unit's journal text, or a fixed failure message when the command
        /// printed nothing.
        /// </summary>
        public string GetInstallerJournal(ITargetConnectionInfo info)
        {
            var client = SshUtility.CreateSshClient(info);
            SshCommand result = client.RunCommand("journalctl -u Ahsoka.Installer.service");

            if (result.Result != string.Empty)
            {
                return result.Result;
            }

            return "Command Was Not Successful";
        }

        /// <summary>
        /// Same as GetInstallerJournal, but for the application unit.
        /// </summary>
        public string GetApplicationJournal(IConnectionInfo info)
        {
            var client = SshUtility.CreateSshClient(info);
            SshCommand result = client.RunCommand("journalctl -u Ahsoka.Application.service");

            if (result.Result != string.Empty)
            {
                return result.Result;
            }

            return "Command Was Not Successful";
        }

        /// <summary>
        /// --flush --rotate moves the active journal into archived files, and --vacuum-time=1s then
        /// deletes archived entries older than one second. Both commands must exit with status 0 to
        /// count as success.
        /// </summary>
        public string ClearJournal(IConnectionInfo info)
        {
            var client = SshUtility.CreateSshClient(info);

            SshCommand sshCommandRotate = client.RunCommand("journalctl --flush --rotate");
            SshCommand sshCommandVacuum = client.RunCommand("journalctl --vacuum-time=1s");

            if (sshCommandRotate.ExitStatus == 0 && sshCommandVacuum.ExitStatus == 0)
            {
                return "Journal Flush Completed";
            }

            return "Command Was Not Successful";
        }

        /// <summary>
        /// Any exception, including a failed connection, gives the failure text.
        /// </summary>
        public string Reboot(IConnectionInfo info)
        {
            try
            {
                var client = SshUtility.CreateSshClient(info);
                SshCommand result = client.RunCommand("(sleep 5;/sbin/reboot)&");

                // A zero exit status counts as success, and any output is passed back as the
                // result. A reboot run in the background normally prints nothing.
                if (result.ExitStatus == 0)
                {
                    return result.Result != string.Empty ? result.Result : "Reboot Command Sent";
                }

                return "Command Was Not Successful";
            }
            catch
            {
                return "Command Was Not Successful";
            }
        }

        /// <summary>
        /// With isInstaller set, it stops the installer and then starts the application; otherwise
        /// it only stops the application. Success needs exit status 0 and no error output. On
        /// failure, the error text is returned when there is any.
        /// </summary>
        public string StopApplication(IConnectionInfo info, bool isInstaller)
        {
            try
            {
                var client = SshUtility.CreateSshClient(info);
                var command = $"systemctl stop Ahsoka.Application";

                if (isInstaller)
                {
                    command = $"systemctl stop Ahsoka.Installer ; systemctl start Ahsoka.Application";
                }

                SshCommand result = client.RunCommand(command);

                if (result.ExitStatus == 0 && result.Error == string.Empty)
                {
                    return result.Result != string.Empty ? result.Result : "Command Completed";
                }

                return result.Error != string.Empty ? result.Error : "Command Was Not Successful";
            }
            catch
            {
                return "Command Was Not Successful";
            }
        }

        /// <summary>
        /// Stops the application and then polls the target until it reports IsInstaller, the time
        /// runs out or source is cancelled. The tryCount budget of 60 drops by 2 per poll, so there
        /// are up to 30 more polls, each called with 2000. An exception from the first poll passes
        /// to the caller; later ones are swallowed. The last reply is returned and may be null or
        /// not from the installer.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public GetHardwareInformationReply ReturnToInstaller(TargetConnectionInfo connectionInfo, SystemServiceClient client, 
            CancellationTokenSource source, IProgress<string> progressString)
        {
            progressString.Report($"The target is currently running an application...Rebooting to Installer.\r\n");
            StopApplication(connectionInfo, false);
            progressString.Report($"Waiting for Installer (60s Remaining)");

            int tryCount = 60;
            GetHardwareInformationReply result = client.GetHardwareInformation(2000);

            while ((result == null || !result.IsInstaller) && (tryCount > 0 && !source.IsCancellationRequested))
            {
                tryCount -= 2;

                try
                {
                    progressString.Report($"Waiting for Installer ({tryCount}s Remaining)");
                    result = client.GetHardwareInformation(2000);
                }
                catch (Exception) { }

                if (source.IsCancellationRequested)
                {
                    return result;
                }
            }

            return result;
        }
    }
}
