using System;
using System.IO;
using System.Linq;
using System.Timers;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Utility;
using IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter.USBHid;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter
{
    /// <summary>
    /// Contains information and methods to allow for communication with USBHid Communication protocol.  
    /// USBHid does not support installation of new software, backup and restore, or remote diagnostics.
    /// </summary>
    [CLSCompliant(false)]
    public class USBHidCommunicationConduit : CommunicationConduit
    {
        /// <summary>
        /// The setter ignores its value; the settings object can't be replaced.
        /// </summary>
        USBHidCommunicationSettings settings = new USBHidCommunicationSettings();
        public USBHidCommunicationSettings Settings { get { return settings; } set { return; } }

        /// <summary>
        /// Static, so all USB conduit instances share one lock and one timer; only one USB exchange
        /// runs at a time.
        /// </summary>
        static readonly object syncRoot = new object();

        static Timer timer;


        /// <summary>
        /// Overrides base to return USB Hid DeviceAddress.
        /// </summary>
        public override string DeviceAddress
        {
            get { return string.Empty; }
        }



        /// <summary>
        /// Checks to see if a connection can be made.
        /// </summary>
        protected override void OnUpdateHardwareConnected()
        {
            try
            {
                GetHardwareInfoMessageReceipt receipt = SendMessage(new GetHardwareInfoMessage()) as GetHardwareInfoMessageReceipt;

                ConnectedConfigurationInfo.DeviceName = receipt.ConfigurationInfo.DeviceName;
                ConnectedConfigurationInfo.ConfigurationVersion = receipt.ConfigurationInfo.ConfigurationVersion;
                ConnectedConfigurationInfo.AppVersion = receipt.ConfigurationInfo.AppVersion.TrimEnd('\0');
                ConnectedConfigurationInfo.OSVersion = receipt.ConfigurationInfo.OSVersion.TrimEnd('\0');
                if (!string.IsNullOrEmpty(ConnectedConfigurationInfo.OSVersion) && ConnectedConfigurationInfo.OSVersion.Contains(' '))
                {
                    ConnectedConfigurationInfo.OSVersion = ConnectedConfigurationInfo.OSVersion.Substring(ConnectedConfigurationInfo.OSVersion.LastIndexOf(' ') + 1);
                }
                ConnectedConfigurationInfo.LoaderVersion = receipt.ConfigurationInfo.LoaderVersion.TrimEnd('\0');
                ConnectedConfigurationInfo.ScreenInfoData = receipt.ConfigurationInfo.ScreenInfoData;
                ConnectedConfigurationInfo.UniqueIdentifier = receipt.ConfigurationInfo.UniqueIdentifier;

                HardwareConnected = true;
            }
            catch (IxtaTixException exc)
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

                // Unexpected exceptions still mark the hardware connected, because panels that
                // answer in another format land here.
                HardwareConnected = true; // this outcome occurs when trying to -connect- to a 9000 series panel, for example
            }
        }

        /// <summary>
        /// Method that returns a string explanation.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return "Use USB Conduit";
        }

        /// <summary>
        /// Default Constructor
        /// </summary>
        public USBHidCommunicationConduit() : base(ConduitTypes.USBHidConduit)
        {
            ConnectedConfigurationInfo = new ConfigurationInfo();
            ConnectedConfigurationInfo.DeviceName = "Unknown";
            ConnectedConfigurationInfo.ConfigurationVersion = "0.0";
            SupportsRemoteDiagnostics = SupportsRemoteView = SupportsBackupRestore = false;
            SupportsSoftwareInstall = true;
        }

        /// <summary>
        /// Handles the actual call to the conduit to send the message and returns whatever is returned
        /// in the method.
        /// </summary>
        /// <param name="Message">The conduit.</param>
        /// <returns></returns>
        protected override MessageReceipt OnSendMessage(Message Message)
        {
            Message message = Message;  // to avoid many changes in the code below.

            lock (syncRoot)
            {
                try
                {
                    // A new timer per send; each report exchange must finish within 5000 ms or
                    // timer_Elapsed throws.
                    timer = new Timer(5000);
                    timer.Elapsed += new ElapsedEventHandler(timer_Elapsed);
                    // Open communications ... we should never pass through here if we can't sucessfully find
                    // the USB interface hardware, so no need to check for no device found.

                    string vendorId = Settings.VendorId;
                    string productId = Settings.ProductId;

                    USBInterface.OpenCommunications(vendorId, productId);

                    // Initialize the report buffers;
                    byte[] OutputReport = new byte[USBInterface.OutputReportByteLength];    // write to device; 0 = report id 0x00, 1..n = data, padded with 0xFF when not full
                    byte[] InputReport = new byte[USBInterface.InputReportByteLength];      // read from device;

                    var serializer = new EntityDataSerializer(SerializerFormats.LargeDeviceFormat);

                    using (MemoryStream stream = serializer.SerializeEntity(message))
                    {
                        stream.Seek(0, System.IO.SeekOrigin.Begin);
                        var timeStamp = DateTime.Now;

                        int remaining = System.Convert.ToInt32(stream.Length);
                        while (remaining > 0)
                        {
                            timer.Enabled = true;   // restart timer
                            OutputReport[0] = 0;
                            int bytesRead = stream.Read(OutputReport, 1, USBInterface.OutputReportByteLength - 1);   // read bytes out
                            if (bytesRead == 0)
                            {
                                break;
                            }
                            // A short final chunk is padded with 0xFF. Example: 64-byte reports
                            // give 63 payload bytes, so 100 bytes go as 63 then 37 plus 26 padding
                            // bytes.
                            if (bytesRead < OutputReport.Length - 1)    // last packet, fill the rest with 0xFF
                            {
                                for (int i = bytesRead + 1; i < OutputReport.Length; ++i)
                                {
                                    OutputReport[i] = 0xFF;
                                }
                            }
                            remaining -= bytesRead;
                            //We have to write the report out the device before the device will send us an input report
                            if (!USBInterface.WriteOutputReport(OutputReport))
                            {
                                throw new IxtaTixException("USB write output report failed.");
                            }

                            // Attempt to read an input report.
                            if (!USBInterface.ReadInputReport(ref InputReport))
                            {
                                throw new IxtaTixException("USB read input report failed.");
                            }

                            //display status update
                            var diff = DateTime.Now - timeStamp;
                            // Progress updates at most every 250 ms, as percent of bytes sent.
                            if (diff.TotalMilliseconds > 250)
                            {
                                ConfigurationService.DisplayStatus(System.Convert.ToInt32((100 * (stream.Length - remaining)) / stream.Length),
                                    message.Description);
                                timeStamp = DateTime.Now;
                            }

                            timer.Enabled = false; // disable the timer
                        }
                    }

                    // now read back ...

                    using (MemoryStream stream = new MemoryStream())
                    {
                        try
                        {
                            // Checks the reply's entity class id at offset 1; an unknown id is
                            // reported as a failed read.
                            EntityClass.GetEntityClass(BitConverter.ToInt32(InputReport, 1));
                        }
                        catch (InvalidOperationException)
                        {
                            throw new IxtaTixException("USB read input report failed.");
                        }

                        // Payload length sits at offset 5 of the first input report, and payload
                        // copying starts at offset 1 of that same report.
                        int remaining = BitConverter.ToInt32(InputReport, 5);     // get payload count

                        int payloadMax = InputReport.Length - 1;                // the maximum payload chunk per read is the input report length - report id.

                        while (remaining > 0)                                   // read packets until all is read
                        {
                            timer.Enabled = true;   // restart timer
                            // Copies at most one report's payload per loop and reads another
                            // report only while bytes remain.
                            int writeLength = remaining > payloadMax ? payloadMax : remaining;
                            stream.Write(InputReport, 1, writeLength);
                            remaining -= writeLength;
                            if (remaining > 0)
                            {
                                if (!USBInterface.ReadInputReport(ref InputReport))
                                {
                                    throw new IxtaTixException("USB read input report failed.");
                                }
                            }
                            timer.Enabled = false; // disable the timer
                        }

                        // Shutdown is only reached on success; failure paths leave the interface
                        // to the next OpenCommunications.
                        USBInterface.Shutdown();

                        stream.Seek(0, System.IO.SeekOrigin.Begin);

                        var msgReceipt = serializer.DeserializeEntity<MessageReceipt>(stream);

                        if (msgReceipt == null || msgReceipt.Status == MessageReceiptStatus.Failure)
                        {
                            throw new InvalidDataException("Download Status is Failure");
                        }

                        return msgReceipt;
                    }
                }
                catch (IxtaTixException)
                {
                    timer.Enabled = false;
                    throw;
                }
                catch (USBCommunicationException)
                {
                    timer.Enabled = false;
                    throw new IxtaTixException("Failed - USB Communication Error");
                }
            }
        }

        private void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            timer.Enabled = false;
            // Raised on a timer thread, not in OnSendMessage, so callers of the send do not catch
            // it.
            throw new System.TimeoutException("USB timeout");
        }

        public void DisplayConduitEditor()
        {
            lock (syncRoot)
            {
                //use dialog 
                // The editor panel for this ConduitType is shown by the client (ClientService.DisplayConduitEditor).
            }
        }
    }
}
