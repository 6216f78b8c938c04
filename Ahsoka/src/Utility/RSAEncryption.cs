using System.Security.Cryptography;
using System.Text;

namespace Ahsoka.Utility;

/// <summary>
/// RSA key pairs, encryption, signatures and key format conversions. Every key argument may be
/// PEM or the XML (RSAKeyValue) form; signatures use SHA-256 with PKCS#1 padding, encryption
/// uses OAEP (SHA-1).
/// </summary>
public static class RSAEncryption
{
    /// <summary>Returns (private key, public key), as PEM when <paramref name="pem"/> is set, else as XML.</summary>
    public static KeyValuePair<string, string> GenerateNewKeyPair(bool pem = false, int keySize = 2048)
    {
        using var rsa = RSA.Create(keySize);
        if (pem)
            return new KeyValuePair<string, string>(rsa.ExportRSAPrivateKeyPem(), rsa.ExportRSAPublicKeyPem());
        return new KeyValuePair<string, string>(rsa.ToXmlString(true), rsa.ToXmlString(false));
    }

    public static byte[] EncryptWithPEMKey(byte[] data, string key, int keySize = 2048)
    {
        using var rsa = LoadKey(key, keySize);
        return rsa.Encrypt(data, RSAEncryptionPadding.OaepSHA1);
    }

    public static byte[] DecryptWithPEMKey(byte[] data, string key, int keySize = 2048)
    {
        using var rsa = LoadKey(key, keySize);
        return rsa.Decrypt(data, RSAEncryptionPadding.OaepSHA1);
    }

    public static byte[] GetSignatureWithKey(byte[] data, string privateKey, int keySize = 2048)
    {
        using var rsa = LoadKey(privateKey, keySize);
        return rsa.SignData(data, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
    }

    /// <summary>False when there is no key to check against (nothing is trusted then).</summary>
    public static bool VerifyDataSignature(byte[] signature, byte[] data, string key, int keySize = 2048)
    {
        if (string.IsNullOrWhiteSpace(key) || signature == null || data == null)
            return false;
        using var rsa = LoadKey(key, keySize);
        return rsa.VerifyData(data, signature, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
    }

    /// <summary>SHA-256 of the stream from its current position, as base64.</summary>
    public static string GetChecksum(Stream stream)
    {
        return Convert.ToBase64String(SHA256.HashData(stream));
    }

    public static string ConvertXMLToPrivatePEM(string xmlKey, int keySize = 2048)
    {
        using var rsa = LoadKey(xmlKey, keySize);
        return rsa.ExportRSAPrivateKeyPem();
    }

    public static string ConvertXMLToPublicPEM(string xmlKey, int keySize = 2048)
    {
        using var rsa = LoadKey(xmlKey, keySize);
        return rsa.ExportRSAPublicKeyPem();
    }

    public static string ConvertPEMToPublicXML(string pemKey, int keySize = 2048)
    {
        using var rsa = LoadKey(pemKey, keySize);
        return rsa.ToXmlString(false);
    }

    private static RSA LoadKey(string key, int keySize)
    {
        if (string.IsNullOrWhiteSpace(key))
            throw new CryptographicException("No RSA key given.");
        var rsa = RSA.Create(keySize);
        if (key.TrimStart().StartsWith("<"))
            rsa.FromXmlString(key);
        else
            rsa.ImportFromPem(key);
        return rsa;
    }
}
