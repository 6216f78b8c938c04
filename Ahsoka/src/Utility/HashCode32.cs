/*
 * Hashes a string's UTF-16 characters two at a time as 32-bit words into two running values,
 * giving a result that does not vary per process, unlike string.GetHashCode.
 */
namespace Ahsoka.Utility;

internal class HashCode32
{
  public static unsafe int GetHashCode32(string s)
  {
    fixed (char* str = s.ToCharArray())
    {
      char* chPtr = str;
      int num1 = 352654597, num2 = num1;
      int* numPtr = (int*)chPtr;
      for (int i = s.Length; i > 0; i -= 4)
      {
        num1 = (num1 << 5) + num1 + (num1 >> 27) ^ numPtr[0];
        if (i <= 2)
        {
          break;
        }

        num2 = (num2 << 5) + num2 + (num2 >> 27) ^ numPtr[1];
        numPtr += 2;
      }
      return num1 + num2 * 1566083941;
    }
  }

}
