/*
 * Stores and reads a refresh token in the current user's registry, encrypted, as the default value
 * of a fixed subkey under a fixed key. The getter opens the key, checks for the subkey, reads its
 * default value as bytes and decrypts them; the setter encrypts first, then creates the key or
 * subkey if either is missing and writes the bytes. Both directions build their encryption object
 * through RsaFactory.CreateRsaW with the same "RefreshToken" argument; errors from it are printed
 * to the console and rethrown to the caller.
 */
using System;
using System.Linq;
using LanbeTro.Core.Security;
using Microsoft.Win32;

namespace LanbeTro.Core.Framework
{
    public class SparkClientLogin
    {
        private const string Key = @"Software\Classes\ZaldarenConfiguration.IxtaTix";
        private const string Subkey = "RefreshTokenByteAr";

        public static string SparkRefreshToken
        {
            get
            {
                var localKey = Registry.CurrentUser.OpenSubKey(Key, true);

                if (localKey != null)
                {
                    // If the key exists but has no such subkey, the getter falls through and
                    // returns string.Empty, just as when the key itself is missing.
                    if (localKey.GetSubKeyNames().Contains(Subkey))
                    //If the Key don't contains the Subkey inside,then return "".
                    {
                        // The stored value is cast to byte[], which matches what the setter
                        // writes; if the subkey vanished between the check and the open, the
                        // null-conditional yields null here.
                        var value = (byte[])localKey.OpenSubKey(Subkey, false)?.GetValue("");
                        return DecryptToken(value);
                    }
                }

                return string.Empty;
            }
            set
            {
                // Encryption runs before the registry is touched, so a failure throws without
                // creating any key.
                var encryBytesArray = EncryptToken(value);
                var valueKey = Registry.CurrentUser.OpenSubKey(Key, true);

                if (valueKey == null)
                    valueKey = Registry.CurrentUser.CreateSubKey(Key);

                // When the subkey is absent it is created and written; otherwise the existing
                // subkey is opened writable and its default value is overwritten, so repeated sets
                // replace the token.
                if (valueKey != null && !valueKey.GetSubKeyNames().Contains(Subkey))
                    //If the Key don't contains the Subkey inside,then create the SubKey to write in.
                    using (var reg = valueKey.CreateSubKey(Subkey))
                    {
                        // Passing a byte[] to SetValue stores it as a binary registry value.
                        reg?.SetValue("", encryBytesArray);
                    }
                else
                    using (var reg = valueKey?.OpenSubKey(Subkey, true))
                    {
                        reg?.SetValue("", encryBytesArray);
                    }
            }
        }

        public static byte[] EncryptToken(string token)
        {
            var rsaFactory = new RsaFactory();
            var myRsa = rsaFactory.CreateRsaW("RefreshToken");
            try
            {
                var localLength = token.Length;
                // Exceptions are logged to the console and rethrown unchanged, so a property set
                // fails with the original exception.
                return myRsa.Protect(token);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw;
            }
        }

        public static string DecryptToken(byte[] encryptedToken)
        {
            var rsaFactory = new RsaFactory();
            var myRsa = rsaFactory.CreateRsaW("RefreshToken");

            try
            {
                // Failures are written to the console and rethrown, so the getter propagates them
                // instead of returning an empty string.
                return myRsa.UnProtect(encryptedToken);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw;
            }
        }
    }
}
