using System;
using System.Collections.Generic;
using System.IO;
using RP1210=IxtaTix.ObjectModel.Framework.Utility.RP1210;
using CCP = IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter.CANManager.CCPStates;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter.CANManager
{
    /// <summary>
    /// Manages the single/combined action state and pertitnent status data of the CAN Conduit.
    /// </summary>
    [CLSCompliant(false)]
    public class CANProcessContext : IDisposable
    {
        /// <summary>
        /// Gets or sets an MemoryStream containing the un-encoded original message.
        /// </summary>
        public MemoryStream TransmitMessage { get; private set; }

        /// <summary>
        /// Gets or sets an MemoryStream containing the un-decoded received message.
        /// </summary>
        public Dictionary<int,MemoryStream> ReceiveMessages { get; private set; }

        /// <summary>
        /// Indexes into the resource action translation, denotes primary data type
        /// </summary>
        public CCPDataResources Resource { get; private set; }

        /// <summary>
        /// Indexes into the resource action translation, denotes action needing to be performed
        /// </summary>
        public CCPDataActions Action { get; private set; }

        /// <summary>
        /// Gets or sets the source location when using manual download [used selectivley]
        /// </summary>
        public UInt32 RawAddress { get; private set; }
        /// <summary>
        /// Gets or sets the raw data payload of the message when using manual download [used selectivley]
        /// </summary>
        public Byte[] RawData { get; private set; }
        /// <summary>
        /// Gets or sets the size of the data payload of the message when using manual download [used selectivley]
        /// </summary>
        public UInt32 RawSize { get; private set; }
        /// <summary>
        /// Gets or sets the queue size parameter, this gets negoiated to be smaller as tx/rx over CCP/J1939 Network fails.
        /// </summary>
        public int QueueSize { get; set; }

        /// <summary>
        /// Gets or sets a bool value determining if a timeout is an error or if the step should just be repeated.
        /// </summary>
        public bool TimeoutIsError { get; set; }

        public bool StateWorkComplete
        {
            get
            {
                // A null state counts as finished.
                if (currentState == null)
                {
                    return true;
                }

                return currentState.StateWorkComplete;
            }
        }

        public string ErrorText { get; set; }

        public bool UseBlockLoad { get; set; }

        /// <summary>
        /// Prepares data for the state machine
        /// </summary>
        /// <param name="data"></param>
        /// <param name="stream"></param>
        public CANProcessContext(Message data, MemoryStream stream)
        {
            //extract items for later use..
            TransmitMessage = stream;
            ReceiveMessages = new Dictionary<int, MemoryStream>();
            // Key 0 receives the downloaded reply bytes. OnSendMessage deserializes the receipt
            // from it.
            ReceiveMessages[0] = new MemoryStream();

            // Set to 16 for every new context, independent of the conduit's QueueCount.
            QueueSize = 16;
            // Message types not listed below leave Resource and Action at their default enum
            // values.
            if (data is GetHardwareInfoMessage)
            {
                Resource = CCPDataResources.CCPDataResourcesDefault;
                Action = CCPDataActions.CCPDataActionDefault;
            }
            else if (data is LoadApplicationFileMessage)
            {
                Resource = CCPDataResources.CCPDataResourcesLoadProgram;
                Action = CCPDataActions.CCPDataActionLoadApp;
            }
            else if (data is LoadConfigurationFileMessage)
            {
                Action = CCPDataActions.CCPDataActionLoadConfig;
                Resource = CCPDataResources.CCPDataResourcesLoadConfig;
            }
            else if (data is MachineHoursMessage)
            {
                Action = CCPDataActions.CCPDataActionDefault;
                Resource = CCPDataResources.CCPDataResourcesDefault;
            }
            else if (data is LoadDataMessage)
            {
                LoadDataMessage ldm = (LoadDataMessage)data;
                if (ldm.DataMessageEnumeration == DataMessageEnumeration.Bmp_Load)
                {
                    UseBlockLoad = true;
                    Action = CCPDataActions.CCPDataActionDefault;
                    Resource = CCPDataResources.CCPDataResourcesLoadRoot; //this gets mapped to address 0x34567890 
                    // Fixed values that the root resource does not use. Other resources may depend
                    // on them.
                    RawAddress = 0x34567890; //this value is hard coded and wont effect processing for root but may effect other resources
                    RawSize = 0x09876543; //this value is hard coded and wont effect processing for root but may effect other resources
                    RawData = ldm.Data;
                }
                else
                {
                    Action = CCPDataActions.CCPDataActionDefault;
                    Resource = CCPDataResources.CCPDataResourcesDefault;
                }
            }
            else if (data is GetDataMessage)
            {
                
                Action = CCPDataActions.CCPDataActionDefault;
                Resource = CCPDataResources.CCPDataResourcesDefault;
            }
            else if (data is LoadBootloaderFileMessage)
            {

                UseBlockLoad = true;
                Action = CCPDataActions.CCPActionLoadBootLoader;
                Resource = CCPDataResources.CCPDataResourcesLoadProgram;
                RawAddress = 0x4B295758; //this value is hard coded per DPD for Bootloader
                RawSize = 0xCD0BB5FC; //this value is hard coded per DPD for Bootloader
                RawData = ((LoadBootloaderFileMessage)data).Data;
            }


            // Every run starts at the Connect state. The type chosen above only affects the later
            // states.
            currentState = new CCP.CCPStateConnect();
        }

        /// <summary>
        /// Gets an array of the operations for this state.
        /// </summary>
        /// <returns></returns>
        public List<EFFMessage> GetWorkItems()
        {
            return currentState.GetWorkItems(this);
        }

        private CANProcessState currentState;
        /// <summary>
        /// Move to next state in the CCP Connect sequence.
        /// </summary>
        public void MoveNext()
        {
            currentState = currentState.GetNextState(this);
        }
        
       
        /// <summary>
        /// Gets or sets a value indicating whether this process is completed.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [work complete]; otherwise, <c>false</c>.
        /// </value>
        public bool WorkComplete { get; set; }

        /// <summary>
        /// Gets or sets the index into the memory stream where
        /// the next byte should be put.
        /// </summary>
        public int TransmitIndex { get; set; }
        /// <summary>
        /// Gets or sets the index into the memory stream where 
        /// the next byte should be put.
        /// </summary>
        public int ReceiveIndex { get; set; }

        /// <summary>
        /// Verifies the work item.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <returns></returns>
        public bool VerifyWorkItem(EFFMessage message)
        {
            // The first failed verification ends the run. The caller then reads ErrorText.
            bool ret = currentState.VerifyWorkItem(this, message);
            if (!ret) 
            {
                WorkComplete = true;
            }

            return ret;
        }


        /// <summary>
        /// Disposes the request stream passed in by the caller as well as the reply streams.
        /// </summary>
        public void Dispose()
        {
            foreach (MemoryStream stream in ReceiveMessages.Values)
            {
                if (stream != null)
                {
                    stream.Dispose();
                }
            }
            if (TransmitMessage != null)
            {
                TransmitMessage.Dispose();
            }
        }
    }
}
