namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter
{
	using System;
	using System.IO;
	using System.IO.Ports;
	using System.Threading;
    using IxtaTix.Core.Framework;
	using IxtaTix.ObjectModel.Framework;
    using IxtaTix.ObjectModel.Framework.Utility;
	using IxtaTix.ObjectModel.Properties;
    using System.Linq;

    /// <summary>
    /// This conduit serializes the outbound message and passes it to the serial port.  It receives the reply from the serial port
    /// and deserializes it into a message receipt.
    /// </summary>
    [CLSCompliant(false)]
    public class SerialCommunicationConduit : CommunicationConduit
	{
        /// <summary>
        /// Static, so every instance shares one port object; each send creates it, opens it and
        /// disposes it again inside the lock.
        /// </summary>
        private static SerialPort comPort;

        /// <summary>
        /// Static lock, so sends from all serial conduit instances take turns on the single
        /// physical port.
        /// </summary>
        private static readonly object syncRoot = new object();

        /// <summary>
        /// Gets the device address.
        /// </summary>
        public override string DeviceAddress => string.Empty;

        //-------------------------------------------------------------------------------------------------
        /// <summary>
        /// Sets the variable that tells us if communications hardware is connected.
        /// </summary>
        protected override void OnUpdateHardwareConnected()
        {
            try
            {
                // The cast throws InvalidCastException when the device answers with another
                // receipt type; the bare catch below handles that.
                var respMessage = (GetHardwareInfoMessageReceipt)this.SendMessage(new GetHardwareInfoMessage());

                this.ConnectedConfigurationInfo.DeviceName = respMessage.ConfigurationInfo.DeviceName;
                this.ConnectedConfigurationInfo.ConfigurationVersion = respMessage.ConfigurationInfo.ConfigurationVersion;
                // The device pads its version strings with NUL characters, so trailing zeros are
                // trimmed before display or comparison.
                this.ConnectedConfigurationInfo.AppVersion = respMessage.ConfigurationInfo.AppVersion.TrimEnd((Char)0);
                this.ConnectedConfigurationInfo.OSVersion = respMessage.ConfigurationInfo.OSVersion.TrimEnd((Char)0);
                if (!string.IsNullOrEmpty(this.ConnectedConfigurationInfo.OSVersion) && this.ConnectedConfigurationInfo.OSVersion.Contains(' '))
                {
                    // Keeps only the text after the last space, e.g. "OS 2.1.0" becomes "2.1.0".
                    this.ConnectedConfigurationInfo.OSVersion = this.ConnectedConfigurationInfo.OSVersion.Substring(
                        this.ConnectedConfigurationInfo.OSVersion.LastIndexOf(' ') + 1);
                }
                this.ConnectedConfigurationInfo.LoaderVersion = respMessage.ConfigurationInfo.LoaderVersion.TrimEnd((Char)0);
                this.ConnectedConfigurationInfo.ScreenInfoData = respMessage.ConfigurationInfo.ScreenInfoData;
                HardwareConnected = true;
            }
            catch (InvalidDataException exc)
            {
                // The failure text goes into DeviceName so the user sees why the connection check
                // failed.
                this.ConnectedConfigurationInfo.DeviceName = exc.Message;
                this.ConnectedConfigurationInfo.ConfigurationVersion = "0.0";
                HardwareConnected = false;
            }
            catch (TimeoutException)
            {
                this.ConnectedConfigurationInfo.DeviceName = "Connection Timeout";
                this.ConnectedConfigurationInfo.ConfigurationVersion = "0.0";
                HardwareConnected = false;
            }
            catch(UnauthorizedAccessException exc)
            {
                this.ConnectedConfigurationInfo.DeviceName = exc.Message;
                this.ConnectedConfigurationInfo.ConfigurationVersion = "0.0";
                HardwareConnected = false;
            }
            catch
            {
                this.ConnectedConfigurationInfo.DeviceName = "Incompatible Document Format";
                this.ConnectedConfigurationInfo.ConfigurationVersion = "0.0";
                // Unlike the other failures, an unrecognised error still reports the hardware as
                // connected, showing the format message as the device name.
                HardwareConnected = true;
            }
        }

        //---------------------------------------------------------------------------------------------------
        /// <summary>
        /// returns the name of this conduit
        /// </summary>
        public override string ToString()
        {
            return "Use Serial Conduit";
        }

        #region ctors

        //---------------------------------------------------------------------------------------------------
        /// <summary>
        /// Initializes a new instance of the SerialCommunicationConduit class
        /// </summary>
        public SerialCommunicationConduit() : base(ConduitTypes.SerialConduit)
		{
			this.ConnectedConfigurationInfo = new ConfigurationInfo
			{
				DeviceName = "Unknown",
				ConfigurationVersion = "0.0"
			};
            // Over the serial link only remote view is supported; diagnostics, software install
            // and backup/restore are turned off.
            this.SupportsRemoteDiagnostics = this.SupportsSoftwareInstall = this.SupportsBackupRestore = false;
            this.SupportsRemoteView = true;
        }

        #endregion

        #region DataTransfer

        //---------------------------------------------------------------------------------------------------
        /// <summary>
        /// OnSendMessage
        /// </summary>
        /// <param name="Message"></param>
        /// <returns></returns>
        protected override MessageReceipt OnSendMessage(Message Message)
		{
			Message message = Message;
            byte[] chunk = null;
			if (message == null)
            {
                throw new ArgumentNullException("message");
            }

            // Settings are read and the port is opened inside the lock, so a second send cannot
            // open the same COM port at the same time.
            lock (syncRoot)
            {
                #region Read and Store COM Settings

                var val0 = Settings.Default.SerialConduitSettings[0];                //Conduit (COM) Port name (text)
                var val1 = Settings.Default.SerialConduitSettings[1];                //BaudRate
                var val2 = Settings.Default.SerialConduitSettings[2];                //Data Size
                var val3 = Settings.Default.SerialConduitSettings[3];                //Parity
                var val4 = Settings.Default.SerialConduitSettings[4];                //StopBits

                // int.Parse and Enum.Parse throw on malformed stored settings before any port is
                // opened; Enum.Parse needs enum names such as "None" or "One".
                int baudRate = int.Parse(val1);
                int dataSize = int.Parse(val2);
                Parity parity = (Parity)Enum.Parse(typeof(Parity), val3);
                StopBits stopBits = (StopBits)Enum.Parse(typeof(StopBits), val4);

                #endregion

                //Serialize the entire message
                var enc = new EntityDataSerializer(SerializerFormats.LargeDeviceFormat);

                // A new port is created and disposed on every message, so the port stays closed
                // between messages.
                using (comPort = new SerialPort(val0, baudRate, parity, dataSize, stopBits))
                {
                    if (!comPort.IsOpen)
                    {
                        comPort.Open();
                        // Waits half a second after opening. Any bytes that arrive in that time
                        // come from another talker on the line, so the send is refused.
                        System.Threading.Thread.Sleep(500);
                        if (comPort.BytesToRead > 0)
                        {
                            throw new InvalidDataException("COM port is busy.  Are PVA gauges configured?");
                        }
                    }

                    //Serialize the message
                    //---------------------

                    byte[] result;
                    using (var ms = enc.SerializeEntity(message))
                    {
                        // Appends a CRC32 to the serialized stream before sending; the reply is
                        // checked against its own CRC below.
                        Crc32.Crc32Stream(ms, true);
                        result = ms.ToArray();
                    }

                    comPort.Write(result, 0, result.Length);

                    //Deserialize the reply message
                    //-----------------------------
                    int bytesRead;
                    // Reply timer. It restarts after every read, so the 500 ms limit applies to
                    // silence between bytes, not to the whole reply.
                    DateTime start = DateTime.Now;

                    int totalBytesRead = 0;
                    int expectedLength = 0;

                    //	Loop until we have what we need
                    while (true)
                    {
                        //	Check for timeout condition
                        if ((DateTime.Now - start).TotalMilliseconds > 500)
                        {
                            throw new TimeoutException("Serial target device failed to reply");
                        }

                        //	Check how many data bytes await
                        bytesRead = comPort.BytesToRead;

                        //	If data waiting
                        if (bytesRead > 0)
                        {
                            //	If this is first data read for this communication
                            //	setup "chunk" to reflect data length of the response.
                            if (chunk == null)
                            {
                                // The buffer first gets the size of whatever is waiting, then
                                // grows as more bytes arrive.
                                chunk = new byte[bytesRead];
                            }
                            else if (totalBytesRead + bytesRead > chunk.Length)
                            {
                                Array.Resize(ref chunk, totalBytesRead + bytesRead);
                            }

                            //	Read data into "chunk" byte array
                            bytesRead = comPort.Read(chunk, totalBytesRead, bytesRead);
                            totalBytesRead += bytesRead;

                            //	If this is the first read
                            //	and we have enough bytes to determine total response length
                            //	then grab official response length from 4-bytes @ index 4.
                            if (expectedLength == 0 && totalBytesRead >= 8)
                            {
                                // Bytes 4-7 of the reply hold its length as a little-endian Int32.
                                // Adding 4 gives the total bytes expected, e.g. a stored 120 means
                                // 124 bytes are read.
                                expectedLength = BitConverter.ToInt32(chunk, 4);

                                //	Increase total byte count by 4 bytes.
                                expectedLength += 4;

                                //	Resize "chunk" array to ensure data read of length expectedLength
                                //	specified in actual read buffer "chunk".
                                if (expectedLength > chunk.Length)
                                {
                                    // Grows the buffer to the full expected size early, so later
                                    // reads never need to resize it.
                                    Array.Resize(ref chunk, expectedLength);
                                }
                            }

                            //	If this is NOT the first read of this response
                            //	and the chunk length has accumulated to the expectedLength
                            //	then we are done, BREAK
                            if (expectedLength > 0 && totalBytesRead >= expectedLength)
                            {
                                // Stops as soon as the declared length has arrived; reading stops
                                // before fewer than 8 bytes can end the loop.
                                break;
                            }

                            //	Refresh the timer
                            start = DateTime.Now;
                        }
                    }

                    // Closes the port before the CRC check and deserialisation, so a bad reply
                    // still frees the port.
                    comPort.Close();
                }

                //	Verify the packet is good
                using (var rawPacket = new MemoryStream(chunk))
                {
                    // The reply must pass the CRC check before it is deserialized; on failure an
                    // InvalidDataException is thrown.
                    var crc32ValidData = Core.Framework.Crc32.VerifyCrc32Stream(rawPacket, true);
                    if (!crc32ValidData)
                    {
                        throw new InvalidDataException("Download Failed CRC check");
                    }
                }

                using (var memstream = new MemoryStream(chunk))
                {
                    var messageReceipt = enc.DeserializeEntity<MessageReceipt>(memstream);
                    // A null receipt or a Failure status both turn into an InvalidDataException,
                    // so callers only ever get successful receipts.
                    if (messageReceipt == null || messageReceipt.Status == MessageReceiptStatus.Failure)
                    {
                        throw new InvalidDataException("Download Status is Failure");
                    }

                    return messageReceipt;
                }
            }
		}

		#endregion

		#region IConduit Members

        //-------------------------------------------------------------------------------
        /// <summary>
        /// Pops the editor for this conduit's configuration
        /// </summary>
        public void DisplayConduitEditor()
		{
			//This is currently no editor
		}

		#endregion
	}
}
