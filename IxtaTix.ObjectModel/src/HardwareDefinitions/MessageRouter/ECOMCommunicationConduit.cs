using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using IxtaTix.ObjectModel.Framework;
using System.IO.Ports;

using IxtaTix.ObjectModel.Framework.Utility.ECOM;
using IxtaTix.ObjectModel.Framework.Utility;


namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter
{
    /// <summary>
    /// Communication conduit that talks to the device over a CAN bus through an ECOM adapter.
    /// </summary>
    [CLSCompliant(false)]
    public class ECOMCommunicationConduit : CommunicationConduit
    {
        /// <summary>
        /// Holds the destination taken from the last announce packet (type 236), so the following
        /// continuation packets (type 235) can be matched to it.
        /// </summary>
        private uint broadcastPgn { get; set; }

        private object syncRoot = new object();
        private UIntPtr ecomHandle;
        private ECOMCommunicationSettings settings;

        public int DefaultTimeoutMilliseconds { get; set; }

        public override string DeviceAddress
        {
            get  
            {
                // The stored CAN address must parse as a byte (0-255); anything else throws here
                // and everywhere DeviceAddress is used.
                return Convert.ToByte(this.settings.CANAddress).ToString();
            }
        }

        /// <summary>
        /// The receive filter compares a packet's 16-bit destination/source field against this
        /// value.
        /// </summary>
        public ushort FilterPGN { get; set; } //Only responses that match this PGN will be accepted

        //-------------------------------------------------------------------------------------------------
        /// <summary>
        /// Sets the variable that tells us if communications hardware is connected.
        /// </summary>
        protected override void OnUpdateHardwareConnected()
        {
            try 
            {
                // Turns progress display off during the identity probe so the short request does
                // not flash the progress bar; it is turned back on only when the request succeeds.
                this.IsDisplayStatus = false;

                var respMessage = (GetHardwareInfoMessageReceipt) this.SendMessage(new GetHardwareInfoMessage());

                this.IsDisplayStatus = true;

                this.ConnectedConfigurationInfo.DeviceName = respMessage.ConfigurationInfo.DeviceName;
                this.ConnectedConfigurationInfo.ConfigurationVersion = respMessage.ConfigurationInfo.ConfigurationVersion;
                this.ConnectedConfigurationInfo.AppVersion = respMessage.ConfigurationInfo.AppVersion.TrimEnd((Char)0);
                this.ConnectedConfigurationInfo.OSVersion = respMessage.ConfigurationInfo.OSVersion.TrimEnd((Char)0);
                if (!string.IsNullOrEmpty(this.ConnectedConfigurationInfo.OSVersion) && this.ConnectedConfigurationInfo.OSVersion.Contains(' '))
                {
                    this.ConnectedConfigurationInfo.OSVersion = this.ConnectedConfigurationInfo.OSVersion.Substring(this.ConnectedConfigurationInfo.OSVersion.LastIndexOf(' ') + 1);
                }
                this.ConnectedConfigurationInfo.LoaderVersion = respMessage.ConfigurationInfo.LoaderVersion.TrimEnd((Char)0);
                this.ConnectedConfigurationInfo.ScreenInfoData = respMessage.ConfigurationInfo.ScreenInfoData;
                // Only this conduit copies the unique identifier from the reply.
                this.ConnectedConfigurationInfo.UniqueIdentifier = respMessage.ConfigurationInfo.UniqueIdentifier;
                HardwareConnected = true;
            }
            catch (DllNotFoundException) 
            {
                this.ConnectedConfigurationInfo.DeviceName = "ECOM DLL not loaded";
                this.ConnectedConfigurationInfo.ConfigurationVersion = "0.0";
                HardwareConnected = false;
            }
            catch (InvalidOperationException exc)
            {
                this.ConnectedConfigurationInfo.DeviceName = exc.Message;
                this.ConnectedConfigurationInfo.ConfigurationVersion = "0.0";
                HardwareConnected = false;
            }
            catch (InvalidDataException exc)
            {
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
            catch 
            {
                this.ConnectedConfigurationInfo.DeviceName = "Incompatible Document Format";
                this.ConnectedConfigurationInfo.ConfigurationVersion = "0.0";
                // Unlike the serial conduit, an unrecognised error here marks the hardware as not
                // connected.
                HardwareConnected = false;
            }
        }

        protected bool IsDisplayStatus {get;set;}

        /// <summary>
        /// The ECOM driver needs a "setup" value that may be specified
        /// by derived classes.
        /// </summary>
        public virtual Byte SetupProperty
        {
            // Sent to CANSetupDevice after every open; derived classes override it to change the
            // driver setup.
            get { return 0; }
        }

        //---------------------------------------------------------------------------------------------------
        /// <summary>
        /// returns the name of this conduit
        /// </summary>
        public override string ToString()
        {
            return "Use ECOM Conduit";
        }

        #region ctors

        //-------------------------------------------------------------------------------------------------
        /// <summary>
        /// Initializes a new instance of the ECOMCommunicationConduit class
        /// </summary>
        public ECOMCommunicationConduit() : base(ConduitTypes.EComConduit)
        {
            this.settings = new ECOMCommunicationSettings();
            this.IsDisplayStatus = true;
            this.ConnectedConfigurationInfo = new ConfigurationInfo
            {
                DeviceName = "Unknown",
                ConfigurationVersion = "0.0"
            };
            // Default receive timeout for each reply packet. Receive always waits at least 1000
            // ms, whatever value is set here.
            this.DefaultTimeoutMilliseconds = 10000; //Default Global Timeout to 10sec.
            // 65520 is 0xFFF0: the high byte must be 0xFF for packets to pass the filter, and the
            // low byte 0xF0 is also used to rebuild broadcast destinations.
            this.FilterPGN = 65520;    //Initial PacketFilter.
            this.SupportsRemoteDiagnostics = 
                this.SupportsSoftwareInstall = 
                this.SupportsBackupRestore = true;
            this.SupportsRemoteView = false;
        }

        #endregion

        /// <summary>
        /// Sends a message synchronously and returns the corresponding message receipt.
        /// </summary>
        /// <param name="Message">The message to be sent</param>
        /// <returns>The response from the device if one is reseived.</returns>
        protected override MessageReceipt OnSendMessage(Message Message)
        {
            Message message = Message;
            try
            {
                if (message is GetScreenShotMessage)
                {
                    // Screen shots and key presses are refused before the adapter is opened; a
                    // non-press key message gets a Failure receipt without anything being sent.
                    throw new IxtaTixException("The currently selected communication conduit does not support screen shots.  Try changing the conduit on the Configuration page.");
                }
                else if (message is KeyPressMessage)
                {
                    var holdKeyMsg = message as KeyPressMessage;

                    if (holdKeyMsg.KeyPressType == KeyPressTypes.Press)
                    {
                        throw new IxtaTixException("The currently selected communication conduit does not support key presses.  Try changing the conduit on the Configuration page.");
                    }
                    else
                    {
                        return new KeyPressMessageReceipt
                        {
                            Status = MessageReceiptStatus.Failure
                        };
                    }
                }

                lock (syncRoot)
                {
                    Byte status = 0;

                    //Find the defined destination and make sure it matches the convention that this Conduit expects
                    CANSetupData canConfigurationValues = ConfigurationService.CurrentConfiguration.ConfigurationInformation.CANSetupData;
                    UInt16 destinationAddress = 0;
                    if (canConfigurationValues != null)
                    {
                        destinationAddress = Convert.ToUInt16(canConfigurationValues.CCPStationAddress);
                    }
                    
                    //Boiler plate null message check
                    if (message == null)
                    {
                        throw new ArgumentNullException("message");
                    }

                    UInt32 serialNumberUInt32 = Convert.ToUInt32(this.settings.SerialNumber);
                    // The adapter is opened for every message and closed in the finally below, so
                    // no handle stays open between messages.
                    ecomHandle = ECOMLibrary.CANOpen(serialNumberUInt32,
                        this.settings.GetBaudrateEnum(),
                        ref status);

                    //Was DLL open successful?
                    if (status != (Byte)ECOMError.ECOM_ERR_NONE)
                    {
                        StringBuilder sb = new StringBuilder(400);

                        ECOMLibrary.GetFriendlyErrorMessage(status,
                            sb,
                            400);

                        throw new InvalidOperationException(sb.ToString());
                    }

                    // Channel setup must happen after a successful open and before any transmit or
                    // receive uses the handle.
                    ECOMLibrary.CANSetupDevice(ecomHandle, 0, this.SetupProperty);

                    try
                    {
                        IEntitySerializer serializer;
                        MemoryStream dataStream;
                        PrepareData(message, out serializer, out dataStream);

                        return SendMessageCore(message, serializer, dataStream);
                    }
                    catch
                    {
                        throw;
                    }
                    finally
                    {
                        ECOMLibrary.CloseDevice(ecomHandle);
                    }
                }
            }
            catch (DllNotFoundException)
            {
                Console.WriteLine("ECOM DLL not loaded");
                throw;
            }
            catch (InvalidOperationException exc)
            {
                if (exc.Message != null)
                {
                    Console.WriteLine(exc.Message);
                }
                throw;
            }
            catch (InvalidDataException exc)
            {
                if (exc.Message != null)
                {
                    Console.WriteLine(exc.Message);
                }
                throw;
            }
            catch (TimeoutException)
            {
                Console.WriteLine("Connection Timeout");
                throw;
            }
            catch (IxtaTixException exc)
            {
                if (exc.Message != null)
                {
                    Console.WriteLine(exc.Message);
                }
                // Rethrowing the caught object resets its stack trace, unlike the bare throws used
                // elsewhere.
                throw exc;
            }
            catch
            {
                Console.WriteLine("Incompatible Document Format");
                throw;
            }
        }



        /// <summary>
        /// Sends a message synchronously and returns the corresponding message receipt.
        /// </summary>
        /// <param name="message">Message to be sent.</param>
        /// <param name="serializer">Serializer to use.</param>
        /// <param name="dataToTransmit">Actual data to transmit.</param>
        /// <returns>Message receipt</returns>
        protected virtual MessageReceipt SendMessageCore(Message message, IEntitySerializer serializer, MemoryStream dataToTransmit)
        {
            // The context splits the serialized data into CAN packets and collects the replies;
            // each loop pass handles one step of work items until the context reports the work is
            // complete.
            using (var context = new CANManager.CANProcessContext(message, dataToTransmit))
            {
                //while there is work to be done loop
                while (!context.WorkComplete)
                {
                    //get the new command messages
                    string errorMsg = null;

                    errorMsg = ExecuteStep(context, this.DefaultTimeoutMilliseconds);

                    if (errorMsg != null)
                    {
                        // A failed check on any step ends the whole exchange; the context's error
                        // text becomes an InvalidDataException message.
                        throw new InvalidDataException(errorMsg);
                    }

                    context.MoveNext();
                }

                MessageReceipt messageReceipt = TranslateMessage(context);

                if (messageReceipt == null || messageReceipt.Status == MessageReceiptStatus.Failure)
                {
                    throw new InvalidDataException("Download Status is Failure");
                }
                    
                return messageReceipt;
            }
        }

        protected virtual MessageReceipt TranslateMessage(CANManager.CANProcessContext context)
        {
            var serializer = new EntityDataSerializer(SerializerFormats.LargeDeviceFormat);
            // Only the first received message is deserialized into the receipt.
            return serializer.DeserializeEntity<MessageReceipt>(context.ReceiveMessages[0]);
        }

        /// <summary>
        /// Prepare data for transmission.
        /// </summary>
        /// <param name="message">Message to be processed.</param>
        /// <param name="serializer">Serializer to setup.</param>
        /// <param name="dataToTransmit">Data to transmit.</param>
        protected virtual void PrepareData(Message message, out IEntitySerializer serializer, out MemoryStream dataToTransmit)
        {
            serializer = new EntityDataSerializer(SerializerFormats.LargeDeviceFormat);

            //Serialize the message
            dataToTransmit = serializer.SerializeEntity(message);
        }

        /// <summary>
        /// Sends the current work items of the context to the destination and awaits the replies.
        /// </summary>
        /// <param name="context">The context holding the messages to send.</param>
        /// <returns>The error text if a reply could not be verified; otherwise null.</returns>
        [CLSCompliant(false)]
        protected virtual string ExecuteStep(CANManager.CANProcessContext context, int defaultTimeout)
        {
            // Sliding window: at most QueueSize packets can be waiting for a reply. When the
            // window is full or nothing is left to send, the code reads one reply, and every reply
            // must pass VerifyWorkItem.
            Queue<CANManager.EFFMessage> txMessages = new Queue<CANManager.EFFMessage>(context.GetWorkItems());

            int numPackets = 0;
            int numTransmitPackets = txMessages.Count;
            int displayedStatusPercent = 0;

            do
            {

                if (numPackets < context.QueueSize && txMessages.Count > 0)
                {
                    CANManager.EFFMessage canMessage = txMessages.Dequeue();
                    Transmit(canMessage, false);
                    numPackets++;
                }
                else    //We've reached a limit on message transmissions (or there is nothing to transmit).  It is time to "receive".
                {
                    //If the queue is full, or we have transmitted all messages, wait for a response
                    CANManager.EFFMessage response = Receive(defaultTimeout);
                    if (!context.VerifyWorkItem(response))
                    {
                        return context.ErrorText;   //Just stop everything - this is a fatal error
                    }
                    // Each verified reply frees one slot in the window. The loop ends once
                    // everything has been sent and every reply has been received.
                    numPackets--;

                    //Real time progress update
                    if (numTransmitPackets > 100) //so we update only on really lengthy transmissions.
                    {
                        // Progress counts packets sent, not replies confirmed. For example, with
                        // 400 packets and 100 left to send, it shows 75.
                        int percent = (int)(100f * ((float)(numTransmitPackets - txMessages.Count) / numTransmitPackets));
                        // Only even percentages that have changed are shown, because each status
                        // update slows the transfer.
                        if (percent != displayedStatusPercent && percent % 2 == 0)    //skips some because the display is noticably slowing the algorithm
                        {
                            displayedStatusPercent = percent;
                            DisplayStatus(displayedStatusPercent, "Loading Data");
                        }
                    }
                }
            } while (txMessages.Count > 0 || numPackets > 0);

            return null;
        }

        //-------------------------------------------------------------------------------
        /// <summary>
        /// Pops the editor for this conduit's configuration
        /// </summary>
        public void DisplayConduitEditor()
        {
            // Refreshes the list of adapter serial numbers before the editor opens, so the editor
            // shows the adapters that are plugged in now.
            ECOMCommunicationSettings.GetSerialNumbers();

            Cursor.Current = Cursors.WaitCursor;

            lock (this.syncRoot)
            {
                // The editor panel for this ConduitType is shown by the client (ClientService.DisplayConduitEditor).
            }

            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Deliver the serial number for the CAN Communications (and any others, later).
        /// </summary>
        /// <param name="parameters">New parameters to set.</param>
        public override void SetupParameters(Dictionary<string, string> parameters)
        {
            Arg.ValidateNotNull("parameters", parameters);

            string busBitRate = string.Empty;
            string serialNumber = string.Empty;
            string canAddress = string.Empty;

            parameters.TryGetValue("BusBitRate", out busBitRate);
            parameters.TryGetValue("SerialNumber", out serialNumber);
            parameters.TryGetValue("CanAddress", out canAddress);

            if (!String.IsNullOrEmpty(busBitRate))
            {
                // Any rate other than the four the driver supports is ignored and the old setting
                // is kept; empty or missing values never overwrite stored settings.
                if (busBitRate == "125 Kbps" || busBitRate == "250 Kbps" || busBitRate == "500 Kbps" || busBitRate == "1 Mbps")
                {
                    this.settings.Budrate = busBitRate;
                }
            }

            if (!String.IsNullOrEmpty(serialNumber))
            {
                this.settings.SerialNumber = serialNumber;
            }

            if (!String.IsNullOrEmpty(canAddress))
            {
                this.settings.CANAddress = canAddress.ToString();
            }
        }

        /// <summary>
        /// Transmit an outgoing message.
        /// </summary>
        /// <param name="txMessage">The messages to transmit.</param>
        /// <param name="updateDestinationAddress">Whether or not to update the destination address.</param>
        public void Transmit(CANManager.EFFMessage txMessage, bool updateDestinationAddress)
        {
            if (ConfigurationService.CurrentConfiguration == null)
            {
                IxtaTixException pve = new IxtaTixException(" closed? ");
                throw pve;
            }
            else
            {
                if (updateDestinationAddress)
                {
                    uint newestDestination = Convert.ToUInt32(this.DeviceAddress);
                    // The destination address is shifted into bits 8-15 and ORed with the ID; bits
                    // already set there are not cleared first.
                    newestDestination = newestDestination << 8;

                    txMessage.ID = txMessage.ID | newestDestination;
                }
                Byte driverReturn = ECOMLibrary.CANTransmitMessageEx(ecomHandle, ref txMessage);

                if (driverReturn != (Byte)ECOMError.ECOM_ERR_NONE)
                {
                    StringBuilder sb = new StringBuilder(400);

                    ECOMLibrary.GetFriendlyErrorMessage(driverReturn,
                        sb,
                        400);
                    InvalidOperationException ioe = new InvalidOperationException(sb.ToString());

                    throw ioe;
                }
            }
        }

        /// <summary>
        /// Receive an incoming message
        /// </summary>
        /// <param name="msTimeOut">Receive timeout in ms</param>
        /// <returns></returns>
        public CANManager.EFFMessage Receive(int msTimeOut)
        {
            Byte driverReturn;
            CANManager.EFFMessage incomingCANMessage = new CANManager.EFFMessage();
            DateTime start = DateTime.Now;
            while (true)
            {
                if (ConfigurationService.CurrentConfiguration == null)
                {
                    IxtaTixException pve = new IxtaTixException(" closed? ");
                    throw pve;
                }
                else
                {
                    driverReturn = ECOMLibrary.CANReceiveMessageEx(ecomHandle, ref incomingCANMessage);
                    // The driver's "no message waiting" code. The code keeps polling every 1 ms
                    // and only times out after both msTimeOut and 1000 ms have passed.
                    if (driverReturn == 136)
                    {
                        TimeSpan totalReceiveTime = DateTime.Now - start;
                        if ((totalReceiveTime.TotalMilliseconds > msTimeOut) && (totalReceiveTime.TotalMilliseconds > 1000))
                        {
                            throw new TimeoutException("CAN target device failed to reply");
                        }
                        else
                        {
                            System.Threading.Thread.Sleep(1);
                        }
                    }
                    else
                    {
                        if (driverReturn != (Byte)ECOMError.ECOM_ERR_NONE)
                        {
                            StringBuilder sb = new StringBuilder(400);

                            ECOMLibrary.GetFriendlyErrorMessage(driverReturn,
                                sb,
                                400);
                            InvalidOperationException ioe = new InvalidOperationException(sb.ToString());
                            throw ioe;
                        }
                        // Packets that fail the address filter are dropped and the wait continues,
                        // still timed from the same start.
                        if (!ReceiveFilterSkipPacket(incomingCANMessage))
                        {
                            break;  //We have a message that we want.  Return it.  Otherwise, throw away the packet contents and start listening again
                        }
                    }
                }
            }

            return incomingCANMessage;
        }

        protected virtual bool ReceiveFilterSkipPacket(CANManager.EFFMessage message)
        {
            string sourceAddress = this.DeviceAddress;

            UInt32 sa = Convert.ToUInt32(sourceAddress);
            UInt32 pgn = this.FilterPGN;

            // The low byte of the 29-bit ID is compared with our own address; the next 16 bits
            // hold the type/destination field.
            UInt32 destinationSourcePriorityValue = message.ID & 0x000000ff;
            UInt32 destinationSource = (message.ID >> 8) & 0x0000ffff;
            if (destinationSource >> 8 == 236u)
            {//Upstream global (broadcast) messages will be converted to the destination address (last 3 bytes without control byte)
                // For a 236 announce packet, data bytes 6-7 are read little-endian as the real
                // destination, and the low byte of FilterPGN is ORed in.
                destinationSource = BitConverter.ToUInt16(new byte[] { message.data6, message.data7 }, 0);
                destinationSource |= this.FilterPGN & 0x000000ffu;   //include the priority and control byte from the filter destination
                // Only an announcement from the target source replaces it (the address rule below).
                if (destinationSourcePriorityValue == sa || sa == 0xff)
                    this.broadcastPgn = destinationSource;
            }
            else if (destinationSource >> 8 == 235u)
            {//... continued upstream global (broadcast) messages will be converted to the destination address
                destinationSource = this.broadcastPgn;
            }

            // An address of 0xFF accepts packets from any source.
            if (destinationSourcePriorityValue != sa && sa != 0xff)
            {//It is not addressed to me (me, meaning the value preceeding the last byte)
                return true;
            }
            // Continuation packets (type 235) always pass this check, because their destination
            // comes from the last announce packet.
            if (destinationSource != pgn && destinationSource >> 8 != 235u)
            {//It is not a 29-bit message or it was not destined to the unique address (FilterPGN)
                return true;
            }
            return false;
        }

        /// <summary>
        /// Update progress, can be called from different conduits.
        /// </summary>
        /// <param name="percent">Percent completed.</param>
        /// <param name="statusMessage">Message describing task.</param>
        public void DisplayStatus(int percent, string statusMessage)
        {
            // notify the progress bar
            if (this.IsDisplayStatus)
            {
                ConfigurationService.DisplayStatus(percent, statusMessage);
            }
        }
    }

    /// <summary>
    /// wraps up the configuration settings
    /// </summary>
    public class ECOMCommunicationSettings
    {
        /// <summary>
        /// baudrate index into HardwareDefinitions.Properties.Settings Default.ECOMConduitSettings collection
        /// </summary>
        public string Budrate
        {
            get
            {
                // All three adapter settings live in one string collection: index 0 is the serial
                // number, 1 the CAN address, 2 the bit rate. Changes are saved only when Save() is
                // called.
                return Properties.Settings.Default.ECOMConduitSettings[2];
            }
            set
            {
                Properties.Settings.Default.ECOMConduitSettings[2] = value;
            }
        }

        /// <summary>
        /// Serial Number index into HardwareDefinitions.Properties.Settings Default.ECOMConduitSettings collection
        /// </summary>
        public string SerialNumber
        {
            get
            {
                return Properties.Settings.Default.ECOMConduitSettings[0];
            }
            set
            {
                Properties.Settings.Default.ECOMConduitSettings[0] = value;
            }
        }

        /// <summary>
        /// CAN address index into HardwareDefinitions.Properties.Settings Default.ECOMConduitSettings collection
        /// </summary>
        public string CANAddress
        {
            get
            {
                return Properties.Settings.Default.ECOMConduitSettings[1];

            }
            set
            {
                Properties.Settings.Default.ECOMConduitSettings[1] = value;
            }
        }

        /// <summary>
        /// CCP station address of the current configuration
        /// </summary>
        public string StationAddress 
        {
            get
            {
                return ConfigurationService.CurrentConfiguration.ConfigurationInformation.CANSetupData.CCPStationAddress;
            }
            set
            {
                ConfigurationService.CurrentConfiguration.ConfigurationInformation.CANSetupData.CCPStationAddress = value;
            } 
        }

        public List<string> AvaliableSerialNumbers
        {
            get
            {
                // Filled by GetSerialNumbers; the first entry is always "0".
                return (from string item in Properties.Settings.Default.ECOMConduitAvaliableSerialNumbers
                        select item).ToList();
            }
        }

        private List<string> rates = new List<string>();

        public List<string> AvaliableBitRates
        {
            get
            {
                return this.rates;
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public ECOMCommunicationSettings()
        {
            this.rates.Add("125 Kbps");
            this.rates.Add("250 Kbps");
            this.rates.Add("500 Kbps");
            this.rates.Add("1 Mbps");
        }

        /// <summary>
        /// Fill list with valid ECOM serial numbers.
        /// </summary>
        public static bool GetSerialNumbers()
        {
            Properties.Settings.Default.ECOMConduitAvaliableSerialNumbers.Clear();
            // "0" is always added first, so a count above 1 means at least one real adapter was
            // found.
            Properties.Settings.Default.ECOMConduitAvaliableSerialNumbers.Add("0");
            try
            {
                //Update the list of avaliable serial number
                DeviceInfo info = new DeviceInfo();
                UIntPtr searchHandle = ECOMLibrary.StartDeviceSearch(135);
                // Devices are listed until the driver returns anything other than no-error; the
                // search handle is closed unless the DLL fails to load.
                while (ECOMLibrary.FindNextDevice(searchHandle, ref info) == (Byte)ECOMError.ECOM_ERR_NONE)
                {
                    Properties.Settings.Default.ECOMConduitAvaliableSerialNumbers.Add(info.SerialNumber.ToString());
                }
                ECOMLibrary.CloseDeviceSearch(searchHandle);
            }
            catch (DllNotFoundException)
            {
                //There are no ECOM Serial Numbers avaliable
            }

            if (Properties.Settings.Default.ECOMConduitAvaliableSerialNumbers.Count > 1)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Convert the text baudrate into the Byte expected by ECOM.
        /// </summary>
        /// <returns>Byte.</returns>
        public byte GetBaudrateEnum()
        {
            switch (Budrate)
            {
                case "125 Kbps":
                    return (byte)BaudRate.BR_125K;

                case "250 Kbps":
                    return (byte)BaudRate.BR_250K;

                case "500 Kbps":
                    return (byte)BaudRate.BR_500K;

                case "1 Mbps":
                    return (byte)BaudRate.BR_1M;

                default:
                    // An unrecognised or empty stored rate falls back to 250 Kbps.
                    return (byte)BaudRate.BR_250K;
            }
        }

        /// <summary>
        /// save this configuration
        /// </summary>
        public void Save()
        {
            Properties.Settings.Default.Save();
        }
    }






}
