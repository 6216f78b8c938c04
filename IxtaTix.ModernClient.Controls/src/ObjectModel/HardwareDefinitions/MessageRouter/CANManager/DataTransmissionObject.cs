/*
 * Holds a device reply split into packet id, return code, counter and five data bytes.
 * CCPState.CreateDTOFromCAN fills it from data1 to data8.
 */
namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter.CANManager
    {
    /// <summary>
    /// A response received from the device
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
