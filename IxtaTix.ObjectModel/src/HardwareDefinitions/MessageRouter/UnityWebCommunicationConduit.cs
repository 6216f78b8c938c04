/*
 * Sends Unity protocol messages over UDP, binding local port 1999 and sending to port 1999 on the
 * target. Discovery temporarily points OverrideAddress at a broadcast address derived from the
 * configured IP address and subnet mask, and at a fixed fallback when nothing answers. It then
 * keeps every reply that arrives before the receive timeout. Other requests go to OverrideAddress,
 * with large object updates split and multi-segment object replies gathered by the shared
 * accumulator. OnUpdateHardwareConnected runs discovery and, if the configured address is not
 * among the responders, switches to the first one and reads its device info.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Unity.UnityData;
using IxtaTix.ObjectModel.Unity.UnityHeaders;
using UnityHeaders = IxtaTix.ObjectModel.Unity.UnityHeaders;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter
{
    [CLSCompliant(false)]
    public class UnityWebCommunicationConduit : CommunicationConduit
    {
        /// <summary>
        /// Per instance, unlike the serial conduit's static lock, so it serializes sends only
        /// within one conduit object.
        /// </summary>
        private object syncRoot = new object();

        /// <summary>
        /// Gets the device address.
        /// </summary>
        public override string DeviceAddress
        {
            // TransmitMessage sends to this value, which is why discovery swaps OverrideAddress
            // for a broadcast address while it runs.
            get { return OverrideAddress; }
        }

        /// <summary>
        /// Sets the is hardware connected.
        /// </summary>
        protected override void OnUpdateHardwareConnected()
        {
            try
            {                
                // Discovery does not depend on OverrideAddress, because OnSendMessage swaps in a
                // broadcast address for this request type.
                var response = SendMessage(new UnityDiscoveryRequest()) as UnityDiscoveryResponse;

                bool found = false;
                if (response != null)
                {
                    // The configured IP's four bytes are packed into a UInt32 with BitConverter so
                    // they can be compared with the numeric Address of each responder.
                    if (BitConverter.ToUInt32(IPAddress.Parse(OverrideAddress).GetAddressBytes(), 0) == response.Address)
                        found = true;

                    foreach (UnityDiscoveryResponse r in response.OtherResponses)
                        if (BitConverter.ToUInt32(IPAddress.Parse(OverrideAddress).GetAddressBytes(), 0) == r.Address)
                            found = true;
                }

                if (response == null)
                {
                    ConnectedConfigurationInfo.DeviceName = "No Device Found";
                    ConnectedConfigurationInfo.ConfigurationVersion = "0.0";
                    HardwareConnected = false;
                    return;
                }
                else
                    if (!found)
                    {
                        // The first responder's address replaces OverrideAddress, and its device
                        // info is read to fill in ConnectedConfigurationInfo.
                        OverrideAddress = response.AddressAsString;
                        var infoRequest = new UnityObjectRequest();
                        infoRequest.UnityTypeID = (short)UnityDeviceInfo.UnityDeviceInfoResponseClass.UnityTypeID;
                        infoRequest.Index = 0;
                        var infoResponse = SendMessage(infoRequest) as UnityObjectResponse;
                        var unityDeviceInfo = infoResponse.UnityEntity as UnityDeviceInfo;
                        var info = unityDeviceInfo.GetConfigurationInfo(response);

                        ConnectedConfigurationInfo.DeviceName = info.DeviceName;
                        ConnectedConfigurationInfo.ConfigurationVersion = info.ConfigurationVersion;
                        ConnectedConfigurationInfo.AppVersion = info.AppVersion.TrimEnd(new[] { '\0' });
                        ConnectedConfigurationInfo.OSVersion = info.OSVersion.TrimEnd(new[] { '\0' });
                        ConnectedConfigurationInfo.LoaderVersion = info.LoaderVersion.TrimEnd(new[] { '\0' });
                        ConnectedConfigurationInfo.ScreenInfoData = info.ScreenInfoData;
                        ConnectedConfigurationInfo.UniqueIdentifier = info.UniqueIdentifier;

                        HardwareConnected = true;
                    }
                    else
                    {
                        // When the configured address answered, the hardware is marked connected
                        // without re-reading device info.
                        HardwareConnected = true;
                    }
            }
            catch (SocketException)
            {
                // Socket and timeout failures clear DeviceFamily, reset the version and mark the
                // hardware disconnected.
                ConnectedConfigurationInfo.DeviceName = "Unable To Connect";
                ConnectedConfigurationInfo.DeviceFamily = string.Empty;
                ConnectedConfigurationInfo.ConfigurationVersion = "0.0";
                HardwareConnected = false;
                return;
            }
            catch (TimeoutException)
            {
                ConnectedConfigurationInfo.DeviceName = "Connection Timeout";
                ConnectedConfigurationInfo.DeviceFamily = string.Empty;
                ConnectedConfigurationInfo.ConfigurationVersion = "0.0";
                HardwareConnected = false;
                return;
            }
            catch
            {
                // Any other exception is reported as a format problem yet leaves the hardware
                // marked connected.
                ConnectedConfigurationInfo.DeviceName = "Incompatible Document Format";
                ConnectedConfigurationInfo.DeviceFamily = string.Empty;
                ConnectedConfigurationInfo.ConfigurationVersion = "0.0";
                HardwareConnected = true;
                return;
            }
        }

        public override string ToString()
        {
            return "Unity Web Conduit";
        }

        /// <summary>
        /// Filled by TransmitMessage with object-query segments and read back by OnSendMessage
        /// after follow-up requests; it is not reset between calls.
        /// </summary>
        UnitySerializer accumulator = new UnityHeaders.UnitySerializer();
        public UnityWebCommunicationConduit() : base(ConduitTypes.WebHttpConduit)
        {
            ConnectedConfigurationInfo = new ConfigurationInfo();
            ConnectedConfigurationInfo.DeviceName = "No Web Connection";
            ConnectedConfigurationInfo.ConfigurationVersion = "";
            SupportsSoftwareInstall = SupportsRemoteView = SupportsRemoteDiagnostics = false;
            SupportsUnity = SupportsBackupRestore=true;
        }

        protected override MessageReceipt OnSendMessage(Message message)
        {
            UnityHeaders.UnityMessageReceipt response = null;

            // A null message yields a null receipt here rather than an exception.
            if (message == null)
                return null;

            lock (syncRoot)
            {
                UnityHeaders.UnitySerializer unitySerializer = new UnityHeaders.UnitySerializer();
                using (MemoryStream byteStream = unitySerializer.SerializeEntity(message))
                {
                    if (message is UnityHeaders.UnityDiscoveryRequest)
                    {
                        // The broadcast address is worked out from the IP address and subnet mask
                        // in the current configuration each time discovery runs.
                        IPAddress broadcast = IPAddress.Parse(IxtaTixDisplayQuery.GetBroadcastAddress(ConfigurationService.CurrentConfiguration.ConfigurationInformation.TcpipSetupData.ConfigIPAddress, ConfigurationService.CurrentConfiguration.ConfigurationInformation.TcpipSetupData.ConfigSubnetMask));
                        string currentAddress = OverrideAddress;
                        try
                        {
                            // TransmitMessage targets DeviceAddress, so setting OverrideAddress
                            // here redirects the discovery send to the broadcast address.
                            OverrideAddress = broadcast.ToString();
                            response = TransmitMessage(byteStream, true);
                            if (response == null)
                            {
                                // If no one answered on the configured subnet, discovery is
                                // repeated once on a fixed broadcast address.
                                OverrideAddress = "169.254.255.255";
                                response = TransmitMessage(byteStream, true);
                            }
                        }
                        finally
                        {
                            // The address is restored in finally, so even a failed discovery
                            // leaves the conduit pointed at its device.
                            OverrideAddress = currentAddress;
                        }
                    }
                    else
                    {
                        // Object updates larger than 8192 bytes are split into segments; only the
                        // last segment's receipt is kept.
                        var maxMessageSize = 8192;
                        if (byteStream.Length > maxMessageSize && message is UnityObjectUpdateRequest)
                        {
                            List<MemoryStream> segments = UnityHeaders.UnitySerializer.CreateSegmentedUpdate(byteStream, maxMessageSize);
                            foreach (MemoryStream segment in segments)
                                response = TransmitMessage(segment, false);
                        }
                        else response = TransmitMessage(byteStream, false);

                        if (response is UnityHeaders.UnityObjectResponse)
                        {
                            var segmentRequests = UnityHeaders.UnitySerializer.CreateSegmentObjectRequests(response as Unity.UnityHeaders.UnityObjectResponse, byteStream);
                            if (segmentRequests.Count > 0)
                            {
                                foreach (var segmentRequest in segmentRequests)
                                    response = TransmitMessage(segmentRequest, false);

                                // Follow-up replies were gathered by the accumulator, so the
                                // joined result is returned and the Status assignment below is
                                // skipped.
                                return accumulator.GetMultiSegmentResult();
                            }
                        }
                    }

                    // No reply, which includes a receive timeout in TransmitMessage, becomes a
                    // Failure receipt.
                    if (response != null)
                        response.Status = MessageReceiptStatus.Success;
                    else response = new UnityHeaders.UnityMessageReceipt() { Status = MessageReceiptStatus.Failure };

                    return response;
                }
            }
        }

        private UnityHeaders.UnityMessageReceipt TransmitMessage(MemoryStream message, bool isDiscoveryRequest)
        {
            UnityHeaders.UnityMessageReceipt response = null;
            using (UdpClient udpClient = new UdpClient())
            {
                // Address reuse is enabled before the bind so a new client can take local port
                // 1999 again on each call.
                udpClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                udpClient.ExclusiveAddressUse = false;
                udpClient.Client.Bind(new IPEndPoint(IPAddress.Any, 1999));
                udpClient.Ttl = 2;
                // With a 1-second receive timeout, Receive throws SocketException when no more
                // data arrives; the catch below returns whatever was collected.
                udpClient.Client.ReceiveTimeout = 1000;
                if (isDiscoveryRequest)
                    udpClient.EnableBroadcast = true;

                UnityHeaders.UnitySerializer unitySerializer = new UnityHeaders.UnitySerializer();
                byte[] requestBytes = message.ToArray();
                // The request goes to DeviceAddress, which must parse as an IP address.
                udpClient.Send(requestBytes, requestBytes.Length, new IPEndPoint(IPAddress.Parse(DeviceAddress), 1999));

                try
                {
                    byte[] receiveBytes = null;
                    // Discovery keeps receiving until the timeout, so every device that answers is
                    // collected; other requests read a single reply.
                    do
                    {
                        IPEndPoint ep = new IPEndPoint(IPAddress.Any, 1999);
                        receiveBytes = udpClient.Receive(ref ep);
                        using (var ms1 = new MemoryStream(receiveBytes))
                        {
                            ms1.Position = 0;
                            var type = (byte)ms1.ReadByte();
                            // Object-query segments go to the accumulator; otherwise the first
                            // reply becomes the receipt and later ones go into its OtherResponses.
                            if (type == UnityObjectResponse.UnityObjectQueryResponseClass.UnityTypeID)
                            {
                                response = accumulator.AccumulateMultiSegmentMessage(ms1);
                            }
                            else if (response == null)
                                response = unitySerializer.DeserializeEntity<UnityHeaders.UnityMessageReceipt>(ms1);
                            else response.OtherResponses.Add(unitySerializer.DeserializeEntity<UnityHeaders.UnityMessageReceipt>(ms1));
                        }
                    } while (isDiscoveryRequest);
                }
                catch (SocketException)
                {
                    udpClient.Close();
                    // A timeout is a normal end here: discovery returns its collected replies, and
                    // a request with no reply returns null.
                    return response;
                }
                udpClient.Close();
                return response;
            }
        }

        /// <summary>
        /// Displays the conduit editor.
        /// </summary>
        public void DisplayConduitEditor()
        {
            // The editor panel for this ConduitType is shown by the client (ClientService.DisplayConduitEditor).
            // Discovery reads the IP address and mask from the current configuration on every send.
        }
    }
}
