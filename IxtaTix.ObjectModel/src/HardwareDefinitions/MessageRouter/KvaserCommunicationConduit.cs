using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Canlib;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Utility;
using IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter.CANManager;
using IxtaTix.ObjectModel.Properties;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter
{
    /// <summary>
    /// Contains information and methods to allow for communication with Kvaser.  
    /// </summary>
    [CLSCompliant(false)]
    public class KvaserCommunicationConduit : CommunicationConduit
    {
        /// <summary>
        /// Canlib channel handle, reassigned on every OnSendMessage and shared by Transmit and
        /// Receive, so those two are only valid while a send holds syncRoot and the bus is on.
        /// </summary>
        int handle = 0;

        public KvaserCommunicationSettings Settings { get; set; }

        /// <summary>
        /// Last PGN announced by a connection-management frame (PF 236); reused to tag the
        /// following data-transfer frames (PF 235), which carry no PGN of their own.
        /// </summary>
        uint broadcastPgn { get; set; }

        /// <summary>
        /// Defines the number of milliseconds between CAN packets before assuming a timeout has occured (this is not a disconnect)
        /// </summary>
        public int DefaultTimeoutMilliseconds { get; set; }

        /// <summary>
        /// Overrides base to return the vale of the SAE J1939 broadcast address.
        /// </summary>
        public override string DeviceAddress
        {
            // Fixed at 255, so ReceiveFilterSkipPacket never rejects on address and Transmit with
            // updateDestinationAddress ORs 0xFF00 into the ID.
            get { return "255"; }
        }

        /// <summary>
        /// Defines what the upper 16 bits of the CAN ID should be for data filtering.
        /// </summary>
        public ushort FilterPGN { get; set; }

        /// <summary>
        /// Checks to see if a connection can be made.
        /// </summary>
        protected override void OnUpdateHardwareConnected()
        {
            // IsDisplayStatus is cleared first so the progress indicator does not flicker during
            // this probe; the finally block restores it on every exit path.
            try
            {
                //clear status display panel indicator
                IsDisplayStatus = false;

                //create the message
                GetHardwareInfoMessage lMessage = new GetHardwareInfoMessage();

                // attempt to sendmessage, status indicator off to prevent flutter
                GetHardwareInfoMessageReceipt receipt = SendMessage(lMessage) as GetHardwareInfoMessageReceipt;

                // restore status indicator 
                IsDisplayStatus = true;

                // A null receipt (wrong reply type) throws NullReferenceException here, which
                // lands in the bare catch and reports "Incompatible Document Format".
                ConnectedConfigurationInfo.DeviceName = receipt.ConfigurationInfo.DeviceName;
                ConnectedConfigurationInfo.ConfigurationVersion = receipt.ConfigurationInfo.ConfigurationVersion;
                ConnectedConfigurationInfo.AppVersion = receipt.ConfigurationInfo.AppVersion.TrimEnd('\0');
                ConnectedConfigurationInfo.OSVersion = receipt.ConfigurationInfo.OSVersion.TrimEnd('\0');
                if (!string.IsNullOrEmpty(ConnectedConfigurationInfo.OSVersion) && ConnectedConfigurationInfo.OSVersion.Contains(' '))
                {
                    // Keeps only the last space-separated token, e.g. "OS v 2.1.0" becomes
                    // "2.1.0".
                    ConnectedConfigurationInfo.OSVersion = ConnectedConfigurationInfo.OSVersion.Substring(ConnectedConfigurationInfo.OSVersion.LastIndexOf(' ') + 1);
                }
                ConnectedConfigurationInfo.LoaderVersion = receipt.ConfigurationInfo.LoaderVersion.TrimEnd('\0');
                ConnectedConfigurationInfo.ScreenInfoData = receipt.ConfigurationInfo.ScreenInfoData;
                ConnectedConfigurationInfo.UniqueIdentifier = receipt.ConfigurationInfo.UniqueIdentifier;

                HardwareConnected = true;
            }
            catch (DllNotFoundException)
            {
                // Every failure path sets a readable DeviceName and version "0.0" so the UI shows
                // why no hardware was found.
                ConnectedConfigurationInfo.DeviceName = "Sauer Danfoss DLL not loaded";
                ConnectedConfigurationInfo.ConfigurationVersion = "0.0";

                HardwareConnected = false;
            }
            catch (InvalidOperationException exc)
            {
                ConnectedConfigurationInfo.DeviceName = exc.Message;
                ConnectedConfigurationInfo.ConfigurationVersion = "0.0";

                HardwareConnected = false;
            }
            catch (InvalidDataException exc)
            {
                ConnectedConfigurationInfo.DeviceName = exc.Message;
                ConnectedConfigurationInfo.ConfigurationVersion = "0.0";

                HardwareConnected = false;
            }
            catch (TimeoutException)
            {
                ConnectedConfigurationInfo.DeviceName = "Connection Timeout";
                ConnectedConfigurationInfo.ConfigurationVersion = "0.0";

                HardwareConnected = false;
            }
            catch 
            {
                ConnectedConfigurationInfo.DeviceName = "Incompatible Document Format";
                ConnectedConfigurationInfo.ConfigurationVersion = "0.0";

                HardwareConnected = false;
            }
            finally
            {
                // restore status indicator also when the connection attempt failed
                IsDisplayStatus = true;
            }
        }

        /// <summary>
        /// This property allows the LongRunningOperation to update the status indicator
        /// except when the same status indicator is being displayed for 
        /// dialup synchronization
        /// </summary>
        protected bool IsDisplayStatus { get; set; }

        /// <summary>
        /// Method that returns a string explanation.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return "Use Sauer Danfoss Conduit";
        }

        /// <summary>
        /// Default Constructor
        /// </summary>
        public KvaserCommunicationConduit() : base(ConduitTypes.KvaserConduit)
        {
            IsDisplayStatus = true;
            ConnectedConfigurationInfo = new ConfigurationInfo();
            ConnectedConfigurationInfo.DeviceName = "Unknown";
            ConnectedConfigurationInfo.ConfigurationVersion = "0.0";
            DefaultTimeoutMilliseconds = 10000;
            FilterPGN = 0xFFF0;
            SupportsRemoteDiagnostics = SupportsSoftwareInstall = true;
            SupportsBackupRestore = true;
            SupportsRemoteView = false;
            Settings = new KvaserCommunicationSettings();
        }

        private object syncRoot = new object();

        /// <summary>
        /// Handles the actual call to the conduit to send the message and returns whatever is returned
        /// in the method.
        /// </summary>
        /// <param name="Message">The conduit.</param>
        /// <returns></returns>
        protected override MessageReceipt OnSendMessage(Message Message)
        {
            // Message is a non-nullable alias; the null check is only reached after the type tests
            // below, which are false for null.
            var message = Message;  // to avoid hundreds of changes to the code below.

            try
            {
                if (message is GetScreenShotMessage)
                {
                    throw new IxtaTixException("The currently selected communication conduit does not support screen shots.  Try changing the conduit on the Configuration page.");
                }
                else if (message is KeyPressMessage)
                {
                    // Key presses are rejected, but releases return a Failure receipt instead of
                    // throwing so release handling does not surface an error.
                    if ((message as KeyPressMessage).KeyPressType == KeyPressTypes.Press)
                    {
                        throw new IxtaTixException("The currently selected communication conduit does not support key presses.  Try changing the conduit on the Configuration page.");
                    }
                    else
                    {
                        return new KeyPressMessageReceipt() { Status = MessageReceiptStatus.Failure };
                    }
                }

                // Serializes all sends on this instance because the channel is opened, used and
                // closed around one shared handle field.
                lock (syncRoot)
                {
                    if (message == null)
                    {
                        throw new ArgumentNullException("message");
                    }

                    // ChannelNumber is a persisted string; a non-numeric value throws
                    // FormatException, which the outer bare catch reports as "Incompatible
                    // Document Format".
                    int channel = Convert.ToInt32(Settings.ChannelNumber);

                    CanlibAPI.canInitializeLibrary();

                    // Open a handle on the channel (open flags 0x10)

                    handle = CanlibAPI.canOpenChannel(channel, 16);
                    // canOpenChannel returns either a handle or a negative canStatus, so casting
                    // it lets CheckStatus reject failures before the handle is used.
                    CheckStatus((CanlibAPI.canStatus)handle);

                    // Setup the baudrate etc, using the predefined constant BITRATE_250K.

                    CheckStatus(CanlibAPI.canSetBusParams(handle, Constants.canBITRATE_250K, 0, 0, 0, 0, 0));

                    // Activate the CAN chip

                    CheckStatus(CanlibAPI.canBusOn(handle));

                    // The finally always takes the bus off and closes the channel, even when
                    // sending fails, so the next call can reopen it.
                    try
                    {
                        // serialize the message
                        IEntitySerializer serializer;
                        MemoryStream dataToTransmit;
                        PrepareData(message, out serializer, out dataToTransmit);

                        //process and return result
                        return SendMessageCore(message, serializer, dataToTransmit);    //let unhandled exceptions thru...
                    }
                    catch
                    {
                        throw;
                    }
                    finally
                    {
                        // Turn off the CAN chip.
                        CheckStatus(CanlibAPI.canBusOff(handle));
                        // Close the channel
                        CheckStatus(CanlibAPI.canClose(handle));
                    }
                }
            }
            catch (DllNotFoundException)
            {
                Console.WriteLine("Sauer Danfoss DLL not loaded");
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
                // Rethrown with throw exc, which resets the stack trace, unlike the bare throw
                // used by the other handlers.
                throw exc;
            }
            catch
            {
                Console.WriteLine("Incompatible Document Format");
                throw;
            }
        }

        /// <summary>
        /// Any negative canStatus is an error; its Canlib text becomes an InvalidOperationException
        /// so callers see one exception type.
        /// </summary>
        private static void CheckStatus(CanlibAPI.canStatus status)
        {
            if (status < 0)
            {
                string errorText = string.Empty;
                CanlibAPI.canGetErrorText(status, ref errorText);
                throw new InvalidOperationException(errorText);
            }
        }

        /// <summary>
        /// Runs context steps until WorkComplete, then deserializes the first reply; any failed
        /// verification or Failure receipt becomes InvalidDataException.
        /// </summary>
        protected virtual MessageReceipt SendMessageCore(Message message, IEntitySerializer serializer, MemoryStream dataToTransmit)
        {
            using (var context = new CANProcessContext(message, dataToTransmit))
            {
                //process
                while (context.WorkComplete == false)
                {
                    var msg = ExecuteStep(context, DefaultTimeoutMilliseconds);  // only generates error when Verify work item FAILS.
                    if (msg != null)
                    {
                        throw new InvalidDataException(msg);
                    }
                    context.MoveNext();
                }

                //translate
                var msgReceipt = TranslateMessage(context);

                //verify
                if (msgReceipt == null || msgReceipt.Status == MessageReceiptStatus.Failure)
                {
                    throw new InvalidDataException("Download Status is Failure");
                }

                return msgReceipt;
            }
        }

        protected virtual MessageReceipt TranslateMessage(CANProcessContext context)
        {
            var deserializer = new EntityDataSerializer(SerializerFormats.LargeDeviceFormat);
            // Only the first received buffer is deserialized; an empty ReceiveMessages throws
            // ArgumentOutOfRangeException.
            return deserializer.DeserializeEntity<MessageReceipt>(context.ReceiveMessages[0]);
        }

        /// <summary>
        /// </summary>
        /// <param name="message"></param>
        /// <param name="serializer"></param>
        /// <param name="dataToTransmit"></param>
        protected virtual void PrepareData(Message message, out IEntitySerializer serializer, out MemoryStream dataToTransmit)
        {
            //serialize
            serializer = new EntityDataSerializer(SerializerFormats.LargeDeviceFormat);
            dataToTransmit = serializer.SerializeEntity(message);
        }

        /// <summary>
        /// Calls the subclass's specialized ProcessMessageStep.  If false, will call the base.
        /// </summary>
        /// <param name="context"></param>
        [CLSCompliant(false)]
        protected virtual string ExecuteStep(CANProcessContext context, int defaultTimeout)
        {
            // Sliding window: up to context.QueueSize frames are outstanding before waiting for a
            // reply, and each verified reply frees one slot.
            var workItems = new Queue<EFFMessage>(context.GetWorkItems());
            var numOutstanding = 0;
            var initialSize = workItems.Count;
            var prevPercent = 0;

            do
            {
                // Sends while the window has room; otherwise blocks on Receive, which throws
                // TimeoutException if nothing arrives.
                if (numOutstanding < context.QueueSize && workItems.Count > 0)
                {
                    //create packet 
                    var txMessage = workItems.Dequeue();       //this removes it
                    Transmit(txMessage, updateDestinationAddress: false);
                    numOutstanding++;
                }
                else
                {
                    //wait for replies
                    var rxMessage = Receive(defaultTimeout); //throws exception if error occurs.

                    //process reply
                    if (context.VerifyWorkItem(rxMessage) == false)
                    {
                        return context.ErrorText;
                    }
                    numOutstanding--;
                    // Progress is only reported for steps over 100 frames. Example: initialSize
                    // 500 with 490 left gives 2%, the first update; it then fires on each later
                    // even percent.
                    if (initialSize > 100)
                    {
                        int currPercent = (int)(100f * ((float)(initialSize - workItems.Count) / initialSize));
                        if (currPercent != prevPercent && (currPercent % 2) == 0)  // only update status each 2 pct change
                        {
                            prevPercent = currPercent;

                            DisplayStatus(prevPercent, "Loading Data");
                        }
                    }
                }
            }
            while (workItems.Count > 0 || numOutstanding > 0);

            return null;
        }

        public void DisplayConduitEditor()
        {
            // Rebuilds the channel list on each open so unplugged adapters disappear.
            Settings.ChannelNumbers.Clear();

            // Force the cursor to the wait cursor while opening channels
            Cursor.Current = Cursors.WaitCursor;

            int numChannels = 0;
            uint flags = 0;
            try
            {
                if (CanlibAPI.canGetNumberOfChannels(ref numChannels) == 0)
                {
                    for (int chan = 0; chan < numChannels; chan++)
                    {
                        // Asks each channel for its capability flags; channels with bit 0 set are
                        // left out, and a channel whose query fails is skipped.
                        if (CanlibAPI.canGetChannelData(chan, 4, ref flags) == 0)
                        {
                            if ((flags & 1u) == 0)
                            {
                                Settings.ChannelNumbers.Add(chan.ToString(), chan.ToString());
                            }
                        }
                    }
                }
            }
            catch (DllNotFoundException)
            {
                // Ignore the error, and return no channels.
            }

            lock (syncRoot)
            {
                //use dialog 
                // The editor panel for this ConduitType is shown by the client (ClientService.DisplayConduitEditor).
            }

            // Restore the original cursor.
            Cursor.Current = Cursors.Default;
        }

        #region Send and Receive commands

        /// <summary>
        /// Sends a message on the can bus.
        /// </summary>
        /// <param name="txMessage">Message to send</param>
        /// <param name="updateDestinationAddress">IF true then form new ID from message device address and ID </param>
        public void Transmit(EFFMessage txMessage, bool updateDestinationAddress)
        {
            if (ConfigurationService.CurrentConfiguration == null)
                throw new IxtaTix.ObjectModel.Framework.Utility.IxtaTixException(" closed? ");

            if (updateDestinationAddress)
            {
                // Places the device address in bits 8..15 of the ID; OR only sets bits, so
                // existing address bits are not cleared.
                txMessage.ID |= (Convert.ToUInt32(DeviceAddress) << 8);
            }

            byte[] buffer = new byte[8] { txMessage.data1, txMessage.data2, txMessage.data3, txMessage.data4, txMessage.data5, txMessage.data6, txMessage.data7, txMessage.data8 };
            // Always sent as an extended (29-bit) frame, as the J1939-style IDs need.
            CanlibAPI.canStatus status = CanlibAPI.canWrite(handle, (int)txMessage.ID, buffer, txMessage.DataLength, Constants.canMSG_EXT);
            if (status != CanlibAPI.canStatus.canOK)
            {
                string errorText = string.Empty;
                CanlibAPI.canGetErrorText(status, ref errorText);
                throw new InvalidOperationException(errorText);
            }
        }

        /// <summary>
        /// Waits for a read.
        /// </summary>
        /// <param name="msTimeOut"></param>
        /// <returns></returns>
        public EFFMessage Receive(int msTimeOut)
        {
            CanlibAPI.canStatus status;
            byte[] buffer1 = new byte[8];
            int id;
            uint dlc, flags, timeS;

            EFFMessage message;
            message = new EFFMessage();

            DateTime start = DateTime.Now;

            while (true)
            {
                if (ConfigurationService.CurrentConfiguration == null)
                    throw new IxtaTix.ObjectModel.Framework.Utility.IxtaTixException(" closed? ");

                status = CanlibAPI.canRead(handle, out id, buffer1, out dlc, out flags, out timeS);
                if (status == CanlibAPI.canStatus.canERR_NOMSG)
                {
                    TimeSpan span = DateTime.Now - start;
                    // Waits at least one second even when msTimeOut is smaller; polls every 1 ms
                    // until then.
                    if (span.TotalMilliseconds > msTimeOut && span.TotalMilliseconds > 1000.0)
                    {
                        //failed to reply
                        throw new TimeoutException("CAN target device failed to reply");
                    }
                    Thread.Sleep(1);
                    continue;
                }

                if (status != CanlibAPI.canStatus.canOK)
                {
                    string errorText = string.Empty;
                    CanlibAPI.canGetErrorText(status, ref errorText);
                    throw new InvalidOperationException(errorText);
                }

                // The same EFFMessage is overwritten by each read, so only the last accepted frame
                // is returned.
                message.ID = (uint)id;
                message.data1 = buffer1[0];
                message.data2 = buffer1[1];
                message.data3 = buffer1[2];
                message.data4 = buffer1[3];
                message.data5 = buffer1[4];
                message.data6 = buffer1[5];
                message.data7 = buffer1[6];
                message.data8 = buffer1[7];
                message.options = (byte)flags;
                message.DataLength = (byte)dlc;
                message.TimeStamp = timeS;

                //device address and PGN are extracted from the ID
                //decide here if reply addressed for us and PGN expected etc.

                if (!ReceiveFilterSkipPacket(message))
                {
                    break;
                }
                //else filter the packet by ignoring it and continuing to do new reads until the timeout expires.
            }
            return message;
        }

        /// <summary>
        /// Returns a true when the received message should be ignored.
        /// </summary>
        protected virtual bool ReceiveFilterSkipPacket(EFFMessage message)
        {
            // Address and PGN are taken from the ID: low byte is the address, the next 16 bits the
            // PGN. Example: ID 0x18FFF0FF gives address 0xFF and PGN 0xFFF0.
            uint defaultAddress = uint.Parse(this.DeviceAddress);
            uint txAddress = Convert.ToByte(DeviceAddress);
            uint defaultPGN = this.FilterPGN;

            //device address and PGN are extracted from the ID
            //decide here if reply addressed for us and PGN expected etc.
            //skip received packet if:

            //filter the device address
            uint rxAddress = (message.ID & 0xFF);
            //but allow rxAddress = 255 to be PE global

            //extract the pgn:
            uint rxPGN = ((message.ID >> 8) & 0xFFFF);

            // handle pgns embedded in destination specific data transfer, etc
            if ((rxPGN >> 8) == 236)
            {
                // For PF 236 the announced PGN is read little-endian from data6..data7, and its
                // low byte is then forced from FilterPGN.
                rxPGN = BitConverter.ToUInt16(new byte[] { message.data6, message.data7 }, 0);
                // hack to work with old firmware
                rxPGN |= FilterPGN & 0xffu;
                // Only an announcement from the target source replaces it (the address rule below).
                if (rxAddress == txAddress || txAddress == 0xFF)
                    broadcastPgn = rxPGN;
            }
            else if ((rxPGN >> 8) == 235)
            {
                rxPGN = broadcastPgn;
            }

            //check: destination address matches?
            if (rxAddress != txAddress && txAddress != 0xFF)
            {
                //do not process
                return true;
            }

            //filter the packets based on the last 2 bytes
            if (rxPGN != defaultPGN && rxPGN >> 8 != 235)
            {
                //do not process
                return true;
            }

            return false;
        }

        #endregion

        #region Event Methods

        /// <summary>
        /// This updates the status indicator
        /// </summary>
        /// <param name="percent"></param>
        /// <param name="statusMessage"></param>
        public void DisplayStatus(int percent, string statusMessage)
        {
            // Suppressed while IsDisplayStatus is false, which SetIsHardwareConnected uses during
            // its probe.
            if (IsDisplayStatus)
                ConfigurationService.DisplayStatus(percent, statusMessage);
        }
        #endregion
    }
}
