/*
 * Filters key presses so that only backspace and hex digits get through, and changes lowercase a–f
 * to uppercase.
 */
using System;
using System.Windows.Forms;

namespace IxtaTix.WindowsClient.Framework.Utility
{
    public static class HexValidator
    {
        public static void ValidateHexKeyPress(KeyPressEventArgs e)
        {
            if (e.KeyChar == ((char)8) || (e.KeyChar >= '0' && e.KeyChar <= '9') ||
                    (e.KeyChar >= 'A' && e.KeyChar <= 'F') ||
                    (e.KeyChar >= 'a' && e.KeyChar <= 'f'))
            {
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }

            // Subtracting 32 maps lowercase to uppercase, e.g. 'b' (98) becomes 'B' (66).
            if (e.KeyChar >= 'a' && e.KeyChar <= 'f')
                e.KeyChar = Convert.ToChar(Convert.ToInt32(e.KeyChar) - 32);
        }
    }
}
