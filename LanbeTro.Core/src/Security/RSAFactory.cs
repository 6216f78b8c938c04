/*
 * Returns an RsaCngW for a named CNG key, first creating a 2048-bit key if none exists, and passes
 * along the key's private blob as Base64 text.
 */
using System;
using System.Security.Cryptography;

namespace LanbeTro.Core.Security
{
    public class RsaFactory : IRsaFactory
    {
        public RsaCngW CreateRsaW(string keyName)
        {
            if (!CngKey.Exists(keyName))
            {
                RsaCngW.GenerateNewKey(keyName, 2048);
            }
            var key = CngKey.Open(keyName);
            var keyBlobFormat = CngKeyBlobFormat.GenericPrivateBlob;
            var privKeyBlob = Convert.ToBase64String(key.Export(keyBlobFormat));
            return new RsaCngW(new RSACng(key), privKeyBlob);
        }
    }
}
