using System;
using System.IO;

namespace IxtaTix.Core.Framework
{
    /// <summary>
    /// The standard CRC-32 (reflected polynomial 0xEDB88320, start and final XOR 0xFFFFFFFF), the
    /// same one the install package components carry (NextGenPackageUtility).
    /// </summary>
    public static class Crc32
    {
        private static readonly uint[] Table = CreateTable();

        private static uint[] CreateTable()
        {
            var table = new uint[256];
            for (uint i = 0; i < 256; i++)
            {
                uint value = i;
                for (int k = 0; k < 8; k++)
                {
                    value = (value & 1) != 0 ? (value >> 1) ^ 0xEDB88320 : value >> 1;
                }
                table[i] = value;
            }
            return table;
        }

        private static uint Update(uint crc, byte value) => Table[(crc ^ value) & 0xFF] ^ (crc >> 8);

        public static uint CalculateCrc32(byte[] data, int offset, int length)
        {
            return CalculateCrc32(data, offset, length, int.MaxValue, -1);
        }

        /// <summary>
        /// CRC of data[offset .. offset+length), leaving out the bytes at index skipStart up to
        /// (not including) skipEnd. (int.MaxValue, -1) leaves out nothing.
        /// </summary>
        public static uint CalculateCrc32(byte[] data, int offset, int length, int skipStart, int skipEnd)
        {
            uint crc = 0xFFFFFFFF;
            for (int i = offset; i < offset + length; i++)
            {
                if (i >= skipStart && i < skipEnd)
                {
                    continue;
                }
                crc = Update(crc, data[i]);
            }
            return ~crc;
        }

        /// <summary>CRC of the whole stream, from its start; the position is left at the end.</summary>
        public static uint CalculateCrc32(Stream data)
        {
            return CalculateCrc32(data, true, -1);
        }

        private static uint CalculateCrc32(Stream data, bool seekStart, long lengthToProcess)
        {
            if (seekStart)
            {
                data.Seek(0, SeekOrigin.Begin);
            }
            long remaining = lengthToProcess < 0 ? data.Length - data.Position : lengthToProcess;
            uint crc = 0xFFFFFFFF;
            var buffer = new byte[32768];
            while (remaining > 0)
            {
                int read = data.Read(buffer, 0, (int)Math.Min(buffer.Length, remaining));
                if (read == 0)
                {
                    break;
                }
                for (int i = 0; i < read; i++)
                {
                    crc = Update(crc, buffer[i]);
                }
                remaining -= read;
            }
            return ~crc;
        }

        /// <summary>
        /// Appends the 4-byte little-endian CRC of the stream's bytes (from its start when
        /// seekStart, else from the current position) to its end.
        /// </summary>
        public static void Crc32Stream(Stream data, bool seekStart)
        {
            uint crc = CalculateCrc32(data, seekStart, -1);
            data.Seek(0, SeekOrigin.End);
            data.Write(BitConverter.GetBytes(crc), 0, 4);
        }

        /// <summary>
        /// True when the last 4 bytes of the stream are the little-endian CRC of the bytes before
        /// them (from its start when seekStart, else from the current position).
        /// </summary>
        public static bool VerifyCrc32Stream(Stream data, bool seekStart)
        {
            long start = seekStart ? 0 : data.Position;
            long length = data.Length - start - 4;
            if (length < 0)
            {
                return false;
            }
            data.Seek(start, SeekOrigin.Begin);
            uint crc = CalculateCrc32(data, false, length);
            var stored = new byte[4];
            data.ReadExactly(stored, 0, 4);
            return BitConverter.ToUInt32(stored, 0) == crc;
        }
    }
}
