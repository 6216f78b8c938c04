using System.Collections.Generic;
using System.Linq;
using IxtaTix.ObjectModel.Framework.Utility;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter.CANManager
{
    /// <summary>
    /// Provides the base class from which all states are derived.
    /// </summary>
    abstract class CANProcessState
    {
        /// <summary>
        /// Determines if a state instance has completed.
        /// </summary>
        public bool StateWorkComplete { get; set; }
        /// <summary>
        /// Retunrs a collection of (two way) work items for this state.
        /// </summary>
        protected List<EFFMessage> WorkItems { get; private set; }

        /// <summary>
        /// Each state instance builds its work list once. A state object is not reused across
        /// steps.
        /// </summary>
        public CANProcessState()
        {
            WorkItems = new List<EFFMessage>();
        }

        public abstract CANProcessState GetNextState(CANProcessContext canProcessContext);

        public abstract List<EFFMessage> GetWorkItems(CANProcessContext canProcessContext);

        public abstract bool VerifyWorkItem(CANProcessContext context, EFFMessage message);
    }

    /// <summary>
    /// Provides an object to model the data returned from a CCP response.
    /// </summary>
    public class CommandReceiveObject
    {
        public byte CommandCode;
        public byte CommandCounter;
        public byte[] CommandData;

        public CommandReceiveObject()
        {
            CommandData = new byte[6];
        }
    }

    /// <summary>
    /// Provides an object to model transmitted CCP data.
    /// </summary>
    public class DataTransmissionObject
    {
        public byte DataPacketID;
        public byte CommandReturn;
        public byte CommandCounter;
        public byte[] DataPacket;

        public DataTransmissionObject()
        {
            DataPacket = new byte[5];
        }

    }

}
