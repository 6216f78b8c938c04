/*
 * Wraps AesW to protect strings with a password built from a seed string, and separately creates
 * persisted CNG RSA keys and exports them. Protect and UnProtect share one fixed vector and the
 * same seed-derived password, so bytes from Protect decode only with an instance built from the
 * same seed. Protect logs and rethrows failures, while UnProtect turns any failure into null.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;
using System.IO;

namespace IxtaTix.ObjectModel
{
    public class RsaCngW
    {
        private readonly byte[] _seed;

        public RsaCngW(string seed)
        {
            _seed = Encoding.Default.GetBytes(seed);
        }

        public byte[] Protect(string message)
        {
            try
            {
                // AesW's password is the seed bytes re-read as UTF-8, which equals the seed string
                // when the seed is ASCII.
                using (var aes = new AesW(Encoding.UTF8.GetString(_seed)))
                {
                    aes.Key = _seed;
                    // UnProtect uses the same 16-byte vector, and decryption depends on the two
                    // matching.
                    aes.Vector = Encoding.Default.GetBytes("ABC123MJABC123MJ");
                    return aes.Encrypt(message);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw;
            }
        }

        public string UnProtect(byte[] cipherText)
        {
            try
            {
                using (var aes = new AesW(Encoding.UTF8.GetString(_seed)))
                {
                    aes.Key = _seed;
                    aes.Vector = Encoding.Default.GetBytes("ABC123MJABC123MJ");
                    return aes.Decrypt((cipherText));
                }
            }
            catch (Exception)
            {
                // A wrong seed, corrupt bytes or a null array all end here, so callers must test
                // the result for null.
                return null;
            }
        }

        public static KeyGenerationResult GenerateNewKey(string keyName, int keySize)
        {
            // The key is stored under keyName, replacing any key of that name, and its export
            // policy permits the plaintext private export done below.
            var creationParameters = new CngKeyCreationParameters
            {
                KeyUsage = CngKeyUsages.AllUsages,
                ExportPolicy = CngExportPolicies.AllowExport | CngExportPolicies.AllowPlaintextExport |
                                           CngExportPolicies.AllowArchiving | CngExportPolicies.AllowPlaintextArchiving,
                KeyCreationOptions = CngKeyCreationOptions.OverwriteExistingKey
            };

            // Length is the modulus size in bits, passed as the four bytes of keySize, for example
            // 2048.
            creationParameters.Parameters.Add(new CngProperty("Length", BitConverter.GetBytes(keySize),
                                                                  CngPropertyOptions.None));
            var key = CngKey.Create(CngAlgorithm.Rsa, keyName, creationParameters);

            var blobFormat = CngKeyBlobFormat.GenericPrivateBlob;
            var privateBytes = key.Export(blobFormat);
            var rsa = new RSACng(key);
            // Passing false exports only the public modulus and exponent.
            var publicKey = rsa.ExportParameters(false);
          
            var publicKeyString = ExportKeyToString(publicKey);

            return new KeyGenerationResult
            {
                PublicKey = publicKey,
                PrivateKeyCleartext = Convert.ToBase64String(privateBytes),
                PublicKeyCleartext = publicKeyString,
                PrivateBytes = privateBytes,
                BlobFormat = blobFormat,
                KeySize = keySize
            };
        }

        /// <summary>
        /// XmlSerializer writes the RSAParameters fields as an XML document, with byte arrays in
        /// base64.
        /// </summary>
        static string ExportKeyToString(RSAParameters key)
        {
            var stringWriter = new StringWriter();
            var xmlSerializer = new XmlSerializer(typeof(RSAParameters));
            xmlSerializer.Serialize(stringWriter, key);
            return stringWriter.ToString();
        }

        public class KeyGenerationResult
        {
            public RSAParameters PublicKey { get; set; }
            public string PublicKeyCleartext { get; set; }
            public string PrivateKeyCleartext { get; set; }
            public byte[] PrivateBytes { get; set; }
            public int KeySize { get; set; }
            public CngKeyBlobFormat BlobFormat { get; set; }
        }
    }
}
