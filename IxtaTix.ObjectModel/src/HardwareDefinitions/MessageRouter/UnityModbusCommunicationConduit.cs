/*
 * Sends Unity protocol messages as Modbus requests over a serial port configured from the
 * application settings. Each OnSendMessage opens a new SerialPort under a static lock. Discovery
 * polls slave addresses 1 to 32 and gathers every answer, while other requests go to the single
 * configured slave, with large object updates split and multi-segment object replies collected
 * through follow-up requests. TransmitMessage frames one request and reads the reply until the
 * length from its header is reached. It then checks the CRC and either deserializes the payload or
 * passes it to the shared accumulator. OnUpdateHardwareConnected uses discovery to confirm the
 * configured slave or fall back to the first responder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Threading;
using System.Windows.Forms;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter.Modbus;
using IxtaTix.ObjectModel.Unity.UnityData;
using IxtaTix.ObjectModel.Unity.UnityHeaders;
using UnityHeaders = IxtaTix.ObjectModel.Unity.UnityHeaders;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter
{
    [CLSCompliant(false)]
    public class UnityModbusCommunicationConduit : CommunicationConduit
    {
        #region Fields

        /// <summary>
        /// Static, so every instance of this conduit takes turns on the serial line, and a settings
        /// reload in DisplayConduitEditor waits for an exchange to finish.
        /// </summary>
        private static readonly object syncRoot = new object();
        /// <summary>
        /// Static and reassigned by each OnSendMessage; TransmitMessage writes and reads through
        /// it, so it may only be called while OnSendMessage holds the lock and the port is open.
        /// </summary>
        private static SerialPort comPort;
        /// <summary>
        /// Placed in every request and expected back in byte 1 of every reply.
        /// </summary>
        internal const byte ModbusFunctionCode = 105;
        private string PortName { get; set; }
        private int BaudRate { get; set; }
        private int DataBits { get; set; }
        private Parity Parity { get; set; }
        private StopBits StopBits { get; set; }
        /// <summary>
        /// An idle timeout in milliseconds used by TransmitMessage; OnSendMessage sets it to 20 for
        /// discovery polling and to 500 for other requests.
        /// </summary>
        private int ModbusReadTimeout { get; set; }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the device address.
        /// </summary>
        public override string DeviceAddress
        {
            get
            {
                // No default is applied here, so the address comes only from OverrideAddress and
                // must parse as a byte when a message is sent.
                return OverrideAddress;
            }
        }

        #endregion

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return "Unity MODBUS Conduit";
        }

        #region Constructors

        public UnityModbusCommunicationConduit() : base(ConduitTypes.SerialConduit)
        {
            // Reads the port settings once at construction; a malformed setting throws from the
            // constructor.
            GetComPortConfiguration();
            ConnectedConfigurationInfo = new ConfigurationInfo { DeviceName = "Unknown", ConfigurationVersion = "0.0" };
            SupportsSoftwareInstall = SupportsRemoteView = SupportsRemoteDiagnostics = false;
            SupportsUnity = SupportsBackupRestore=true;
        }

        #endregion

        #region Core Operations

        /// <summary>
        /// Sets the is hardware connected.
        /// </summary>
        protected override void OnUpdateHardwareConnected()
        {
            try
            {
                bool found = false;
                var currentAddress = OverrideAddress;
                // OnSendMessage branches on the message type, not on this value, so discovery
                // scans all slave addresses; the override is restored right after.
                OverrideAddress = "255";
                UnityDiscoveryResponse response;
                try
                {
                    response = SendMessage(new UnityDiscoveryRequest()) as UnityDiscoveryResponse;
                }
                finally
                {
                    OverrideAddress = currentAddress;
                }

                // Found is true when the configured address matches the primary responder or any
                // of the extra responders.
                if (response != null)
                {
                    if (Convert.ToByte(currentAddress) == response.Address)
                        found = true;

                    foreach (UnityDiscoveryResponse r in response.OtherResponses)
                        if (Convert.ToByte(currentAddress) == r.Address)
                            found = true;

                }

                OverrideAddress = currentAddress;
                // With no responder at all, the conduit reports no device and stays disconnected.
                if (response == null)
                {
                    ConnectedConfigurationInfo.DeviceName = "No Device Found";
                    ConnectedConfigurationInfo.ConfigurationVersion = "0.0";
                    HardwareConnected = false;
                    return;
                }
                else if (!found)
                {
                    // The first responder becomes the address in use, and its device info is read
                    // to fill in ConnectedConfigurationInfo.
                    OverrideAddress = response.Address.ToString();
                    var infoRequest = new UnityObjectRequest();
                    infoRequest.UnityTypeID = (short)UnityDeviceInfo.UnityDeviceInfoResponseClass.UnityTypeID;
                    infoRequest.Index = 0;

                    var infoResponse = SendMessage(infoRequest) as UnityObjectResponse;
                    // A missing info reply is turned into an InvalidOperationException, so the
                    // catch below reports "No Device Found".
                    if (infoResponse == null)
                        throw new InvalidOperationException("No Device Found");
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
                    // When the configured slave answered, the hardware is marked connected and the
                    // stored device info is left as it was.
                    HardwareConnected = true;
                }
            }
            catch (InvalidOperationException ex)
            {
                ConnectedConfigurationInfo.DeviceName = ex.Message;
                ConnectedConfigurationInfo.ConfigurationVersion = "0.0";
                HardwareConnected = false;
                return;
            }
            catch (TimeoutException)
            {
                ConnectedConfigurationInfo.DeviceName = "Connection Timeout";
                ConnectedConfigurationInfo.ConfigurationVersion = "0.0";
                HardwareConnected = false;
                return;
            }
            catch (UnauthorizedAccessException ex)
            {
                ConnectedConfigurationInfo.DeviceName = ex.Message;
                ConnectedConfigurationInfo.ConfigurationVersion = "0.0";
                HardwareConnected = false;
                return;
            }
            catch (IOException ex)
            {
                ConnectedConfigurationInfo.DeviceName = ex.Message;
                ConnectedConfigurationInfo.ConfigurationVersion = "0.0";
                HardwareConnected = false;
                return;
            }
            catch
            {
                // Any other exception is reported as a format problem but still marks the hardware
                // connected, unlike the typed catches above.
                ConnectedConfigurationInfo.DeviceName = "Incompatible Document Format";
                ConnectedConfigurationInfo.ConfigurationVersion = "0.0";
                HardwareConnected = true;
                return;
            }
        }

        /// <summary>
        /// Filled by TransmitMessage with object-query segments and read back by OnSendMessage once
        /// all follow-up requests are sent; it is not reset between calls.
        /// </summary>
        UnitySerializer accumulator = new UnityHeaders.UnitySerializer();
        protected override MessageReceipt OnSendMessage(Message message)
        {
            UnityHeaders.UnityMessageReceipt response = null;

            if (message == null)
                throw new ArgumentNullException("message");

            // The whole exchange, including any segments and follow-up requests, runs under the
            // static lock so no other request can interleave on the port.
            lock (syncRoot)
            {
                // A new port is opened for each message and released by the using block, including
                // the early return for multi-segment results.
                using (comPort = new SerialPort(this.PortName, this.BaudRate, this.Parity, this.DataBits, this.StopBits))
                {
                    comPort.ReadTimeout = 1000;
                    comPort.WriteTimeout = 1000;

                    if (!comPort.IsOpen)
                        comPort.Open();

                    // Convert.ToByte throws if the address is missing a numeric value or lies
                    // outside 0–255.
                    byte slaveAddress = Convert.ToByte(this.DeviceAddress);
                    byte functionCode = ModbusFunctionCode;

                    UnityHeaders.UnitySerializer unitySerializer = new UnityHeaders.UnitySerializer();
                    using (MemoryStream byteStream = unitySerializer.SerializeEntity(message))
                    {
                        if (message is UnityDiscoveryRequest)
                        {
                            // A short 20 ms idle timeout keeps a scan of 32 silent addresses
                            // brief.
                            ModbusReadTimeout = 20;

                            // broadcast the discovery request on the serial line nodes 1-32
                            for (byte address = 1; address <= 32; address++)
                            {
                                try
                                {
                                    // The first slave to answer becomes the receipt, and later
                                    // ones are added to its OtherResponses; a slave that times out
                                    // or sends a bad frame is skipped.
                                    if (response==null)
                                        response = TransmitMessage(byteStream, address, functionCode);
                                    else
                                    response.OtherResponses.Add( TransmitMessage(byteStream, address, functionCode));
                                }
                                catch (TimeoutException) { }      // No device at address
                                catch (InvalidDataException) { }      // No device at address
                            }

                        }
                        else
                        {
                            // Non-discovery requests wait up to 500 ms of silence for the single
                            // addressed slave.
                            this.ModbusReadTimeout = 500;
                            int maxMessageSize = 251;
                            // Object updates larger than 251 bytes are sent as segments, keeping
                            // only the last segment's receipt.
                            if (byteStream.Length > maxMessageSize && message is UnityObjectUpdateRequest)
                            {
                                List<MemoryStream> segments = UnityHeaders.UnitySerializer.CreateSegmentedUpdate(byteStream, maxMessageSize);
                                foreach (MemoryStream segment in segments)
                                    response = TransmitMessage(segment, slaveAddress, functionCode);
                            }
                            else response = TransmitMessage(byteStream, slaveAddress, functionCode);

                            if (response is UnityHeaders.UnityObjectResponse)
                            {
                                // If the object reply needs more segments, each follow-up request
                                // is sent and its reply gathered by the accumulator.
                                var segmentRequests = UnityHeaders.UnitySerializer.CreateSegmentObjectRequests(response as Unity.UnityHeaders.UnityObjectResponse, byteStream);
                                if (segmentRequests.Count > 0)
                                {
                                    foreach (var segmentRequest in segmentRequests)
                                        response = TransmitMessage(segmentRequest, slaveAddress, functionCode);

                                    // The combined result is returned directly, without the Status
                                    // assignment below.
                                    return accumulator.GetMultiSegmentResult();
                                }
                            }
                        }

                    }
                    
                    // Closing here is for the normal path; the using block still disposes the port
                    // on every exit.
                    comPort.Close();
                }
                
                // An empty scan or missing reply yields a Failure receipt rather than null.
                if (response != null) response.Status = MessageReceiptStatus.Success;
                else response = new UnityHeaders.UnityMessageReceipt() { Status = MessageReceiptStatus.Failure };
                
                return response;
            }
            
        }

        private UnityHeaders.UnityMessageReceipt TransmitMessage(MemoryStream message, byte slaveAddress, byte functionCode)
        {
            // The Unity bytes become the data of a Modbus request for this slave and function
            // code; GetRequestBytes gives the full frame that is written.
            ModbusRequest masterQuery = new ModbusRequest(slaveAddress, functionCode);
            UnityHeaders.UnitySerializer unitySerializer = new UnityHeaders.UnitySerializer();
            int bytesReceived, position, msgLength;
            byte[] byteBuffer = null;

            masterQuery.MessageBytes = message.ToArray();

            byte[] message2 = masterQuery.GetRequestBytes;
            comPort.Write(message2, 0, message2.Length);

            // The timer restarts whenever bytes arrive, so ModbusReadTimeout limits silence
            // between bytes and not the length of the whole reply.
            DateTime timer = DateTime.Now;
            position = 0;
            msgLength = 0;

            while (true)
            {
                if ((DateTime.Now - timer).TotalMilliseconds > this.ModbusReadTimeout)
                    throw new TimeoutException("Modbus target device failed to reply");

                bytesReceived = comPort.BytesToRead;

                if (bytesReceived > 0)
                {
                    timer = DateTime.Now;
                    // The buffer starts at the size of the first chunk and grows to hold each
                    // later chunk, so no byte read so far is lost.
                    if (byteBuffer == null)
                        byteBuffer = new byte[bytesReceived];
                    else if ((position + bytesReceived) > byteBuffer.Length)
                        Array.Resize(ref byteBuffer, position + bytesReceived);

                    bytesReceived = comPort.Read(byteBuffer, position, bytesReceived);
                    position += bytesReceived;

                    // determine response length from header
                    if (msgLength == 0 && position >= 3)
                    {
                        // Byte 2 is the data byte count; adding the address, function code and
                        // count bytes plus two CRC bytes gives the frame size, so a count of 10
                        // means a 15-byte frame.
                        msgLength = byteBuffer[2] + 5;
                        if (msgLength > byteBuffer.Length)
                        {
                            Array.Resize(ref byteBuffer, msgLength);
                        }
                    }

                    // Address and function code are checked as soon as they arrive, so a reply
                    // from the wrong slave fails early with InvalidDataException.
                    if (position >= 1 && byteBuffer[0] != slaveAddress)
                        throw new InvalidDataException("Modbus response has unexpected address.");

                    if (position >= 2 && byteBuffer[1] != functionCode)
                        throw new InvalidDataException("Modbus response has unexpected function code.");

                    // Reading stops once the whole frame announced in the header is buffered.
                    if (msgLength > 0 && position >= msgLength)
                        break;

                    timer = DateTime.Now;
                }

            }

            // Check CRC
            int length = byteBuffer[2] + 3;
            // For a count of 10, length is 13: the CRC is computed over bytes 0–12 and compared
            // with the two bytes at offset 13.
            byte[] messageBytes = new byte[length];
            Array.Copy(byteBuffer, 0, messageBytes, 0, length);

            if (BitConverter.ToUInt16(byteBuffer, length) != BitConverter.ToUInt16(ModbusUtility.CalculateCrc(messageBytes), 0))
                throw new InvalidDataException("Modbus response failed CRC check.");

            using (var ms1 = new MemoryStream())
            {
                // Only the data bytes after the three header bytes are kept as the Unity payload.
                ms1.Write(messageBytes, 3, length - 3);
                ms1.Position = 0;

                var type = (byte)ms1.ReadByte();
                // A leading object-query type ID sends the payload to the accumulator instead of
                // deserializing it here.
                if (type == UnityObjectResponse.UnityObjectQueryResponseClass.UnityTypeID)
                {
                    return accumulator.AccumulateMultiSegmentMessage(ms1);                    
                }
                else
                {
                    var response = unitySerializer.DeserializeEntity<UnityHeaders.UnityMessageReceipt>(ms1);

                // An empty list lets the discovery scan in OnSendMessage add further responders to
                // this receipt.
                response.OtherResponses = new List<UnityMessageReceipt>();
                    response.Status = MessageReceiptStatus.Success;
                    return response;
                }
            }            
        }

        /// <summary>
        /// Displays the conduit editor.
        /// </summary>
        public void DisplayConduitEditor()
        {
            lock (syncRoot)
            {
                // The editor panel for this ConduitType is shown by the client
                // (ClientService.DisplayConduitEditor); this reloads the settings it saved. The
                // lock keeps a reload from happening during an exchange.
                this.GetComPortConfiguration();
            }
        }

        private void GetComPortConfiguration()
        {
            // Expects port name, baud rate, data bits, parity and stop bits at indexes 0–4; parity
            // and stop bits must be enum member names, and the parse calls throw on anything else.
            PortName = Properties.Settings.Default.SerialConduitSettings[0];
            BaudRate = int.Parse(Properties.Settings.Default.SerialConduitSettings[1]);
            DataBits = int.Parse(Properties.Settings.Default.SerialConduitSettings[2]);
            Parity = (Parity)Enum.Parse(typeof(Parity), Properties.Settings.Default.SerialConduitSettings[3]);
            StopBits = (StopBits)Enum.Parse(typeof(StopBits), Properties.Settings.Default.SerialConduitSettings[4]);
        }
        #endregion
    }
}
