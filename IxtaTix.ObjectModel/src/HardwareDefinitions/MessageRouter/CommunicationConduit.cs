/*
 * Base class for the channels that carry messages to the hardware, plus a process-wide poller of
 * connection state. A static dictionary holds one shared instance per conduit type. SendMessage
 * and SendInstall take ConfigurationService.SyncRoot and hand the work to the subclass hooks, and
 * SendMessage links the returned receipt to its message. A single static timer, started through
 * HardwareInfoTimer, calls UpdateHardwareConnected on the selected conduit; subclasses then set
 * HardwareConnected, which raises RefreshInfo on the main thread. CreateUploadFile builds an
 * install file made of a serialized header followed by the payload.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text;
using IxtaTix.Core.ProtoConduit;
using IxtaTix.ObjectModel.Framework;
using LanbeTro.Core.Utilities;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter
{
    /// <summary>
    /// Defines a conduit for communicating with the hardware
    /// </summary>
    public abstract class CommunicationConduit
    {
        static CommunicationConduit()
        {
            // Runs once, when the class is first used, and builds one instance per conduit type.
            // Every lookup here returns that same object, so its OverrideAddress, lock flag and
            // connection state are shared by all callers.
            Conduits = new Dictionary<ConduitTypes, CommunicationConduit>()
            {
                { ConduitTypes.WebProtoConduit, new WebProtoBufferConduit() },
                { ConduitTypes.WebHttpConduit, new WebCommunicationConduit() },
                { ConduitTypes.OpenPVConduit, new OpenPVConduit() },
            };
        }
        

        public static Dictionary<ConduitTypes, CommunicationConduit> Conduits { get; private set; }

        /// <summary>
        /// Gets the name of the data processing mechanism
        /// </summary>
        public string Name => ToString();

        /// <summary>
        /// Gets the conduit type that defines types of conduits
        /// </summary>
        public ConduitTypes ConduitType { get; private set; }

        public virtual IProgress<ProgressStatusInfo> ProgressInfo { get; set; }

        public ConfigurationInfo ConnectedConfigurationInfo { get; set; }

        public abstract string DeviceAddress { get; }

        string overrideAddress;
        /// <summary>
        /// While LockOverrideAddress is true, writes are silently dropped, so a locked address
        /// survives later assignments. Accepted values are logged with the calling thread's id.
        /// </summary>
        public string OverrideAddress { 
            get 
            { 
                return overrideAddress; 
            }
            set 
            {
                if (!LockOverrideAddress)
                {
                    overrideAddress = value;
                    Console.WriteLine($"Override address set to {overrideAddress}, TID {Environment.CurrentManagedThreadId}");
                }
            }
        }
        public bool LockOverrideAddress { get; set; }

        bool isHardwareConnected;
        public bool HardwareConnected
        {
            get
            {
                return isHardwareConnected;
            }
            // The comparison guards only the field write. While CheckHardware is on, every
            // assignment posts RefreshInfo to the main thread with a null sender, even one that
            // leaves the value unchanged.
            protected set
            {
                if (value != isHardwareConnected)
                {
                    isHardwareConnected = value;
                }
                if (ConfigurationService.CheckHardware)
                {
                    ConfigurationService.CurrentRootInvoker.InvokeOnMainThread(() => RefreshInfo?.Invoke(null, EventArgs.Empty), true);
                }

            }
        }

        public void UpdateHardwareConnected()
        {
            OnUpdateHardwareConnected();
        }


        protected abstract void OnUpdateHardwareConnected();

        public static event EventHandler RefreshInfo;
        /// <summary>
        /// There is one timer for the whole process. The HardwareInfoTimer setter creates it, and
        /// it stays null until then.
        /// </summary>
        private static System.Timers.Timer timer;

        /// <summary>
        /// Stopping the timer first keeps a slow check from overlapping the next tick. The poll is
        /// skipped until a configuration has finished loading, and while the client service asks to
        /// abort work. Any exception marks the selected conduit disconnected. The finally block
        /// re-arms the timer at 2500 ms only while CheckHardware is on, so turning that flag off
        /// ends polling after the current tick.
        /// </summary>
        private static void Timer_Elapsed(object sender, EventArgs e)
        {
            try
            {
                timer.Stop();
                if ((ConfigurationService.CurrentConfiguration != null) && 
                    ConfigurationService.CurrentConfiguration.LoadCompleted &&
                    (ConfigurationService.CurrentClientService != null) &&
                    !ConfigurationService.CurrentClientService.ShouldAbortWork())
                {
                    ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit.UpdateHardwareConnected();
                }
            }
            catch
            {
                if ((ConfigurationService.CurrentConfiguration != null) &&
                    (ConfigurationService.CurrentConfiguration.HardwareDefinition != null))
                {
                    ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit.HardwareConnected = false;
                }
            }
            finally
            {
                if (ConfigurationService.CheckHardware)
                {
                    timer.Interval = 2500;
                    timer.Start();
                }
            }

        }

        /// <summary>
        /// Does nothing before HardwareInfoTimer has created the timer, or while CheckHardware is
        /// off. Otherwise it marks the conduit disconnected at once and reschedules the poll for 10
        /// ms, and that tick resets the interval to 2500 ms.
        /// </summary>
        public static void CheckHardwareConnectionNow()
        {
            if ((timer != null) && ConfigurationService.CheckHardware)
            {
                timer.Stop();
                if ((ConfigurationService.CurrentConfiguration != null) && (ConfigurationService.CurrentConfiguration.HardwareDefinition != null))
                {
                    ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit.HardwareConnected = false;
                }
                timer.Interval = 10;
                timer.Start();
            }
        }

        /// <summary>
        /// This is a write-only switch. The first write creates the timer with a 10 ms interval, so
        /// the first poll runs almost at once. Writing false stops polling, restores the 10 ms
        /// interval for the next start and marks the selected conduit disconnected.
        /// </summary>
        public static bool HardwareInfoTimer
        {
            set
            {
                if (timer == null)
                {
                    timer = new System.Timers.Timer();
                    timer.Elapsed += Timer_Elapsed;
                    timer.Interval = 10;
                }
                if (value)
                {
                  
                    timer.Start();
                }
                else
                {
                    timer.Stop();
                    timer.Interval = 10;
                    if (ConfigurationService.CurrentConfiguration != null)
                    {
                        ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit.HardwareConnected = false;
                    }
                }
            }
        }

       
        public bool SupportsSoftwareInstall { get; set; }
        public bool SupportsRemoteDiagnostics { get; set; }
        public bool SupportsBackupRestore { get; set; }
        public bool SupportsRemoteView { get; set; }
        public bool SupportsUnity { get; set; }

        /// <summary>
        /// Initializes a new instance of a data processor object
        /// </summary>
        /// <param name="type">The type of data processor conduit.</param>
        protected CommunicationConduit(ConduitTypes type)
        {
            ConduitType = type;
        }

       
        /// <summary>
        /// Sends a message to the hardware via a conduit
        /// </summary>
        /// <param name="message">The message to send to the hardware</param>
        /// <returns>A message receipt back from the hardware that acknowledged the message</returns>
        [System.Diagnostics.DebuggerStepThrough]
        public MessageReceipt SendMessage(Message message)
        {
            // Because every conduit locks the same object, sends and installs never overlap each
            // other or other code holding SyncRoot.
            lock (ConfigurationService.SyncRoot)
            {
                MessageReceipt result = OnSendMessage(message);
                // A null from OnSendMessage reaches the caller unchanged.
                if (result != null)
                {
                    result.OriginalMessage = message;
                }

                return result;
            }
        }

        protected abstract MessageReceipt OnSendMessage(Message message);

        public void SendInstall(Stream stream)
        {
            lock (ConfigurationService.SyncRoot)
            {

                OnSendInstall(stream);
            }
        }

        protected virtual void OnSendInstall(Stream stream)
        {
        }

        public virtual void CancelMessage()
        {
        }

        public virtual void SetupParameters(Dictionary<string, string> parameters)
        {
            
        }

        /// <summary>
        /// Both streams must be seekable, and uploadFileStream must start empty, because the header
        /// length is taken from its length after serialization.
        /// </summary>
        public virtual void CreateUploadFile(Stream uploadFileStream, Stream dataStream, string overrideFamily)
        {
            var loadAppMessage = new LoadApplicationFileMessage();
            // Overwrite the family coming from the stream, if the overrideFamily is not null or empty
            if (!string.IsNullOrEmpty(overrideFamily))
            {
                loadAppMessage.ConfigurationInfo.DeviceFamily = overrideFamily;
            }


            // Serialize the load application message

            var serializer = new EntityDataSerializer(SerializerFormats.LargeDeviceFormat, null);
            // This four-byte payload is subtracted on the next line, and SetLength later cuts the
            // stream back by the same four bytes.
            loadAppMessage.Data = new byte[4];
            serializer.SerializeToStream(loadAppMessage, uploadFileStream, null);

            var headerLength = uploadFileStream.Length - loadAppMessage.Data.Length;

            // Write the total file size into the header, after its first 4 bytes
            var lengthBytes = BitConverter.GetBytes(dataStream.Length + headerLength);
            // BitConverter.GetBytes on a long gives 8 bytes in the machine's byte order. Example:
            // a 100-byte serialization gives headerLength 96, and with 1000 data bytes the value
            // 1096 is written over offsets 4 to 11.
            uploadFileStream.Seek(4, SeekOrigin.Begin);
            uploadFileStream.Write(lengthBytes, 0, lengthBytes.Length);

            lengthBytes = BitConverter.GetBytes(dataStream.Length);
            // Continuing the example, 1000 is written over offsets 92 to 99. SetLength(96) then
            // drops offsets 96 to 99, so only the first four bytes of this value stay in the
            // header.
            uploadFileStream.Seek(headerLength - 4, SeekOrigin.Begin);
            uploadFileStream.Write(lengthBytes, 0, lengthBytes.Length);

            // Seek to the end of the file, which is going to be the
            // start of the application file

            uploadFileStream.SetLength(headerLength);
            uploadFileStream.Seek(headerLength, SeekOrigin.Begin);
            // CopyTo reads from the current position, so rewinding makes the whole payload follow
            // the header.
            dataStream.Seek(0, SeekOrigin.Begin);
            
            dataStream.CopyTo(uploadFileStream);
        }
    }
}
