/*
 * Sends IxtaTix messages to a device through a USB ECOM CAN adapter and turns the replies into
 * receipts. OnSendMessage rejects screen-shot and focus-grab messages, then under a lock opens the
 * adapter by serial number and baud code, serializes the message in PrepareData and passes it to
 * SendMessageCore, closing the device afterwards. SendMessageCore walks a CANProcessContext step
 * by step. ExecuteStep keeps up to QueueSize frames in flight through Transmit and Receive, and
 * Receive drops frames that ReceiveFilterSkipPacket rejects by source address and PGN.
 * OnUpdateHardwareConnected uses this path to fetch hardware info into ConnectedConfigurationInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ObjectModel;
using IxtaTix.ObjectModel.Framework.Utility;
using System.Threading;
using System.IO;

namespace IxtaTix.ModernClient.Controls
{
    /// <summary>
    /// Provides the ability to communicate with IxtaTix hardware via a USB ECOM CAN adapter
    /// </summary>
    public class ECOMCommunicationConduit : CommunicationConduit
    {
        /// <summary>
        /// PGN announced by the last TP.RM frame from the target; it carries state between received
        /// frames so that later TP.DT frames are judged against it in ReceiveFilterSkipPacket.
        /// </summary>
        private uint broadcastPgn { get; set; }
        public int DefaultTimeoutMilliseconds { get; set; }
        public override string DeviceAddress
        {
            get
            {
                // Convert.ToByte limits the stored address to 0–255 and throws on non-numeric or
                // out-of-range text; for example "32" gives "32".
                uint result = Convert.ToByte(settings.CANAddress);
                return result.ToString();
            }
        }

        /// <summary>
        /// PGN a reply must carry to pass ReceiveFilterSkipPacket; its low byte is also merged into
        /// PGNs announced by TP.RM frames.
        /// </summary>
        public ushort FilterPGN { get; set; }

        protected override void OnUpdateHardwareConnected()
        {
            try
            {
                // Progress display is switched off for the hardware-info request, so ExecuteStep's
                // "Loading Data" messages are not shown for it, and it is switched back on after
                // the reply arrives.
                this.IsDisplayStatus = false;
                // The as cast gives null for a receipt of another type; the dereference below then
                // throws and lands in the general catch.
                GetHardwareInfoMessageReceipt hardwareInfo =
                    SendMessage(new GetHardwareInfoMessage()) as GetHardwareInfoMessageReceipt;

                this.IsDisplayStatus = true;

                this.ConnectedConfigurationInfo.DeviceName = hardwareInfo.ConfigurationInfo.DeviceName;
                this.ConnectedConfigurationInfo.ConfigurationVersion = hardwareInfo.ConfigurationInfo.ConfigurationVersion;
                // Trailing NUL characters are removed so the strings display cleanly; AppVersion
                // is later parsed by PrepareData.
                ConnectedConfigurationInfo.AppVersion = hardwareInfo.ConfigurationInfo.AppVersion.TrimEnd('\0');
                ConnectedConfigurationInfo.OSVersion = hardwareInfo.ConfigurationInfo.OSVersion.TrimEnd('\0');
                if (!string.IsNullOrEmpty(ConnectedConfigurationInfo.OSVersion))
                {
                    if (ConnectedConfigurationInfo.OSVersion.Contains(' '))
                    {
                        // Only the last space-separated word is kept, so "Kernel 2.1" becomes
                        // "2.1".
                        ConnectedConfigurationInfo.OSVersion = ConnectedConfigurationInfo.OSVersion.Substring(ConnectedConfigurationInfo.OSVersion.LastIndexOf(' ') + 1);
                    }
                }
                ConnectedConfigurationInfo.LoaderVersion = hardwareInfo.ConfigurationInfo.LoaderVersion.TrimEnd('\0');
                ConnectedConfigurationInfo.ScreenInfoData = hardwareInfo.ConfigurationInfo.ScreenInfoData;
                ConnectedConfigurationInfo.UniqueIdentifier = hardwareInfo.ConfigurationInfo.UniqueIdentifier;
                // Set only after every field is copied; each catch below records a reason in
                // DeviceName, resets the version to "0.0" and marks the hardware disconnected
                // instead of rethrowing.
                this.HardwareConnected = true;
            }
            catch (System.DllNotFoundException)
            {
                // Raised when the native ECOM library cannot be loaded.
                this.ConnectedConfigurationInfo.DeviceName = "ECOM DLL not loaded";
                this.ConnectedConfigurationInfo.ConfigurationVersion = "0.0";
                this.HardwareConnected = false;
            }
            catch (InvalidOperationException Ex)
            {
                // Carries the adapter's friendly error text raised by OnSendMessage, Transmit or
                // Receive.
                this.ConnectedConfigurationInfo.DeviceName = Ex.Message;
                this.ConnectedConfigurationInfo.ConfigurationVersion = "0.0";
                this.HardwareConnected = false;
            }
            catch (InvalidDataException Ex)
            {
                // Carries a step's error text or the failure-receipt message from SendMessageCore.
                this.ConnectedConfigurationInfo.DeviceName = Ex.Message;
                this.ConnectedConfigurationInfo.ConfigurationVersion = "0.0";
                this.HardwareConnected = false;
            }
            catch (TimeoutException)
            {
                // Raised by Receive when the target does not reply in time.
                this.ConnectedConfigurationInfo.DeviceName = "Connection Timeout";
                this.ConnectedConfigurationInfo.ConfigurationVersion = "0.0";
                this.HardwareConnected = false;
            }
            catch
            {
                // Any other failure, including IxtaTixException, ends up here.
                this.ConnectedConfigurationInfo.DeviceName = "Incompatible Document Format";
                this.ConnectedConfigurationInfo.ConfigurationVersion = "0.0";
                this.HardwareConnected = false;
            }
        }

        protected bool IsDisplayStatus { get; set; }
        /// <summary>
        /// Lock object that makes OnSendMessage handle one message at a time, so only one caller
        /// opens the adapter and uses ecomHandle.
        /// </summary>
        private object syncRoot;
        /// <summary>
        /// Handle from CANOpen; Transmit and Receive use it, so they work only while OnSendMessage
        /// holds the device open.
        /// </summary>
        private UIntPtr ecomHandle;
        private ECOMCommunicationSettings settings;
        /// <summary>
        /// Value passed to CANSetupDevice right after each open; derived classes can override it.
        /// </summary>
        public virtual byte SetupProperty
        {
            get { return 0x00; }
        }

        public override string ToString()
        {
            return "Use ECOM Conduit";
        }

        internal ECOMCommunicationConduit()
            : base(ConduitTypes.USBECOMConduit)
        {
            this.syncRoot = new object();
            this.settings = new ECOMCommunicationSettings();

            IsDisplayStatus = true;

            this.ConnectedConfigurationInfo = new ConfigurationInfo();
            this.ConnectedConfigurationInfo.DeviceName = "Unknown";
            this.ConnectedConfigurationInfo.ConfigurationVersion = "0.0";
            // Reply timeout applied to each Receive call inside ExecuteStep.
            this.DefaultTimeoutMilliseconds = 10000;
            FilterPGN = 65520;

            this.SupportsRemoteDiagnostics = this.SupportsSoftwareInstall = this.SupportsBackupRestore = true;
            this.SupportsRemoteView = false;
        }

        protected override MessageReceipt OnSendMessage(Message Message)
        {
            Message message = Message;
            try
            {
                // Screen shots and focus-grab key presses throw. Other key presses return a
                // Failure receipt without touching the adapter.
                if (message is GetScreenShotMessage)
                {
                    throw new IxtaTixException("The currently selected communication conduit does not support screen shots.  Try changing the conduit on the Configuration page.");
                }
                else if (message is KeyPressMessage)
                {
                    if (((KeyPressMessage)message).KeyPressType == KeyPressTypes.FocusGrab)
                    {
                        throw new IxtaTixException("The currently selected communication conduit does not support key presses.  Try changing the conduit on the Configuration page.");
                    }
                    KeyPressMessageReceipt receipt = new KeyPressMessageReceipt();
                    receipt.Status = MessageReceiptStatus.Failure;
                    return receipt;
                }

                lock (syncRoot)
                {
                    byte resultCode = 0;
                    CANSetupData CANsetupData = ConfigurationService.CurrentConfiguration.ConfigurationInformation.CANSetupData;
                    ushort unitAddress = 0;
                    if (CANsetupData != null)
                    {
                        unitAddress = Convert.ToUInt16(CANsetupData.CCPStationAddress);
                    }
                    // A null message fails both is tests above, because is returns false for null,
                    // and is rejected here before the adapter is opened.
                    if (message == null)
                    {
                        throw new ArgumentNullException("message");
                    }

                    // Open the per a CAN target device
                    uint deviceSerialNumber = Convert.ToUInt32(settings.SerialNumber);
                    // A fresh connection is opened for every message. A non-numeric serial number
                    // makes Convert.ToUInt32 throw, which reaches the general catch below.
                    ecomHandle = ECOMLibrary.CANOpen(deviceSerialNumber, settings.GetBaudrateEnum(), ref resultCode);

                    // Check ECOM return result code
                    if (resultCode != 0)
                    {
                        // A non-zero result code is turned into readable text through a
                        // 400-character buffer.
                        StringBuilder desc = new StringBuilder(400);
                        ECOMLibrary.GetFriendlyErrorMessage(resultCode, desc, 400);
                        throw new InvalidOperationException(desc.ToString());
                    }

                    // Setup per the Setup Property
                    ECOMLibrary.CANSetupDevice(ecomHandle, 0, SetupProperty);

                    try
                    {
                        IEntitySerializer serializer;
                        MemoryStream dataToTransmit;

                        // PrepareData must run first because it fills the stream that
                        // SendMessageCore transmits. The finally block closes the device whether
                        // the send succeeds or throws.
                        PrepareData(message, out serializer, out dataToTransmit);
                        return SendMessageCore(message, serializer, dataToTransmit);
                    }
                    catch
                    {
                        throw;
                    }
                    finally
                    {
                        // Close the USB ECOM driver to finish
                        ECOMLibrary.CloseDevice(ecomHandle);
                    }
                }
            }
            catch (System.DllNotFoundException)
            {
                // Each catch writes to the console and rethrows, so callers such as
                // OnUpdateHardwareConnected can classify the failure by exception type.
                Console.WriteLine("ECOM DLL not loaded");
                throw;
            }
            catch (InvalidOperationException Ex)
            {
                if (Ex.Message != null) { Console.WriteLine(Ex.Message); }
                throw;
            }
            catch (InvalidDataException Ex)
            {
                if (Ex.Message != null) { Console.WriteLine(Ex.Message); }
                throw;
            }
            catch (TimeoutException)
            {
                Console.WriteLine("Connection Timeout");
                throw;
            }
            catch (IxtaTixException Ex)
            {
                if (Ex.Message != null) { Console.WriteLine(Ex.Message); }
                throw Ex;
            }
            catch
            {
                Console.WriteLine("Incompatible Document Format");
                throw;
            }
        }

        /// <summary>
        /// Runs ExecuteStep once per step and advances with MoveNext until WorkComplete. Step error
        /// text becomes an InvalidDataException. The collected replies are then translated, and a
        /// missing or Failure receipt is also treated as an error.
        /// </summary>
        protected virtual MessageReceipt SendMessageCore(Message message, IEntitySerializer serializer, MemoryStream dataToTransmit)
        {
            using (CANManager.CANProcessContext context = new CANManager.CANProcessContext(message, dataToTransmit))
            {
                while (!context.WorkComplete)
                {
                    string errorText = ExecuteStep(context, DefaultTimeoutMilliseconds);
                    if (errorText != null)
                    {
                        throw new InvalidDataException(errorText);
                    }
                    context.MoveNext();
                }
                // Bytes are sent waiting for the last packet with ACK = 2 from Diplayer
                MessageReceipt receipt = TranslateMessage(context);
                if (receipt == null || receipt.Status == MessageReceiptStatus.Failure)
                {
                    throw new InvalidDataException("Download Status is Failure");
                }
                return receipt;
            }
        }

        protected virtual MessageReceipt TranslateMessage(CANManager.CANProcessContext context)
        {
            EntityDataSerializer serializer = new EntityDataSerializer(SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat, null);
            // Only the first received message is deserialized, using the same formats as
            // PrepareData.
            return serializer.DeserializeEntity<MessageReceipt>(context.ReceiveMessages[0]);
        }

        protected virtual void PrepareData(Message message, out IEntitySerializer serializer, out MemoryStream dataToTransmit)
        {
            // General binary serializer here
            serializer = new EntityDataSerializer(SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat, null);
            // SerializeEntity returns a Stream
            dataToTransmit = serializer.SerializeEntity(message);
            // Bytes 8–11 of the serialized message are overwritten with the connected app version
            // as a 4-byte int in BitConverter byte order. For example, AppVersion "3,001,002"
            // writes 3001002. If parsing fails for any reason, 2999999 is kept, and the position
            // is then returned to the end of the data.
            dataToTransmit.Seek(8, SeekOrigin.Begin);
            int appVersion = 2999999;
            try
            {
                appVersion = int.Parse(this.ConnectedConfigurationInfo.AppVersion.Replace(",", ""));
            }
            catch { }
            dataToTransmit.Write(BitConverter.GetBytes(appVersion), 0, 4);
            dataToTransmit.Seek(0, SeekOrigin.End);
        }

        /// <summary>
        /// Sends one step's frames through a window and returns null on success or the context's
        /// error text.
        /// </summary>
        protected virtual string ExecuteStep(CANManager.CANProcessContext context, int defaultTimeout)
        {
            Queue<CANManager.EFFMessage> work = new Queue<CANManager.EFFMessage>(context.GetWorkItems());
            DateTime lastRecv = DateTime.Now;

            int queued = 0;
            int totalCount = work.Count;
            int currPercentage = 0;

            do
            {
                // Sends while fewer than QueueSize frames await replies and work remains;
                // otherwise waits for one reply, and each verified reply frees a slot. With
                // QueueSize 4 and 10 frames, four are sent, then receiving and sending alternate
                // until all are answered.
                if (queued < context.QueueSize && work.Count > 0)
                {
                    CANManager.EFFMessage message = work.Dequeue();
                    Transmit(message, false);
                    queued++;
                }
                else
                {
                    CANManager.EFFMessage receive = Receive(defaultTimeout);

                    // The first reply that fails verification aborts the step.
                    if (!context.VerifyWorkItem(receive))
                    {
                        return context.ErrorText;
                    }
                    queued--;

                    // Display packet status
                    if (totalCount > 100)
                    {
                        // Progress is shown only for steps of over 100 frames and counts frames
                        // already dequeued for sending. It is reported on even values that
                        // changed: with 200 frames and 150 left the value is 25, which is skipped;
                        // with 100 left it is 50, which is shown.
                        int percentage = (int)(100f * ((float)(totalCount - work.Count) / (float)(totalCount)));
                        if ((percentage != currPercentage) && (percentage % 2 == 0))
                        {
                            currPercentage = percentage;
                            DisplayStatus(currPercentage, "Loading Data");
                        }
                    }
                }
            }
            while (work.Count > 0 || queued > 0);

            // Reached only after every frame was sent and each reply verified.
            return null;
        }

        /// <summary>
        /// Reads three optional keys. Missing or empty values leave the current settings unchanged,
        /// and a bit rate outside the four listed strings is ignored. Nothing is persisted here;
        /// ECOMCommunicationSettings.Save does that.
        /// </summary>
        public override void SetupParameters(Dictionary<string, string> parameters)
        {
            Arg.ValidateNotNull("parameters", parameters);
            string busbitrate = string.Empty;
            string serialnumber = string.Empty;
            string canaddress = string.Empty;
            parameters.TryGetValue("BusBitRate", out busbitrate);
            parameters.TryGetValue("SerialNumber", out serialnumber);
            parameters.TryGetValue("CanAddress", out canaddress);
            if (!string.IsNullOrEmpty(busbitrate))
            {
                if (busbitrate == "125 Kbps" || busbitrate == "250 Kbps" ||
                    busbitrate == "500 Kbps" || busbitrate == "1 Mbps")
                {
                    settings.Budrate = busbitrate;
                }
            }
            if (!string.IsNullOrEmpty(serialnumber))
            {
                settings.SerialNumber = serialnumber;
            }
            if (!string.IsNullOrEmpty(canaddress))
            {
                settings.CANAddress = canaddress.ToString();
            }
        }

        public void Transmit(CANManager.EFFMessage txMessage, bool updateDestinationAddress)
        {
            // Throws when no configuration is loaded.
            if (ConfigurationService.CurrentConfiguration == null)
            {
                throw new IxtaTixException(" closed? ");
            }

            if (updateDestinationAddress)
            {
                // ORs the device address into bits 8–15 of the ID without clearing them first;
                // address 32 adds 0x2000.
                txMessage.ID |= Convert.ToUInt32(DeviceAddress) << 8;
            }

            byte resultCode = ECOMLibrary.CANTransmitMessageEx(this.ecomHandle, ref txMessage);

            if (resultCode != 0)
            {
                StringBuilder errorMessage = new StringBuilder(400);
                ECOMLibrary.GetFriendlyErrorMessage(resultCode, errorMessage, 400);
                throw new InvalidOperationException(errorMessage.ToString());
            }
        }

        /// <summary>
        /// Polls the adapter until a frame passes the filter or the deadline is missed.
        /// </summary>
        public CANManager.EFFMessage Receive(int msTimeOut)
        {
            byte resultCode;
            CANManager.EFFMessage rxMessage = new CANManager.EFFMessage();

            DateTime start = DateTime.Now;
            while (true)
            {
                if (ConfigurationService.CurrentConfiguration == null)
                {
                    throw new IxtaTixException(" closed? ");
                }

                resultCode = ECOMLibrary.CANReceiveMessageEx(this.ecomHandle, ref rxMessage);
                // Result code 136 is handled as "poll again". A timeout is raised only when both
                // msTimeOut and 1000 ms have passed, so a 200 ms timeout still waits just over a
                // second. The loop sleeps 1 ms between polls.
                if (resultCode == 136)
                {
                    TimeSpan ts = (DateTime.Now - start);
                    if (ts.TotalMilliseconds > msTimeOut &&
                        ts.TotalMilliseconds > 1000)
                    {
                        throw new TimeoutException("CAN target device failed to reply");
                    }
                    Thread.Sleep(1);
                    continue;
                }

                if (resultCode != 0)
                {
                    StringBuilder errorMessage = new StringBuilder(400);
                    ECOMLibrary.GetFriendlyErrorMessage(resultCode, errorMessage, 400);
                    throw new InvalidOperationException(errorMessage.ToString());
                }

                // Rejected frames are dropped and polling goes on; start is not reset, so time
                // spent on them counts toward the deadline.
                if (!ReceiveFilterSkipPacket(rxMessage))
                {
                    break;
                }
            }

            return rxMessage;
        }

        /// <summary>
        /// Returns true to drop a frame. The low byte of the ID is taken as the source address and
        /// the next 16 bits as the PGN.
        /// </summary>
        protected virtual bool ReceiveFilterSkipPacket(CANManager.EFFMessage message)
        {
            uint addrInt = uint.Parse(this.DeviceAddress);
            uint deviceAddr = Convert.ToByte(this.DeviceAddress);
            uint thisPGN = FilterPGN;
            uint rxDevice = (message.ID & 0xFF);
            // For example, ID 0x18FFF020 gives rxDevice 0x20 and rxPGN 0xFFF0, which is 65520.
            uint rxPGN = (message.ID >> 8) & 0xFFFF;

            /*
             * RxPGN Are from the Flash Runtime
             * Always show the booter's PGN
             * 65520 Configuration (Recieve)
             * 65278 Configuration (Acknowledge)
             * 60160 Data          (Transfer)
             * 60416 End of Packet (Acknowledge)
             */

            if (rxPGN >> 8 == 0xEC)
            { //TP.RM
                // A TP.RM frame (high PGN byte 0xEC) names its PGN in data6 and data7, read in
                // BitConverter byte order, and the low byte of FilterPGN is then ORed in. On a
                // little-endian machine, data7 0xFF gives 0xFF00, which becomes 0xFFF0 and matches
                // the default filter.
                rxPGN = BitConverter.ToUInt16(new byte[] { message.data6, message.data7 }, 0);
                //Get the lower byte for display protocol errors (RTS/AbortReq/etc..)
                rxPGN = rxPGN | (thisPGN & 0xFF);

                // This is updated only for an announcement from the target source, using the
                // same address rule as the check below.
                if (rxDevice == deviceAddr || deviceAddr == 0xFF)
                {
                    // Stored for later TP.DT frames only from the target, or from any source when
                    // the address is 0xFF.
                    broadcastPgn = rxPGN;
                }
            }
            else if (rxPGN >> 8 == 0xEB)
            { //TP.DT
                //Replace PGN with the one given when broadcast was setup
                rxPGN = broadcastPgn;
            }


            // Address 0xFF accepts every source; any other address drops frames from other
            // sources.
            if (rxDevice != deviceAddr && deviceAddr != 0xFF)
            {
                return true;
            }

            //Skip unknown PGNs - 24 Hardware Info Acknowledge
            if (rxPGN != thisPGN && rxPGN >> 8 != 235)
            {
                // Keeps PGNs equal to FilterPGN and any PGN whose high byte is 235.
                return true;
            }
            return false;
        }

        public void DisplayStatus(int percent, String statusMessage)
        {
            // Forwards progress to ConfigurationService only while display is enabled;
            // OnUpdateHardwareConnected turns it off during its request.
            if (IsDisplayStatus)
            {
                ConfigurationService.DisplayStatus(percent, statusMessage);
            }
        }
    }
}
