namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter.CANManager
    {
    /// <summary>
    /// A command sent to the device
    /// </summary>
    public class CommandReceiveObject
        {
        public byte CommandCode;
        public byte CommandCounter;
        /// <summary>
        /// Six payload bytes follow the code and counter, filling an 8-byte CAN frame.
        /// </summary>
        public byte[] CommandData;

        public CommandReceiveObject()
            {
            CommandData = new byte[6];
            }
        }
    }
