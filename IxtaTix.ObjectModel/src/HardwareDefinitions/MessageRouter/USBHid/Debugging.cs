// Use the class to display result strings for API calls.
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter.USBHid
{
    /// <summary>
    /// Uses the API function FormatMessage to retrieve the message associated with the system error code
    /// </summary>
    internal sealed class Debugging
    {
        #region Constants

        // Used by FormatMessage.
        internal const short FORMAT_MESSAGE_FROM_SYSTEM = 0x1000;

        #endregion

        #region DLL Access

        // API declarations relating to formatting and displaying error messages:
        [System.Runtime.InteropServices.DllImport("kernel32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, SetLastError = true)]
        internal static extern int FormatMessage(int dwFlags, ref long lpSource, int dwMessageId, int dwLanguageZId, string lpBuffer, int nSize, int Arguments);

        #endregion

        /// <summary>
        /// Must be called straight after the failing call. Any later interop declared with
        /// SetLastError can overwrite the last error code.
        /// </summary>
        internal string ResultOfAPICall(string functionName)
        {
            // *** Gets Windows system error messages for the last API call ***
            // The user provides the name of the API function.
            // Returns a text message that includes the function name and result message to include in a
            // display or message box.

            int bytes = 0;
            int errorCode = 0;
            string errorMessage = "";

            // Get the result code for the API call.
            errorMessage = new string(Convert.ToChar(0), 129);
            errorCode = System.Runtime.InteropServices.Marshal.GetLastWin32Error();

            // Get the corresponding message.
            long Buffer = 0;

            // FormatMessage returns the count of characters written, or 0 on failure. System
            // messages end in CR LF, so with 30 characters, indexes 28 and 29 are removed.
            bytes = FormatMessage(FORMAT_MESSAGE_FROM_SYSTEM, ref Buffer, errorCode, 0, errorMessage, 128, 0);

            // Remove the end of line characters and decrement the byte count by 2.
            if (bytes > 2)
                errorMessage = errorMessage.Remove(bytes - 2, 2);

            // Create a text string for the message box.

            errorMessage = "\r\n" + functionName + "\r\nResult = " + errorMessage + "\r\n";

            return errorMessage;
        }
    }
}
