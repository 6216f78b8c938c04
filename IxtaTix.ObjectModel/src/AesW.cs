/*
 * Encrypts strings to AES-CBC bytes with PKCS7 padding and decrypts them back. The key is derived
 * from Password and the IV is taken from Vector. Encrypt and Decrypt each build a fresh cipher
 * object through GetAesManaged. Password and Vector must therefore be set before either call, and
 * must be the same for both for a round trip.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace IxtaTix.ObjectModel
{
    public class AesW : IDisposable
    {
        public AesW(string password)
        {
            Password = password;
        }

        public string Password { get; set; }
        public byte[] Key { get; set; }
        public byte[] Vector { get; set; }
        public byte[] Encrypt(string plainText)
        {
            using (var aes = GetAesManaged())
            {
                var encryptor = aes.CreateEncryptor(aes.Key, aes.IV);

                using (var ms = new MemoryStream())
                using (var cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
                {
                    using (var writer = new StreamWriter(cs))
                    {
                        writer.Write(plainText);
                    }
                    // The array is read only after the writer is closed, because closing it
                    // flushes the CryptoStream's final padded block; ToArray still works on the
                    // closed MemoryStream.
                    return ms.ToArray();
                }
            }
        }

        private AesManaged GetAesManaged()
        {
            var aes = new AesManaged();

            var deriveBytes = new PasswordDeriveBytes(Password, null);

            aes.KeySize = 256;
            // Setting Key after KeySize makes the size follow the 16-byte derived key, so the
            // cipher runs with a 128-bit key.
            aes.Key = deriveBytes.CryptDeriveKey("RC2", "SHA1", 128, new byte[8]);
            // Vector must hold 16 bytes; a null vector or one of another length makes this
            // assignment throw.
            aes.IV = Vector;
            aes.Padding = PaddingMode.PKCS7;
            aes.Mode = CipherMode.CBC;

            return aes;
        }

        public string Decrypt(byte[] cipherText)
        {
            using (var aes = GetAesManaged())
            {
                aes.Padding = PaddingMode.PKCS7;
                var decryptor = aes.CreateDecryptor(aes.Key, aes.IV);

                using (var ms = new MemoryStream(cipherText))
                using (var cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Read))
                using (var reader = new StreamReader(cs))
                {
                    // The text is read back through the same derivation, so a different Password
                    // or Vector than at encryption usually throws here or yields wrong text.
                    return reader.ReadToEnd();
                }
            }
        }

        public void Dispose()
        {
        }
    }


}
