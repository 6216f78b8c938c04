using System;
using System.Security.Cryptography;
using System.Text;

namespace LanbeTro.Core.Security
{
    /// <summary>
    /// Wraps a CNG RSA key stored under a name (Windows only). Protect/UnProtect encrypt with
    /// AesW, keyed by the exported private key blob, so data of any length can be protected.
    /// </summary>
    public class RsaCngW
    {
        private readonly RSACng rsa;
        private readonly string privateKeyBlob;

        public RsaCngW(RSACng rsa, string privateKeyBlob)
        {
            this.rsa = rsa;
            this.privateKeyBlob = privateKeyBlob;
        }

        public byte[] Protect(string message)
        {
            using (var aes = new AesW(privateKeyBlob))
            {
                aes.Vector = Encoding.ASCII.GetBytes("ABC123MJABC123MJ");
                return aes.Encrypt(message);
            }
        }

        public string UnProtect(byte[] cipherText)
        {
            using (var aes = new AesW(privateKeyBlob))
            {
                aes.Vector = Encoding.ASCII.GetBytes("ABC123MJABC123MJ");
                return aes.Decrypt(cipherText);
            }
        }

        /// <summary>
        /// Creates (or overwrites) an exportable persisted RSA key with the given name and size.
        /// </summary>
        public static CngKey GenerateNewKey(string keyName, int keySize)
        {
            var creationParameters = new CngKeyCreationParameters
            {
                KeyUsage = CngKeyUsages.AllUsages,
                ExportPolicy = CngExportPolicies.AllowExport | CngExportPolicies.AllowPlaintextExport,
                KeyCreationOptions = CngKeyCreationOptions.OverwriteExistingKey
            };
            creationParameters.Parameters.Add(new CngProperty("Length", BitConverter.GetBytes(keySize), CngPropertyOptions.None));

            return CngKey.Create(CngAlgorithm.Rsa, keyName, creationParameters);
        }
    }
}
