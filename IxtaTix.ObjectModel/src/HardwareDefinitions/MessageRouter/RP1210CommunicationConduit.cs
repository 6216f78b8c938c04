/*
 * Sends a framework Message to a device through an RP1210 adapter on a J1939 network and returns
 * the device's MessageReceipt. OnSendMessage opens the adapter, claims an address when flagged,
 * and starts ReceiveThread. It then serializes the message into a CANProcessContext and steps that
 * state machine with ExecuteStep until WorkComplete, before deserializing ReceiveMessages[0].
 * ExecuteStep sends frames through Transmit and takes replies through Receive, which drains
 * receiveQueue as ReceiveThread fills it; syncIO keeps adapter reads and writes apart, and
 * mreReceive signals a non-empty queue. OnUpdateHardwareConnected polls with
 * GetHardwareInfoMessage, and DisplayConduitEditor builds the adapter list for the settings
 * editor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using RP1210=IxtaTix.ObjectModel.Framework.Utility.RP1210;
using IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter.CANManager;
using CCP = IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter.CANManager.CCPStates;
using IxtaTix.ObjectModel.Framework.Utility;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter
{    
    [CLSCompliant(false)]
    public class RP1210CommunicationConduit : CommunicationConduit
    {
        /// <summary>
        /// Adapter handle, created anew for each attempt in OnSendMessage and disposed at the end
        /// of it; Transmit and ReceiveThread use it from different threads, so their calls on it go
        /// through syncIO.
        /// </summary>
        private RP1210.RP121032 J1939inst;
        /// <summary>
        /// Held for a whole OnSendMessage, so only one send runs at a time; DisplayConduitEditor
        /// also takes it to set IsAddressClaim.
        /// </summary>
        private readonly object syncRoot = new object();
        private readonly object syncIO = new object();
        /// <summary>
        /// Set by ReceiveThread once it has created receiveQueue; OnSendMessage waits on it so
        /// Receive never locks a null queue.
        /// </summary>
        ManualResetEvent mreThreadStart;
        private Thread receiveThread;
        /// <summary>
        /// Signaled while receiveQueue holds at least one frame: ReceiveThread sets it when an
        /// enqueue makes the count 1, and Receive resets it when a dequeue empties the queue, both
        /// under the queue lock.
        /// </summary>
        ManualResetEvent mreReceive;
        /// <summary>
        /// Replaced by each new ReceiveThread, so frames left over from an earlier attempt do not
        /// carry over.
        /// </summary>
        Queue<EFFMessage> receiveQueue;
        /// <summary>
        /// Cleared before each receive thread starts and set when its send ends, which ends the
        /// thread (Thread.Abort is not supported). While true, the thread stops reading the
        /// adapter and ignores read exceptions.
        /// </summary>
        private bool disconnecting;

        /// <summary>
        /// Name of the last device seen by OnUpdateHardwareConnected and how many polls in a row
        /// returned it; a successful application or bootloader load resets both to their
        /// constructor values.
        /// </summary>
        string connectedDeviceName;
        int connectedDeviceCounter;
        /// <summary>
        /// 1-based attempt number within the current OnSendMessage, shown in the progress text.
        /// </summary>
        int tryCounter;

        /// <summary>
        /// Get or Set the communication conduit settings
        /// </summary>
        public Rp1210CommunicationSettings Settings { get; set; }

        /// <summary>
        /// Address of target device
        /// </summary>
        public override string DeviceAddress
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Sets whether the download target device can be contacted
        /// </summary>
        protected override void OnUpdateHardwareConnected()
        {
            // Polls the device and turns every outcome into HardwareConnected plus
            // ConnectedConfigurationInfo; no exception leaves this method, and each one becomes an
            // offline state with a status text in DeviceName.
            try
            {
                // Progress display is turned off for the poll so DisplayStatus stays quiet during
                // it.
                IsDisplayStatus = false;
                var response = SendMessage(new GetHardwareInfoMessage()) as GetHardwareInfoMessageReceipt;
                IsDisplayStatus = true;

                // A missing or failed receipt only clears HardwareConnected and leaves the
                // previous configuration info in place.
                if (response == null || response.Status == MessageReceiptStatus.Failure || response.ConfigurationInfo == null)
                {
                    HardwareConnected = false;
                }
                else
                {

                    ConnectedConfigurationInfo.DeviceName = response.ConfigurationInfo.DeviceName;
                    ConnectedConfigurationInfo.ConfigurationVersion = response.ConfigurationInfo.ConfigurationVersion;

                    ConnectedConfigurationInfo.AppVersion = response.ConfigurationInfo.AppVersion.TrimEnd('\0');
                    ConnectedConfigurationInfo.OSVersion = response.ConfigurationInfo.OSVersion.TrimEnd('\0');
                    if (!string.IsNullOrEmpty(ConnectedConfigurationInfo.OSVersion) && ConnectedConfigurationInfo.OSVersion.Contains(' '))
                    {
                        // Keeps only the text after the last space, so an OS version of "A B C"
                        // becomes "C".
                        ConnectedConfigurationInfo.OSVersion = ConnectedConfigurationInfo.OSVersion.Substring(ConnectedConfigurationInfo.OSVersion.LastIndexOf(' ') + 1);
                    }
                    ConnectedConfigurationInfo.LoaderVersion = response.ConfigurationInfo.LoaderVersion.TrimEnd('\0');
                    ConnectedConfigurationInfo.UniqueIdentifier = response.ConfigurationInfo.UniqueIdentifier;

                    //if the same device is still connected, display online after the second or later attempt.
                    //if this is a new device different from last, default goes to offline display
                    //the first attempt of the second or later reconnect goes to offline display.
                    if (connectedDeviceName == response.ConfigurationInfo.DeviceName)
                    {
                        // Worked example: the first poll from device D stores D with counter 1 and
                        // reports offline; the next poll that still returns D makes the counter 2
                        // and reports online, and later ones stay online until another name
                        // appears.
                        HardwareConnected = ++connectedDeviceCounter > 1;
                    }
                    else
                    {
                        HardwareConnected = false;
                        connectedDeviceName = response.ConfigurationInfo.DeviceName;
                        connectedDeviceCounter = 1;
                    }
                    

                }
            }
            catch (DllNotFoundException) // intentionally false
            {
                ConnectedConfigurationInfo.DeviceName = "RP1210 DLL not loaded";
                ConnectedConfigurationInfo.ConfigurationVersion = "0.0";
                HardwareConnected = false;
            }
            catch (InvalidOperationException ioe)
            {
                ConnectedConfigurationInfo.DeviceName = ioe.Message;
                ConnectedConfigurationInfo.ConfigurationVersion = "0.0";
                HardwareConnected = false;
            }
            catch (InvalidDataException ide)
            {
                ConnectedConfigurationInfo.DeviceName = ide.Message;
                ConnectedConfigurationInfo.ConfigurationVersion = "0.0";
                HardwareConnected = false;
            }
            catch (TimeoutException) // intentionally false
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
        }

        /// <summary>
        /// Starts at 16 and is halved, down to a floor of 1, each time an attempt fails with
        /// InvalidDataException; no later send restores it to 16.
        /// </summary>
        private int QueueCount { get; set; }

        /// <summary>
        /// True at start and after DisplayConduitEditor; cleared only when the address-protect
        /// command succeeds, so a failed claim is tried again on the next attempt.
        /// </summary>
        private bool IsAddressClaim { get; set; }
        
        /// <summary>
        /// Gates DisplayStatus; OnUpdateHardwareConnected clears it around its poll.
        /// </summary>
        private bool IsDisplayStatus { get; set; }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>A string that represents the current object.</returns>
        public override string ToString()
        {
            return "Use RP1210 Conduit";        
        }

        /// <summary>
        /// Starts with placeholder device info and the counter at 0, so the first successful poll
        /// reports offline.
        /// </summary>
        public RP1210CommunicationConduit() : base(ConduitTypes.RP1210Conduit)
        {
            QueueCount = 16;
            IsAddressClaim = true;
            IsDisplayStatus = true;
            ConnectedConfigurationInfo = new ConfigurationInfo();
            ConnectedConfigurationInfo.DeviceName = "Unknown";
            ConnectedConfigurationInfo.ConfigurationVersion = "0.0";
            SupportsRemoteDiagnostics = SupportsSoftwareInstall = SupportsBackupRestore = true;    
            SupportsRemoteView = false;
            Settings = new Rp1210CommunicationSettings();
            connectedDeviceName = "Unknown";
            connectedDeviceCounter = 0;
        }
        
        #region "RP1210 conduit editor"

        /// <summary>
        /// Forward the commanded message to the RP121032 driver via its RP1210 interface.
        /// </summary>
        protected override MessageReceipt OnSendMessage(Message Message)
        {
            Message message = Message;
            if (message == null)
            {
                throw new ArgumentNullException("message");
            }
            

            if (message is GetScreenShotMessage)
            {
                throw new IxtaTixException("The currently selected communication conduit does not support screen shots.  Try changing the conduit on the Configuration page.");
            }

            // Key releases and other non-press types get a Failure receipt without opening the
            // adapter; only a press throws.
            if (message is KeyPressMessage)
            {

                if (((message as KeyPressMessage).KeyPressType == KeyPressTypes.Press))
                {
                    throw new IxtaTixException("The currently selected communication conduit does not support key presses.  Try changing the conduit on the Configuration page.");
                }

                return new KeyPressMessageReceipt() { Status = MessageReceiptStatus.Failure };                
            }


            lock (syncRoot)
            {
                disconnecting = false;
                CANSetupData deviceData = ConfigurationService.CurrentConfiguration.ConfigurationInformation.CANSetupData;
                if (deviceData != null)
                {
                    Convert.ToUInt16(deviceData.CCPStationAddress);

                }

                string driver = Settings.Driver;
                Int16 DeviceId = Settings.DeviceIdInt16;
               

                // With no driver configured the loop is skipped and the Failure receipt at the end
                // is returned; that return is reached in no other case, because the last attempt
                // either returns or throws.
                if (!string.IsNullOrEmpty(driver))
                {
                    // GetHardwareInfoMessage gets a single attempt (ctr 0 only); every other
                    // message gets five, with ctr counting from 4 down to 0 and tryCounter from 1
                    // up to 5.
                    int tries = message is GetHardwareInfoMessage ? 0 : 4;

                    for (int ctr = tries; ctr >= 0; ctr--)
                    {
                        #region loop
                        tryCounter = tries - ctr + 1;

                        if (!(message is GetHardwareInfoMessage))
                        {
                            Console.WriteLine("RP1210 conduit queue size " + QueueCount);
                        }

                        J1939inst = new RP1210.RP121032(driver);
                        try
                        {
                            RP1210.DeviceInfo AdapterInfo;
                            AdapterInfo = new RP1210.DeviceInfo();
                            AdapterInfo.DeviceId = DeviceId;
                            // Connects the configured device with the J1939 protocol and sets all
                            // filters to pass; if the J1939 filtering command that follows fails,
                            // the failure is ignored.
                            J1939inst.RP1210_ClientConnect(AdapterInfo.DeviceId, new StringBuilder("J1939"), 0, 0, 0);
                            J1939inst.RP1210_SendCommand(RP1210.RP1210_Command.RP1210_Set_All_Filters_States_to_Pass, new byte[0], 0);
                            try
                            {
                                //allowing only PGN's with data associated with them
                                J1939inst.RP1210_SendCommand(RP1210.RP1210_Command.RP1210_Set_Message_Filtering_For_J1939, new byte[0] { }, 0);
                            }
                            catch (Exception)
                            {
                            }

                            byte[] echo = new byte[1];
                            J1939inst.RP1210_SendCommand(RP1210.RP1210_Command.RP1210_Echo_Transmitted_Messages, echo, 1);

                            if (IsAddressClaim)
                            {
                                //Address Claimed message
                                // 1	C0 FF FF 38 FF FF 15 FF Device Identity

                                //We are claiming an address for TIM
                                //Leaving this code here as is if there is a down side
                                //to always claiming an address regardless if it is required or not.
                                //Hopefully not.

                                byte[] payload = new byte[] { 0x00, 0x00, 0x60, 0x01, 0x00, 0x81, 0x00, 0x00 };
                                // The protect-address command takes 10 bytes: the leading byte set
                                // below, the 8 payload bytes, and a trailing 0.
                                byte[] txMessage = new byte[payload.Length + 2];
                                txMessage[0] = 0xF9; // PGN for address claim
                                txMessage[1] = payload[0]; txMessage[2] = payload[1]; txMessage[3] = payload[2]; txMessage[4] = payload[3]; txMessage[5] = payload[4]; txMessage[6] = payload[5]; txMessage[7] = payload[6]; txMessage[8] = payload[7];
                                txMessage[9] = 0;
                                try
                                {
                                    J1939inst.RP1210_SendCommand(RP1210.RP1210_Command.RP1210_Protect_J1939_Address, txMessage, (short)txMessage.Length);
                                    IsAddressClaim = false;
                                }
                                catch (Exception)
                                {
                                }
                            }



                            try
                            {


                                //construct receive thread, wait for it to start
                                mreThreadStart = new ManualResetEvent(false);
                                // disconnecting must be false before the thread starts, or its
                                // loop would exit at once.
                                mreReceive = new ManualResetEvent(false);
                                disconnecting = false;
                                receiveThread = new Thread(ReceiveThread);
                                receiveThread.Start();
                                mreThreadStart.WaitOne();

                                //New handling...
                                //  (1) Create the context from the message and the serialized message stream
                                //  (2) Loop until completed
                                //      (a) Execute one network step, forwarded to HostGroup, returns false on complete or abort
                                //create context from stream
                                IEntitySerializer serializer = new EntityDataSerializer(SerializerFormats.LargeDeviceFormat);
                                // The whole request is serialized as the ECOM conduit does. The state machine
                                // streams those bytes to the device, and the device's reply is
                                // written into ReceiveMessages[0].
                                MemoryStream messageStream = serializer.SerializeEntity(message);
                                // Disposing the context also disposes messageStream and the
                                // receive stream once the receipt has been read.
                                using (CANProcessContext context = new CANProcessContext(message, messageStream))
                                {
                                    //step state until complete
                                    string s;
                                    // CANProcessContext.VerifyWorkItem sets WorkComplete when a
                                    // state rejects a reply, and ExecuteStep then returns
                                    // ErrorText. A null ErrorText ends this loop normally after
                                    // MoveNext; a non-null one becomes an InvalidDataException
                                    // that the retry handler below receives. Each step uses a
                                    // window of 16 outstanding frames and a 3-second reply
                                    // timeout.
                                    while (!context.WorkComplete)
                                    {
                                        s = ExecuteStep(context, 16, 3);
                                        if (s != null)
                                        {
                                            throw new InvalidDataException(s);
                                        }

                                        context.MoveNext();
                                    }

                                    //deserialize the result
                                    IEntitySerializer se = new EntityDataSerializer(SerializerFormats.LargeDeviceFormat);
                                    MessageReceipt receipt = se.DeserializeEntity<MessageReceipt>(context.ReceiveMessages[0]);
                               
                                    
                                    // After a successful application or bootloader load, device
                                    // tracking is reset, so the next poll treats the device as new
                                    // and reports offline once before online.
                                    if ((message is LoadApplicationFileMessage || message is LoadBootloaderFileMessage))
                                    {
                                        if (receipt != null && receipt.Status == MessageReceiptStatus.Success)
                                        {
                                            connectedDeviceName = "Unknown";
                                            connectedDeviceCounter = 0;
                                            HardwareConnected = false;
                                        }
                                    }

                                    // A null or Failure receipt becomes an InvalidDataException,
                                    // so it is retried like a protocol error.
                                    if (receipt == null || receipt.Status == MessageReceiptStatus.Failure)
                                    {
                                        throw new InvalidDataException("Download Status is Failure");
                                    }
                                    else
                                    {
                                        return receipt;
                                    }
                                }
                                
                            }
                            catch (InvalidDataException)
                            {
                                // InvalidDataException is the only failure that is retried: on
                                // earlier attempts QueueCount is halved (16, 8, 4, 2, 1, then
                                // stays 1) and the loop waits one second; the last attempt
                                // rethrows.
                                if (ctr == 0)
                                {
                                    throw;
                                }
                                else
                                {
                                    QueueCount /= 2;
                                    if (QueueCount < 1) QueueCount = 1;
                                    Thread.Sleep(1000);
                                }
                            }
                            catch (IxtaTixException)
                            {
                                

                                // IxtaTix and timeout errors end the send at once, with no further
                                // attempts.
                                throw;
                            }
                            catch (TimeoutException)
                            {
                                throw;
                            }
                            finally
                            {
                                // Setting disconnecting ends ReceiveThread's loop. Join waits for
                                // the thread to finish before the events it uses are disposed, and
                                // before the outer finally disposes the adapter it reads.
                                disconnecting = true;
                                receiveThread.Join();
                                mreReceive.Dispose();
                                mreThreadStart.Dispose();
                            }

                        }
                        finally
                        {
                            if (J1939inst != null)
                            {
                                J1939inst.Dispose();
                            }

                        }
                        #endregion
                    }
                }
            }
            return new GetHardwareInfoMessageReceipt() { Status = MessageReceiptStatus.Failure };
        }
        
        /// <summary>
        /// Start a network step:
        ///     (1) Transmits and Receives a series of EFF (29 bit) CAN messages until the number of expected responses has been received.
        /// </summary>
        private string ExecuteStep(CANProcessContext context, int queueSize, int defaultTimeout)
        {
            // Every frame the current state needs is queued up front; workItemCount keeps the
            // total for the progress figure.
            Queue<EFFMessage> responses = new Queue<EFFMessage>(context.GetWorkItems());

            int i = 0;

            int workItemCount = responses.Count;
            int PercentCompleted = 0;


            // Sliding window: i counts frames sent but not yet answered. While fewer than
            // queueSize are outstanding and frames remain, one is sent; otherwise one reply is
            // received and verified, and i drops by one. With 20 frames and a window of 16, frames
            // 1 to 16 go out, each reply then lets one more go, and the loop ends once all 20 are
            // answered. An empty work list still does one Receive, because the body runs before
            // the test.
            do
            {
                if (i < queueSize && responses.Count > 0)
                {
                    EFFMessage message = responses.Dequeue();

                    Transmit(message);
                    i++;
                }
                else
                {
                    // Receive throws TimeoutException when no reply arrives in time, which ends
                    // the send without a retry.
                    EFFMessage response = Receive(defaultTimeout * 1000);                
                    if (!context.VerifyWorkItem(response))
                    {
                        return context.ErrorText;
                    }

                    i--;


                    // Progress is shown only for steps of more than 100 frames, and only on even
                    // percentages that differ from the last one shown; it counts frames sent, not
                    // replies. Example: with 200 frames and 148 still queued, 100 × 52 / 200 = 26,
                    // which is displayed.
                    if (workItemCount > 100)
                    {
                        int PercentCompletion = ((int)(100f * ((float)(workItemCount - (responses.Count)) / workItemCount)));
                        if (PercentCompletion != PercentCompleted && PercentCompletion % 2 == 0)
                        {
                            PercentCompleted = PercentCompletion;
                            DisplayStatus(PercentCompleted, "Loading Data (Try " + tryCounter + ")");
                        }

                    }                    
                }

                
            } while (responses.Count > 0 || i > 0);

            return null;
        }
        #endregion


        /// <summary>
        /// Instantiate the config dialog, 
        /// this method is called from the abstract factory when its time to instantiate the dialog
        /// </summary>
        public void DisplayConduitEditor()
        {
            
            //Create new adapterlist
            Settings.AdapterList = new List<AdapterInfo>();

            //Change the cursor to the hour glass type.
            Cursor.Current = Cursors.WaitCursor;
            
            
            RP1210.RP1210BDriverInfo driverInfo;
            // A null driver list stops here with an error message for the editor, and AdapterList
            // is left empty.
            List<string> foundDrivers = RP1210.RP121032.ScanForDrivers();
            if (foundDrivers == null)
            {
                Cursor.Current = Cursors.Default;
                Settings.ErrorMessage = "There are no RP1210 devices configured on this computer.  Install the proper driver software for an RP1210 device.";
                return;
            }


            foreach (string ini in foundDrivers)
            {

                // Each driver name found is read from an .ini file of the same name in the Windows
                // directory.
                string path = Environment.GetEnvironmentVariable("SystemRoot") + "\\" + ini + ".ini";
                driverInfo = RP1210.RP121032.LoadDeviceParameters(path);
                foreach (RP1210.DeviceInfo dev in from n in driverInfo.RP1210Devices where (from p in n.SupportedProtocols where p.ProtocolString == "J1939" select p).Count() > 0 select n)
                {
                    
                    AdapterInfo info = new AdapterInfo();
                    info.VendorName = driverInfo.VendorName;
                    info.DriverName = ini;

                    // The description is "vendor, " followed by the device description or, failing
                    // that, the device name. When a vendor is present the description is never
                    // empty, so the bracketed fallback appears only when there is no vendor and no
                    // description or name.
                    info.DeviceDescription = string.Empty;
                    if (driverInfo.VendorName != null)
                    {
                        info.DeviceDescription = driverInfo.VendorName + ", ";
                    }

                    if (!string.IsNullOrEmpty(dev.DeviceDescription))
                    {
                        info.DeviceDescription += dev.DeviceDescription;
                    }
                    else if (!string.IsNullOrEmpty(dev.DeviceName))
                    {
                        info.DeviceDescription += dev.DeviceName;
                    }

                    if (string.IsNullOrEmpty(info.DeviceDescription))
                    {
                        info.DeviceDescription = "[Driver: " + ini + " - Device: " + dev.DeviceId.ToString() + "]";
                    }

                    info.DeviceParams = dev.DeviceParams;
                    info.DeviceId = dev.DeviceId;
                    Settings.AdapterList.Add(info);
                }
            }

            // Checks the stored driver against the new list and fills PortList.
            Settings.GeneratePortList();

            lock (syncRoot)
            {
                // The editor panel for this ConduitType is shown by the client (ClientService.DisplayConduitEditor).
                // Set under syncRoot so a new adapter choice claims its address on the next send,
                // and a send in progress is not affected.
                IsAddressClaim = true;
            }

            Cursor.Current = Cursors.Default;
        }

        #region Message receive/send functions



        /// <summary>
        /// Wraps the eight data bytes in a 14-byte send buffer: six header bytes, then data1 to
        /// data8 in order at positions 6 to 13.
        /// </summary>
        public void Transmit(EFFMessage txMessage)
        {

            Byte[] txBuffer = new Byte[14];
            txBuffer[0] = 0xF1;
            txBuffer[1] = 0xFF; // No Priority Override
            txBuffer[2] = 0x00; txBuffer[3] = 0x03; // to be decreapitated
            txBuffer[4] = 0xF9; txBuffer[5] = 0xFF; // PGN
            txBuffer[6] = txMessage.data1;
            txBuffer[7] = txMessage.data2;
            txBuffer[8] = txMessage.data3;
            txBuffer[9] = txMessage.data4;
            txBuffer[10] = txMessage.data5;
            txBuffer[11] = txMessage.data6;
            txBuffer[12] = txMessage.data7;
            txBuffer[13] = txMessage.data8;

            lock (syncIO)
            {
                J1939inst.RP1210_SendMessage(txBuffer, (short)txBuffer.Length, 0, 1); //address should be a constant                
            }
        }


        /// <summary>
        /// Runs for one attempt of OnSendMessage, reading frames from the adapter and queuing those
        /// that pass the filters until disconnecting is set or a read fails.
        /// </summary>
        private void ReceiveThread()
        {
            receiveQueue = new Queue<EFFMessage>();
            // The fourth stored conduit setting (CANAddress) is the source address to accept; 255
            // turns the source filter off.
            byte curAddress = Convert.ToByte(IxtaTix.ObjectModel.Properties.Settings.Default.RP1210ConduitSettings[3]);

            mreThreadStart.Set(); //let the ctor continue
            try
            {
                //6 byte header, 9 byte CAN frame data
                byte[] buffer;
                EFFMessage effMessage;
                while (!disconnecting)
                {
                    lock (syncIO)
                    {
                        try
                        {
                            // The read runs under syncIO so that Transmit never writes to the
                            // adapter at the same moment.
                            buffer = disconnecting ? new byte[0] : J1939inst.RP1210_ReadMessage(0);
                        }
                        catch (IxtaTixException)
                        {
                            if (disconnecting) continue;
                            // A failed read (the adapter unplugged) ends the thread; the send
                            // waiting in Receive then times out.
                            break;
                        }
                    }

                    // If nothing was read (null, or at most one byte), the thread sleeps 1 ms
                    // before polling again.
                    if (buffer == null || buffer.Length <= 1)
                    {
                        Thread.Sleep(1);
                        continue;
                    }


                    // A frame is dropped unless byte 8 matches curAddress (when filtering is on),
                    // bytes 4 to 6 read little-endian equal 0xFFF0 (for example F0 FF 00), and the
                    // buffer is exactly 18 bytes long.
                    if (curAddress != 255)
                    {
                        //filter for just target controller, receive only, ignore transmits
                        if (buffer[8] != curAddress) continue;
                    }

                    //filter for just CCP EFF messages
                    if (((buffer[6] << 16) + (buffer[5] << 8) + buffer[4]) != 0xFFF0) continue; //0xFFF0 CCP - NOTE: 0xFFF0 for 4 byte CAN ID (29 bit)

                    //strip extraneous data from the CAN-B response
                    //filter for messages with 8 CAN bytes following the PGN - there appears to be a seperate 'Io' message with PGN=0x00FB0C byte+8txdata+8rxdata = 18
                    if (buffer.Length != 18) continue;
                        
                    // Bytes 10 to 17 of the 18-byte buffer become data1 to data8.
                    effMessage = new EFFMessage();
                    effMessage.data1 = buffer[10];
                    effMessage.data2 = buffer[11];
                    effMessage.data3 = buffer[12];
                    effMessage.data4 = buffer[13];
                    effMessage.data5 = buffer[14];
                    effMessage.data6 = buffer[15];
                    effMessage.data7 = buffer[16];
                    effMessage.data8 = buffer[17];


                //lock the queue and enqueue data...
                                     
                lock (receiveQueue)
                {
                    receiveQueue.Enqueue(effMessage);
                    if (receiveQueue.Count == 1)
                    {
                        mreReceive.Set();
                    }
                }
                    
                }

            }
            catch (ThreadAbortException)
            {
            }                
        }

        /// <summary>
        /// Waits for mreReceive, then takes the oldest frame; timeouts under 1000 ms are raised to
        /// 1000 ms.
        /// </summary>
        public EFFMessage Receive(int msTimeOut)
        {
            // 10 is for converting to microseconds- 7 is for converting to 100 nanosecond steps.  in a timespan object
            // all time is stored in 100 nanosecond incremants
            long timeInt = (msTimeOut > 1000 ? msTimeOut : 1000) * 10 * 1000;
            // A TimeSpan counts 100 ns ticks, so each millisecond is 10 × 1000 ticks: the 3000 ms
            // used by ExecuteStep gives 30,000,000 ticks, which is 3 seconds.
            if (!mreReceive.WaitOne(new TimeSpan(timeInt), false))
            {
                throw new TimeoutException("CAN target device failed to reply");
            }

            EFFMessage ret;
            lock (receiveQueue)
            {
                // The dequeue and the reset run under the queue lock, so a frame enqueued between
                // them cannot be left waiting with the event cleared.
                ret = receiveQueue.Dequeue();
                if (receiveQueue.Count == 0)
                {
                    mreReceive.Reset();
                }
            }

            return ret;
        }
        #endregion

        /// <summary>
        /// Forwards progress to ConfigurationService unless IsDisplayStatus is off.
        /// </summary>
        public void DisplayStatus(int percent, string statusMessage)
        {
            if(IsDisplayStatus)
                ConfigurationService.DisplayStatus(percent, statusMessage);
        }
    }
}
