/*
 * Creates P-256 key pairs as PEM text and signs or verifies data with SHA-512 hashing. Each call
 * builds a fresh ECDsa object with a random key, and signing or verifying then replaces that key
 * with the PEM passed in.
 */
using System.Security.Cryptography;

namespace Ahsoka.Utility;

internal class ECDsaEncryption
{
  static readonly ECCurve defaultCurve = ECCurve.NamedCurves.nistP256;

  public static KeyValuePair<string, string> GenerateNewKeyPair()
  {
    var provider = GetECDsaProvider();
    // Key holds the PKCS#8 private key and Value holds the SubjectPublicKeyInfo public key.
    return new KeyValuePair<string, string>(provider.ExportPkcs8PrivateKeyPem(), provider.ExportSubjectPublicKeyInfoPem());
  }

  static private ECDsa GetECDsaProvider()
  {
#pragma warning disable CA5394 // Do not use insecure randomness
    var ecDsaProvider = ECDsa.Create(defaultCurve);
#pragma warning restore CA5394 // Do not use insecure randomness
    return ecDsaProvider;
  }

  public static byte[] GetSignatureWithKey(byte[] fingerprintBytes, string privateKey) 
  {
    var ecDsaProvider = GetECDsaProvider();
    ecDsaProvider.ImportFromPem(privateKey);
    return ecDsaProvider.SignData(fingerprintBytes, HashAlgorithmName.SHA512);
  }

  public static bool VerifyDataSignature(byte[] signatureBytes, byte[] dataBytes, string publieKey ) 
  {
    var ecDsaProvider = GetECDsaProvider();
    ecDsaProvider.ImportFromPem(publieKey);
    return ecDsaProvider.VerifyData(dataBytes, signatureBytes, HashAlgorithmName.SHA512);
  }
}
