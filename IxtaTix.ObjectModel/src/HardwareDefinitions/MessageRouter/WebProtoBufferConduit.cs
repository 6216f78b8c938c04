/*
 * Connects to a display over TCP through a single ProtoApi instance, which reads its target
 * address and reports progress back through this object. The address is an OverrideAddress filled
 * in by local discovery; the configured IP is used only when no override is set.
 * OnUpdateHardwareConnected finds the display, then asks it for device information to fill
 * ConnectedConfigurationInfo and the variable, string and event maps. Message sends, firmware
 * installs and status polls all share the protoApi connection, OverrideAddress and
 * HardwareConnected. Most failures set HardwareConnected to false, and failed polls also clear
 * OverrideAddress so the next poll runs discovery again.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Sockets;
using IxtaTix.Core.NextGenPackage;
using IxtaTix.Core.ProfilerProto;
using IxtaTix.Core.ProtoConduit;
using IxtaTix.ObjectModel.Framework;

using ListManagerType = IxtaTix.Core.ProtoConduit.ListManagerType;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter
{
    public class WebProtoBufferConduit : CommunicationConduit, IDisposable, IDeviceAddress, IProvideDisplayStatus
    {
        /// <summary>
        /// Because it is given this object as both status provider and address provider, protoApi
        /// reads DeviceAddress and calls DisplayStatus on this instance.
        /// </summary>
        private readonly ProtoApi protoApi;

        /// <summary>
        /// These map and group lists come from the device info receipt, and they are replaced only
        /// on a poll that finds HardwareConnected false.
        /// </summary>
        public List<string> VariableGroups { get; set; }
        public List<string> StringGroups { get; set; }
        public List<VariableInfo> VariableInfoList { get; set; }
        public List<StringInfo> StringInfoList { get; set; }
        public List<EventInfo> EventInfoList { get; set; }
        public List<ListManagerType> ListManagerTypes { get; set; }
        public List<ProfilerEvent> ProfilerEventList { get; set; }
        public List<ProfilerProcess> ProfilerProcessList { get; set; }

        /// <summary>
        /// A non-empty OverrideAddress takes priority over the configured IP; with no current
        /// configuration the result is null.
        /// </summary>
        public override string DeviceAddress
        {
            get
            {
                if (!String.IsNullOrEmpty(OverrideAddress))
                    return OverrideAddress;

                return ConfigurationService.CurrentConfiguration?.ConfigurationInformation.TcpipSetupData.ConfigIPAddress;
            }
        }

        /// <summary>
        /// The placeholder device name stays in place until a device info exchange succeeds.
        /// </summary>
        internal WebProtoBufferConduit()
            : base(ConduitTypes.WebProtoConduit)
        {
            protoApi = new ProtoApi
            {
                StatusProvider = this,
                DeviceAddressProvider = this
            };

            ConnectedConfigurationInfo = new ConfigurationInfo { DeviceName = "No TCP Connection", ConfigurationVersion = "" };

            // The chained assignment sets all four capability flags to true.
            SupportsSoftwareInstall = SupportsRemoteView = SupportsBackupRestore = SupportsRemoteDiagnostics = true;
        }

        /// <summary>
        /// Any exception is swallowed here and only clears HardwareConnected, so a caller cannot
        /// tell a failed send from a completed one.
        /// </summary>
        public void SendProtoMessage(IProtobufferMessageHandler messageHandler)
        {
            try
            {
                protoApi.SendProtoMessage(messageHandler);
            }
            catch
            {
                HardwareConnected = false;
            }
        }

        /// <summary>
        /// A poll that finds no current configuration returns at once and never takes the lock.
        /// </summary>
        protected override void OnUpdateHardwareConnected()
        {
            // We need a configuration service to do this
            if (ConfigurationService.CurrentConfiguration == null)
            {
                HardwareConnected = false;
                return;
            }

            // The whole poll runs under ConfigurationService.SyncRoot, so polls on different
            // threads cannot interleave discovery with the device info exchange.
            lock (ConfigurationService.SyncRoot)
            {
                Console.WriteLine("Starting SetIsHardwareConnected");
                // We really only need to do this "prep" code once per IP Address. So, if the address doesn't match, disconnect.
                if (protoApi.ConnectedIp != null && protoApi.ConnectedIp != OverrideAddress)
                {
                    protoApi.Disconnect();
                }

                try
                {
                    // First thing, see if we have the right address and successfully connect
                    if (OverrideAddress == null && ConfigurationService.CurrentConfiguration != null)
                    {
                        // Discovery runs only when no override is set, and it leaves
                        // OverrideAddress holding either the first display found or null.
                        FindDisplay(ConfigurationService.CurrentConfiguration.ConfigurationInformation.TcpipSetupData.ConfigUseAutoIPDiscoveryAddress, ConfigurationService.CurrentConfiguration.ConfigurationInformation.TcpipSetupData.ConfigUseDiscovery);
                    }

                    // If we don't have an address now, we moved on without setting anything - there must be no display found
                    if (OverrideAddress == null)
                        return;

                    // Send a message to find this guy's configuration information
                    var getDeviceInfoMessageHandler = new GetDeviceInfoMessageHandler();

                    // Full debug info is requested only in Studio and only while not yet
                    // connected, so the first successful poll gets the larger reply and later
                    // polls do not.
                    if (ConfigurationService.IsIxtaTixStudio)
                        getDeviceInfoMessageHandler.SendMessage.IncludeAllDebugInfo = !HardwareConnected;

                    // The timing is logged only when debug info was requested.
                    var sw = new Stopwatch();
                    sw.Start();
                    protoApi.SendProtoMessage(getDeviceInfoMessageHandler);
                    sw.Stop();

                    if (getDeviceInfoMessageHandler.SendMessage.IncludeAllDebugInfo)
                    {
                        Console.WriteLine("Fetch debug information took " + sw.ElapsedMilliseconds.ToString());
                    }
                    // We expect a success result and the name of the device - else, we should throw an exception because we won't have this information.
                    if (getDeviceInfoMessageHandler.ReceiptMessage != null &&
                    getDeviceInfoMessageHandler.ReceiptMessage.Status == MessageStatus.Success)
                    {
                        // Set device name
                        ConnectedConfigurationInfo.DeviceName = getDeviceInfoMessageHandler.ReceiptMessage.DeviceName;
                        ConnectedConfigurationInfo.DeviceFamily = getDeviceInfoMessageHandler.ReceiptMessage.DeviceFamily;
                        ConnectedConfigurationInfo.LoaderVersion = getDeviceInfoMessageHandler.ReceiptMessage.LoaderVersion;
                        ConnectedConfigurationInfo.ConfigurationVersion = getDeviceInfoMessageHandler.ReceiptMessage.ConfigurationVersion;
                        ConnectedConfigurationInfo.AppVersion = getDeviceInfoMessageHandler.ReceiptMessage.ApplicationVersion;
                        ConnectedConfigurationInfo.OSVersion = getDeviceInfoMessageHandler.ReceiptMessage.OSVersion;
                        ConnectedConfigurationInfo.ScreenInfoData = getDeviceInfoMessageHandler.ReceiptMessage.ScreenInfoData;
                        ConnectedConfigurationInfo.PartNumber = getDeviceInfoMessageHandler.ReceiptMessage.PartNumber;
                        ConnectedConfigurationInfo.SerialNumber = getDeviceInfoMessageHandler.ReceiptMessage.SerialNumber;
                        ConnectedConfigurationInfo.MacAddress = getDeviceInfoMessageHandler.ReceiptMessage.MacAddress;
                        ConnectedConfigurationInfo.BootCount = getDeviceInfoMessageHandler.ReceiptMessage.BootCount;
                        Console.WriteLine("Bootcount is " + getDeviceInfoMessageHandler.ReceiptMessage.BootCount.ToString());
                        // Only update these sets if we don't "think" they're the same.
                        if (!HardwareConnected)
                        {
                            // Set up Properties and Methods
                            VariableInfoList = getDeviceInfoMessageHandler.ReceiptMessage.VariableMaps;
                            StringInfoList = getDeviceInfoMessageHandler.ReceiptMessage.StringMaps;
                            EventInfoList = getDeviceInfoMessageHandler.ReceiptMessage.EventMaps;
                            ListManagerTypes = getDeviceInfoMessageHandler.ReceiptMessage.ListManagerTypes;
                            VariableGroups = getDeviceInfoMessageHandler.ReceiptMessage.VariableGroupNames;
                            StringGroups = getDeviceInfoMessageHandler.ReceiptMessage.StringGroupNames;
                        }

                        HardwareConnected = true;
                        return;
                    }
                    else
                    {
                        // A failed or missing receipt does not return here, so control falls
                        // through to the reset block after the catches.
                        HardwareConnected = false;
                    }
                }
                catch (SocketException)
                {
                    ConnectedConfigurationInfo.DeviceName = "Unable To Connect"; // Base connection is not open yet - we'll ignore this for now
                }
                catch (TimeoutException)
                {
                    ConnectedConfigurationInfo.DeviceName = "Connection Timeout"; // Base connection is not open yet - we'll ignore this for now
                }
                catch (IOException)
                {
                    ConnectedConfigurationInfo.DeviceName = "Connection Closed"; // Base connection is not open yet - we'll ignore this for now
                }
                catch (Exception)
                {
                    ConnectedConfigurationInfo.DeviceName = "Connection Error"; // Base connection is not open yet - we'll ignore this for now
                }

                // If we got here, we aren't connected anymore
                ConnectedConfigurationInfo.PartNumber = String.Empty;
                ConnectedConfigurationInfo.SerialNumber = String.Empty;
                ConnectedConfigurationInfo.DeviceFamily = String.Empty;
                ConnectedConfigurationInfo.ConfigurationVersion = "0.0";
                HardwareConnected = false;
                OverrideAddress = null;
            }
        }

        /// <summary>
        /// The return value is ignored by OnUpdateHardwareConnected, which checks OverrideAddress
        /// instead.
        /// </summary>
        private bool FindDisplay(bool autoIP, bool discovery)
        {
            if (OverrideAddress != null)
            {
                OverrideAddress = null;
            }

            try
            {
                // The two flags come from the TCP/IP setup data, and 1000 is passed through
                // unchanged to the query.
                var displays = IxtaTixDisplayQuery.FindLocalDisplaysWithDiscovery(autoIP, discovery, 1000);

                // With no displays found, FirstOrDefault returns the default pair, whose Value is
                // null, so OverrideAddress becomes null and the method returns false.
                KeyValuePair<string, string> display = displays.FirstOrDefault();

                OverrideAddress = display.Value;

                if (OverrideAddress != null)
                {
                    return true;
                }
            }
            catch
            {
                // A failed query is treated the same as finding no display.
                OverrideAddress = null;
            }

            return false;

        }

        public override string ToString()
        {
            return "Use TCP Conduit";
        }

        public override void CreateUploadFile(Stream uploadFileStream, Stream dataStream, string overrideString)
        {
            // The data stream must be seekable, because it is rewound so the whole stream is
            // copied even if it was read before.
            dataStream.Seek(0, SeekOrigin.Begin);
            dataStream.CopyTo(uploadFileStream);
        }

        protected override void OnSendInstall(Stream stream)
        {
            // The cancel flag is reset first, so a cancel left over from an earlier CancelMessage
            // does not stop this upload.
            protoApi.CancelInProgress = false;
            var handler = new SetFileMessageHandler();
            // The (int) cast limits the reported file size to what an int can hold.
            handler.SendMessage.FileSize = (int)stream.Length;
            handler.SendMessage.Name = "update" + PackageType.Firmware.GetFileExtension(allowUpdate: true);
            handler.SendMessage.Location = FileLocation.ExtendedTemporary;
            // A non-positive BufferSize is sent as 0; for example, a BufferSize of -1 gives a
            // RequestedDataBlockSize of 0.
            handler.SendMessage.RequestedDataBlockSize = (uint)(protoApi.BufferSize > 0 ? protoApi.BufferSize : 0);
            handler.FileData = stream;

            try
            {
                // The upload runs only when Connect reports success; a false result returns
                // quietly.
                if (protoApi.Connect(handler))
                {
                    protoApi.UploadFile(handler);
                }
            }
            catch
            {
                // Unlike OnSendMessage, install failures are rethrown after the connection flag is
                // cleared.
                HardwareConnected = false;
                throw;
            }
        }

        protected override MessageReceipt OnSendMessage(Message message)
        {
            // A null message, or a failed send, gives a null receipt, which callers must handle.
            if (message == null)
                return null;

            var entityProtoMessageHandler = message.GetProtoMessageHandler();

            try
            {
                protoApi.SendProtoMessage(entityProtoMessageHandler);
            }
            catch
            {
                HardwareConnected = false;
                return null;
            }

            return message.ConvertToEntityMessageReceipt(entityProtoMessageHandler);
        }

        public override void CancelMessage()
        {
            // The flag is set before Disconnect so that work still running in protoApi sees the
            // cancel when the connection drops.
            protoApi.CancelInProgress = true;
            protoApi.Disconnect();
            base.CancelMessage();
        }
        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Progress from protoApi is passed to the current client service, and it is dropped when
        /// no client service is set.
        /// </summary>
        public void DisplayStatus(int percent, string message )
        {
            ConfigurationService.CurrentClientService?.DisplayStatus(percent, message);
        }
    }
}
