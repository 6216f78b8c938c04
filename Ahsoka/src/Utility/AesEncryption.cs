/*
 * Encrypts and decrypts in-memory byte streams with AES, and derives a key and IV from a device
 * Guid for whole-file work. EncryptFile and DecryptFile read the file fully, build an AesKey with
 * KeyFromDeviceId and pass it to Encrypt or Decrypt, so the same Guid must be used in both
 * directions.
 */
using System.Security.Cryptography;

namespace Ahsoka.Utility;

internal class AesEncryption
{
  public static MemoryStream Encrypt(MemoryStream data, byte[] key, byte[] iv)
  {
    using var aesAlg = Aes.Create();
    aesAlg.Key = key;
    aesAlg.IV = iv;

    ICryptoTransform encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);
    var encryptedStream = new MemoryStream();
    // leaveOpen is true, so disposing the CryptoStream writes the final padded block without
    // closing encryptedStream.
    using (var csEncrypt = new CryptoStream(encryptedStream, encryptor,
      CryptoStreamMode.Write, true))
    {
      var bytesToWrite = data.ToArray();
      csEncrypt.Write(bytesToWrite, 0, bytesToWrite.Length);
    }

    // Rewound so the caller reads the ciphertext from the start.
    encryptedStream.Seek(0, SeekOrigin.Begin);
    return encryptedStream;
 
  }
  
  public static MemoryStream Decrypt(MemoryStream encryptedData, byte[] key, byte[] iv)
  {
    using var aesAlg = Aes.Create();
    aesAlg.Key = key;
    aesAlg.IV = iv;

    ICryptoTransform decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);
    // Disposing this CryptoStream also closes encryptedData, and the returned stream is left
    // positioned at its end after CopyTo.
    using var csDecrypt = new CryptoStream(encryptedData, decryptor,
      CryptoStreamMode.Read);
    var decryptedMemoryStream = new MemoryStream();
    csDecrypt.CopyTo(decryptedMemoryStream);
    return decryptedMemoryStream;

  }

  internal static AesKey KeyFromDeviceId(Guid guid)
  {
    // big endian and little endian ids
    var ids = new List<byte>();
    ids.AddRange(guid.ToByteArray());
    ids.AddRange(guid.ToByteArray().Reverse());
    byte[] key = new byte[32];
    byte[] iv = new byte[16];

    var arrayBytes = ids.ToArray();
    // The key is the 16 Guid bytes followed by the same bytes reversed: for bytes b0..b15 it is
    // b0..b15 then b15..b0.
    Array.Copy(arrayBytes, key, 32);
    Array.Copy(arrayBytes, 8, iv, 0, 8);
    // The IV swaps the two halves of the Guid bytes, giving b8..b15 then b0..b7.
    Array.Copy(arrayBytes, 0, iv, 8, 8);

    return new AesKey
    {
      Key = key,
      IV = iv
    };
  }

  public class AesKey
  {
    public byte[] Key { get; set; } = new byte[32];
    public byte[] IV { get; set; } = new byte[16];
  }

  internal static MemoryStream? DecryptFile(string fileToDecrypt, Guid deviceId)
  {
    if (File.Exists(fileToDecrypt))
    {
      byte[] bytes = File.ReadAllBytes(fileToDecrypt);
      var key = KeyFromDeviceId(deviceId);
      return Decrypt(new MemoryStream(bytes), key.Key, key.IV);
    }

    // A missing file gives null, not an exception.
    return null;
  }

  internal static MemoryStream? EncryptFile(string fileToEncrypt, Guid deviceId)
  {
    if (File.Exists(fileToEncrypt))
    {
      byte[] bytes = File.ReadAllBytes(fileToEncrypt);
      var key = KeyFromDeviceId(deviceId);
      return Encrypt(new MemoryStream(bytes), key.Key, key.IV);
    }

    return null;
  }
}
