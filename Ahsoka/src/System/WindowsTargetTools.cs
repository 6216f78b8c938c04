/*
 * Provisions the local Windows machine rather than a remote device. It first deletes the folder at
 * the factory root path. It then builds a set of in-memory files: hardware info JSON, an RSA XML
 * key pair, an AES-encrypted EC PEM key pair, a manifest listing each file's checksum, and an RSA
 * signature of that manifest. All of these are written to disk at the end. Cancellation is checked
 * between the two phases, and it still returns true.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Ahsoka.Properties;
using Ahsoka.Spark;
using Ahsoka.System.Hardware;
using Ahsoka.Utility;
using LanbeTro.Core;
using Renci.SshNet;
using Renci.SshNet.Common;

namespace Ahsoka.System;

/// <summary>
/// The class to actually interact with tools.
/// </summary>
internal class WindowsTargetTools : OpenViewRemoteTargetTool
{
    protected override bool OnPrepTarget(HardwareInfo hardwareInfo, ITargetConnectionInfo connectionInfo,
        SparkConnectionInfo sparkInfo, IProgress<string> progress, ManufacturingInfo? manufacturingInfo=null)
    {
        if (tokenSource.IsCancellationRequested)
            return true;

        // Clearing runs before pushing, so files left from an earlier provisioning do not survive
        // alongside the new set.
        ClearLocalMachine(hardwareInfo);

        if (tokenSource.IsCancellationRequested)
            return true;

        PushLocalMachineHardwareInfo(hardwareInfo);

        return true;
    }
    
    private void ClearLocalMachine(HardwareInfo info)
    {
        progress.Report("Removing Existing Provisioning Data...");
        
        // Environment variables in the root path, such as %ProgramData%, are expanded before the
        // recursive delete.
        var factoryDirectory = Environment.ExpandEnvironmentVariables(info.FactoryInfo.RootPath) ?? "";
        if (Directory.Exists(factoryDirectory))
            Directory.Delete(factoryDirectory, true);
    }
    
    private void PushLocalMachineHardwareInfo(HardwareInfo hostHardwareInfo)
    {
        // Maps each target file path to its content. Each stream is read twice, once for the
        // checksum and once for the write, so each is rewound before use.
        Dictionary<string, MemoryStream> pathToStream = new Dictionary<string, MemoryStream>();
        string deviceIdAsString = hostHardwareInfo.FactoryInfo.DeviceId.ToString();
        string hardwareDir = hostHardwareInfo.TargetPathInfo.GetFactoryPath(FactoryPaths.HardwareRoot);
        progress.Report("");
        progress.Report($"Creating Factory Info Folder at {hardwareDir}");
        Directory.CreateDirectory(hardwareDir);

        // Add The Hardware Information File
        progress.Report($"Pushing new Factory Info File for Platform {hostHardwareInfo.FactoryInfo.PlatformFamily}...");
        var jsonInfo = JsonUtility.Serialize(hostHardwareInfo);
        pathToStream.Add(hostHardwareInfo.TargetPathInfo.GetFactoryPath(FactoryPaths.HardwareInformationFile),
            new MemoryStream(Encoding.UTF8.GetBytes(jsonInfo)));

        // Add the Device Signing Keys
        var (privateKey, publicKey) = RSAEncryption.GenerateNewKeyPair();
        pathToStream.Add(hostHardwareInfo.TargetPathInfo.GetFactoryPath(FactoryPaths.HardwareDeviceSigningXmlKeyFile),
            new MemoryStream(Encoding.UTF8.GetBytes(privateKey)));
        pathToStream.Add(hostHardwareInfo.TargetPathInfo.GetFactoryPath(FactoryPaths.HardwareDeviceSigningXmlPublicKeyFile),
            new MemoryStream(Encoding.UTF8.GetBytes(publicKey)));

        //Add the Device Signing EC Keys - Note:  I can't embed EC PEM keys like RSA into the firmware.
        (privateKey, publicKey) = RSAEncryption.GenerateNewKeyPair(true);
        // The AES key and IV come from the device id, so the EC key files hold ciphertext, and
        // their manifest checksums cover the encrypted bytes.
        var aesInfo = AesEncryption.KeyFromDeviceId(hostHardwareInfo.FactoryInfo.DeviceId);
        var privateStream = AesEncryption.Encrypt(new MemoryStream(Encoding.UTF8.GetBytes(privateKey)), aesInfo.Key, aesInfo.IV);
        var publicStream =  AesEncryption.Encrypt(new MemoryStream(Encoding.UTF8.GetBytes(publicKey)), aesInfo.Key, aesInfo.IV);
        pathToStream.Add(hostHardwareInfo.TargetPathInfo.GetFactoryPath(FactoryPaths.HardwareDeviceSigningKeyPEMFile),
            privateStream);
        pathToStream.Add(hostHardwareInfo.TargetPathInfo.GetFactoryPath(FactoryPaths.HardwareDeviceSigningPublicKeyPEMFile),
            publicStream);

        // publicKey now holds the EC public key in plain text, so that key, not the RSA XML public
        // key, becomes the manifest's DevicePublicKey.
        var factoryManifest =
            new FactoryManifest { DeviceId = deviceIdAsString, DevicePublicKey = publicKey };
        // Only files added so far are listed. The manifest and its signature are added afterwards,
        // so neither appears in the manifest.
        foreach (var (filePath, contentStream) in pathToStream)
        {
            // Streams returned by Encrypt may not be positioned at the start, so each is rewound
            // before the checksum reads it.
            contentStream.Seek(0, SeekOrigin.Begin);
            factoryManifest.FileInfo.Add(new FactoryManifestFileInfo
            {
                CheckSum = RSAEncryption.GetChecksum(contentStream), Path = filePath
            });
        }

        byte[] manifestContent = Encoding.UTF8.GetBytes(JsonUtility.Serialize(factoryManifest));
        
        pathToStream.Add(hostHardwareInfo.TargetPathInfo.GetFactoryPath(FactoryPaths.HardwareManifestFile),
            new MemoryStream(manifestContent));

        // The signature covers the exact manifest bytes written to disk, so any change to that
        // file's content breaks verification.
        var manifestSignature =
            RSAEncryption.GetSignatureWithKey(manifestContent, Resources.UntrustedPrivateKeyPEM);
        pathToStream.Add(hostHardwareInfo.TargetPathInfo.GetFactoryPath(FactoryPaths.HardwareManifestSignatureFile),
            new MemoryStream(manifestSignature));

        //save the files to the folder.
        foreach (var (filePath, contentStream) in pathToStream)
        {
            // Nothing is written until every stream has been built, so a failure during key
            // generation or encryption writes none of these files.
            contentStream.Seek(0, SeekOrigin.Begin);
            File.WriteAllBytes(filePath, contentStream.ToArray());
        }
    }
}
