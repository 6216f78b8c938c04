/*
 * Computes an MSB-first CRC-32 over a stream with polynomial 0x04C11DB7 through a 256-entry lookup
 * table. It starts from a register built by feeding Crc32Seed through the same table, and returns
 * the register with no final XOR or bit reflection.
 */
namespace Ahsoka.Utility;

internal static class Crc32
{
  private static readonly uint[] Crc32Table = GenerateCrcTable(4);
  private const uint Crc32Polynomial = 0x04c11db7;


  private static uint[] GenerateCrcTable(int size)
  {
    uint i;
    uint msbMask = (uint)1 << ((size * 8) - 1);
    int shiftOffset = ((size - 1) * 8);
    var table = new uint[256];
    for (i = 0; i < 256; i++)
    {
      int j;
      // For index 1 the set bit reaches bit 31 after seven shifts, so the eighth shift gives
      // 0x04C11DB7.
      var remainder = i << shiftOffset;
      for (j = 0; j < 8; j++)
      {
        if ((remainder & msbMask) != 0)
        {
          remainder = (remainder << 1) ^ Crc32Polynomial;
        }
        else
        {
          remainder <<= 1;
        }
      }
      table[(int)i] = remainder;
    }
    return table;
  }

  public const uint Crc32Seed = 0xedb88320;
  public static uint SetCrc32InitValue(uint start)
  {
    uint crcValue = 0;
    if (start > 0)
    {
      // Feeds the four bytes of start most significant first; a start of 0 returns 0.
      int i = 32;
      while(i > 0)
      {
        i -= 8;
        var init = (start >> i) & 0xff;
        crcValue = Crc32Table[((crcValue >> 24) ^ init) & 0xff] ^ (crcValue << 8);
      }

    }
    return crcValue;
  }

  public static uint CalculateCrc32(Stream data, bool seekStart = true, int lengthToProcess = -1)
  {
    if (data == null)
    {
      throw new ArgumentNullException(nameof(data));
    }

    uint crcValue = SetCrc32InitValue(Crc32Seed);
    var tempBuffer = new byte[32768];
    // -1 means the whole stream length. Otherwise at most lengthToProcess bytes are read, from
    // position 0 when seekStart is true or from the current position if not.
    int length = lengthToProcess == -1 ? (int)data.Length : lengthToProcess;

    if (seekStart)
      data.Seek(0, SeekOrigin.Begin);
    while (length > 0)
    {
      var toRead = Math.Min(length, tempBuffer.Length);
      var bufferLength = data.Read(tempBuffer, 0, toRead);
      if (bufferLength == 0)
      {
        break;
      }

      for (int index = 0; index < bufferLength; index++)
      {
        crcValue = Crc32Table[(int)((crcValue >> 24) ^ tempBuffer[index])] ^ (crcValue << 8);
      }

      length -= bufferLength;
    }

    return crcValue;
  }
}
