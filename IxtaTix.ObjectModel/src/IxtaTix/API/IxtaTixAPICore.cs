/*
 * Drives a connected display through the shared ConfigurationService state. Conduit messages go to
 * the selected conduit, while telnet sessions from LoginToTelnet and FTP transfers reach the
 * conduit's OverrideAddress, or the configured IP address when that is empty. Callers run
 * StartUpService, SetHardware and SetConduit first, since most methods read CurrentConfiguration
 * and its selected conduit. The production preparation and map loading paths check an unlock key
 * first. The preparation paths then chain tool and firmware uploads, shell scripts, OTP writes,
 * reboots and boot-count polling, testing each step's status string for "Success". Most failures
 * surface as IxtaTixAPIException wrapping the original exception.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.IO;
using System.IO.Compression;
using System.IO.Pipes;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Runtime.InteropServices;
using System.Security;
using LanbeTro.Core.DataTransferObjects;
using LanbeTro.Core.Security;
using ICSharpCode.SharpZipLib.Tar;
using ICSharpCode.SharpZipLib.GZip;
using Newtonsoft.Json;
using IxtaTix.Core.Framework;
using IxtaTix.Core.NextGenPackage;
using IxtaTix.Core.ProtoConduit;
using IxtaTix.ObjectModel;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Utility;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter;
using IxtaTix.Core.HardwareConfigurationProto;
using IxtaTix.Core.HardwareDefinitionProto;
using ProtoBuf;
using ComponentType = IxtaTix.Core.HardwareDefinitionProto.ComponentType;
using InstallPackage = IxtaTix.Core.NextGenPackage.InstallPackage;
using System.Security.Cryptography.X509Certificates;

namespace IxtaTix.API
{
    /// <summary>
    /// Every instance works on the same static ConfigurationService configuration, so two instances
    /// drive the same device. The only per-instance state is the unlock value, and LoadMaps also
    /// locks on the instance while adding to its byte counter.
    /// </summary>
    public class IxtaTixAPICore
    {
        /// <summary>
        /// Filled once by the constructor and compared against the caller's key in
        /// VerifyUnlockCredentials. That check gates PrepareForProduction, PrepareforProduction,
        /// PrepareForProduction2, UpdateOtp, LoadMaps and AddPdfLicense.
        /// </summary>
        private SecureString unlockPass;

        /// <summary>
        /// Public and mutable. ExecuteTelnetScript writes the listing to /tmp under this name, and
        /// VerifyDirectoryList reads both /tmp and the checked folder under it, so changing the
        /// name changes both sides at once. The awk filter in GetDirectoryList drops lines matching
        /// .manifest, which keeps the file out of its own listing while this name keeps that
        /// extension.
        /// </summary>
        public static string manifestFileName = "mapFile.manifest";

        /// <summary>
        /// RSA public key in XML key-value form. CreateEncryptedFile passes it to EncryptWithPEMKey
        /// to encrypt the map license data, and the getter returns the same literal on each call.
        /// </summary>
        public static string mapsPublicKey
        {
            get
            {
                return "<RSAKeyValue><Modulus>rCFB1wF2YKRxwfCVpybXlkauBTW9QeZ13sv85AhlEdrEjlytJTYfRKOlFJ6P1I94Q4U5/rr4PC8Iy4QOw1o1C3WJriD7Cz7A1ZqLbo7MNaMGtjNLphN02Tz78MDlbnZHV67K4p3+kh6S7ThbGhWAWT8psVS6VDIjpxPS9FklvJ0=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
            }
        }

        #region IDisplay
        /// <summary>
        /// Create the IxtaTix Core
        /// </summary>
        public IxtaTixAPICore()
        {
            //Populate the secure string
            PopulateUnlockPass();
        }

        /// <summary>
        /// Copies a literal into the SecureString one character at a time. It runs only from the
        /// constructor, so the field is set once an instance exists.
        /// </summary>
        private void PopulateUnlockPass()
        {
            unlockPass = new SecureString();
            var passStr = "addMe";
            foreach (var i in passStr)
            {
                unlockPass.AppendChar(i);
            }
        }

        /// <summary>
        /// Closes the configuration opened by StartUpService or SetHardware. Any failure comes back
        /// as IxtaTixAPIException with the original as InnerException.
        /// </summary>
        public void ShutDownService()
        {
            try
            {
                ConfigurationService.CloseConfiguration();
            }
            catch (Exception ex)
            {
                throw new IxtaTixAPIException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Returns the a High level/common object attached to the Hardware definition which is a 
        /// representation of the low level communication channel the API is using to communicate with the hardware
        /// </summary>
        /// <returns></returns>
        public CommunicationConduit GetConduit()
        {
            // Not wrapped in a try. With no open configuration, the chained property access throws
            // NullReferenceException directly rather than IxtaTixAPIException.
            return ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit;
        }

        /// <summary>
        /// While a Configuration Is open, sets the configuration to the desired hardware definition
        /// </summary>
        /// <param name="hardwarePlatform"></param>
        /// <param name="definitionName"></param>
        /// <returns></returns>
        public SupportedConduits SetHardware(SupportedPlatforms hardwarePlatform, string definitionName = null)
        {
            // Every failure, including the ArgumentExceptions below, leaves as
            // IxtaTixAPIException with the original exception as InnerException.
            try
            {
                // With no configuration open, the template named by the first ConfigFiles entry is
                // opened, and the break after the first pass keeps it to one. An empty ConfigFiles
                // opens nothing; the later CurrentConfiguration access then fails inside this try
                // and is wrapped.
                if (ConfigurationService.CurrentConfiguration == null)
                {
                    foreach (KeyValuePair<string,HardwareBaseline> templateConfigItem in HardwareDefinitionBase.ConfigFiles)
                    {
                        //Load the configuration file
                        ConfigurationService.OpenConfiguration(new ConfigurationItem
                        {
                            Name = templateConfigItem.Key,
                            Path = templateConfigItem.Key,
                            IsTemplateConfig = true
                        });
                        break;
                    }
                }
                HardwareDefinitionBase def;
                HardwareMappingSet mappings;

                //Assume M2
                if (hardwarePlatform != SupportedPlatforms.MidCost)
                {
                    // Only MidCost is accepted. Any other platform ends here, after the template
                    // configuration above may already have been opened.
                    throw new ArgumentException("The hardware type supplied is not supported");
                }

                //If there is no name just give us the first definition in the definitions collection for the supplied hardware type
                if (string.IsNullOrEmpty(definitionName))
                {
                    // A null or empty name takes the first definition in the dictionary's
                    // enumeration order. The Select is an identity projection.
                    def = HardwareDefinitionBase.Definitions.Values.Select(n => n).FirstOrDefault();
                }
                else
                {
                    // Names match case-insensitively, because both sides go through
                    // ToLowerInvariant, and the first match wins. For example "M2 Display" and "m2
                    // display" select the same definition. A definition whose DefinitionName is
                    // null throws here, and the exception is wrapped.
                    def =
                        HardwareDefinitionBase.Definitions.Values.FirstOrDefault(
                            s => s.DefinitionName.ToLowerInvariant() == definitionName.ToLowerInvariant());

                }

                // Did we get our definition?
                if (def == null)
                {
                    // Reached both when the named definition is missing and when Definitions is
                    // empty.
                    throw new ArgumentException("Supplied hardware definition not found");
                }

                // Get the default mappings
                mappings = def.GetDefaultMappings(ConfigurationService.CurrentConfiguration.HardwareDefinition);

                //Set the definition with the mapping
                ConfigurationService.CurrentConfiguration.ChangeDevice(def, mappings);

                //Figure out which conduit we have to insure we can do things that are exclusive to a conduit type
                SupportedConduits conduits = SupportedConduits.None;
                // Builds a flag set from the runtime type of each conduit on the new definition;
                // other conduit types add nothing. A definition holding one
                // WebCommunicationConduit and one WebProtoBufferConduit returns WebConduit |
                // ProtoBufferConduit, and one with neither returns None.
                foreach (CommunicationConduit conduit in ConfigurationService.CurrentConfiguration.HardwareDefinition.Conduits)
                {
                    if (conduit is WebCommunicationConduit)
                    {
                        conduits |= SupportedConduits.WebConduit;
                    }
                    else if (conduit is WebProtoBufferConduit)
                    {
                        conduits |= SupportedConduits.ProtoBufferConduit;
                    }
                }
                return conduits;
            }
            catch (Exception ex)
            {
                throw new IxtaTixAPIException(ex.Message, ex);
            }
        }

        /// <summary>
        /// While the service is open, sets the desired conduit.
        /// </summary>
        /// <param name="conduit"></param>
        public void SetConduit(SupportedConduits conduit)
        {
            // The first conduit of the requested kind wins. The ArgumentException below is thrown
            // outside the try, so it is not wrapped in IxtaTixAPIException.
            try
            {
                // The request is compared with ==, so None or a combined value such as WebConduit
                // | ProtoBufferConduit never matches a branch and falls through to the
                // ArgumentException below. On a match the conduit becomes
                // SelectedCommuncationConduit, which later message sends and address lookups read.
                foreach (CommunicationConduit conduitObject in ConfigurationService.CurrentConfiguration.HardwareDefinition.Conduits)
                {
                    if (conduitObject is WebCommunicationConduit && (conduit == SupportedConduits.WebConduit))
                    {
                        ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit =
                            conduitObject;
                        return;
                    }
                    if (conduitObject is WebProtoBufferConduit && (conduit == SupportedConduits.ProtoBufferConduit))
                    {
                        ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit =
                            conduitObject;
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new IxtaTixAPIException(ex.Message, ex);
            }

            //If we didn't find the correct conduit, throw an argument error
            throw new ArgumentException("Conduit is not supported for the currently selected hardware");
        }

        /// <summary>
        /// Passes three string parameters to the selected conduit's SetupParameters, so SetConduit
        /// must have chosen the conduit first. The CAN address goes as decimal text, for example
        /// 0x1F becomes "31". Each key is added once to a fresh dictionary, so duplicate keys
        /// cannot occur.
        /// </summary>
        public void SetupECOMConduit(string serialNumber, byte canAddress, string busBitRate = "250 Kbps")
        {
            try
            {
                var paramsDictionary = new Dictionary<string, string>();
                paramsDictionary.Add("BusBitRate", busBitRate);
                paramsDictionary.Add("SerialNumber", serialNumber);
                paramsDictionary.Add("CanAddress", canAddress.ToString());
                ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit.SetupParameters(paramsDictionary);
            }
            catch (Exception ex)
            {
                throw new IxtaTixAPIException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Gets the hardware information for a connected M2+ display
        /// </summary>
        /// <returns></returns>
        public static GetHardwareInfoMessageReceipt GetHardwareInformation()
        {
            // Static, so it needs no instance. It reads the selected conduit both for the address
            // shown in progress text and for the message send.
            try
            {
                GetHardwareInfoMessage messageToSend = new GetHardwareInfoMessage();
                string address = ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit.DeviceAddress;
                IProgress<ProgressStatusInfo> progress = ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit.ProgressInfo;
                progress?.Report(new ProgressStatusInfo() { Description = "IxtaTixAPICore: getting hardware info on device address " + address, Percent = 0 });
                // The as-cast yields null when the conduit returns some other receipt type, and
                // the check below treats that like a failed status.
                GetHardwareInfoMessageReceipt receipt =ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit.SendMessage(messageToSend) as GetHardwareInfoMessageReceipt;

                if(receipt == null || receipt.Status != MessageReceiptStatus.Success)
                {
                    throw new IxtaTix.ObjectModel.Framework.Utility.IxtaTixException("Failure, did not receive a hardware information receipt.");
                }

                //Set the product information
                ConfigurationService.CurrentConfiguration.ConfigurationInformation.DeviceFamily = receipt.ConfigurationInfo.DeviceFamily;
                // Trailing NUL characters are trimmed, so a fixed-width field such as "1.2\0\0" is
                // stored as "1.2". DeviceFamily above is copied as received.
                ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit.ConnectedConfigurationInfo.LoaderVersion = receipt.ConfigurationInfo.LoaderVersion.TrimEnd('\0');
                // Refreshes the conduit's connected state after the configuration info is updated.
                // Load performs the same two assignments but skips this call and the status check.
                ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit.UpdateHardwareConnected();
                progress?.Report(new ProgressStatusInfo() { Description = "IxtaTixAPICore: Hardware info found: " + receipt.ConfigurationInfo.SerialNumber + ", ip address: " + address, Percent = 0 });
                return receipt;
            }
            catch (Exception ex)
            {
                throw new IxtaTixAPIException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Grabs the BootCount from a connected display
        /// </summary>
        /// <param name="timeout"></param>
        /// <returns></returns>
        public int GetBootCount(int timeout)
        {
            // The deadline is checked before each attempt. One slow FetchBootCount, which can make
            // up to eleven downloads with a 5000 ms FTP timeout each, may therefore run well past
            // timeout seconds. Exceptions are swallowed until the deadline, with a one-second
            // pause between attempts, and -1 means no count was read in time.
            var endTime = DateTime.Now.AddSeconds(timeout);
            while (true)
            {
                try
                {
                    if(DateTime.Now>=endTime)
                    {
                        return -1;
                    }
                    // FetchBootCount returns 0 for a missing or empty file, so in practice the
                    // first call that does not throw ends the loop. The pattern test also rejects
                    // a null value.
                    var retVal = FetchBootCount(5000);
                    if (retVal is >= 0)
                        return retVal.Value;
                }
                catch
                {
                    if (DateTime.Now > endTime)
                        return -1;
                }
                Thread.Sleep(1000);
            }
        }

        /// <summary>
        /// Requires the protobuf conduit, the only one whose HardwareConnected is polled here. Each
        /// pass refreshes the connection state and then waits one second, so a timeout of 10 allows
        /// about ten refreshes. False means the deadline passed before HardwareConnected turned
        /// true.
        /// </summary>
        public bool EstablishTcpConduitConnection(int timeout)
        {
            //Make sure device is able to force a reboot
            if (ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit is not WebProtoBufferConduit conduit)
            {
                throw new ApplicationException("EstablishTcpConduitConnection requires using the TCP Conduit");
            }

            var endTime = DateTime.Now.AddSeconds(timeout);
            do
            {
                if (DateTime.Now > endTime)
                {
                    return false;
                }

                try
                { 
                    conduit.UpdateHardwareConnected();
                    Thread.Sleep(1000);
                }
                catch
                {
                    // Any failure of the refresh ends the wait at once with an
                    // ApplicationException that carries no inner exception. It does not retry
                    // until the deadline.
                    throw new ApplicationException("UpdateHardwareConnected error");
                }


            }
            while (!conduit.HardwareConnected);

            return true;
        }

        /// <summary>
        /// Reads a connected display until the specified timeout is reached
        /// </summary>
        /// <param name="currentRebootCount">the reboot count to monitor</param>
        /// <param name="timeout">Time to look for in seconds</param>
        /// <param name="ipAddress">the IP address if it is known</param>
        /// <returns>true if the boot count changes</returns>
        public bool WaitForReboot(int currentRebootCount, int timeout, string ipAddress = null)
        {
            // Passing -1 switches from a boot-count comparison to a telnet check of the mounted
            // file system. Both paths must also pass TryConnecting, so the protobuf conduit has to
            // report a connection before true is returned. With any other conduit type, only the
            // timeout ends the wait.
            int? newRebootCount;

            //Verify that UseDiscovery is false to avoid searching all NIC's
            bool configUseDiscovery = ConfigurationService.CurrentConfiguration.ConfigurationInformation.TcpipSetupData.ConfigUseDiscovery;
            bool configUseAutoIpDiscovery = ConfigurationService.CurrentConfiguration.ConfigurationInformation.TcpipSetupData.ConfigUseAutoIPDiscoveryAddress;
            // A known address turns off both discovery options and points OverrideAddress at it,
            // so telnet and FTP go straight to that unit. The finally block restores the two
            // discovery flags, but OverrideAddress keeps the new value after this method returns.
            if(ipAddress != null)
            {
                ConfigurationService.CurrentConfiguration.ConfigurationInformation.TcpipSetupData.ConfigUseDiscovery = false;
                ConfigurationService.CurrentConfiguration.ConfigurationInformation.TcpipSetupData.ConfigUseAutoIPDiscoveryAddress = false;
                ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit.OverrideAddress = ipAddress;
            }

            try
            {
                // Read the whole time
                var endTime = DateTime.Now.AddSeconds(timeout);

                //get the current boot count
                while (true)
                {
                    try
                    {
                        if (DateTime.Now >= endTime)
                        {
                            return false;
                        }

                        // Reset on each pass, so a value from an earlier pass cannot satisfy the
                        // comparison below when the telnet path is taken.
                        newRebootCount = null;

                        if (currentRebootCount == -1)
                        {
                            //get current boot count value by checking if the WES completely loaded - this takes a long time
                            // A short 1 s login makes the loop retry quickly while the unit is
                            // still down. The TimeoutException it throws is caught below.
                            using var tc = LoginToTelnet(1000);
                            // Lists the mounts on the device; output containing /fs/etfs is taken
                            // to mean the unit has finished booting. Each prompt wait may last up
                            // to 360000 ms of silence.
                            tc.WriteLine("mount");
                            //if we have a telnet connection, we want to make sure we can communicate with the PV Conduit connection if we can
                            if (WaitForTelnetPrompt(tc, 360000).Contains("/fs/etfs") && TryConnecting(ipAddress))
                            {
                                return true;
                            }

                            // When the mount is absent, a logged failure to mount /fs/etfs is also
                            // accepted as a finished boot. A unit whose flash file system did not
                            // mount therefore still counts as rebooted.
                            tc.WriteLine("sloginfo | grep mount");
                            if (WaitForTelnetPrompt(tc, 360000).Contains("Can't mount /fs/etfs") && TryConnecting(ipAddress))
                            {
                                return true;
                            }
                        }
                        else
                        {
                            // FetchBootCount makes up to eleven downloads per call, so each pass
                            // of this branch can take much longer than one second.
                            newRebootCount = FetchBootCount(5000);
                        }
                        // The lifted comparison is false while newRebootCount is null, which is
                        // always so on the telnet path, and the loop then restarts without a
                        // pause. The count must strictly exceed the argument: with 7 passed, a
                        // reading of 7 keeps waiting while 8 goes on to TryConnecting.
                        if ((newRebootCount >= 0) && (newRebootCount > currentRebootCount))
                        {
                            //if we can read another state, we want to make sure we can communicate with the PV Conduit connection if we can
                            if (TryConnecting(ipAddress))
                            {
                                return true;
                            }
                        }
                    }
                    catch
                    {
                        // If we time out then throw an error.
                        if (DateTime.Now > endTime)
                        {
                            // Exceptions, including the TimeoutException from the short telnet
                            // login, end the wait only once the deadline has passed. Before that,
                            // the loop retries at once.
                            return false;
                        }
                    }
                }
            }
            finally
            {
                //Restore the UseDiscovery
                ConfigurationService.CurrentConfiguration.ConfigurationInformation.TcpipSetupData.ConfigUseDiscovery = configUseDiscovery;
                // Runs on every exit, including the true and false returns inside the loop, so the
                // discovery settings are restored on each exit path.
                ConfigurationService.CurrentConfiguration.ConfigurationInformation.TcpipSetupData.ConfigUseAutoIPDiscoveryAddress = configUseAutoIpDiscovery;
            }
        }

        /// <summary>
        /// Only the protobuf conduit is refreshed and tested; for any other conduit type the
        /// as-cast yields null and the method reports false. On failure with a known address, it
        /// reapplies OverrideAddress so the next telnet, FTP or conduit attempt targets that unit.
        /// </summary>
        private bool TryConnecting(string ipAddress)
        {
            var conduit = ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit as WebProtoBufferConduit;
            conduit?.UpdateHardwareConnected();

            if (conduit is {HardwareConnected: true})
            {
                return true;
            }

            Console.WriteLine("WaitForReboot: We have a telnet connection but no IxtaTix Connection.  Waiting for PV Connection.");
            //if we have a conduit but no PV conduit we can use the ip address to reset the API
            if (ipAddress != null)
            {
                ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit.OverrideAddress =
                    ipAddress;
            }

            return false;
        }

        /// <summary>
        /// Reads the boot counter from a file on the device over FTP. The do-while runs with i from
        /// 0 to 10, so up to eleven downloads are tried while the file comes back empty. A download
        /// that throws leaves the loop at once for the catch below.
        /// </summary>
        private int? FetchBootCount(int timeout = 5000)
        {
            try
            {
                MemoryStream remoteFileStream = null;
                //Flakey Connection.
                int i = 0;
                int maxRetry = 10;
                do
                {
                    remoteFileStream = DownloadFile("/fs/etfs/bootCount.bin", timeout, false);
                    if ((remoteFileStream != null) && (remoteFileStream.Length > 0))
                        break;
                } while (i++ < maxRetry);
                // An empty file after all tries yields 0. A file of one to three bytes makes
                // ToInt32 throw ArgumentException, which the catch below does not handle.
                var returnVal = 0;
                if (remoteFileStream != null)
                {
                    // The first four bytes are read in the host's byte order, so bytes 01 00 00 00
                    // give 1 on a little-endian host.
                    if (remoteFileStream.Length > 0)
                        returnVal = BitConverter.ToInt32(remoteFileStream.ToArray(), 0);
                    remoteFileStream.Dispose();
                }
                return returnVal;
            }
            catch (IxtaTixAPIException pvException)
            {
                // DownloadFile wraps every failure in IxtaTixAPIException, so the FTP error is
                // found on InnerException. Anything other than a WebException is rethrown
                // unchanged.
                if (!(pvException.InnerException is WebException ex))
                {
                    throw;
                }

                // A file-unavailable reply is reported as boot count 0, so a unit with no counter
                // file reads as count 0. Any other FTP status is rethrown.
                if (((FtpWebResponse)ex.Response).StatusCode ==
                    FtpStatusCode.ActionNotTakenFileUnavailable)
                    return 0;
                throw;
            }
        }

        /// <summary>
        /// Tries three sources in turn. First it reads the touch driver's firmware line from the
        /// system log, then the digits after "Tune" in /fs/etfs/Tune.txt, then the output of a CRC
        /// tool uploaded and run on the device. The second session opens only when the first two
        /// sources leave the result empty.
        /// </summary>
        public string GetTouchVersion()
        {
            var tuneVersion = string.Empty;
            using (var tc = LoginToTelnet())
            {
                string request = "sloginfo  | grep \"touch-dura: FW\"";
                tc.WriteLine(request);

                var response = WaitForTelnetPrompt(tc);
                // Drops the echoed command from the front of the reply, on the assumption that the
                // response begins with the command text. A reply shorter than the command throws
                // ArgumentOutOfRangeException.
                response = response.Substring(request.Length);
                // The 14 skips exactly the text "touch-dura: FW". A reply ending in "touch-dura:
                // FW 1A2B\r\n# " yields " 1A2B", keeping the leading space because only the end is
                // trimmed.
                if (response.Contains("touch-dura:"))
                    tuneVersion = response.Substring(response.IndexOf("touch-dura: FW") + 14).TrimEnd(new[] { ' ', '#', '\r', '\n' });
                else
                {
                    // Fallback when the log has no touch line; the same session is reused.
                    request = "cat /fs/etfs/Tune.txt";
                    tc.WriteLine(request);
                    response = WaitForTelnetPrompt(tc);
                    var indexOfTune = response.IndexOf("Tune");
                    // Index 0 counts as not found because of the > 0 test. The 5 skips "Tune" plus
                    // one more character, so "Tune: 42" yields the digits "42". With no digits the
                    // result stays empty and the CRC fallback runs.
                    if (indexOfTune > 0)
                        tuneVersion = System.Text.RegularExpressions.Regex.Match(response.Substring(indexOfTune + 5), @"\d+").Value;
                    else
                        throw new IxtaTixAPIException("Failed to find a touch tune version in tune.txt");
                }
            }
                
            // Both checks test for emptiness, so a value made only of spaces from the fallback
            // above also reaches the CRC tool.
            if (tuneVersion == string.Empty || tuneVersion.Trim() == "")
            {
                //perform Atmel CRC check
                try
                {
                    using var tc2 = LoginToTelnet();
                    using var inputStream = GetPrepResource("atmel-tune-crc");
                    // The tool is uploaded to /tmp, then made executable and run in the second
                    // session.
                    if (UploadFtpFile(inputStream, "/tmp/atmel-tune-crc"))
                    {
                        tc2.WriteLine("chmod 777 /tmp/atmel-tune-crc");
                        tc2.WriteLine("/tmp/atmel-tune-crc");
                        var atmelCheckResponse = WaitForTelnetPrompt(tc2);
                        // Keeps the first hexadecimal token written with a lowercase 0x and drops
                        // that prefix, so "CRC: 0x1A2B" gives "1A2B". With no token the result is
                        // an empty string and the final check throws.
                        atmelCheckResponse = System.Text.RegularExpressions.Regex.Match(atmelCheckResponse, @"0[x][0-9a-fA-F]+").Value.Replace("0x", "");
                        tuneVersion = atmelCheckResponse;
                    }
                }
                catch
                {
                    // Any failure in this block, including telnet timeouts, is replaced by this
                    // message without the original exception.
                    throw new IxtaTixAPIException("Failed to run Atmel CRC check");
                }
            }
            
            // The returned text is not trimmed, so a value from the log path can keep a leading
            // space.
            return tuneVersion.Trim() != "" ? tuneVersion : throw new IxtaTixAPIException("Could not detect touch version");
        }

        /// <summary>
        /// Stops the io-interface-opt process, then asks pic24ctl for the application version on
        /// the same telnet session, waiting for a prompt after each command.
        /// </summary>
        public string GetPICVersion()
        {
            using var tc = LoginToTelnet();
            tc.WriteLine("cd /");
            WaitForTelnetPrompt(tc);
            tc.WriteLine("slay io-interface-opt");
            WaitForTelnetPrompt(tc);
            tc.WriteLine("pic24ctl -a");
            var cmdResult = WaitForTelnetPrompt(tc);

            // Null means the tool reported it could not read the version. Otherwise CR and LF are
            // removed and the regex keeps only the digits after "app version ", so "...app version
            // 12 done" gives "12". When the pattern does not match, the whole flattened output is
            // returned.
            return cmdResult.Contains("Failed to read app version") ? null : System.Text.RegularExpressions.Regex.Replace(cmdResult.Replace("\r","").Replace("\n",""), @"(.*)app version ([0-9]+)(.*)", "$2");
        }

        /// <summary>
        /// The receipt from SendMessage is ignored, so "Success" only means the send did not throw.
        /// </summary>
        public string SendKeyPress(int keyCode, KeyPressTypes keyPressType)
        {
            try
            {
                KeyPressMessage messageToSend = new KeyPressMessage()
                {
                    KeyCode = keyCode,
                    KeyPressType = keyPressType
                };
                ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit.SendMessage(messageToSend);
                return "Success";
            }
            catch (Exception ex)
            {
                throw new IxtaTixAPIException(ex.Message, ex);
            }
        }

        public byte[] GetScreenShot()
        {
            try
            {
                var screenMessage = new GetScreenShotMessage();
                var receipt = ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit.SendMessage(screenMessage) as GetScreenShotMessageReceipt;
                // A receipt of another type makes the as-cast null. The resulting
                // NullReferenceException is wrapped like any other failure.
                return receipt.GetBitmap;
            }
            catch (Exception ex)
            {
                throw new IxtaTixAPIException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Starts the configuration service and opens the blank template configuration. SetHardware
        /// opens a template of its own only while CurrentConfiguration is null. The method is
        /// virtual, so a derived class can replace this startup.
        /// </summary>
        public virtual void StartUpService(IRootInvoker invoker, bool checkHardware = false)
        {
            try
            {
                ConfigurationService.StartService(invoker, checkHardware);
                ConfigurationService.CheckHardware = checkHardware;
                ConfigurationService.OpenConfiguration(new ConfigurationItem
                {
                    Name = "Blank Configuration",
                    Path = "Blank Configuration.zaldarenConfig",
                    IsTemplateConfig = true
                });
            }
            catch (Exception ex)
            {
                throw new IxtaTixAPIException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Reads key codes from ScreenInfoData starting at byte 16 in 6-byte steps, taking only the
        /// first two bytes of each step as a host-order Int16. Offsets 16, 22, ... 112 give at most
        /// 17 codes, and the first zero ends the list early: codes 5, 9 and then 0 return [5, 9].
        /// Data too short for a read offset throws, and the exception is wrapped.
        /// </summary>
        public int[] GetKeyCodes(ConfigurationInfo configInfo)
        {
            try
            {
                //First 16 bytes are screen information. Bytes 16 - 115 are ScreenIdHardKey.
                //Any part number that has a 0 key code is indicative of no more button mapping existigng
                var keyCodeList = new List<int>();
                for (int i = 16; i < 16 + 10 * 10; i += 6)
                {
                    var keyCode = BitConverter.ToInt16(configInfo.ScreenInfoData, i);
                    if (keyCode == 0)
                    {
                        break;
                    }
                    keyCodeList.Add(keyCode);
                }
                return keyCodeList.ToArray();
            }
            catch (Exception ex)
            {
                throw new IxtaTixAPIException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Sends sync through ExecuteTelnetScript and discards its true or false result, so a
        /// failed sync is not reported.
        /// </summary>
        public void ExecuteFileSystemSync()
        {
            using var tc = LoginToTelnet();
            ExecuteTelnetScript(tc, TelnetScripts.SyncFileSystem);
        }

        #endregion

        /// <summary>
        /// Loads a supported package onto the connected device
        /// </summary>
        /// <param name="data">File stream of file</param>
        /// <param name="timeout">Not used</param>
        /// <returns></returns>
        public string Load(Stream data, int timeout = 99999)
        {
            // Refreshes the device family and loader version from a hardware info message before
            // loading. Unlike GetHardwareInformation, it accepts a receipt of any status.
            // Unsupported headers return the string "Type not supported" instead of throwing.
            try
            {
                // First get the hardware information of the device
                GetHardwareInfoMessage messageToSend = new GetHardwareInfoMessage();
                GetHardwareInfoMessageReceipt receipt = ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit.SendMessage(messageToSend) as GetHardwareInfoMessageReceipt ?? throw new IxtaTix.ObjectModel.Framework.Utility.IxtaTixException("Failure, did not receive a hardware information receipt.");

                //Set the product information
                ConfigurationService.CurrentConfiguration.ConfigurationInformation.DeviceFamily = receipt.ConfigurationInfo.DeviceFamily;
                ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit.ConnectedConfigurationInfo.LoaderVersion = receipt.ConfigurationInfo.LoaderVersion.TrimEnd('\0');

                // Read the first four bytes to find out what type of file the system is looking at
                data.Seek(0, SeekOrigin.Begin);
                // The reader is not disposed, which leaves data open for LoadInstall; disposing a
                // BinaryReader would close its stream.
                BinaryReader reader = new BinaryReader(data);
                // BinaryReader reads the identifier little-endian and leaves data at byte 4 when
                // it is handed to LoadInstall. A stream under four bytes throws
                // EndOfStreamException, which is wrapped.
                var typeIdentifier = reader.ReadInt32();
                // Headers accepted for installation: a fixed numeric identifier plus the install
                // package, application file and bootloader file identifiers.
                var installableHeaderTypes = new List<int> { 559903, NextGenPackageUtility.BinaryIdentifierInstallPackage, LoadApplicationFileMessage.LoadApplicationFileMessageClass.BinaryIdentifier, LoadBootloaderFileMessage.LoadBootloaderFileMessageClass.BinaryIdentifier };

                // Setup the filestream for loading onto the device
                if (installableHeaderTypes.Contains(typeIdentifier))
                {
                    ConfigurationService.CurrentConfiguration.HardwareDefinition.LoadInstall(data);
                }
                else
                {
                    return "Type not supported";
                }
                return "Success";
            }
            catch(Exception ex)
            {
                throw new IxtaTixAPIException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Returns true when every package component other than HardwareConfig and NorOtp appears
        /// on the device with the same CRC. Otherwise, for a PV2 device header, it falls back to
        /// comparing package signatures. For example, a package with components A (CRC 1) and
        /// HardwareConfig (CRC 2) matches a device that lists only A with CRC 1.
        /// </summary>
        public static bool VerifyPVHeaderIsInstalled(Stream pv2Stream, Stream installedStream)
        {
            var pv2Data = NextGenPackageUtility.GetHeaderDataFromBytes(pv2Stream);
            var deviceData = NextGenPackageUtility.GetHeaderDataFromBytes(installedStream);
            var crcCheck = false;
            var componentCheck = true;

            //Small wrapper just in case we get a null
            try
            {
                // A zero CRC in the device's first component leaves crcCheck false, and so does
                // any failure reading it, such as a null header or an empty list. The method then
                // goes straight to the signature test.
                crcCheck = deviceData.Item2[0].DataCrc != 0x00;
            }
            catch (Exception) { }

            if (crcCheck)
            {
                // Verify each component is on the device
                foreach (var component in pv2Data.Item2)
                {
                    if (component.ComponentType == ComponentType.HardwareConfig)
                    {
                        continue;
                    }

                    if (component.ComponentType == ComponentType.NorOtp)
                    {
                        continue;
                    }

                    // The first device component of the same type is used. A missing type or a
                    // differing CRC ends the loop with componentCheck false.
                    var deviceComponent = deviceData.Item2.FirstOrDefault(x => x.ComponentType == component.ComponentType);
                    if (deviceComponent == null || component.DataCrc != deviceComponent.DataCrc)
                    {
                        componentCheck = false;
                        break;
                    }
                }

                if (componentCheck)
                {
                    return true;
                }
            }

            // Check the package signature to make sure the versions match for PV2
            if (deviceData?.Item1.PackageStructureVersion == (uint)PackageType.PV2)
            {
                var packageSig = NextGenPackageUtility.GetPackageSignature(pv2Stream);
                var deviceSig = NextGenPackageUtility.GetPackageSignature(installedStream);
                // Compares byte by byte over the package signature's length, and the first
                // differing byte returns false.
                for (var i = 0; i < packageSig.Length; i++)
                {
                    if (packageSig[i] != deviceSig[i])
                    {
                        return false;
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// This command verifies that a billable package, based on the digital signature, was installed on the display.
        /// </summary>
        /// <param name="installedData"></param>
        /// <param name="timeoutInSeconds"></param>
        /// <returns></returns>
        public string VerifyInstallationM2(Stream installedData, int timeoutInSeconds)
        {
            // Fetches the installed header file from the device with a wait of timeoutInSeconds *
            // 1000 ms (30 seconds gives 30000) and checks it against installedData. If that fails,
            // it tries the same path with the PV2 extension, reusing the message object with only
            // FilePath changed. A mismatch is reported as a string, not an exception.
            try
            {
                // Read the whole device File
                var getDeviceFileMessage = new GetFileDataMessage
                {
                    WaitTime = timeoutInSeconds * 1000,
                    CanCancel = false,
                    FilePath = "/fs/etfs/installed"
                };
                // A receipt of another type makes the cast null, so the Status access throws and
                // the catch wraps the exception.
                var receipt = ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit.SendMessage(getDeviceFileMessage) as GetFileDataMessageReceipt;

                // Compare the signatures sent to prep with what the unit has
                if (receipt.Status == MessageReceiptStatus.Success)
                {
                    if (VerifyPVHeaderIsInstalled(installedData, new MemoryStream(receipt.Data)))
                    {
                        return "Success";
                    }
                }

                getDeviceFileMessage.FilePath = "/fs/etfs/installed" + PackageType.PV2.GetFileExtension(true);
                receipt = ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit.SendMessage(getDeviceFileMessage) as GetFileDataMessageReceipt;

                // Compare the signatures sent to prep with what the unit has
                if (receipt.Status == MessageReceiptStatus.Success)
                {
                    if (VerifyPVHeaderIsInstalled(installedData, new MemoryStream(receipt.Data)))
                    {
                        return "Success";
                    }
                }
                return "Signature Does Not Match.";
            }
            catch (Exception ex)
            {
                throw new IxtaTixAPIException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Throws unless the submitted key equals unlockPass, and a null key is compared as an
        /// empty one. Both values are copied to unmanaged BSTRs only for the comparison, then
        /// zeroed and freed in the finally block.
        /// </summary>
        private void VerifyUnlockCredentials(SecureString submittedPass)
        {
            IntPtr bstr1 = Marshal.SecureStringToBSTR(submittedPass ?? new SecureString());
            IntPtr bstr2 = Marshal.SecureStringToBSTR(unlockPass);

            bool retVal = false;
            try
            {
                retVal = IsEqual(bstr1, bstr2);
            }
            finally
            {
                //Always Zero out the strings
                Marshal.ZeroFreeBSTR(bstr1);
                Marshal.ZeroFreeBSTR(bstr2);

                //Security check for nefarious activities
                if (!retVal)
                {
                    // Thrown from the finally block. If IsEqual itself throws, retVal stays false
                    // and this exception replaces the original one.
                    throw new IxtaTixAPIException("Invalid unlock password");
                }
            }
        }

        /// <summary>
        /// Compares two BSTRs first by their 4-byte length prefix, which counts bytes, then by
        /// every byte. Differing lengths return at once. Equal lengths are scanned to the end with
        /// the differences OR-ed together, so the loop does not stop at the first mismatch. For
        /// "ab" against "ac", both lengths are 4 and the third byte gives 0x62 ^ 0x63 = 1, so the
        /// result is false.
        /// </summary>
        private static bool IsEqual(IntPtr bstr1, IntPtr bstr2)
        {
            int length1 = Marshal.ReadInt32(bstr1, -4);
            int length2 = Marshal.ReadInt32(bstr2, -4);
            if (length1 != length2) return false;

            int diff = 0;
            for (int x = 0; x < length1; ++x)
            {
                byte b1 = Marshal.ReadByte(bstr1, x);
                byte b2 = Marshal.ReadByte(bstr2, x);
                diff |= b1 ^ b2;     // Will only be zero if b1 and b2 are the same.
            }
            return diff == 0;
        }

        public string PrepareForProduction(PtswPackage ptswPackage, bool updateNor = true, Stream installPackageStream = null, SecureString unlockKey = null)
        {
            // Runs the older provisioning sequence on a unit reachable over the protobuf conduit.
            // The steps are: loader check, optional NOR write, file system clear, OTP, PIC, touch,
            // Bluetooth, production test files, IPL version record, sync, reboot to loader, then
            // an optional install package. Each step's status string is checked for "Success" or
            // for a specific failure text. Any exception is shown through DisplayStatus and
            // rethrown as IxtaTixAPIException.
            try
            {
                //Do this check before even attempting
                VerifyUnlockCredentials(unlockKey);

                if (ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit is not
                    WebProtoBufferConduit conduit)
                {
                    throw new ApplicationException("PrepareForProduction requires using the TCP Conduit.");
                }

                if (!conduit.HardwareConnected)
                {
                    throw new ApplicationException("Connect a device before provisioning can continue.");
                }

                //Get the loader version
                GetDeviceInfoMessageHandler getDeviceInfo = new GetDeviceInfoMessageHandler()
                {
                    ConnectionTimeout = 1000,
                    ReceiptTimeout = 10000
                };
                conduit.SendProtoMessage(getDeviceInfo);
                // The loader version and device name in this receipt drive both the NOR decision
                // and EnsureLoader.
                if (getDeviceInfo.ReceiptMessage == null || getDeviceInfo.ReceiptMessage.Status != MessageStatus.Success)
                {
                    throw new ApplicationException("An error occured getting the hardware information.");
                }

                // Dots are removed before the comparison, so "3.1.0" becomes "310" and matches a
                // revision record NorImage of "310" or "3.1.0".
                string loaderVersion = getDeviceInfo.ReceiptMessage.LoaderVersion.Replace(".",string.Empty);

                if (ptswPackage.RevisionRecord == null)
                {
                    // Without a revision record, the device's own loader version is used. That
                    // makes the NOR comparison below equal, so the NOR is not rewritten.
                    ptswPackage.RevisionRecord = new RevisionRecord { NorImage = loaderVersion };
                }

                // Reboots into the loader unless the device already reports itself as the boot
                // loader; a failure there aborts the whole sequence.
                EnsureLoader(getDeviceInfo.ReceiptMessage.DeviceName);
                
                //Load Components
                foreach (var component in ptswPackage.Components.Values)
                {
                    // Rewinds every component stream, since UploadFtpFile copies from the current
                    // position and an earlier use may have left a stream at its end.
                    component.ComponentData.Seek(0, SeekOrigin.Begin);
                }

                var loadStatus = "Error";

                //Always install the PTSW if WriteNOR has been specified
                if (updateNor)
                {
                    //Run the NOR commands or verify that the PTSW is installed
                    if (!string.Equals(ptswPackage.RevisionRecord.NorImage.Replace(".", string.Empty), loaderVersion))
                    {
                        ConfigurationService.DisplayStatus(0, "Preparing Unit for New Production");
                        // WriteNorImage reboots the unit and waits for the conduit itself, so on
                        // success the later steps run on the freshly booted image.
                        loadStatus = WriteNorImage(ptswPackage);
                        ConfigurationService.DisplayStatus(10, "Writing NOR Block Complete" + loadStatus);
                        if (!loadStatus.Contains("Success"))
                        {
                            throw new InvalidDataException(loadStatus);
                        }
                    }
                    else
                    {
                        //prevent the user from prepping a unit unless the NOR has been changed
                        using var tc = LoginToTelnet();
                        // When the NOR already matches, only the running boot loader is stopped. A
                        // failure returns this string without throwing, so the caller sees no
                        // exception.
                        if (!ExecuteTelnetScript(tc, TelnetScripts.SlayBootloader))
                            return "Error Disabling BootLoader";

                        loadStatus = "Success";//just a stalling mechanism - the object had already existed and production nor had been loaded and validated
                    }
                }

                // The status text appends the previous result: with updateNor false, loadStatus
                // still holds "Error", so this shows "Clearing File SystemError".
                ConfigurationService.DisplayStatus(10, "Clearing File System" + loadStatus);
                loadStatus = ClearFileSystem();
                if (!loadStatus.Contains("Success"))
                {
                    throw new InvalidDataException(loadStatus);
                }

                ConfigurationService.DisplayStatus(20, "Writing OTP Data");
                // WriteOtpData patches the part number, serial number and MAC address into the OTP
                // image and reboots the unit before returning.
                loadStatus = WriteOtpData(ptswPackage);
                ConfigurationService.DisplayStatus(20, "Writing OTP Complete " + loadStatus);
                if (!loadStatus.Contains("Success"))
                {
                    throw new InvalidDataException("Cannot Write OTP Data");
                }

                ConfigurationService.DisplayStatus(30, "Writing PIC");
                loadStatus = WritePIC(ptswPackage);
                // Only results containing "Cannot Update PIC" abort, and that includes "Cannot
                // Update PIC Utility". "No PIC to Load", "Cannot Connect via FTP" and the
                // tool-extraction error let the sequence continue. The touch and Bluetooth checks
                // below follow the same pattern.
                if (loadStatus.Contains("Cannot Update PIC"))
                {
                    //if the Pic doesn't work, don't bother with anything else
                    throw new InvalidDataException("Failed To Write PIC Firmware..");
                }

                ConfigurationService.DisplayStatus(40, "Writing Touch");
                loadStatus = WriteTouch(ptswPackage);
                if (loadStatus.Contains("Cannot Update Touch"))
                {
                    //if the touch panel doesn't work, don't bother with anything else
                    throw new InvalidDataException("Failed To Write Touch Firmware..");
                }

                ConfigurationService.DisplayStatus(50, "Writing Bluetooth");
                loadStatus = WriteBluetooth(ptswPackage);
                if (loadStatus.Contains("Cannot Update Bluetooth"))
                {
                    //if the BT chip doesn't work, don't bother with anything else
                    throw new InvalidDataException("Failed To Write Bluetooth Firmware..");
                }

                ConfigurationService.DisplayStatus(75, "Installing new Production Test Software - " + loadStatus);
                MemoryStream stream = null;
                // A hardware configuration component, if present, is rewound and passed on.
                // Without one, WriteProductionTest receives null and uploads only the boot loader
                // files.
                if (ptswPackage.Components.TryGetValue(PtswComponentType.HardwareConfigProto, out var component1))
                {
                    stream = component1.ComponentData as MemoryStream;
                    stream.Seek(0, SeekOrigin.Begin);
                }
                loadStatus = WriteProductionTest(stream, ptswPackage);
                ConfigurationService.DisplayStatus(75, "Production Test Installed and Ready - " + loadStatus);
                if (!loadStatus.Contains("Success"))
                {
                    throw new InvalidDataException("Cannot Push Production Test");
                }

                //Save our new loader version after validating everything else succeeded
                PushInstalledIPLVersion(ptswPackage.RevisionRecord.NorImage);

                //Sync the file system
                using (TelnetConnection tc = LoginToTelnet())
                {
                    // Sync runs on a fresh session after the IPL version record is uploaded, so
                    // the record is synced before the unit reboots.
                    if (!ExecuteTelnetScript(tc, TelnetScripts.SyncFileSystem))
                    {
                        throw new InvalidDataException("Could not Sync File System");
                    }
                }

                //Reboot the display into the bootloader after provisioning but before installing a PV2
                RebootToLoader();

                //Install the PV2 now that we are in the bootloader
                if (installPackageStream != null && installPackageStream.Length > 0)
                {
                    // GetBootCount returns -1 after five seconds without a reading, and the wait
                    // below then uses 0 as its threshold.
                    int bootCount = GetBootCount(5);
                    // Load's result must be exactly "Success", so "Type not supported" counts as a
                    // failed load.
                    if (Load(installPackageStream) != "Success")
                    {
                        throw new InvalidDataException("Install package load failed");
                    }

                    //Wait for the reboot - boot count will be 0
                    if (!WaitForReboot(bootCount + 1, 90))
                    {
                        throw new IxtaTixAPIException("Failed to discover Display after reboot");
                    }
                }
                else
                {
                    // Without an install package, -1 selects WaitForReboot's telnet mount check
                    // instead of a boot-count comparison.
                    if (!WaitForReboot(-1, 60)) //This will work if the bootup count is exactly 0 and actually did reboot
                    {
                        throw new IxtaTixAPIException("Failed to discover Display after reboot");
                    }
                }

                return "Success";
            }
            catch (Exception ex)
            {
                ConfigurationService.DisplayStatus(0, ex.Message);
                throw new IxtaTixAPIException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Builds a PtswPackage from an install package and the unit's identity values, then hands
        /// it to PrepareForProduction with no install stream, so that run finishes with
        /// WaitForReboot(-1, 60). The unlock key is checked here and again by the called method.
        /// </summary>
        public string PrepareforProduction(Stream installPackageBytes, int partNumber, int serialNumber, ulong macAddress, int timeoutInSeconds, bool updateNOR = true, System.IO.FileStream manifestJson = null, SecureString unlockKey = null)
        {
            try
            {
                //Do this check before even attempting
                VerifyUnlockCredentials(unlockKey);

                // A null header parse rejects the stream before any component is extracted.
                var checkInstallPackage = NextGenPackageUtility.GetHeaderDataFromBytes(installPackageBytes);
                if (checkInstallPackage == null)
                {
                    throw new InvalidDataException("Invalid install package.");
                }

                PtswPackage ptswPackage = new PtswPackage()
                {
                    PartNumber = partNumber,
                    SerialNumber = serialNumber,
                    MacAddress = macAddress
                };
                
                // get Nor Image
                ptswPackage.Components[PtswComponentType.NorImage] = new PtswComponent()
                {
                    ComponentData = ExtractComponent(installPackageBytes, new List<ComponentType>() { ComponentType.NorImage}, out var component),
                    InstallComponent = component
                };

                // get Otp data
                ptswPackage.Components[PtswComponentType.Otp] = new PtswComponent()
                {
                    ComponentData = ExtractComponent(installPackageBytes, new List<ComponentType>() { ComponentType.NorOtp }, out component),
                    InstallComponent = component
                };

                // get PIC
                try
                {
                    // The NOR and OTP extractions above are required, because their
                    // MissingInstallComponentException is not caught there. PIC, touch, Bluetooth
                    // and hardware configuration share this one try, so the first missing one
                    // skips all that follow: a package without PIC gets none of the four.
                    ptswPackage.Components[PtswComponentType.PIC] = new PtswComponent()
                    {
                        ComponentData = ExtractComponent(installPackageBytes, new List<ComponentType>() { ComponentType.PICApp}, out component),
                        InstallComponent = component
                    };

                    // get Touch
                    ptswPackage.Components[PtswComponentType.Touch] = new PtswComponent()
                    {
                        ComponentData = ExtractComponent(installPackageBytes, new List<ComponentType>() { ComponentType.TouchFirmware}, out component),
                        InstallComponent = component
                    };

                    // get Bluetooth
                    ptswPackage.Components[PtswComponentType.BTFirmware] = new PtswComponent()
                    {
                        ComponentData = ExtractComponent(installPackageBytes, new List<ComponentType>() { ComponentType.BluetoothFirmware}, out component),
                        InstallComponent = component
                    };

                    // pull the hardware config from the backup install
                    ptswPackage.Components[PtswComponentType.HardwareConfigProto] = new PtswComponent()
                    {
                        ComponentData = ExtractComponent(installPackageBytes, new List<ComponentType>() { ComponentType.HardwareConfigProto }, out component),
                        InstallComponent = component
                    };
                }
                catch (MissingInstallComponentException)
                {
                    //White list PIC/Touch/BT because this might be a minimodule
                }

                // get Ipl version
                if (manifestJson != null)
                {
                    // The manifest is read again by path, from the FileStream's Name, rather than
                    // through the stream itself. Without a manifest, RevisionRecord stays null and
                    // the called method falls back to the device's loader version.
                    var revRecord = File.ReadAllText(manifestJson.Name);
                    ptswPackage.RevisionRecord = JsonConvert.DeserializeObject<RevisionRecord>(revRecord);
                }
                return PrepareForProduction(ptswPackage, updateNOR, null, unlockKey);
            }
            catch (Exception ex)
            {
                ConfigurationService.DisplayStatus(0, ex.Message);
                throw new IxtaTixAPIException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Returns at once when the device reports the exact, case-sensitive name "M2-Boot".
        /// Otherwise it reboots into the loader, and any failure there becomes an
        /// InvalidDataException without the original exception.
        /// </summary>
        private void EnsureLoader(string deviceName)
        {
            //Is this a M2 non-loader?
            if (deviceName.Equals("M2-Boot"))
            {
                return;
            }
            //Attempt to reboot into loader
            try
            {
                RebootToLoader();
            }
            catch
            {
                /* Reboot to loader may not take the device down depending on version. Ignore */
                throw new InvalidDataException("Prep is only supported in the M2 Bootloader");
            }
        }

        /// <summary>
        /// Registers the connected unit with a remote provisioning service. Part and serial numbers
        /// come from the conduit's connected configuration info, and the device key is read from a
        /// virtual file on the unit. Failures are not wrapped in IxtaTixAPIException.
        /// </summary>
        public static void ProvisionConnectedDeviceInSpark(string hostname, string username, SecureString password,
            string deviceGroupName = null, string deviceDescription = null, bool createNewKey = false)
        {
            if (ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit is not
                WebProtoBufferConduit conduit)
            {
                throw new ApplicationException("Spark Connected Features require using the TCP/IP Conduit.");
            }

            if (!conduit.HardwareConnected)
            {
                throw new ApplicationException("Connect a device before provisioning can continue.");
            }

            //get part number and serial from display
            var pn = ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit.ConnectedConfigurationInfo.PartNumber;
            var sn = ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit.ConnectedConfigurationInfo.SerialNumber;
            // Both values must parse as int, the part number must be above zero and the serial
            // number zero or more. Part "0" or serial "-1" is rejected, while serial "0" passes.
            if (!int.TryParse(pn, out var partNumber) || partNumber <= 0
                                                 || !int.TryParse(sn, out var serialNumber) || serialNumber < 0)
            {
                throw new ApplicationException(
                    "Device did not return part number and serial number needed for provisioning.");
            }

            GetFileMessageHandler getFileHandler = new GetFileMessageHandler()
            {
                ConnectionTimeout = 1000,
                ReceiptTimeout = 10000
            };

            //get the key from the display
            getFileHandler.SendMessage.Location = FileLocation.Virtual;
            // Asks the unit for a new key file or for its current key, depending on createNewKey.
            getFileHandler.SendMessage.Name = createNewKey ? "NewSparkKey.txt" : "CurrentSparkKey.txt";
            conduit.SendProtoMessage(getFileHandler);
            // A non-success receipt stops the method before anything is sent to the service.
            if (getFileHandler.ReceiptMessage.Status != MessageStatus.Success)
            {
                throw new ApplicationException("An error occured getting the connected device key.");
            }

            //Send the provision request
            using StreamReader reader =
                new StreamReader(getFileHandler.FileData, Encoding.ASCII);
            // The description defaults to the unit's identity, for example "New Device
            // (PN:123,SN:45)". The key file is read as ASCII text, and the password is converted
            // to a plain string for the call.
            IxtaTixSparkService.ProvisionDevice(new DeviceDTO
            {
                GroopName = deviceGroupName,
                Description = String.IsNullOrEmpty(deviceDescription)
                    ? $"New Device (PN:{pn},SN:{sn})"
                    : deviceDescription,
                PartNumber = pn,
                SerialNumber = sn,
                Key = reader.ReadToEnd(),
                UpdateKey = true
            }, hostname, username, password.ToInsecureString());
        }

        /// <summary>
        /// Allows display to contain a license file for the PPDS
        /// </summary>
        public void AddPdfLicense(SecureString unlockKey = null)
        {
            // Builds an 8-byte payload of the part number followed by the serial number, each in
            // host byte order. The payload is encrypted with the package public key and stored on
            // the unit as the virtual file "PdfLicense". Unlike the provisioning method, any
            // integer values are accepted.
            VerifyUnlockCredentials(unlockKey);

            if (ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit is not
                WebProtoBufferConduit conduit)
            {
                throw new ApplicationException("This feature requires using the proto conduit.");
            }

            if (!conduit.HardwareConnected)
            {
                throw new ApplicationException("Connect a device before this operation can continue.");
            }

            //get part number and serial from display
            var pn = ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit.ConnectedConfigurationInfo.PartNumber;
            var sn = ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit.ConnectedConfigurationInfo.SerialNumber;
            if (!int.TryParse(pn, out var partNumber) || !int.TryParse(sn, out var serialNumber))
            {
                throw new ApplicationException(
                    "Device did not return part number and serial number needed for licensing.");
            }

            //Generate the sent data
            List<byte> dataSent = new List<byte>();
            // For part 100 and serial 5 on a little-endian host, the payload is 64 00 00 00 05 00
            // 00 00.
            dataSent.AddRange(BitConverter.GetBytes(partNumber));
            dataSent.AddRange(BitConverter.GetBytes(serialNumber));
            using (MemoryStream readStream = new MemoryStream(Ahsoka.Utility.RSAEncryption.EncryptWithPEMKey(dataSent.ToArray(), NextGenPackageUtility.PublicKey)))
            {
                SetFileMessageHandler setFileHandler = new SetFileMessageHandler()
                {
                    FileData = readStream
                };

                // The size sent is that of the encrypted bytes, not of the 8-byte payload.
                setFileHandler.SendMessage.FileSize = (int)readStream.Length;
                setFileHandler.SendMessage.Name = "PdfLicense";
                setFileHandler.SendMessage.Location = FileLocation.Virtual;
                conduit.SendProtoMessage(setFileHandler);
                var receiptMessage = setFileHandler.ReceiptMessage;
                // Failures here are ApplicationException rather than IxtaTixAPIException, because
                // this method has no wrapping try.
                if (receiptMessage == null || receiptMessage.Status != MessageStatus.Success)
                {
                    throw new ApplicationException("Failed to send license to device.");
                }
            }
        }

        /// <summary>
        /// Writes the map license to the unit in five steps. It prepares folders over telnet, reads
        /// part and serial numbers from a hardware info message, and encrypts the CID file contents
        /// followed by both numbers with mapsPublicKey. It then uploads the result and reads it
        /// back for a byte-by-byte comparison. Soft failures return a message string, while upload
        /// and verify failures throw.
        /// </summary>
        private string CreateEncryptedFile(string pathtotheCidFile, int timeoutInSeconds)
        {
            using (var tc = LoginToTelnet())
            {
                // Creates /fs/etfs/temp and the map license folder before the upload, and this
                // session closes before the conduit messages below.
                if (!ExecuteTelnetScript(tc, TelnetScripts.PrepareFileSystems))
                {
                    return "Error Creating Temp Folders and License Folder";
                }
            }
            var messageToSend = new GetHardwareInfoMessage();

            try
            {
                var receipt = ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit.SendMessage(messageToSend) as GetHardwareInfoMessageReceipt;

                // Convert.ToInt32 throws on non-numeric text. A null value gives 0, which the next
                // check reports as a possible missing connection.
                var partNumber = Convert.ToInt32(receipt.ConfigurationInfo.PartNumber);
                var serialNumber = Convert.ToInt32(receipt.ConfigurationInfo.SerialNumber);

                if (partNumber == 0 || serialNumber == 0)
                {
                    return "PartNumber and serial Number invalid. This may be due to no active Connection to Display";
                }
                //Now that we have the part number and serial number, we can create our encrypted file to give the display
                if (!File.Exists(pathtotheCidFile))
                {
                    return "No CID File in the location specified";
                } 
                var cidFile = File.ReadAllBytes(pathtotheCidFile);
                
                // Payload layout: all CID bytes, then the part number and the serial number as
                // four host-order bytes each. A 10-byte CID file therefore makes an 18-byte input.
                var encryptedFile = Ahsoka.Utility.RSAEncryption.EncryptWithPEMKey((cidFile.Concat(BitConverter.GetBytes(partNumber))).Concat(BitConverter.GetBytes(serialNumber)).ToArray(), mapsPublicKey);

                var sendMessage = new SetFileDataMessage
                {
                    Description = "Pushing License File",
                    WaitTime = timeoutInSeconds * 1000,
                    FilePath = "/fs/etfs/map/license/license.bin",
                    Data = encryptedFile,
                    Action = 0xFF
                };

                var receipt1 = ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit.SendMessage(sendMessage) as SetFileDataMessageReceipt;
                if (receipt1 == null || receipt1.Status != MessageReceiptStatus.Success)
                {
                    throw new InvalidDataException("Failed to Load License File.");
                }

                var getMessage = new GetFileDataMessage
                {
                    Description = "Getting License File",
                    WaitTime = timeoutInSeconds * 1000,
                    FilePath = "/fs/etfs/map/license/license.bin"
                };

                var receipt2 = ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit.SendMessage(getMessage) as GetFileDataMessageReceipt;

                if (receipt2 == null || receipt2.Status != MessageReceiptStatus.Success)
                {
                    throw new InvalidDataException("Verify did not find a License File.");
                }

                // Compares only over the sent length. A shorter read-back throws
                // IndexOutOfRangeException, which is wrapped like the other errors.
                for (var i = 0; i < encryptedFile.Length; i++)
                {
                    if (encryptedFile[i] != receipt2.Data[i])
                    {
                        throw new InvalidDataException("File retrieved from display did not match file sent to display.");
                    }
                }
                return "Success";
            }
            catch (Exception ex)
            {
                ConfigurationService.DisplayStatus(0, ex.Message);
                throw new IxtaTixAPIException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Loads a map set described by a JSON manifest onto the unit. The unit mounts the host's
        /// NFS export and decompresses each .gz file from it over parallel telnet sessions. After a
        /// reboot, every file size is checked against the manifest through ls -l. Returns true or
        /// throws. Progress runs from 0 to 90 during copying and reaches 100 after verification.
        /// </summary>
        public bool LoadMaps(string pathToManifest, string localMapPath, string serverPath, IProgress<ProgressStatusInfo> progressInfo, int commandTimeoutInMS = 360000, int maxSessions = 3, SecureString unlockKey = null)
        {
            VerifyUnlockCredentials(unlockKey);
            // The boot count in this receipt is the threshold for the WaitForReboot call after the
            // copy, and the device name decides whether EnsureLoader reboots first.
            var receipt = GetHardwareInformation();
            EnsureLoader(receipt.ConfigurationInfo.DeviceName);

            int MaxConcurrentSessions = maxSessions;
            string remoteNFSClientPath = "/fs/nfs/maps";
            string mapRoot = "/fs/etfs/map/";
            List<string> remoteFileCreatePaths = new List<string>();

            // Bytes copied so far, shared by the parallel workers. It is added to under lock(this)
            // and read without a lock when progress is computed.
            var fileCount = 0L;

            Stopwatch stopWatch = new Stopwatch();
            stopWatch.Start();
            progressInfo.Report(new ProgressStatusInfo() { Description = "Loading Manifest File", Percent = 0 });
            var mapInfo = JsonConvert.DeserializeObject<MapLoadInfo>(File.ReadAllText(pathToManifest));
            progressInfo.Report(new ProgressStatusInfo() { Description = "Validating MapInstall Files", Percent = 3 });
            // Map files are expected under localMapPath/<UniqueID>, each compressed as
            // <FileName>.gz.
            var localMapDataPath = Path.Combine(localMapPath, mapInfo.UniqueID);
            if (!Directory.Exists(localMapDataPath))
            {
                throw new DirectoryNotFoundException("The map directory does not exist for the unique id " + mapInfo.UniqueID);
            }

            // A non-empty CID file name turns on the license step and adds the license folder to
            // the folders created and listed later.
            var useLicense = !string.IsNullOrEmpty(mapInfo.CIDFileName);
            if (useLicense)
                remoteFileCreatePaths.Add(@"\license");

            // Path on the unit where the mounted export shows this map set; each file is read from
            // here as <FileName>.gz.
            var serverNFSMapPath = remoteNFSClientPath + "/" + mapInfo.UniqueID;

            progressInfo.Report(new ProgressStatusInfo() { Description = "Preparing File Systems on Display", Percent = 0 });
            // Used as a pool of maxSessions telnet sessions: code takes one with WaitForSession
            // and hands it back with AddSession. The pool is disposed when the block ends.
            using (var mapQueue = new TelnetQueue(MaxConcurrentSessions))
            {
                var currentRemotePath = "";
                foreach (MapLoadFileInfo fileInfo in mapInfo.FileInfo)
                {
                    //create run the logic to make sure the local file directories are necessary and create those that are
                    var localFilePath = Path.Combine(localMapDataPath, fileInfo.FileName) + ".gz";
                    //verify the file exists
                    if (!File.Exists(localFilePath))
                    {
                        throw new FileNotFoundException("The map file does not exist for " + fileInfo.FileName);
                    }
                    // The folder relative to the local map root becomes a remote folder to create.
                    // With root C:\maps\ABC and file charts\tiles\a.dat, the .gz sits in
                    // C:\maps\ABC\charts\tiles and the remote entry is \charts\tiles. A file at
                    // the root adds an empty entry, and duplicates are skipped.
                    currentRemotePath = Path.GetDirectoryName(localFilePath).Replace(localMapDataPath, "");
                    if (!remoteFileCreatePaths.Contains(currentRemotePath))
                        remoteFileCreatePaths.Add(currentRemotePath);
                }

                // One session does the serial setup work before it is returned to the pool for the
                // parallel copy.
                var tc = mapQueue.WaitForSession();


                // Removes the old map folders, the license folder in both spellings and the app
                // start script. Each command gets up to five attempts.
                WriteAndWaitForTelnetPrompt("rm -r /fs/etfs/map/Navionics/", tc, commandTimeoutInMS);
                WriteAndWaitForTelnetPrompt("rm -r /fs/etfs/map/NNGMaps/", tc, commandTimeoutInMS);
                WriteAndWaitForTelnetPrompt("rm -r /fs/etfs/map/OsmBaseMap/", tc, commandTimeoutInMS);
                WriteAndWaitForTelnetPrompt("rm -r /fs/etfs/map/OsmBaseMapCache/", tc, commandTimeoutInMS);
                WriteAndWaitForTelnetPrompt("rm -r /fs/etfs/map/license/", tc, commandTimeoutInMS);
                WriteAndWaitForTelnetPrompt("rm -r /fs/etfs/map/License/", tc, commandTimeoutInMS);
                WriteAndWaitForTelnetPrompt("rm -r /fs/etfs/app/start.sh", tc, commandTimeoutInMS);


                //see if we need to create the sub folder structure
                foreach (string path in remoteFileCreatePaths)
                {
                    // Backslashes become slashes after joining, so \charts\tiles gives
                    // /fs/etfs/map//charts/tiles. mkdir -p also creates any missing parents.
                    var cpath = (mapRoot + path).Replace(@"\", "/");
                    WriteAndWaitForTelnetPrompt("mkdir -p " + QuoteShellArgument(cpath), tc, commandTimeoutInMS);
                }

                //load the file to the device
                UploadFtpFile(GetPrepResource("fs-nfs3"), "/tmp/fs-nfs3");
                // The NFS client and gzip tools come from the prep resources and are uploaded to
                // /tmp before they are made executable.
                UploadFtpFile(GetPrepResource("gzip"), "/tmp/gzip");
                WriteAndWaitForTelnetPrompt("chmod 777 /tmp/fs-nfs3", tc, commandTimeoutInMS);
                WriteAndWaitForTelnetPrompt("chmod 777 /tmp/gzip", tc, commandTimeoutInMS);

                // Stops any running NFS client before mounting again.
                WriteAndWaitForTelnetPrompt("slay -f fs-nfs3", tc, commandTimeoutInMS);
                progressInfo.Report(new ProgressStatusInfo() { Description = $"Mounting NFS (/tmp/fs-nfs3 -r -t -vvvv {serverPath} {remoteNFSClientPath})", Percent = 5 });

                // Mounts serverPath at /fs/nfs/maps. The check below needs the exact text "/Maps
                // mounted as /fs/nfs/maps" in the output; otherwise the load stops with that
                // output as the message.
                var result = WriteAndWaitForTelnetPrompt("/tmp/fs-nfs3 -r -t -vvvv " + QuoteShellArgument(serverPath) + " " + remoteNFSClientPath, tc, commandTimeoutInMS);
                if (!result.Contains("/Maps mounted as /fs/nfs/maps"))
                {
                    progressInfo.Report(new ProgressStatusInfo() { Description = "Could not start NFS Server in Device", Percent = 0 });
                    throw new FileNotFoundException("Error mounting NFS Server: " + result, new Exception(result));
                }

                if (useLicense)
                {
                    string fromLocalFile = Path.Combine(localMapDataPath, mapInfo.CIDFileName);
                    // The string result is not checked, so a missing CID file or a zero part
                    // number does not stop the load here. The verification after the reboot then
                    // fails on the missing or mis-sized license file.
                    CreateEncryptedFile(fromLocalFile, 30);
                }

                // The setup session joins the pool, giving the workers all maxSessions sessions.
                mapQueue.AddSession(tc);
                fileCount = 0L;
                // Sum of the uncompressed sizes from the manifest, against which progress is
                // scaled.
                var fileTotal = mapInfo.FileInfo.Sum(x => x.SizeInBytes);

                // At most maxSessions files copy at once, matching the pool size. An exception in
                // any worker surfaces from Parallel.ForEach as an AggregateException.
                Parallel.ForEach(mapInfo.FileInfo, new ParallelOptions { MaxDegreeOfParallelism = MaxConcurrentSessions }, (item) =>
                {
                    // Blocks until a pooled session is free.
                    var session = mapQueue.WaitForSession();
                    // Copying is scaled to 0-90 percent: with 30 of 120 bytes done, 30 / 120 * 90
                    // gives 22 after truncation.
                    var percent = (int)((float)fileCount / fileTotal * 90);
                    progressInfo.Report(new ProgressStatusInfo() { Description = $"{percent}% = Upload File {item.FileName} Started ", Percent = percent });

                    // Manifest names use backslashes, so charts\tiles\a.dat is written to
                    // /fs/etfs/map/charts/tiles/a.dat and read from
                    // <export>/<UniqueID>/charts/tiles/a.dat.gz.
                    var remoteFilePath = mapRoot + item.FileName.Replace(@"\", "/");
                    var serverNFSMapFilePath = serverNFSMapPath + "/" + item.FileName.Replace(@"\", "/") + ".gz";


                    // gzip decompresses to standard output, which the shell redirects into the
                    // target file; both paths are single-quoted.
                    var cmd = $"/tmp/gzip -dcfv {QuoteShellArgument(serverNFSMapFilePath)} > {QuoteShellArgument(remoteFilePath)}";
                    WriteAndWaitForTelnetPrompt(cmd, session, commandTimeoutInMS);
                    try
                    {
                        // The decompress output is not inspected; the error checks below run on
                        // the text returned by the following sync command.
                        var cmdStatus = WriteAndWaitForTelnetPrompt($"sync", session, commandTimeoutInMS);
                        if (cmdStatus.Contains("gzip: cannot execute"))
                        {
                            throw new IxtaTixAPIException($"Could not find the file for command {cmd}");
                        }

                        if (cmdStatus.Contains("sync: cannot execute"))
                        {
                            throw new IxtaTixAPIException($"Could not find the file for command {"sync"}");
                        }
                    }
                    catch (TimeoutException te)
                    {
                        // Adds the file name, so the aggregated failure shows which file timed
                        // out.
                        throw new TimeoutException($"Timeout Occured in {item.FileName}", te);
                    }


                    // The lock guards only the addition, so the progress value read afterwards may
                    // already include other workers' files.
                    lock (this)
                    {
                        fileCount += item.SizeInBytes;
                    }

                    percent = (int)((float)fileCount / fileTotal * 90);
                    progressInfo.Report(new ProgressStatusInfo() { Description = $"{percent}% = Upload File {item.FileName} Complete ", Percent = percent });

                    mapQueue.AddSession(session);
                });
                stopWatch.Stop();
                progressInfo.Report(new ProgressStatusInfo() { Description = $"Finished Map Load in {(stopWatch.ElapsedMilliseconds / 1000f)} seconds", Percent = 90 });
                progressInfo.Report(new ProgressStatusInfo() { Description = $"Syncing File System and Rebooting to Verify", Percent = 90 });

                stopWatch.Reset();
                stopWatch.Start();

                // A pooled session runs the final sync and stays open, while Reboot below opens
                // its own fresh session.
                var telnetSync = mapQueue.WaitForSession();
                ExecuteTelnetScript(telnetSync, TelnetScripts.SyncFileSystem, false, "");

                // Reboot itself waits up to 60 seconds for the telnet mount check before this
                // session goes back to the pool.
                Reboot(60);
                mapQueue.AddSession(telnetSync);
            }

            // The result is ignored. If the unit is not back, the telnet login for the listing
            // below times out instead.
            WaitForReboot(receipt.ConfigurationInfo.BootCount, 60);
            progressInfo.Report(new ProgressStatusInfo() { Description = $"Reboot Completed...Beginning Verification", Percent = 90 });
            var foundFiles = new Dictionary<string, long>();
            var tc2 = LoginToTelnet();
            foreach (var path in remoteFileCreatePaths)
            {

                // Lists each created folder; for example \charts\tiles becomes ls -l
                // '/fs/etfs/map/charts/tiles/'.
                var cmd = "ls -l " + QuoteShellArgument(mapRoot.TrimEnd('/') + path.Replace(@"\", "/") + "/");
                tc2.WriteLine(cmd);
                // The first two lines of each reply are dropped before parsing.
                var fileLines = WaitForTelnetPrompt(tc2).Split('\n').Skip(2);

                foreach (var fileLine in fileLines)
                {
                    // Lines of two characters or fewer are skipped, which drops the trailing "# "
                    // prompt. The rest are parsed by fixed columns, with the size at characters
                    // 26-43 (zero-based) and the name from 58. A line that does not fit these
                    // columns throws.
                    if (fileLine.Length > 2)
                    {
                        var fileSize = int.Parse(fileLine.Substring(26, 18));
                        // Keys look like \charts\tiles\a.dat, the same form that is built from the
                        // manifest below. Dictionary.Add throws if one name is listed twice.
                        var fileName = path + "\\" + fileLine.Substring(58).Trim();
                        foundFiles.Add(fileName, fileSize);
                    }
                }
            }
            if (useLicense)
            {
                var canPath = @"\license\license.bin";
                if (!foundFiles.ContainsKey(canPath))
                    throw new FileNotFoundException("The display does not apppear to have the file " + canPath);
                // The license file on the unit must be exactly 128 bytes.
                if (foundFiles[canPath] != 128)
                    throw new FileNotFoundException("The file " + canPath + " is not the correct size on the display");
            }
            foreach (MapLoadFileInfo item in mapInfo.FileInfo)
            {
                // Doubled backslashes in the manifest name collapse to one and a leading backslash
                // is added, so charts\tiles\a.dat matches the key \charts\tiles\a.dat. The listed
                // size must equal SizeInBytes.
                var filename = @"\" + item.FileName.Replace(@"\\", @"\");
                if (!foundFiles.ContainsKey(filename))
                    throw new FileNotFoundException("The display does not apppear to have the file " + item.FileName);
                if (foundFiles[filename] != item.SizeInBytes)
                    throw new FileNotFoundException("The file " + item.FileName +
                                                    " is not the correct size on the display");
            }
            // The reported time covers sync, reboot and verification, since the stopwatch was
            // reset after copying.
            progressInfo.Report(new ProgressStatusInfo() { Description = $"Verification Comleted in {(stopWatch.ElapsedMilliseconds / 1000f)} seconds", Percent = 100 });
            return true;
        }

        /// <summary>
        /// Static, so every instance shares it. WaitForTelnetPrompt and WaitForNorCompletion hold
        /// it only around their elapsed-time check.
        /// </summary>
        static public object syncRoot = new object();
        /// <summary>
        /// Looks up the certificate by serial number through ConfigurationService and passes it to
        /// the overload, which returns false for a null result.
        /// </summary>
        public bool LoadSigningCertificate(string certificateSerialNumber)
        {
            return LoadSigningCertificate(ConfigurationService.GetSigningCertificateBySerialNumber(certificateSerialNumber, false));
        }
        /// <summary>
        /// Exports the certificate's RSA private key, private parameters included, as XML, converts
        /// it to PEM and stores it on the unit as the virtual file "CustomerKey". True only means
        /// the message was sent, since the receipt is not examined. A conduit other than the
        /// protobuf one returns false, after the PEM has already been built.
        /// </summary>
        public bool LoadSigningCertificate(System.Security.Cryptography.X509Certificates.X509Certificate2 certificate)
        {
            if (certificate == null)
                return false;
            string pem = Ahsoka.Utility.RSAEncryption.ConvertXMLToPrivatePEM(certificate.GetRSAPrivateKey().ToXmlString(true));
            using (MemoryStream readStream = new MemoryStream(Encoding.Default.GetBytes(pem)))
            {
                SetFileMessageHandler setFileHandler = new SetFileMessageHandler()
                {
                    FileData = readStream
                };

                setFileHandler.SendMessage.FileSize = (int)readStream.Length;
                setFileHandler.SendMessage.Name = "CustomerKey";
                setFileHandler.SendMessage.Location = FileLocation.Virtual;
                if (!(ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit is
                    WebProtoBufferConduit conduit))
                {
                    return false;
                }

                conduit.SendProtoMessage(setFileHandler);
                return true;
            }
        }

        /// <summary>
        /// Builds a comma-separated key from the resource name and the prep archive path and
        /// returns what GetResource gives for it. Callers upload the result to the device as a tool
        /// binary.
        /// </summary>
        public MemoryStream GetPrepResource(string resourceFile)
        {
            return M2HardwareDefinitionBase.GetResource("SparkBinary," + resourceFile + ",M2Resources/prep.tar.gz");
        }

        /// <summary>
        /// Wraps the value in single quotes for the device shell. Each embedded quote becomes '\'',
        /// which closes the quoting, adds an escaped quote and reopens it. So it's becomes
        /// 'it'\''s', and null becomes ''.
        /// </summary>
        private static string QuoteShellArgument(string value)
        {
            return "'" + (value ?? string.Empty).Replace("'", "'\\''") + "'";
        }

        /// <summary>
        /// Unpacks a tar.gz stream into a dictionary from entry paths to bytes and returns one
        /// entry as a new stream. A null archive or a missing path throws InvalidDataException.
        /// </summary>
        private static Stream ExtractApplicationFile(Stream appData, string appPath)
        {
            var appArchive = TarUtilities.ExtractTARGZFileToDictionary(appData);
            if (appArchive == null)
            {
                throw new InvalidDataException("Invalid install package.");
            }
            if (!appArchive.ContainsKey(appPath))
            {
                throw new InvalidDataException("No App data in the install package.");
            }
            return new MemoryStream(appArchive[appPath]);
        }

        /// <summary>
        /// Gets the initial data off the M2 and generic deployment package
        /// </summary>
        private static MemoryStream ExtractComponent(Stream installPackageBytes, List<ComponentType> componentTypeCandidates, out IInstallComponent component)
        {
            // Tries the candidate types in order and returns the first one present, after checking
            // its bytes against the header CRC. A CRC mismatch throws InvalidDataException and is
            // not retried with the next candidate; only a missing type moves on.
            foreach (ComponentType componentType in componentTypeCandidates)
            {
                try
                {
                    component = GetComponent(installPackageBytes, componentType);
                    // Reads DataSize bytes from DataOffset into a new buffer. The returned
                    // MemoryStream wraps that buffer, so it is fixed in size and cannot grow.
                    var data = new byte[component.DataSize];
                    installPackageBytes.Seek(component.DataOffset, SeekOrigin.Begin);
                    installPackageBytes.Read(data, 0, data.Length);
                    if (Crc32.CalculateCrc32(data, 0, data.Length, int.MaxValue, -1) != component.DataCrc)
                    {
                        throw new InvalidDataException(componentType.ToString() + " data failed CRC validation.");
                    }
                    return new MemoryStream(data);
                }
                catch (MissingInstallComponentException)
                {
                    /* Some packages may not have the same component types. Handle catch. */
                    component = null;
                }
            }
            // Reached only when every candidate is missing, at which point component is null.
            throw new MissingInstallComponentException("No desired component types found in the install package.");
        }

        /// <summary>
        /// Rewinds to offset 0 before parsing the header, because ExtractComponent leaves the
        /// stream after the previous component's data. The package header is parsed again on each
        /// call.
        /// </summary>
        private static IInstallComponent GetComponent(Stream installPackageBytes, ComponentType componentType)
        {
            installPackageBytes.Seek(0, SeekOrigin.Begin);
            var ipInformation = NextGenPackageUtility.GetHeaderDataFromBytes(installPackageBytes);
            if (ipInformation == null)
            {
                throw new InvalidDataException("Invalid install package.");
            }
            // The Any check separates a missing type from an invalid package. A missing type is
            // reported as MissingInstallComponentException, which callers skip over.
            if (!ipInformation.Item2.Any(x => x.ComponentType == componentType))
            {
                throw new MissingInstallComponentException("No " + componentType.ToString() + " in the install package.");
            }
            return ipInformation.Item2.FirstOrDefault(x => x.ComponentType == componentType);
        }

        /// <summary>
        /// Writes the command block for one script on an open session, then waits for the "# "
        /// prompt. The reboot scripts are the exception and return true right after sending. The
        /// result is mostly whether the session is still connected, though the PIC upgrade, sync
        /// and clear scripts also test the output text. A disconnected session returns false
        /// without sending anything.
        /// </summary>
        private bool ExecuteTelnetScript(TelnetConnection tc, TelnetScripts telnetScript, bool closeWhenComplete = true, string description = "")
        {
            try
            {
                if (tc.IsConnected)
                {
                    if (telnetScript == TelnetScripts.SlayBootloader)
                    {
                        ConfigurationService.DisplayStatus(0, "Cleaning up Previous Test Code....");
                        tc.WriteLine("slay Bootloader");
                        // Waits half a second after the stop command before the next script step.
                        Thread.Sleep(500);
                    }

                    if (telnetScript == TelnetScripts.ShowDisplayText)
                    {
                        ConfigurationService.DisplayStatus(0, "Updating Display Prompt....");
                        tc.WriteLine("chmod 777 /tmp/DisplayText");
                        tc.WriteLine("slay -f DisplayText");
                        // The description is quoted for the shell, so a version string with spaces
                        // or quotes reaches DisplayText as one argument. The trailing & keeps it
                        // running in the background.
                        tc.WriteLine("/tmp/DisplayText " + QuoteShellArgument("Writing New NOR Image: " + description) + " &");
                    }

                    if (telnetScript == TelnetScripts.UpgradeNOR)
                    {
                        ConfigurationService.DisplayStatus(0, "Writing NOR Block - Will take a bit....");
                        tc.WriteLine("chmod 777 /tmp/iplctl");
                        // iplctl writes the NOR from /tmp/ipl-production.bin. The prompt wait
                        // below, up to 360000 ms of silence, must end before the etfs folders are
                        // removed.
                        tc.WriteLine("/tmp/iplctl -i /tmp/ipl-production.bin");

                        //wait until this completes
                        WaitForTelnetPrompt(tc);

                        tc.WriteLine("rm -r /fs/etfs/script");
                        tc.WriteLine("rm -r /fs/etfs/app");
                        tc.WriteLine("rm -r /fs/etfs/config");
                        tc.WriteLine("rm -r /fs/etfs/nvdata");
                        tc.WriteLine("rm -r /fs/etfs/os");
                        tc.WriteLine("rm -r /fs/etfs/root");
                        tc.WriteLine("rm -r /fs/etfs/temp");
                        tc.WriteLine("sync");

                    }

                    if (telnetScript == TelnetScripts.ClearFileSystems)
                    {
                        // Unlike the list in ExecutePrepScript, this one also deletes
                        // /fs/etfs/Bootloader. It sleeps 500 ms after the stop and again after the
                        // first removals.
                        tc.WriteLine("slay ProductionTest");
                        Thread.Sleep(500);
                        tc.WriteLine("rm /fs/etfs/ProductionTest");
                        tc.WriteLine("rm /fs/etfs/Bootloader");
                        Thread.Sleep(500);
                        tc.WriteLine("rm -r /fs/etfs/script");
                        tc.WriteLine("rm -r /fs/etfs/app");
                        tc.WriteLine("rm -r /fs/etfs/config");
                        tc.WriteLine("rm -r /fs/etfs/nvdata");
                        tc.WriteLine("rm -r /fs/etfs/os");
                        tc.WriteLine("rm -r /fs/etfs/root");
                        tc.WriteLine("rm -r /fs/etfs/temp");
                        tc.WriteLine("sync");
                        tc.WriteLine("rm -r /fs/etfs/map/Navionics/");
                        tc.WriteLine("rm -r /fs/etfs/map/NNGMaps/");
                        tc.WriteLine("rm -r /fs/etfs/map/OsmBaseMap/");
                        tc.WriteLine("rm -r /fs/etfs/map/OsmBaseMapCache/");
                    }

                    if (telnetScript == TelnetScripts.UpgradePIC)
                    {
                        tc.WriteLine("mkdir -p /fs/etfs/temp");
                        ConfigurationService.DisplayStatus(0, "Writing PIC Block - Will take a bit....");
                        tc.WriteLine("slay io-interface-opt");
                        tc.WriteLine("chmod 777 /tmp/pic24ctl");
                        // io-interface-opt is stopped before pic24ctl writes the production image;
                        // success is read from the output text further down.
                        tc.WriteLine("/tmp/pic24ctl -f /tmp/pic24ctl-production.bin -r");
                    }

                    if (telnetScript == TelnetScripts.PrepareFileSystems)
                    {
                        tc.WriteLine("mkdir -p /fs/etfs/temp");
                        tc.WriteLine("mkdir -p /fs/etfs/map");
                        tc.WriteLine("mkdir -p /fs/etfs/map/license");
                        tc.WriteLine("sync");
                        ConfigurationService.DisplayStatus(0, "Prepping File System....");
                    }

                    if (telnetScript == TelnetScripts.SyncFileSystem)
                    {
                        tc.WriteLine("sync");
                        ConfigurationService.DisplayStatus(0, "Syncing File System....");
                    }

                    if (telnetScript == TelnetScripts.StopTouch)
                    {
                        tc.WriteLine("mkdir -p /fs/etfs/temp");
                        ConfigurationService.DisplayStatus(0, "Stopping Touch Driver.....");
                        tc.WriteLine("slay touch-dura");
                        //Remove the file here so if something goes wrong,
                        //we don't try to restart the touch driver if it was already slayed
                        tc.WriteLine("rm /tmp/touch-dura");
                    }

                    if (telnetScript == TelnetScripts.UpgradeTouchStandalone)
                    {
                        tc.WriteLine("mkdir -p /fs/etfs/temp");
                        ConfigurationService.DisplayStatus(0, "Writing Touch Block - Will take a bit.....");
                        tc.WriteLine("chmod 777 /tmp/touch-dura");
                        // Starts the touch driver and the test tool with their output discarded
                        // before the updater runs. UpgradeTouch runs only the updater.
                        tc.WriteLine("/tmp/touch-dura > /dev/null");
                        tc.WriteLine("chmod 777 /tmp/touch-test");
                        tc.WriteLine("/tmp/touch-test > /dev/null");
                        Thread.Sleep(500);
                        tc.WriteLine("chmod 777 /tmp/UpdateTouch");
                        tc.WriteLine("/tmp/UpdateTouch /tmp/updateTouch.bin ");
                    }

                    if (telnetScript == TelnetScripts.UpgradeTouch)
                    {
                        tc.WriteLine("mkdir -p /fs/etfs/temp");
                        ConfigurationService.DisplayStatus(0, "Writing Touch Block - Will take a bit.....");
                        tc.WriteLine("chmod 777 /tmp/UpdateTouch");
                        tc.WriteLine("/tmp/UpdateTouch /tmp/updateTouch.bin ");
                    }

                    if (telnetScript == TelnetScripts.UpgradeBluetooth)
                    {
                        tc.WriteLine("mkdir -p /fs/etfs/temp");
                        ConfigurationService.DisplayStatus(0, "Writing Bluetooth Block - will take about 5 minutes");
                        tc.WriteLine("chmod 777 /tmp/UpdateBT");
                        tc.WriteLine("/tmp/UpdateBT /tmp/WTI_BTFirmware.dfu");
                    }

                    if (telnetScript == TelnetScripts.GetDirectoryList)
                    {
                        // Lists the folder recursively, drops lines matching .manifest and keeps
                        // fields 9 and 5 (name and size) in /tmp/<manifestFileName>. A line for a
                        // 1024-byte a.bin becomes "a.bin 1024".
                        var getDirectoryListCommand = $"ls -lR {QuoteShellArgument(description)}| " + "awk '!/.manifest/' | awk '{print $9, $5}' >/tmp/" + manifestFileName;
                        tc.WriteLine(getDirectoryListCommand);
                    }

                    if (telnetScript == TelnetScripts.Reboot)
                    {
                        tc.WriteLine("chmod 777 /tmp/reboot");
                        tc.WriteLine("reboot");
                        tc.WriteLine("out32 0xe6050008 0x00008000");
                        tc.WriteLine("out32 0xE6055008 0x05000000");
                        // Returns before any prompt wait, since the unit is going down; callers
                        // follow up with WaitForReboot.
                        return true;
                    }

                    if (telnetScript == TelnetScripts.RebootToLoader)
                    {
                        tc.WriteLine("chmod 777 /tmp/reboot");
                        // The -l option is the only difference from the plain reboot block.
                        tc.WriteLine("reboot -l");
                        tc.WriteLine("out32 0xe6050008 0x00008000");
                        tc.WriteLine("out32 0xE6055008 0x05000000");
                        return true;
                    }

                    if (telnetScript == TelnetScripts.PrepareProductionTest)
                    {
                        tc.WriteLine("chmod 777 /fs/etfs/*.pbuff");
                        tc.WriteLine("chmod 777 /fs/etfs/Bootloader");
                    }

                    // A single prompt wait serves every script that reaches this point, however
                    // many commands were sent above.
                    var response = WaitForTelnetPrompt(tc);
                    if (telnetScript == TelnetScripts.UpgradePIC)
                    {
                        // PIC success needs the exact text "Updated Application with version " in
                        // the output.
                        return tc.IsConnected && response.Contains("Updated Application with version ");
                    }

                    if (telnetScript == TelnetScripts.SyncFileSystem || telnetScript == TelnetScripts.ClearFileSystems)
                    {
                        // Waits five more seconds before reporting, and fails if the shell could
                        // not run sync.
                        Thread.Sleep(5000);
                        return tc.IsConnected && !response.Contains("sync: cannot execute");
                    }

                    if (telnetScript == TelnetScripts.UpgradeNOR)
                    {
                        Console.Write(response);
                        return tc.IsConnected;
                    }

                    if (telnetScript == TelnetScripts.PrepareProductionTest)
                    {
                        return tc.IsConnected;
                    }

                    // Only scripts without an earlier return reach this point, and they send exit
                    // when closeWhenComplete is set.
                    if (closeWhenComplete)
                    {
                        tc.WriteLine("exit");
                    }
                }
                return tc.IsConnected;
            }
            catch (Exception ex)
            {
                ConfigurationService.DisplayStatus(0, ex.Message);
                throw new IxtaTixAPIException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Legacy support to function with older bootloaders as keep it as a valid install
        /// </summary>
        /// <param name="version"></param>
        private void PushInstalledIPLVersion(string version)
        {
            //Create a package that only has an IPL version inside of it
            var header = NextGenPackageUtility.ByteArrayToStructure<InstallPackage>(NextGenPackageGenerator.CreateInstallPackageHeader(1, PackageType.PV1, true));
            // Builds a one-component PV1 install package whose IPL component carries only the
            // version string and empty data. It is uploaded as /fs/etfs/installed, the file
            // VerifyInstallationM2 reads first.
            var component = new PV2InstallComponent()
            {
                ComponentType = ComponentType.IPL,
                Version = version
            };
            var components = new List<KeyValuePair<PV2InstallComponent, Stream>>()
            {
                new (component, new MemoryStream())
            };
            var outputData = new MemoryStream();
            try
            {
                var stubHeaderData = new List<byte>();
                stubHeaderData.AddRange(NextGenPackageUtility.GetStructBytes(header));
                // The header bytes are passed in, and CreateInstallComponents writes the package
                // into outputData, which is then rewound for the upload.
                NextGenPackageUtility.CreateInstallComponents(outputData, components, stubHeaderData);

                //Move back to the beginning
                outputData.Seek(0, SeekOrigin.Begin);

                if (UploadFtpFile(outputData, "/fs/etfs/installed") == false)
                {
                    throw new InvalidDataException("Could not Install IPL Version.");
                }
            }
            finally
            {
                outputData?.Dispose();
            }
        }
        /// <summary>
        /// Opens telnet port 23 to OverrideAddress, or to the configured IP when that is empty. It
        /// retries at once after each SocketException until timeoutInMs elapses, and other
        /// exceptions propagate. With 0 the stopwatch never starts, so it retries until a
        /// connection succeeds. The login output is written to the console before the session is
        /// returned.
        /// </summary>
        public static TelnetConnection LoginToTelnet(int timeoutInMs = 60000)
        {

            var address = ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit
                .OverrideAddress;
            if (string.IsNullOrEmpty(address))
            {
                address = ConfigurationService.CurrentConfiguration.ConfigurationInformation.TcpipSetupData
                    .ConfigIPAddress;
            }

            Stopwatch timer = new Stopwatch();
            if (timeoutInMs > 0)
            {
                timer.Start();
            }

            TelnetConnection tc = null;
            while (tc == null)
            {
                try
                {
                    tc = new TelnetConnection(address, 23);
                }
                catch (SocketException se)
                {
                    Console.WriteLine($@"LoginToTelnet: SocketException {se.ErrorCode}");
                }

                if (timer.ElapsedMilliseconds > timeoutInMs)
                {
                    throw new TimeoutException($"LoginToTelnet: timed out waiting for connection");
                }
            }
            // The login uses a fixed 10000 ms timeout, separate from timeoutInMs, which covers
            // only connecting.
            Console.Write(tc.Login("root", "DEVICE_PASSWORD", 10000));
            return tc;
        }

        /// <summary>
        /// Uploads the reboot tool, sends the reboot script and waits with WaitForReboot(-1,
        /// timeout), which logs in again and checks the mounted file system. A failure at any step
        /// throws IxtaTixAPIException.
        /// </summary>
        public void Reboot(int timeout = 60)
        {
            // Only way to consistently reboot is to force the reboot by popping off the power to the part
            using var ms = GetPrepResource("reboot");
            if (!UploadFtpFile(ms, "/tmp/reboot"))
                throw new IxtaTixAPIException("Unable to push reboot app to hardware");

            using var tc = LoginToTelnet();
            if (ExecuteTelnetScript(tc, TelnetScripts.Reboot) && WaitForReboot(-1, timeout))
                return;
            throw new IxtaTixAPIException("Failed to reboot");
        }

        /// <summary>
        /// Same sequence as Reboot, but the script adds reboot -l. EnsureLoader and
        /// PrepareForProduction call this one.
        /// </summary>
        public void RebootToLoader(int timeout = 60)
        {
            // Only way to consistently reboot is to force the reboot by popping off the power to the part
            using var ms = GetPrepResource("reboot");
            if (!UploadFtpFile(ms, "/tmp/reboot"))
                throw new IxtaTixAPIException("Unable to push reboot app to hardware");

            using var tc = LoginToTelnet();
            if (ExecuteTelnetScript(tc, TelnetScripts.RebootToLoader) && WaitForReboot(-1, timeout))
                return;
            throw new IxtaTixAPIException("Failed to reboot to loader");
        }

        /// <summary>
        /// Writes cmd and waits for the prompt, resending the command after each failure for up to
        /// five attempts; the fifth failure is rethrown. Three failures followed by a success mean
        /// four writes and the response of the last one.
        /// </summary>
        private string WriteAndWaitForTelnetPrompt(string cmd, TelnetConnection tc, int timeoutInMS = 360000)
        {
            string response = null;
            var retries = 5;
            do
            {
                try
                {
                    tc.WriteLine(cmd);
                    response = WaitForTelnetPrompt(tc, timeoutInMS);
                }
                catch
                {
                    if(--retries == 0)
                    {
                        throw;
                    }
                    else
                    {
                        // continue jumps to the while test, which stays true until retries reaches
                        // 0, and by then the failure has already been rethrown.
                        continue;
                    }
                }
                break;
            } while (retries > 0);
            return response;
        }

        /// <summary>
        /// Collects output until it ends with "# " or the session drops, and in the latter case the
        /// partial text is returned. The stopwatch is reset whenever data arrives, so timeoutInMS
        /// limits silence, not total time: with 360000, output every minute never times out. NUL
        /// characters become spaces.
        /// </summary>
        private string WaitForTelnetPrompt(TelnetConnection tc, int timeoutInMS = 360000)
        {
            var timeoutException = "The Load Command Timed Out";
            Stopwatch operationTimer = new Stopwatch();
            operationTimer.Start();
            var completeResponse = string.Empty;
            while (tc.IsConnected && (!completeResponse.EndsWith("# ")))
            {
                string incommingstr;
                try
                {
                    incommingstr = tc.Read(operationTimer, timeoutInMS, 100);
                }
                catch (IOException)
                {
                    // A read IOException is reported as a timeout with a fixed message.
                    throw new TimeoutException(timeoutException);
                }
                completeResponse += incommingstr.Replace('\0', ' ');
                // Writes the whole accumulated text on every pass, so earlier output repeats on
                // the console.
                Console.Write(completeResponse);
                if (!string.IsNullOrEmpty(incommingstr))
                {
                    operationTimer.Reset();
                }
                lock (syncRoot)
                {
                    if (operationTimer.ElapsedMilliseconds > timeoutInMS)
                    {
                        throw new TimeoutException(timeoutException);
                    }
                }
            }
            operationTimer.Stop();

            return completeResponse;
        }

        /// <summary>
        /// Same prompt wait as WaitForTelnetPrompt, but while output arrives it reports progress
        /// from the count of '.' characters in everything received so far. With start 2 and max 20,
        /// 45 dots give 2 + 45 / 10 = 6, and 200 dots give 22, capped at 20. Any '.' in the text
        /// counts, not only progress dots.
        /// </summary>
        private string WaitForNorCompletion(TelnetConnection tc, int percent, int timeoutInMS = 360000, int maxPercent = 15, IProgress<ProgressStatusInfo> progressInfo = null)
        {
            var timeoutException = "Upgrading NOR failed";
            var completeResponse = string.Empty;
            Stopwatch operationTimer = new Stopwatch();
            operationTimer.Start();
            while (tc.IsConnected && (!completeResponse.EndsWith("# ")))
            {
                string incommingstr;
                try
                {
                    incommingstr = tc.Read(operationTimer, timeoutInMS, 100);
                }
                catch (IOException)
                {
                    throw new TimeoutException(timeoutException);
                }
                completeResponse += incommingstr.Replace('\0', ' ');
                Console.Write(completeResponse);
                if (!string.IsNullOrEmpty(incommingstr))
                {
                    operationTimer.Reset();
                    var length = completeResponse.Count(s => s.Equals('.'));
                    //One dot is printed upon success every 1MB written. 10% increase min
                    var adjustedPercent = Math.Min(percent + (length / 10), maxPercent);
                    progressInfo?.Report(new ProgressStatusInfo { Description = "Writing NOR", Percent = adjustedPercent });
                }
                lock (syncRoot)
                {
                    if (operationTimer.ElapsedMilliseconds > timeoutInMS)
                    {
                        throw new TimeoutException(timeoutException);
                    }
                }
            }
            operationTimer.Stop();
            Console.WriteLine(completeResponse);
            return completeResponse;
        }

        /// <summary>
        /// Uploads inputStream from its current position to the device path, using the same address
        /// lookup as telnet. ContentLength is the full stream length whatever the position, and
        /// callers rewind before calling. Failures come back as IxtaTixAPIException after a
        /// DisplayStatus message.
        /// </summary>
        public bool UploadFtpFile(Stream inputStream, string fileName)
        {
            var address = ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit.OverrideAddress;
            if (string.IsNullOrEmpty(address))
            {
                address = ConfigurationService.CurrentConfiguration.ConfigurationInformation.TcpipSetupData.ConfigIPAddress;
            }
            var ftpRequest = (FtpWebRequest)WebRequest.Create("ftp://" + address + "//" + fileName);
            ftpRequest.Credentials = new NetworkCredential("root", "DEVICE_PASSWORD");
            ftpRequest.Method = WebRequestMethods.Ftp.UploadFile;
            // With KeepAlive false, the control connection closes after each transfer.
            ftpRequest.KeepAlive = false;
            ftpRequest.ContentLength = inputStream.Length;
            try
            {
                using var ftpStream = ftpRequest.GetRequestStream();
                inputStream.CopyTo(ftpStream);
            }
            catch (Exception ex)
            {
                ConfigurationService.DisplayStatus(0, ex.Message);
                throw new IxtaTixAPIException(ex.Message, ex);
            }
            return true;
        }
        /// <summary>
        /// Downloads a file 
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="timeoutInMs"></param>
        /// <returns></returns>
        public MemoryStream DownloadFile(string fileName, int timeoutInMs = -1, bool printErrorsToConsole = true)
        {
            var address = ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit.OverrideAddress;
            if (string.IsNullOrEmpty(address))
            {
                address = ConfigurationService.CurrentConfiguration.ConfigurationInformation.TcpipSetupData.ConfigIPAddress;
            }
            var ftpRequest = (FtpWebRequest)WebRequest.Create("ftp://" + address + "//" + fileName);
            ftpRequest.Credentials = new NetworkCredential("root", "DEVICE_PASSWORD");
            ftpRequest.Method = WebRequestMethods.Ftp.DownloadFile;
            ftpRequest.KeepAlive = false;
            ftpRequest.Timeout = (timeoutInMs > 0) ? timeoutInMs : ftpRequest.Timeout;
            try
            {
                var returnedData = new MemoryStream();
                using (Stream ftpStream = ftpRequest.GetResponse().GetResponseStream())
                {
                    ftpStream.CopyTo(returnedData);
                }
                return returnedData;
            }
            catch (Exception ex)
            {
                //Added to gracefully fail when we are unable to connect but we expect to fail.
                if (printErrorsToConsole)
                    ConfigurationService.DisplayStatus(0, ex.Message);
                throw new IxtaTixAPIException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Returns the raw FTP name listing of a device folder as one string.
        /// </summary>
        public string GetDirectoryListing(string folderName)
        {
            var address = ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit.OverrideAddress;
            if (string.IsNullOrEmpty(address))
            {
                address = ConfigurationService.CurrentConfiguration.ConfigurationInformation.TcpipSetupData.ConfigIPAddress;
            }
            var ftpRequest = (FtpWebRequest)WebRequest.Create("ftp://" + address + "//" + folderName);
            ftpRequest.Credentials = new NetworkCredential("root", "DEVICE_PASSWORD");
            ftpRequest.Method = WebRequestMethods.Ftp.ListDirectory;
            ftpRequest.KeepAlive = true;
            try
            {
                using (var response = (FtpWebResponse)ftpRequest.GetResponse())
                {
                    using (var responseStream = response.GetResponseStream())
                    {
                        using (var reader = new StreamReader(responseStream))
                        {
                            return reader.ReadToEnd();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ConfigurationService.DisplayStatus(0, ex.Message);
                throw new IxtaTixAPIException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Has the unit write a name-and-size listing of directoryName to /tmp. It then downloads
        /// that listing and the reference manifest stored in directoryName on the unit, both over
        /// FTP. Identical text returns true; otherwise the differing lines are printed and false is
        /// returned.
        /// </summary>
        public bool VerifyDirectoryList(string directoryName)
        {
            try
            {
                using (TelnetConnection tc = LoginToTelnet())
                {
                    // With closeWhenComplete true, exit is sent once the listing command has
                    // produced a prompt.
                    if (!ExecuteTelnetScript(tc, TelnetScripts.GetDirectoryList, true, directoryName))
                    {
                        throw new InvalidDataException("Could not write the manifest File.");
                    }
                }

                // Pull the manifest file from the host
                string manifestPath = "/tmp/" + manifestFileName;
                var deviceFilestream = DownloadFile(manifestPath);
                var deviceFileArray = new byte[deviceFilestream.Length];
                // DownloadFile leaves the stream at its end, so Position is reset before reading.
                deviceFilestream.Position = 0;
                deviceFilestream.Read(deviceFileArray, 0, (int)deviceFilestream.Length);

                string deviceFileContents = Encoding.ASCII.GetString(deviceFileArray);
                string destOfManifest = directoryName + "/" + manifestFileName;
                var localFilestream = DownloadFile(destOfManifest);
                var localFileArray = new byte[localFilestream.Length];
                localFilestream.Position = 0;
                localFilestream.Read(localFileArray, 0, (int)localFilestream.Length);

                string localFileContents = Encoding.ASCII.GetString(localFileArray);

                //If the manifest from the display matches the local one exactly, return true
                if (string.Equals(deviceFileContents, localFileContents))
                {
                    return true;
                }

                var distinctDeviceLines = deviceFileContents.Split('\n').Distinct();
                var distinctLocalLines = localFileContents.Split('\n').Distinct();

                List<string> difference;
                // Subtracts the smaller set of distinct lines from the larger. A listing {a 1, b
                // 2} against a reference {a 1, b 3, c 4} prints b 3 and c 4, while lines only in
                // the smaller set are not shown.
                if (distinctLocalLines.Count() > distinctDeviceLines.Count())
                {
                    difference = distinctLocalLines.Except(distinctDeviceLines).ToList();
                }
                else
                {
                    difference = distinctDeviceLines.Except(distinctLocalLines).ToList();
                }
                Console.WriteLine("The difference between the output: \n");
                for (var i = 0; i < difference.Count; i++)
                {
                    Console.WriteLine($"{difference[i]}\n");
                }
            }
            catch (Exception ex)
            {
                ConfigurationService.DisplayStatus(0, ex.Message);
                throw new IxtaTixAPIException(ex.Message, ex);
            }

            return false;

        }
        /// <summary>
        /// Uploads the touch updater from the embedded resources and then the touch image, and runs
        /// the UpgradeTouch script on a fresh session. The image stream is read from its current
        /// position, which PrepareForProduction resets beforehand. A missing component returns "No
        /// Touch to Load", which lets PrepareForProduction continue.
        /// </summary>
        private string WriteTouch(PtswPackage ptswPackage)
        {
            try
            {
                //Gather our ptsw component. Touch is required for production - service technician will know minimodule doesn't have touch
                if (!ptswPackage.Components.TryGetValue(PtswComponentType.Touch, out var touchComponent))
                {
                    throw new MissingInstallComponentException();
                }

                //Extract the update touch 
                try
                {
                    using (Stream readStream = new MemoryStream(IxtaTix.ObjectModel.Properties.Resources.UpdateTouch))
                    {
                        if (UploadFtpFile(readStream, "/tmp/UpdateTouch") == false)
                        {
                            return "Cannot Update Touch";
                        }
                    }
                }
                catch
                {
                    // UploadFtpFile throws rather than returning false, so a failed tool upload
                    // lands here and becomes a message instead of an exception.
                    return "Error Extracting Tools to Update Touch";
                }

                //**********************************
                //Update Touch After Getting Version
                //**********************************
                if (UploadFtpFile(touchComponent.ComponentData, "/tmp/updateTouch.bin"))
                {
                    using (TelnetConnection tc = LoginToTelnet())
                    {
                        if (ExecuteTelnetScript(tc, TelnetScripts.UpgradeTouch))
                        {
                            return "Success";
                        }
                        return "Cannot Update Touch";
                    }
                }
                return "Cannot Connect via FTP";
            }
            catch (MissingInstallComponentException)
            {
            }
            catch (Exception ex)
            {
                ConfigurationService.DisplayStatus(0, ex.Message);
                throw new IxtaTixAPIException(ex.Message, ex);
            }

            return "No Touch to Load";
        }

        /// <summary>
        /// Same flow as WriteTouch for the Bluetooth firmware, with the updater taken from the prep
        /// resources. A missing component returns "No Bluetooth to Load".
        /// </summary>
        private string WriteBluetooth(PtswPackage ptswPackage)
        {
            try
            {
                //Gather our ptsw component. Bluetooth is optional - a minimodule may not have it
                if (!ptswPackage.Components.TryGetValue(PtswComponentType.BTFirmware, out var bluetoothComponent))
                {
                    throw new MissingInstallComponentException();
                }

                //Extract the bluetooth updater
                try
                {
                    using (Stream readStream = GetPrepResource("UpdateBT"))
                    {
                        if (UploadFtpFile(readStream, "/tmp/UpdateBT") == false)
                        {
                            return "Cannot Update Bluetooth";
                        }
                    }
                }
                catch
                {
                    return "Error Extracting Tools to Update Bluetooth";
                }

                //**********************************
                //Update BT
                //**********************************
                if (UploadFtpFile(bluetoothComponent.ComponentData, "/tmp/WTI_BTFirmware.dfu"))
                {
                    using (TelnetConnection tc = LoginToTelnet())
                    {
                        if (ExecuteTelnetScript(tc, TelnetScripts.UpgradeBluetooth))
                        {
                            return "Success";
                        }
                        return "Cannot Update Bluetooth";
                    }
                }
                return "Cannot Connect via FTP";
            }
            catch (MissingInstallComponentException)
            {
            }
            catch (Exception ex)
            {
                ConfigurationService.DisplayStatus(0, ex.Message);
                throw new IxtaTixAPIException(ex.Message, ex);
            }

            return "No Bluetooth to Load";
        }

        /// <summary>
        /// Writes a new NOR image on one telnet session. It shows the version on the display, stops
        /// the boot loader, uploads iplctl and the image, runs UpgradeNOR, then reboots and waits
        /// for the conduit. A missing NOR component has no separate catch, so it is wrapped and
        /// thrown rather than returned as text.
        /// </summary>
        private string WriteNorImage(PtswPackage ptswPackage)
        {
            try
            {
                //Gather our ptsw component. NOR is required for production
                if (!ptswPackage.Components.TryGetValue(PtswComponentType.NorImage, out var norComponent))
                {
                    throw new MissingInstallComponentException();
                }

                //**********************************
                //Extract the Display Text
                //**********************************
                try
                {
                    using (Stream readStream = GetPrepResource("DisplayText"))
                    {
                        if (UploadFtpFile(readStream, "/tmp/DisplayText") == false)
                        {
                            return "Cannot Update NOR";
                        }
                    }
                }
                catch
                {
                    return "Error Extracting Tools to Update NOR";
                }

                //**********************************
                //Update NOR 
                //**********************************
                using (TelnetConnection tc = LoginToTelnet())
                {
                    // closeWhenComplete false keeps the session open for the next script.
                    if (ExecuteTelnetScript(tc, TelnetScripts.ShowDisplayText, false, norComponent.InstallComponent.Version) == false)
                    {
                        return "Could Not Update UI (Display Text)";
                    }

                    if (ExecuteTelnetScript(tc, TelnetScripts.SlayBootloader, false) == false)
                    {
                        return "Error Disabling BootLoader";
                    }

                    //**********************************
                    //Extract IPLCTL
                    //**********************************
                    try
                    {
                        using (Stream readStream = GetPrepResource("iplctl"))
                        {
                            if (UploadFtpFile(readStream, "/tmp/iplctl") == false)
                            {
                                return "Cannot Update iplctl";
                            }
                        }
                    }
                    catch
                    {
                        return "Error Extracting Tools to IPL";
                    }

                    if (UploadFtpFile(norComponent.ComponentData, "/tmp/ipl-production.bin"))
                    {
                        if (ExecuteTelnetScript(tc, TelnetScripts.UpgradeNOR))
                        {
                            // Reboot already runs the mount check once. The second
                            // WaitForReboot(-1, 60) repeats it before
                            // EstablishTcpConduitConnection waits up to 60 seconds for the
                            // conduit.
                            Reboot();
                            if (WaitForReboot(-1, 60) && EstablishTcpConduitConnection(60))
                            {
                                return "Success";
                            }
                            return "Timeout After NOR Update";
                        }
                        return "Cannot Update NOR";
                    }
                }
                return "Cannot Connect via FTP";
            }
            catch (Exception ex)
            {
                ConfigurationService.DisplayStatus(0, ex.Message);
                throw new IxtaTixAPIException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Same flow for the PIC image, with pic24ctl taken from the prep resources. Its tool error
        /// text "Cannot Update PIC Utility" contains the phrase PrepareForProduction aborts on,
        /// while "No PIC to Load" lets the sequence continue.
        /// </summary>
        private string WritePIC(PtswPackage ptswPackage)
        {
            try
            {
                //Gather our ptsw component. PIC is optional - a minimodule may not have it
                if (!ptswPackage.Components.TryGetValue(PtswComponentType.PIC, out var picComponent))
                {
                    throw new MissingInstallComponentException();
                }

                #region Extract PIC24
                //Extract the pic24ctl
                try
                {
                    using (Stream readStream = GetPrepResource("pic24ctl"))
                    {
                        if (UploadFtpFile(readStream, "/tmp/pic24ctl") == false)
                        {
                            return "Cannot Update PIC Utility";
                        }
                    }
                }
                catch
                {
                    return "Error Extracting Tools to Update PIC";
                }
                #endregion

                //**********************************
                //Update PIC
                //**********************************
                if (UploadFtpFile(picComponent.ComponentData, "/tmp/pic24ctl-production.bin"))
                {
                    using (TelnetConnection tc = LoginToTelnet())
                    {
                        if (ExecuteTelnetScript(tc, TelnetScripts.UpgradePIC))
                        {
                            return "Success";
                        }
                        return "Cannot Update PIC";
                    }
                }
                return "Cannot Connect via FTP";
            }
            catch (MissingInstallComponentException)
            {
            }
            catch (Exception ex)
            {
                ConfigurationService.DisplayStatus(0, ex.Message);
                throw new IxtaTixAPIException(ex.Message, ex);
            }

            return "No PIC to Load";
        }

        /// <summary>
        /// Optionally rewrites the hardware configuration, then installs the boot loader file and
        /// runs the PrepareProductionTest script. The configuration is uploaded only when it lists
        /// at least one Bluetooth device; with none, nothing is written to
        /// HardwareConfiguration.pbuff.
        /// </summary>
        private string WriteProductionTest(MemoryStream hardwareConfigProtoStream, PtswPackage ptswPackage)
        {
            //never overwrite the hardware configuration in this step
            if (hardwareConfigProtoStream != null)
            {
                try
                {
                    // The stream must be positioned at its start, and PrepareForProduction seeks
                    // it to 0 before calling.
                    var hardwareConfig = Serializer.Deserialize<HardwareConfiguration>(hardwareConfigProtoStream);

                    //only do this for units with at least one bluetooth device
                    if(hardwareConfig.BluetoothConfig.Devices.Count() > 0)
                    {
                        // The OTP Bluetooth type does not depend on i, so either every device gets
                        // the embedded mini-driver and firmware or none does. A missing
                        // RevisionRecord or OTPData throws here, and the exception is wrapped.
                        for (int i = 0; i < hardwareConfig.BluetoothConfig.Devices.Count(); i++)
                        {
                            //This is for R3 and will work off of the OTP revision in the case of TI and 4.0
                            if (ptswPackage.RevisionRecord.OTPData.OtpBluetooth == BluetoothType.RsiBt40TiWL12xx.ToString())
                            {
                                hardwareConfig.BluetoothConfig.Devices[i].FirmwareMiniDriverData = global::IxtaTix.ObjectModel.Properties.Resources.minidriver_20721B1_uart;
                                hardwareConfig.BluetoothConfig.Devices[i].FirmwareData = global::IxtaTix.ObjectModel.Properties.Resources.FirmwarePhoneB2;
                            }
                        }
                    
                        using (var compressedStream = new MemoryStream())
                        {
                            // Serializes the edited configuration back to protobuf; the stream
                            // holds the plain serialized bytes.
                            Serializer.Serialize(compressedStream, hardwareConfig);
                            compressedStream.Seek(0, SeekOrigin.Begin);
                            if (UploadFtpFile(compressedStream, "/fs/etfs/HardwareConfiguration.pbuff") == false)
                            {
                                return "Cannot Connect via FTP loading HardwareConfiguration.pbuff";
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    ConfigurationService.DisplayStatus(0, ex.Message);
                    throw new IxtaTixAPIException(ex.Message, ex);
                }
            }

            try
            {
                //Extract the bootloader
                using (Stream readStream = GetPrepResource("Bootloader"))
                {
                    // The upload happens before the session opens. PrepareProductionTest then
                    // makes the .pbuff files and the boot loader executable.
                    if (UploadFtpFile(readStream, "/fs/etfs/Bootloader"))
                    {
                        //Perform the remaining setup
                        using (TelnetConnection tc = LoginToTelnet())
                        {
                            if (!ExecuteTelnetScript(tc, TelnetScripts.PrepareProductionTest))
                                return "Cannot Prepare Production Test";

                            return "Success";
                        }
                    }
                    return "Cannot Connect via FTP";
                }
            }
            catch (Exception ex)
            {
                ConfigurationService.DisplayStatus(0, ex.Message);
                throw new IxtaTixAPIException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Patches identity fields into the OTP image, sends it to the unit as the virtual file
        /// OTPData.bin, then reboots and waits for the conduit. A missing OTP component has no
        /// separate catch, so it is wrapped and thrown.
        /// </summary>
        private string WriteOtpData(PtswPackage ptswPackage)
        {
            try
            {
                //Gather our ptsw component. OTP is not necessary - Minimodule does not contain one
                if (!ptswPackage.Components.TryGetValue(PtswComponentType.Otp, out var otpComponent))
                {
                    throw new MissingInstallComponentException();
                }
                // Cast to a web conduit to get the onAck method
                var conduit = ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit as WebProtoBufferConduit;

                var otpStream = otpComponent.ComponentData as MemoryStream;

                //Enable write access and CRC check in memory
                otpStream.Seek(0, SeekOrigin.Begin);
                // Layout written here: part number at bytes 0-3, serial number at 4-7 and MAC
                // address at 240-247, each in host byte order, followed by a CRC32 of bytes 0-251
                // stored at 252-255. An image from ExtractComponent must be at least 256 bytes,
                // because its fixed-size stream cannot grow. The stream from CreatePTSWFromZip can
                // grow.
                otpStream.Write(BitConverter.GetBytes(ptswPackage.PartNumber), 0, 4);
                otpStream.Seek(4, SeekOrigin.Begin);
                otpStream.Write(BitConverter.GetBytes(ptswPackage.SerialNumber), 0, 4);
                otpStream.Seek(240, SeekOrigin.Begin);
                otpStream.Write(BitConverter.GetBytes(ptswPackage.MacAddress), 0, 8);
                // The CRC is computed after the three patches, so it covers the new values.
                var otpCrc = Crc32.CalculateCrc32(otpStream.ToArray(), 0, 252, int.MaxValue, -1);
                otpStream.Seek(252, SeekOrigin.Begin);
                otpStream.Write(BitConverter.GetBytes(otpCrc), 0, 4);

                SetFileMessageHandler setFileMessage = new SetFileMessageHandler()
                {
                    FileData = otpStream,
                };
                setFileMessage.SendMessage.Location = FileLocation.Virtual;
                setFileMessage.SendMessage.Name = "OTPData.bin";
                setFileMessage.SendMessage.Compressed = false;
                setFileMessage.SendMessage.FileSize = (int)setFileMessage.FileData.Length;
                // The file is sent uncompressed in 1024-byte blocks, and FileSize is the whole
                // stream length.
                setFileMessage.SendMessage.RequestedDataBlockSize = 1024;
                conduit.SendProtoMessage(setFileMessage);
                if (setFileMessage.ReceiptMessage == null ||
                    setFileMessage.ReceiptMessage.Status != MessageStatus.Success)
                {
                    throw new InvalidDataException("Bad message receipt received.");
                }

                // The reboot and conduit wait make the following preparation steps run on a
                // freshly booted unit.
                Reboot();
                if (WaitForReboot(-1, 60) && EstablishTcpConduitConnection(60))
                {
                    return "Success";
                }
                return "Timeout After OTP Update";
            }
            catch (Exception ex)
            {
                ConfigurationService.DisplayStatus(0, ex.Message);
                throw new IxtaTixAPIException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Runs the ClearFileSystems script on a fresh session, which also deletes
        /// /fs/etfs/Bootloader. In PrepareForProduction, WriteProductionTest uploads that file
        /// again later.
        /// </summary>
        private string ClearFileSystem()
        {
            try
            {
                using (TelnetConnection tc = LoginToTelnet())
                {
                    if (ExecuteTelnetScript(tc, TelnetScripts.ClearFileSystems))
                    {
                        return "Success";
                    }
                    return "Cannot Clear FileSystem";
                }
            }
            catch (Exception ex)
            {
                ConfigurationService.DisplayStatus(0, ex.Message);
                throw new IxtaTixAPIException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Reads components from a zip whose entry names are PtswComponentType names, plus a
        /// revision record JSON. Disposing the archive also closes the FileStream passed in.
        /// Component streams are left at their end after copying, and the preparation methods
        /// rewind them.
        /// </summary>
        public PtswPackage CreatePTSWFromZip(FileStream stream, bool otpOnly = false)
        {
            var sw = new Stopwatch();
            sw.Start();
            var ptsw = new PtswPackage();
            using (ZipArchive archive = new ZipArchive(stream, ZipArchiveMode.Read))
            {
                List<PtswComponentType> componentlist = new List<PtswComponentType>();
                componentlist.Add(PtswComponentType.Begin);
                componentlist.Add(PtswComponentType.InstallEngine);
                // The order is Begin, InstallEngine, then either Otp alone or every other enum
                // value in declaration order, with End moved last. So otpOnly gives Begin,
                // InstallEngine, Otp, End.
                if (otpOnly)
                {
                    componentlist.Add(PtswComponentType.Otp);
                }
                else
                {
                    foreach (PtswComponentType type in Enum.GetValues(typeof(PtswComponentType)))
                    {
                        if (!componentlist.Contains(type))
                        {
                            componentlist.Add(type);
                        }
                    }
                }
                componentlist.Remove(PtswComponentType.End);
                componentlist.Add(PtswComponentType.End);

                //Grab the appropriate components
                foreach (PtswComponentType type in componentlist)
                {
                    var entry = archive.GetEntry(type.ToString());
                    // Entries absent from the zip are skipped without error.
                    if (entry != null)
                    {
                        PtswComponent component = new PtswComponent()
                        {
                            ComponentData = new MemoryStream(),
                            InstallComponent = new PV2InstallComponent()
                        };
                        // The component type is a numeric cast of the PtswComponentType value, so
                        // the two enums must share numbering for each type used.
                        component.InstallComponent.ComponentType = (ComponentType)type;
                        using (Stream output = entry.Open())
                        {
                            output.CopyTo(component.ComponentData);
                        }
                        ptsw.Components.Add(type, component);
                    }
                }

                //grab the json file
                var manifest = archive.GetEntry(RevisionRecord.FileName);
                if (manifest != null)
                {
                    using (var sr = new StreamReader(manifest.Open()))
                    {
                        ptsw.RevisionRecord = JsonConvert.DeserializeObject<RevisionRecord>(sr.ReadToEnd());
                    }
                }
                sw.Stop();

                return ptsw;
            }
        }


        /// <summary>
        /// This function returns the file at the location specified 
        /// </summary>
        /// <param name="packageType"></param>
        /// <returns></returns>
        public string GenerateInstallPackage(IxtaTixPackageTypes packageType, string rootPath)
        {

            // Asks the hardware definition to build an install package of the given type under
            // rootPath and returns its result string. Every failure, including the empty-result
            // case, is rethrown with its message only, without the original as InnerException.
            string installPackage = null;
            try
            {
                installPackage = ConfigurationService.CurrentConfiguration.HardwareDefinition.ApiCreateInstallPackage(packageType, rootPath);
                if (string.IsNullOrEmpty(installPackage))
                {
                    throw new IxtaTixAPIException($"Failed to create install package of type {packageType}");
                }
            }
            catch (Exception ex)
            {
                throw new IxtaTixAPIException(ex.Message);
            }

            return installPackage;
        }

        /// <summary>
        /// update "only" OTP
        /// </summary>
        /// <param name="ptswPackage"></param>
        /// <param name="progressInfo"></param>
        /// <param name="unlockKey"></param>
        /// <returns></returns>
        public string UpdateOtp(PtswPackage ptswPackage, IProgress<ProgressStatusInfo> progressInfo = null, System.Security.SecureString unlockKey = null)
        {
            // Rewrites only the OTP data. After the unlock check it confirms the protobuf conduit,
            // reads device info, ensures the boot loader, stops the boot loader over telnet and
            // sends the patched OTP image without rebooting. It returns lowercase "success", and
            // failures become IxtaTixAPIException with a fixed message.
            progressInfo?.Report(new ProgressStatusInfo { Description = $"Authenticating unlock key", Percent = 1 });

            // Called before the try, so a wrong key surfaces as its own IxtaTixAPIException rather
            // than as the fixed message below.
            VerifyUnlockCredentials(unlockKey);

            var stopWatch = new Stopwatch();
            stopWatch.Start();

            try
            {
                if (ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit is not WebProtoBufferConduit conduit)
                {
                    throw new ApplicationException("PrepareForProduction requires using the TCP Conduit.");
                }


                progressInfo?.Report(new ProgressStatusInfo { Description = $"Connecting to device", Percent = 10 });

                if (!conduit.HardwareConnected)
                {
                    throw new ApplicationException("Connect a device before provisioning can continue.");
                }

                //Get the loader version
                GetDeviceInfoMessageHandler getDeviceInfo = new GetDeviceInfoMessageHandler()
                {
                    ConnectionTimeout = 1000,
                    ReceiptTimeout = 10000
                };
                conduit.SendProtoMessage(getDeviceInfo);
                if (getDeviceInfo.ReceiptMessage == null || getDeviceInfo.ReceiptMessage.Status != MessageStatus.Success)
                {
                    throw new ApplicationException("An error occured getting the hardware information.");
                }

                progressInfo?.Report(new ProgressStatusInfo { Description = $"Checking if device is in bootloader", Percent = 20 });

                EnsureLoader(getDeviceInfo.ReceiptMessage.DeviceName);

                progressInfo?.Report(new ProgressStatusInfo { Description = $"Attempting telnet connection to device", Percent = 40 });

                TelnetConnection tc = LoginToTelnet();

                try
                {
                    progressInfo?.Report(new ProgressStatusInfo { Description = $"Killing device bootloader", Percent = 50 });

                    // The early string return still runs the finally block, so the session is
                    // disposed.
                    if (ExecutePrepScript(tc, TelnetScripts.SlayBootloader, false) == false)
                        return "Error Disabling BootLoader";

                    progressInfo?.Report(new ProgressStatusInfo { Description = $"Writing OTP Data", Percent = 75 });
                    ConfigurationService.DisplayStatus(75, "Writing OTP Data");
                    // WriteOtpData2 also writes ManufactureDate and, unlike WriteOtpData, does not
                    // reboot.
                    var otpResults = WriteOtpData2(ptswPackage);
                    if (!otpResults.Contains("Success"))
                    {
                        throw new InvalidDataException("Cannot Write OTP Data");
                    }

                    progressInfo?.Report(new ProgressStatusInfo { Description = $"Successfully updated OTP Data", Percent = 100 });
                }
                finally
                {
                    tc.Dispose();
                }
            }
            catch(Exception ex)
            {
                throw new IxtaTixAPIException("Failed to update OTP on device", ex);
            }

            return "success";
        }

        /// <summary>
        /// Newer provisioning sequence on one telnet session: optional NOR write, boot loader
        /// update, file system clear, an IPL record when the NOR changed, and OTP. The session is
        /// then closed, and the remaining components are packed into a PV1 install package that is
        /// loaded and awaited. RevisionRecord is required, since CreatePrepPV2 reads its OTP
        /// hardware family and updateNor also reads NorImage.
        /// </summary>
        public string PrepareForProduction2(PtswPackage ptswPackage, bool updateNor = true, IProgress<ProgressStatusInfo> progressInfo = null, SecureString unlockKey = null)
        {
            int percent;

            //Do this check before even attempting
            VerifyUnlockCredentials(unlockKey);

            // Set only when a NOR image is written, and it decides whether the IPL version record
            // is pushed.
            var norWritten = false;
            var stopWatch = new Stopwatch();
            stopWatch.Start();

            try
            {
                if (ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit is not WebProtoBufferConduit conduit)
                {
                    throw new ApplicationException("PrepareForProduction requires using the TCP Conduit.");
                }

                if (!conduit.HardwareConnected)
                {
                    throw new ApplicationException("Connect a device before provisioning can continue.");
                }

                //Get the loader version
                progressInfo?.Report(new ProgressStatusInfo { Description = $"Connecting to device", Percent = 0 });

                GetDeviceInfoMessageHandler getDeviceInfo = new GetDeviceInfoMessageHandler()
                {
                    ConnectionTimeout = 1000,
                    ReceiptTimeout = 10000
                };
                conduit.SendProtoMessage(getDeviceInfo);
                if (getDeviceInfo.ReceiptMessage == null || getDeviceInfo.ReceiptMessage.Status != MessageStatus.Success)
                {
                    throw new ApplicationException("An error occured getting the hardware information.");
                }

                progressInfo?.Report(new ProgressStatusInfo { Description = $"Ensuring device is in bootloader", Percent = 1 });

                EnsureLoader(getDeviceInfo.ReceiptMessage.DeviceName);

                //Load Components
                foreach (var component in ptswPackage.Components.Values)
                {
                    component.ComponentData.Seek(0, SeekOrigin.Begin);
                }

                // One session serves the NOR write, the boot loader steps, the file clear and the
                // OTP patch until the finally block disposes it.
                var tc = LoginToTelnet();
                percent = 2;

                try
                {
                    var loadStatus = "Error";

                    //Always install the PTSW if WriteNOR has been specified
                    if (updateNor)
                    {
                        // Dots are removed and whitespace is trimmed from all three versions
                        // before they are compared.
                        var loaderVersion = getDeviceInfo.ReceiptMessage.LoaderVersion.Replace(".", string.Empty).Trim();
                        var osVersion = getDeviceInfo.ReceiptMessage.OSVersion.Replace(".", string.Empty).Trim();
                        var norVersion = ptswPackage.RevisionRecord.NorImage.Replace(".", string.Empty).Trim();

                        //Run the NOR commands or verify that the PTSW is installed
                        if (!string.Equals(norVersion, loaderVersion) || (!string.Equals(norVersion, osVersion) && !string.Equals(osVersion, "000")) || !IsProductionNor(tc))
                        {
                            // The NOR is rewritten when the package version differs from the
                            // loader version, when it differs from an OS version other than "000",
                            // or when the unit does not look like production NOR. With loader
                            // 4.1.0, OS 0.0.0 and package 4.1.0, only the IsProductionNor test
                            // decides.
                            ConfigurationService.DisplayStatus(0, "Preparing Unit for New Production");

                            // Progress moves from 2 to 20 while dots arrive from iplctl.
                            loadStatus = WriteNorImage2(tc, ptswPackage, percent, 20, progressInfo);
                            percent = 20;
                            norWritten = true;

                            progressInfo?.Report(new ProgressStatusInfo { Description = $"Writing NOR Block Complete", Percent = percent });

                            ConfigurationService.DisplayStatus(15, "Writing NOR Block Complete" + loadStatus);
                            if (!loadStatus.Contains("Success"))
                            {
                                progressInfo?.Report(new ProgressStatusInfo { Description = $"Error found in the NOR - {loadStatus}", Percent = percent });
                                throw new InvalidDataException(loadStatus);
                            }

                            progressInfo?.Report(new ProgressStatusInfo { Description = $"Rebooting", Percent = percent });

                            // Loader versions starting below 4 get a full reboot and a new
                            // session: "3.2.1" becomes "321", whose first digit 3 triggers it. An
                            // empty loader string throws here.
                            if (Char.GetNumericValue(loaderVersion[0]) < 4)
                            {
                                tc.Dispose();
                                Reboot();
                                tc = LoginToTelnet();
                            }
                        }
                    }

                    progressInfo?.Report(new ProgressStatusInfo { Description = $"Updating bootloader", Percent = 21 });


                    // ExecutePrepScript also starts a waiting message on the display before it
                    // stops the boot loader.
                    if (ExecutePrepScript(tc, TelnetScripts.SlayBootloader, false) == false)
                        return "Error Disabling BootLoader";

                    // The boot loader is pushed before the clear. ClearFileSystem2's list leaves
                    // /fs/etfs/Bootloader in place, so the new file survives.
                    loadStatus = PushLatestBootloader(tc);
                    ConfigurationService.DisplayStatus(10, "Push Bootloader Result - " + loadStatus);
                    if (!loadStatus.Contains("Success"))
                    {
                        throw new InvalidDataException("Cannot Push Bootloader");
                    }

                    progressInfo?.Report(new ProgressStatusInfo { Description = $"Clearing file system", Percent = 22 });

                    ConfigurationService.DisplayStatus(15, "Clearing File System" + loadStatus);
                    loadStatus = ClearFileSystem2(tc);
                    if (!loadStatus.Contains("Success"))
                    {
                        throw new InvalidDataException(loadStatus);
                    }

                    if (norWritten)
                    {
                        progressInfo?.Report(new ProgressStatusInfo { Description = $"Updating IPL", Percent = 23 });

                        PushInstalledIPLVersion(ptswPackage.RevisionRecord.NorImage);
                    }

                    progressInfo?.Report(new ProgressStatusInfo { Description = $"Writing OTP Data", Percent = 25 });

                    ConfigurationService.DisplayStatus(25, "Writing OTP Data");
                    loadStatus = WriteOtpData2(ptswPackage);
                    if (!loadStatus.Contains("Success"))
                    {
                        throw new InvalidDataException("Cannot Write OTP Data");
                    }

                    progressInfo?.Report(new ProgressStatusInfo { Description = $"Creating Production Load Package from PTSW", Percent = 40 });

                    ConfigurationService.DisplayStatus(40, "Creating Production Load Package from PTSW");
                }
                finally
                {
                    // The session is closed before the package load, which uses the conduit, and
                    // the later reboot checks open sessions of their own.
                    tc.Dispose();
                }

                //Load the PV2 package
                using (var prepPackage = CreatePrepPV2(getDeviceInfo.ReceiptMessage, ptswPackage))
                {
                    // GetBootCount gets up to five seconds; if it returns -1, the wait below uses
                    // a threshold of 0.
                    int bootCount = GetBootCount(5);

                    progressInfo?.Report(new ProgressStatusInfo { Description = $"Loading test package", Percent = 41 });

                    if (Load(prepPackage) != "Success")
                    {
                        throw new InvalidDataException("Install package load failed");
                    }

                    percent = 60;
                    progressInfo?.Report(new ProgressStatusInfo { Description = $"Waiting for Display to Finish Install...", Percent = percent });
                    ConfigurationService.DisplayStatus(60, "Waiting for Display to Finish Install...");

                    // Runs on a timer thread and advances the reported percent by one every three
                    // seconds until 90. Going from 60 to 90 takes about 90 seconds, in line with
                    // the 90-second reboot wait.
                    Timer estProgress = new Timer(s =>
                    {
                        if (percent < 90)
                        {
                            percent++;
                            progressInfo?.Report(new ProgressStatusInfo { Description = $"Waiting for Display to Finish Install...", Percent = percent });
                        }
                    }, null, 0, 3000);

                    //Reboot after loading production package
                    if (!WaitForReboot(bootCount + 1, 90))
                    {
                        throw new IxtaTixAPIException("Failed to discover Display after reboot");
                    }

                    estProgress.Dispose();
                }

                stopWatch.Stop();
                progressInfo?.Report(new ProgressStatusInfo { Description = $"Prep Completed in {((float)stopWatch.ElapsedMilliseconds / 1000)}s", Percent = 100 });

                return "Success";
            }
            catch (Exception ex)
            {
                ConfigurationService.DisplayStatus(0, ex.Message);
                throw new IxtaTixAPIException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Runs "ls" on /proc/boot/QuickScreen and returns true only when it is reported missing.
        /// </summary>
        private bool IsProductionNor(TelnetConnection connection)
        {
            /* /proc/boot/QuickScreen is copied into ram by production test. Bootloader shouldn't have it. */
            return ExecutePrepScript(connection, TelnetScripts.IsProductionNor, false);
        }

        /// <summary>
        /// Builds the install package that PrepareForProduction2 loads, from every component except
        /// NOR, OTP and hardware configuration. Config archives get the package's hardware
        /// configuration inserted. The returned stream is at position 0.
        /// </summary>
        private Stream CreatePrepPV2(GetDeviceInfoMessageReceipt receiptMessage, PtswPackage ptswPackage)
        {
            var sw = Stopwatch.StartNew();
            // Enum.TryParse is case-sensitive here, so the string must match a HardwareFamilyType
            // member name exactly; numeric text is also accepted.
            if (!Enum.TryParse(ptswPackage.RevisionRecord.OTPData.OtpHardwareFamily, out HardwareFamilyType hardwareFamily))
                throw new IxtaTixAPIException("The Revision Record OTP Hardware Family is not recognized");

            var stubPackageManifest = new InstallPackage
            {
                TypeID = HashCode32.GetHashCode32("InstallPackage"),
                PackageStructureVersion = (int) PackageType.PV1,
                HardwareFamily = hardwareFamily,
                HardwareTemplate = default(HardwareTemplateType)
            };

            List<KeyValuePair<PV2InstallComponent, Stream>> installComponents =
                new List<KeyValuePair<PV2InstallComponent, Stream>>();

            foreach (KeyValuePair<PtswComponentType, PtswComponent> component in ptswPackage.Components)
            {
                //Don't add the base package components to the update package
                if(component.Key == PtswComponentType.NorImage ||
                   component.Key == PtswComponentType.Otp ||
                   component.Key == PtswComponentType.HardwareConfigProto) 
                {
                    continue;
                }

                //Insert the modified production test software
                if (component.Value.InstallComponent.ComponentType == ComponentType.ConfigProto)
                {
                    Stream productionTestConfig = AddProductionTestToConfigInstall(component.Value.ComponentData, ptswPackage);
                    // The cast requires PV2InstallComponent instances. CreatePTSWFromZip creates
                    // those; any other implementation throws InvalidCastException.
                    installComponents.Add(new KeyValuePair<PV2InstallComponent, Stream>((PV2InstallComponent)component.Value.InstallComponent, productionTestConfig));
                    continue;
                }

                //Add the installed components
                installComponents.Add(new KeyValuePair<PV2InstallComponent, Stream>((PV2InstallComponent)component.Value.InstallComponent, component.Value.ComponentData));
            }

            // The header count must match the list passed to CreateInstallComponents, so it is set
            // after the loop.
            stubPackageManifest.NumberOfComponents = installComponents.Count;

            var result = new MemoryStream();

            // Create the header bytes
            List<byte> stubHeaderData = new List<byte>(NextGenPackageUtility.GetStructBytes(stubPackageManifest));

            //create the update package
            NextGenPackageUtility.CreateInstallComponents(result, installComponents, stubHeaderData);

            //Move back to the beginning
            result.Seek(0, SeekOrigin.Begin);

            return result;
        }

        /// <summary>
        /// Unpacks the config tar.gz, replaces HardwareConfiguration.pbuff with the bytes of the
        /// package's HardwareConfigProto component and packs a new archive. First throws
        /// InvalidOperationException when there is no such component. ToArray takes all bytes
        /// whatever the stream position.
        /// </summary>
        private Stream AddProductionTestToConfigInstall(Stream configStream, PtswPackage ptswPackage)
        {
            var configArchive = TarUtilities.ExtractTARGZFileToDictionary(configStream);
            var oldHardwareConfig = ptswPackage.Components.First(x => x.Value.InstallComponent.ComponentType == ComponentType.HardwareConfigProto);
            configArchive["HardwareConfiguration.pbuff"] = ((MemoryStream)oldHardwareConfig.Value.ComponentData).ToArray();
            var newInstall = new MemoryStream();
            TarUtilities.PackTarFile(newInstall, configArchive);
            // The result is copied to a fresh stream at position 0.
            return new MemoryStream(newInstall.ToArray());
        }

        /// <summary>
        /// Uploads the boot loader from the prep resources to /fs/etfs/Bootloader and makes it
        /// executable on the caller's session, which stays open.
        /// </summary>
        private string PushLatestBootloader(TelnetConnection connection)
        {
            try
            {
                //Extract the bootloader
                using (Stream readStream = GetPrepResource("Bootloader"))
                {
                    if (UploadFtpFile(readStream, "/fs/etfs/Bootloader"))
                    {
                        //Perform the remaining setup
                        if (ExecutePrepScript(connection, TelnetScripts.PrepareBootloader, false) == false)
                            return "Cannot Prepare BootLoader Test...Unit May Not Be Ready to Boot -- BAD";

                        return "Success";
                    }
                    return "Cannot Connect via FTP";
                }
            }
            catch (Exception ex)
            {
                ConfigurationService.DisplayStatus(0, ex.Message);
                throw new IxtaTixAPIException(ex.Message, ex);
            }
        }

        /// <summary>
        /// NOR write for PrepareForProduction2 on the caller's session, reporting progress from
        /// startingPercent to completePercent. Unlike WriteNorImage it neither reboots nor waits
        /// for the conduit. A missing NOR component is wrapped and thrown.
        /// </summary>
        private string WriteNorImage2(TelnetConnection connection, PtswPackage ptswPackage, int startingPercent, int completePercent, IProgress<ProgressStatusInfo> progressInfo = null)
        {
            try
            {
                //Gather our ptsw component. NOR is required for production
                if (!ptswPackage.Components.TryGetValue(PtswComponentType.NorImage, out var norComponent))
                {
                    throw new MissingInstallComponentException();
                }
                try
                {
                    using (Stream readStream = GetPrepResource("DisplayText"))
                    {
                        if (UploadFtpFile(readStream, "/tmp/DisplayText") == false)
                        {
                            return "Cannot Update NOR";
                        }
                    }
                }
                catch
                {
                    return "Error Extracting Tools to Update NOR";
                }

                if (ExecutePrepScript(connection, TelnetScripts.ShowDisplayText, false, norComponent.InstallComponent.Version) == false)
                {
                    return "Could Not Update UI (Display Text)";
                }

                if (ExecutePrepScript(connection, TelnetScripts.SlayBootloader, false) == false)
                {
                    return "Error Disabling BootLoader";
                }

                //**********************************
                //Extract IPLCTL
                //**********************************
                try
                {
                    using (Stream readStream = GetPrepResource("iplctl"))
                    {
                        if (UploadFtpFile(readStream, "/tmp/iplctl") == false)
                        {
                            return "Cannot Update iplctl";
                        }
                    }
                }
                catch
                {
                    return "Error Extracting Tools to IPL";
                }

                if (UploadFtpFile(norComponent.ComponentData, "/tmp/ipl-production.bin"))
                {
                    if (ExecuteUpgradeNor(connection, startingPercent, completePercent, progressInfo))
                    {
                        return "Success";
                    }
                    return "Cannot Update NOR";
                }

                return "Cannot Connect via FTP";
            }
            catch (Exception ex)
            {
                ConfigurationService.DisplayStatus(0, ex.Message);
                throw new IxtaTixAPIException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Runs iplctl and waits for its prompt through up to 360000 ms of silence. The result is
        /// only whether the session is still connected; the tool's output is not checked.
        /// </summary>
        private bool ExecuteUpgradeNor(TelnetConnection tc, int startingPercent, int completePercent, IProgress<ProgressStatusInfo> progress = null)
        {
            try
            {
                if (tc.IsConnected)
                {
                    ConfigurationService.DisplayStatus(0, "Writing NOR Block - Will take a bit....");
                    tc.WriteLine("chmod 777 /tmp/iplctl");
                    tc.WriteLine("/tmp/iplctl -i /tmp/ipl-production.bin");

                    //wait until this completes
                    Console.Write(WaitForNorCompletion(tc, startingPercent, 360000, completePercent, progress));

                    return tc.IsConnected;
                }
                return tc.IsConnected;
            }
            catch (Exception ex)
            {
                ConfigurationService.DisplayStatus(0, ex.Message);
                throw new IxtaTixAPIException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Same patch and send as WriteOtpData, plus ManufactureDate at bytes 152-155, and without
        /// the reboot.
        /// </summary>
        private string WriteOtpData2(PtswPackage ptswPackage)
        {
            try
            {
                //Gather our ptsw component. OTP is not necessary - Minimodule does not contain one
                if (!ptswPackage.Components.TryGetValue(PtswComponentType.Otp, out var otpComponent))
                {
                    throw new MissingInstallComponentException();
                }
                // Cast to a web conduit to get the onAck method
                var conduit = ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit as WebProtoBufferConduit;
                var otpStream = otpComponent.ComponentData as MemoryStream;

                //Enable write access and CRC check in memory
                otpStream.Seek(0, SeekOrigin.Begin);
                otpStream.Write(BitConverter.GetBytes(ptswPackage.PartNumber), 0, 4);
                otpStream.Seek(4, SeekOrigin.Begin);
                otpStream.Write(BitConverter.GetBytes(ptswPackage.SerialNumber), 0, 4);
                otpStream.Seek(152, SeekOrigin.Begin);
                // Only the first four bytes of ManufactureDate's BitConverter encoding are
                // written.
                otpStream.Write(BitConverter.GetBytes(ptswPackage.ManufactureDate), 0, 4);
                otpStream.Seek(240, SeekOrigin.Begin);
                otpStream.Write(BitConverter.GetBytes(ptswPackage.MacAddress), 0, 8);
                // The CRC over bytes 0-251 includes the date, so it must come after all the
                // patches.
                var otpCrc = Crc32.CalculateCrc32(otpStream.ToArray(), 0, 252, int.MaxValue, -1);
                otpStream.Seek(252, SeekOrigin.Begin);
                otpStream.Write(BitConverter.GetBytes(otpCrc), 0, 4);

                SetFileMessageHandler setFileMessage = new SetFileMessageHandler()
                {
                    FileData = otpStream,
                };
                setFileMessage.SendMessage.Location = FileLocation.Virtual;
                setFileMessage.SendMessage.Name = "OTPData.bin";
                setFileMessage.SendMessage.Compressed = false;
                setFileMessage.SendMessage.FileSize = (int)setFileMessage.FileData.Length;
                setFileMessage.SendMessage.RequestedDataBlockSize = 1024;
                conduit.SendProtoMessage(setFileMessage);
                if (setFileMessage.ReceiptMessage == null ||
                    setFileMessage.ReceiptMessage.Status != MessageStatus.Success)
                {
                    throw new InvalidDataException("Bad message receipt received.");
                }

                return "Success";
            }
            catch (Exception ex)
            {
                ConfigurationService.DisplayStatus(0, ex.Message);
                throw new IxtaTixAPIException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Counterpart of ExecuteTelnetScript for the newer preparation path. It handles fewer
        /// scripts, always waits for a prompt, uses WaitForNorCompletion for UpgradeNOR and reports
        /// IsProductionNor from the ls output. Scripts without a block here send nothing and only
        /// wait.
        /// </summary>
        private bool ExecutePrepScript(TelnetConnection tc, TelnetScripts telnetScript, bool closeWhenComplete = true, string description = "", IProgress<ProgressStatusInfo> progressInfo = null)
        {
            try
            {
                if (tc.IsConnected)
                {
                    if (telnetScript == TelnetScripts.SlayBootloader)
                    {
                        ConfigurationService.DisplayStatus(0, "Cleaning up Previous Test Code....");
                        // Starts a waiting message on the display before the boot loader is
                        // stopped; the sleep here is 100 ms.
                        tc.WriteLine("DisplayText 'Waiting for Software Package' &");
                        tc.WriteLine("slay Bootloader");
                        Thread.Sleep(100);
                    }

                    if (telnetScript == TelnetScripts.PrepareBootloader)
                    {
                        tc.WriteLine("chmod 777 /fs/etfs/Bootloader");
                    }

                    if (telnetScript == TelnetScripts.ShowDisplayText)
                    {
                        ConfigurationService.DisplayStatus(0, "Updating Display Prompt....");
                        tc.WriteLine("chmod 777 /tmp/DisplayText");
                        tc.WriteLine("slay -f DisplayText");
                        tc.WriteLine("/tmp/DisplayText " + QuoteShellArgument("Writing New NOR Image: " + description) + " &");
                    }

                    if (telnetScript == TelnetScripts.UpgradeNOR)
                    {
                        ConfigurationService.DisplayStatus(0, "Writing NOR Block - Will take a bit....");
                        tc.WriteLine("chmod 777 /tmp/iplctl");
                        tc.WriteLine("/tmp/iplctl -i /tmp/ipl-production.bin");
                    }

                    // This list keeps /fs/etfs/Bootloader, which PrepareForProduction2 has just
                    // uploaded through PushLatestBootloader.
                    if (telnetScript == TelnetScripts.ClearFileSystems)
                    {
                        tc.WriteLine("slay ProductionTest");
                        Thread.Sleep(100);

                        //Clear old files
                        tc.WriteLine("rm /fs/etfs/ProductionTest");
                        tc.WriteLine("rm -r /fs/etfs/script");
                        tc.WriteLine("rm -r /fs/etfs/app");
                        tc.WriteLine("rm -r /fs/etfs/config");
                        tc.WriteLine("rm -r /fs/etfs/nvdata");
                        tc.WriteLine("rm -r /fs/etfs/os");
                        tc.WriteLine("rm -r /fs/etfs/root");
                        tc.WriteLine("rm -r /fs/etfs/temp");
                        tc.WriteLine("rm -r /fs/etfs/map/Navionics/");
                        tc.WriteLine("rm -r /fs/etfs/map/NNGMaps/");
                        tc.WriteLine("rm -r /fs/etfs/map/OsmBaseMap/");
                        tc.WriteLine("rm -r /fs/etfs/map/OsmBaseMapCache/");
                        //Sync the deletes
                        tc.WriteLine("sync");
                    }
                    else if (telnetScript == TelnetScripts.IsProductionNor)
                    {
                        tc.WriteLine("ls /proc/boot/QuickScreen");
                    }

                    var response = string.Empty;
                    if (telnetScript == TelnetScripts.UpgradeNOR)
                    {
                        // Progress during this wait runs from 2 up to 20 percent.
                        response = WaitForNorCompletion(tc, 2, 360000, 20, progressInfo);
                    }
                    else
                    {
                        response = WaitForTelnetPrompt(tc);
                    }

                    if (telnetScript == TelnetScripts.SyncFileSystem)
                    {
                        return tc.IsConnected && !response.Contains("sync: cannot execute");
                    }

                    if (telnetScript == TelnetScripts.UpgradeNOR)
                    {
                        Console.Write(response);
                        return tc.IsConnected;
                    }

                    if (telnetScript == TelnetScripts.IsProductionNor)
                    {
                        Console.Write(response);
                        // True only when ls reports the file missing with this exact text. A
                        // listed file or any other message gives false.
                        return tc.IsConnected && response.Contains("No such file or directory (/proc/boot/QuickScreen)");
                    }

                    // ClearFileSystem2 keeps the default true and so sends exit. The steps after
                    // it in PrepareForProduction2 use FTP and the conduit instead of this session.
                    if (closeWhenComplete)
                    {
                        tc.WriteLine("exit");
                    }
                }
                return tc.IsConnected;
            }
            catch (Exception ex)
            {
                ConfigurationService.DisplayStatus(0, ex.Message);
                throw new IxtaTixAPIException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Clears the file systems on the caller's session and maps the boolean result to the
        /// status strings that PrepareForProduction2 checks.
        /// </summary>
        private string ClearFileSystem2(TelnetConnection connection)
        {
            try
            {
                if (ExecutePrepScript(connection, TelnetScripts.ClearFileSystems))
                {
                    return "Success";
                }
                return "Cannot Clear FileSystem";
            }
            catch (Exception ex)
            {
                ConfigurationService.DisplayStatus(0, ex.Message);
                throw new IxtaTixAPIException(ex.Message, ex);
            }
        }
    }
}
