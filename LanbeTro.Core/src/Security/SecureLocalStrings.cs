/*
 * Keeps a secret in settings text: EncryptString copies the SecureString out as a plain string,
 * encodes it as UTF-16, protects it with DPAPI for the current Windows user plus a fixed entropy,
 * and returns base64. DecryptString reverses those steps and rebuilds a read-only SecureString.
 * The entropy must be the same when decrypting as when encrypting, so if it changes, stored values
 * no longer decrypt and come back empty.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Text;

namespace LanbeTro.Core.Security
{
    /// <summary>
    /// SecureString helpers. EncryptString/DecryptString keep a secret in local settings, protected
    /// for the current Windows user (DPAPI, Windows only).
    /// </summary>
    public static class SecureLocalStrings
    {
        private static readonly byte[] entropy = Encoding.Unicode.GetBytes("LanbeTro.Core.SecureLocalStrings");

        public static string EncryptString(SecureString input)
        {
            byte[] encryptedData = ProtectedData.Protect(Encoding.Unicode.GetBytes(ToInsecureString(input)), entropy, DataProtectionScope.CurrentUser);
            return Convert.ToBase64String(encryptedData);
        }

        /// <summary>
        /// Text that does not decrypt for this user gives an empty SecureString.
        /// </summary>
        public static SecureString DecryptString(string encryptedData)
        {
            try
            {
                // Only CryptographicException is caught below; text that is not base64 throws
                // FormatException from FromBase64String, and that reaches the caller.
                byte[] decryptedData = ProtectedData.Unprotect(Convert.FromBase64String(encryptedData), entropy, DataProtectionScope.CurrentUser);
                return ToSecureString(Encoding.Unicode.GetString(decryptedData));
            }
            catch (CryptographicException)
            {
                return new SecureString();
            }
        }

        public static SecureString ToSecureString(this string input)
        {
            var secure = new SecureString();
            // A null string gives an empty, read-only SecureString instead of throwing.
            foreach (char c in input ?? string.Empty)
            {
                secure.AppendChar(c);
            }
            secure.MakeReadOnly();
            return secure;
        }

        public static string ToInsecureString(this SecureString input)
        {
            if (input == null)
                return null;

            // The plain copy sits in unmanaged memory; ZeroFreeGlobalAllocUnicode overwrites it
            // before freeing it, after PtrToStringUni has made the managed string.
            IntPtr ptr = Marshal.SecureStringToGlobalAllocUnicode(input);
            try
            {
                return Marshal.PtrToStringUni(ptr);
            }
            finally
            {
                Marshal.ZeroFreeGlobalAllocUnicode(ptr);
            }
        }

        public static bool IsEqualTo(this SecureString first, SecureString second)
        {
            // Two nulls compare equal, but a null and an empty SecureString do not, because null
            // becomes null and empty becomes "".
            return ToInsecureString(first) == ToInsecureString(second);
        }
    }
}
