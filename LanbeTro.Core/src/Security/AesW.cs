/*
 * Encrypts a string to AES-CBC bytes and decrypts them back, using a key derived from Password
 * through PasswordDeriveBytes.CryptDeriveKey and an IV taken from Vector. Both directions build
 * their cipher through GetAesManaged, so decryption needs the same Password and Vector that
 * encryption used.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace LanbeTro.Core.Security
{
    public class AesW : IDisposable
    {
        public string Password { get; set; }
        public byte[] Key { get; set; }
        public byte[] Vector { get; set; }

        public AesW(string password)
        {
            Password = password;
        }

        public byte[] Encrypt(string plainText)
        {
            byte[] encrypted;
            using (AesManaged aesAlg = GetAesManaged())
            {
                ICryptoTransform encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);

                using (MemoryStream msEncrypt = new MemoryStream())
                {
                    using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                    using (StreamWriter swEncrypt = new StreamWriter(csEncrypt))
                    {
                        swEncrypt.Write(plainText);
                    }
                    // Read only after the writer and the CryptoStream are disposed, because
                    // disposal flushes the final PKCS7-padded block; reading earlier would drop
                    // that block.
                    encrypted = msEncrypt.ToArray();
                }
            }
            return encrypted;
        }

        private AesManaged GetAesManaged()
        {
			AesManaged aesAlg = new AesManaged();
			PasswordDeriveBytes pdb = new PasswordDeriveBytes(Password, null);
			aesAlg.KeySize = 256;

			aesAlg.Key = pdb.CryptDeriveKey("RC2", "SHA1", 128, new byte[8]);
			// Vector must already hold a 16-byte array, because assigning IV rejects a null or
			// wrong-sized value.
			aesAlg.IV = Vector;
			aesAlg.Padding = PaddingMode.PKCS7;
            aesAlg.Mode = CipherMode.CBC;
            return aesAlg;
        }

        public string Decrypt(byte[] cipherText)
        {
            using (AesManaged aesAlg = GetAesManaged())
            {
                aesAlg.Padding = PaddingMode.PKCS7;
                ICryptoTransform decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);
                using (MemoryStream msDecrypt = new MemoryStream(cipherText))
                {
                    using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                    using (StreamReader srDecrypt = new StreamReader(csDecrypt))
                    {
                        // A wrong Password or Vector, or corrupted input, usually surfaces here as
                        // a CryptographicException from the padding check.
                        return srDecrypt.ReadToEnd();
                    }
                }
            }
        }

        public void Dispose()
        {
        }
    }
}
