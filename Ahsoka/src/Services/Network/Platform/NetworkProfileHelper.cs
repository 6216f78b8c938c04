using System;
using System.Security.Cryptography;
using Ahsoka.ServiceFramework;
using static Ahsoka.System.SystemInfo;
using Ahsoka.Utility;
using System.Linq;
using Ahsoka.System.Hardware;
using Ahsoka.Services.Network;

namespace Ahsoka.Services.Network.Platform;

/// <summary>
/// Provides helper functions for storage and retrieval of Network Profiles(preferred connects)
/// Among storing preferred connection connects, also handles encryption of network passkeys
/// </summary>
internal class NetworkProfileHelper
{
    static NetworkProfileHelper()
    {        
    }
    /// <summary>
    /// Adds specified network connection request to internal storage.
    ///     Note as the password is stored within a configuration file where arbitrary users may,
    ///     depending on platform and configuration, have access.     
    ///     IF the password is not marked encrypted  - the function will automatically encrypt the password
    /// </summary>
    /// <param name="connectionRequest">WirelessConnectionRequest</param>
    internal static void AddNetworkProfile(WirelessConnectionRequest connectionRequest)
    {
        NetworkProfilesList networkProfilesList = GetNetworkProfiles(connectionRequest.AdapterId);
        if (!networkProfilesList.NetworkProfiles.Any(x => x.Ssid == connectionRequest.Ssid))
        {
            if (!connectionRequest.Encrypted)
            {
                //Encrypt password if we can...
                connectionRequest.PassKey = EncryptNetworkPasskey(connectionRequest.PassKey);  //Encrypt password 
                connectionRequest.Encrypted = true;
            }
            
            networkProfilesList.NetworkProfiles.Insert(0,connectionRequest); //Insert at position 0 - To express preference to most current network...
            SetNetworkProfiles(networkProfilesList);
        }
    }
    /// <summary>
    /// Get list of preferred networks for the specified network adapter
    /// </summary>
    /// <param name="adapterID">Network adapter identifier</param>
    /// <returns>NetworkProfilesList</returns>
    internal static NetworkProfilesList GetNetworkProfiles(string adapterID)
    {
        string profileFilePath = GetProfileFilePath(adapterID);
        if (global::System.IO.File.Exists(profileFilePath))
        {
            string json = global::System.IO.File.ReadAllText(profileFilePath);
            NetworkProfilesList networkProfilesList = JsonUtility.Deserialize<NetworkProfilesList>(json);
            if (networkProfilesList != null && networkProfilesList.NetworkProfiles != null) return networkProfilesList;
            AhsokaLogging.LogMessage(AhsokaVerbosity.Low, "GetNetworkProfiles: networkProfilesList or networkProfilesList.NetworkProfiles is null...");
        }
        return new NetworkProfilesList {AdapterId = adapterID };
    }
    /// <summary>
    /// Saves the list of preferred network profiles for the specified list of NetworkAdapterProfile[]
    /// </summary>
    /// <param name="profileList"></param>
    /// <returns>void</returns>
    internal static void SetNetworkProfiles(NetworkProfilesList profileList)
    {
        string profileFilePath = GetProfileFilePath(profileList.AdapterId);
        //Encrypt password if we can...
        foreach (WirelessConnectionRequest networkProfile in profileList.NetworkProfiles)
        {
            if (!networkProfile.Encrypted)
            {
                //Encrypt password if we can...
                networkProfile.PassKey = EncryptNetworkPasskey(networkProfile.PassKey);  //Encrypt password 
                networkProfile.Encrypted = true;
            }
        }
        //Write file...
        global::System.IO.File.WriteAllText(profileFilePath, JsonUtility.Serialize(profileList));
    }

    /// <summary>
    /// Internal helper function returns path to profile folders
    /// </summary>
    /// <param name="adapterID">Network adapter identifier</param>
    /// <returns>string path to specific network profile .json file</returns>
    private static string GetProfileFilePath(string adapterID)
    {
        string baseFolderPath = Ahsoka.System.SystemInfo.HardwareInfo.TargetPathInfo.GetServiceDataPath(ServiceDataPaths.NetworkProfileFolder);
        string folderPath = global::System.IO.Path.Combine(baseFolderPath, $"{adapterID}{(global::System.IO.Path.PathSeparator)}");
        EnsureWithinFolder(baseFolderPath, folderPath, adapterID);
        if (!global::System.IO.Directory.Exists(folderPath)) global::System.IO.Directory.CreateDirectory(folderPath);
        folderPath = global::System.IO.Path.Combine(folderPath, "NetworkProfiles.json");
        return folderPath;
    }

    private static void EnsureWithinFolder(string baseFolderPath, string folderPath, string adapterID)
    {
        string fullBase = global::System.IO.Path.GetFullPath(string.IsNullOrEmpty(baseFolderPath) ? "." : baseFolderPath);
        fullBase = global::System.IO.Path.TrimEndingDirectorySeparator(fullBase) + global::System.IO.Path.DirectorySeparatorChar;
        string fullFolder = global::System.IO.Path.GetFullPath(folderPath);
        fullFolder = global::System.IO.Path.TrimEndingDirectorySeparator(fullFolder) + global::System.IO.Path.DirectorySeparatorChar;
        if (!fullFolder.StartsWith(fullBase, StringComparison.Ordinal) || fullFolder.Length == fullBase.Length)
            throw new ArgumentException($"Invalid adapter identifier: {adapterID}", nameof(adapterID));
    }
    /// <summary>
    /// Encrypt network Passkey(password) using AES
    /// </summary>
    /// <param name="passKey">Network Password</param>
    /// <returns>base64 encoded password</returns>
    internal static string EncryptNetworkPasskey(string passKey)
    {
        using (Aes aesAlg = Aes.Create())
        {
            aesAlg.KeySize = 256;
            aesAlg.Key = Ahsoka.System.SystemInfo.HardwareInfo.FactoryInfo.DeviceId.ToByteArray();
            aesAlg.Padding = PaddingMode.ANSIX923;

            using (var msEncrypt = new global::System.IO.MemoryStream())
            {
                using (var csEncrypt = new global::System.Security.Cryptography.CryptoStream(msEncrypt, aesAlg.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    using (var swEncrypt = new global::System.IO.StreamWriter(csEncrypt))
                    {
                        swEncrypt.Write(passKey);
                    }

                    var iv = aesAlg.IV;
                    var encryptedContent = msEncrypt.ToArray();
                    var result = new byte[iv.Length + encryptedContent.Length];
                    Array.Copy(iv, 0, result, 0, iv.Length);
                    Array.Copy(encryptedContent, 0, result, iv.Length, encryptedContent.Length);
                    return global::System.Convert.ToBase64String(result);
                }
            }
        }
    }
    /// <summary>
    /// Decrypts a NetworkProfile encrypted key and flags profile as not encrypted.  - This function intended for manipulation of Profiles only.  
    /// </summary>
    /// <param name="connectionRequest"></param>
    /// <returns></returns>
    internal static WirelessConnectionRequest DecryptNetwork(WirelessConnectionRequest connectionRequest)
    {
        if (connectionRequest.Encrypted)
        {
            using (Aes aesAlg = Aes.Create())
            {                
                aesAlg.KeySize = 256;
                aesAlg.Key = Ahsoka.System.SystemInfo.HardwareInfo.FactoryInfo.DeviceId.ToByteArray();
                aesAlg.Padding = PaddingMode.ANSIX923; 
                //The code in C# generates a random Initialization Vector that is associated with the encryption key. Since that IV is unique for every encryption, it needs to be embedded in the encrypted string. 
                //That's why it's fetched again during decryption. It is NOT related to a password or salt at all. It's just required to be unique for each decryption persistence in storage...
                var encodedKey = global::System.Convert.FromBase64String(connectionRequest.PassKey);
                var iv = new byte[16];
                var encryptedContent = new byte[encodedKey.Length - iv.Length];
                Array.Copy(encodedKey, 0, iv, 0, iv.Length);
                Array.Copy(encodedKey, 16, encryptedContent, 0, encodedKey.Length - iv.Length);
                
                aesAlg.IV = iv;
                using (var msDecrypt = new global::System.IO.MemoryStream(encryptedContent))
                {
                    using (var csDecrypt = new global::System.Security.Cryptography.CryptoStream(msDecrypt, aesAlg.CreateDecryptor(), CryptoStreamMode.Read))
                    {
                        using (var srDecrypt = new global::System.IO.StreamReader(csDecrypt))
                        {
                            connectionRequest.PassKey = srDecrypt.ReadToEnd();
                            connectionRequest.Encrypted = false;
                        }
                    }
                }
            }
        }
        return connectionRequest;
    }
}
