namespace IxtaTix.Core.Framework
{
    /// <summary>
    /// A stable 32-bit string hash (the same on every run and platform), used for binary type
    /// identifiers such as the install package TypeID. The string is read as 32-bit words of two
    /// UTF-16 characters; a missing last character counts as zero.
    /// </summary>
    public static class HashCode32
    {
        public static int GetHashCode32(string s)
        {
            int num1 = 352654597, num2 = num1;
            int Word(int index) => (index < s.Length ? s[index] : 0) | ((index + 1 < s.Length ? s[index + 1] : 0) << 16);

            int position = 0;
            for (int i = s.Length; i > 0; i -= 4)
            {
                num1 = (num1 << 5) + num1 + (num1 >> 27) ^ Word(position);
                if (i <= 2)
                {
                    break;
                }

                num2 = (num2 << 5) + num2 + (num2 >> 27) ^ Word(position + 2);
                position += 4;
            }

            return num1 + num2 * 1566083941;
        }
    }
}
