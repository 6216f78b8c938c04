using System;
using System.IO;
using System.Collections.Generic;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter.CANManager
    {
    /// <summary>
    /// Holds the state of a CAN process while it runs
    /// </summary>
    public class CANProcessContext : IDisposable
        {
        /// <summary>
        /// A null state counts as complete. GetWorkItems, MoveNext and VerifyWorkItem all require a
        /// current state.
        /// </summary>
        private CANProcessState currentState;

        public bool WorkComplete { get; set; }

        public int TransmitIndex { get; set; }

        public int ReceiveIndex { get; set; }

        public string ErrorText { get; set; }

        public MemoryStream TransmitMessage { get; private set; }

        public Dictionary<int, MemoryStream> ReceiveMessages { get; private set; }

        public CCPDataResources Resource { get; private set; }

        public CCPDataActions Action { get; private set; }

        public uint RawAddress { get; private set; }

        public byte[] RawData { get; private set; }

        public uint RawSize { get; private set; }

        public int QueueSize { get; set; }

        public bool TimeoutIsError { get; set; }

        /// <summary>
        /// Whether or not the current state is done
        /// </summary>
        public bool StateWorkComplete
            {
            get
                {
                if (currentState == null)
                    return true;

                return currentState.StateWorkComplete;
                }
            }

        public bool UseBlockLoad { get; set; }

        /// <summary>
        /// Gets the work items of the current state
        /// </summary>
        /// <returns>the work items</returns>
        public List<EFFMessage> GetWorkItems()
            {
            return currentState.GetWorkItems(this);
            }

        /// <summary>
        /// Moves to the next state
        /// </summary>
        public void MoveNext()
            {
            currentState = currentState.GetNextState(this);
            }

        /// <summary>
        /// Verifies a work item against the current state
        /// </summary>
        /// <param name="message">The work item to verify</param>
        /// <returns>Whether or not the item succeeded</returns>
        public bool VerifyWorkItem(EFFMessage message)
            {
            var success = currentState.VerifyWorkItem(this, message);
            // Any failed verification ends the whole process, not just the current state.
            if (!success)
                WorkComplete = true;

            return success;
            }

        /// <summary>
        /// The receive and transmit streams are owned by the context and released here.
        /// </summary>
        public void Dispose()
            {
            foreach (var stream in ReceiveMessages.Values)
                {
                if (stream != null)
                    stream.Dispose();
                }

            if (TransmitMessage != null)
                TransmitMessage.Dispose();
            }
        }
    }
