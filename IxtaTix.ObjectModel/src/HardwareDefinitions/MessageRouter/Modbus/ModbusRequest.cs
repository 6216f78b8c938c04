using System;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter.Modbus
{
    /// <summary>
    /// One Modbus RTU request carrying a message: slave address, function code, byte count, the
    /// message bytes (at most 255), then the CRC, low byte first.
    /// </summary>
    public class ModbusRequest
    {
        public byte SlaveAddress { get; }
        public byte FunctionCode { get; }
        public byte[] MessageBytes { get; set; } = new byte[0];

        public ModbusRequest(byte slaveAddress, byte functionCode)
        {
            SlaveAddress = slaveAddress;
            FunctionCode = functionCode;
        }

        public byte[] GetRequestBytes
        {
            get
            {
                if (MessageBytes.Length > 255)
                {
                    throw new InvalidOperationException("A Modbus request carries at most 255 bytes.");
                }
                byte[] frame = new byte[MessageBytes.Length + 5];
                frame[0] = SlaveAddress;
                frame[1] = FunctionCode;
                frame[2] = (byte)MessageBytes.Length;
                Array.Copy(MessageBytes, 0, frame, 3, MessageBytes.Length);
                byte[] crc = ModbusUtility.CalculateCrc(frame, frame.Length - 2);
                frame[frame.Length - 2] = crc[0];
                frame[frame.Length - 1] = crc[1];
                return frame;
            }
        }
    }

    public static class ModbusUtility
    {
        /// <summary>
        /// Modbus RTU CRC-16 (polynomial 0xA001, start 0xFFFF) of the first count bytes (all when
        /// count is negative), low byte first.
        /// </summary>
        public static byte[] CalculateCrc(byte[] data, int count = -1)
        {
            ushort crc = 0xFFFF;
            for (int i = 0; i < (count < 0 ? data.Length : count); i++)
            {
                crc ^= data[i];
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 1) != 0 ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
                }
            }
            return new byte[] { (byte)(crc & 0xFF), (byte)(crc >> 8) };
        }
    }
}
