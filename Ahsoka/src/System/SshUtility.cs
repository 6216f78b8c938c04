using System.Diagnostics.CodeAnalysis;
using System.Text;
using Ahsoka.Properties;
using Ahsoka.System.Hardware;
using Ahsoka.Utility;
using Renci.SshNet;
using Renci.SshNet.Common;

namespace Ahsoka.System;
/// <summary>
/// Handle the Common Aspects of becoming a Client.
/// </summary>
internal class SshUtility
{
    /// <summary>
    /// Instantiates an SSH client capable of interacting with a remote target using the provided connection information.
    /// </summary>
    /// <param name="info">Information about connecting to the target.</param>
    /// <param name="requireKey">If true, force usage of the private key, otherwise fall back to a blank password.</param>
    /// <returns>An SshClient that needs to be .Disposed of when you are done with it.</returns>
    /// <exception cref="ApplicationException">Throws an exception if requireKey == true and the private key file is not available.</exception>
    public static SshClient CreateSshClient(IConnectionInfo info, bool requireKey = false)
    {
        PrivateKeyFile? keyFile = null;

        if (File.Exists(info.PrivateKeyFile))
        {
            keyFile = new PrivateKeyFile(info.PrivateKeyFile);
        }

        if (requireKey && keyFile == null)
        {
            throw new ApplicationException("A private key file is required when requireKey == true.");
        }
        
        int port = info.Port > 0 ? info.Port : 22;
        SshClient? sshClient;
        
        if (keyFile != null)
        {
            sshClient = new SshClient(info.HostName, port, info.UserName, new[] {keyFile});
        }
        else
        {
            sshClient = new SshClient(info.HostName, port, info.UserName, "");
        }

        sshClient.ConnectionInfo.Timeout = TimeSpan.FromSeconds(30);

        sshClient.Connect();
        sshClient.ConnectionInfo.Timeout = TimeSpan.FromSeconds(5);
        return sshClient;
    }
    /// <summary>
    /// Instantiates an SCP client capable of interacting with a remote target using the provided connection information.
    /// </summary>
    /// <param name="info">Information about connecting to the target.</param>
    /// <param name="requireKey">If true, force usage of the private key, otherwise fall back to a blank password.</param>
    /// <returns>An ScpClient that needs to be .Disposed of when you are done with it.</returns>
    /// <exception cref="ApplicationException">Throws an exception if requireKey == true and the private key file is not available.</exception>
    public static ScpClient CreateScpClient(IConnectionInfo info, bool requireKey = false)
    {
        PrivateKeyFile? keyFile = null;
        if (File.Exists(info.PrivateKeyFile))
        {
            keyFile = new PrivateKeyFile(info.PrivateKeyFile);
        }

        if (requireKey && keyFile == null)
        {
            throw new ApplicationException("A private key file is required when requireKey == true.");
        }

        ScpClient? scpClient;
        int port = info.Port > 0 ? info.Port : 22;
        
        if (keyFile != null)
        {
            scpClient = new ScpClient(info.HostName, port, info.UserName, new[] {keyFile});
        }
        else
        {
            scpClient = new ScpClient(info.HostName, port, info.UserName, "");
        }

        scpClient.ConnectionInfo.Timeout = TimeSpan.FromSeconds(5);
        scpClient.Connect();
        return scpClient;
    }

    public static string AddSshPublicKey(IConnectionInfo info, KeyFileInfo keyFiles, IProgress<string>? progress = null)
    {
        using SshClient sshClient = CreateSshClient(info);
        using ScpClient scpClient = CreateScpClient(info);
        progress?.Report("Configuring SSH Client On Device");
        string userHomeDir = "/home/root/";
        SshCommand? result = sshClient.RunCommand($"ls {userHomeDir}.ssh");
        if (result.Error != string.Empty)
        {
            result = sshClient.RunCommand($"mkdir -p -m 0644 {userHomeDir}.ssh");
            if (result.Error != string.Empty)
            {
                throw new Exception(result.Result);
            }
        }

        string remotePath = $"{userHomeDir}.ssh/authorized_keys";
        
        string existingKeys = string.Empty;
        
        try
        {
            using MemoryStream exportStream = new MemoryStream();
            scpClient.Download(remotePath, exportStream);
            existingKeys = Encoding.UTF8.GetString(exportStream.ToArray());
        }
        catch (ScpException)
        { 
            // Ignore for now.
        }
        
        // <SPARK-7375> second key isn't recognized - begin
        string publicKey = File.ReadAllText(keyFiles.PublicKeyPath);
        if (!existingKeys.Contains(publicKey))
        {
            StringBuilder sb = new StringBuilder(existingKeys);
            sb.Append(publicKey);
            sb.Append('\n');
            using MemoryStream importStream = new MemoryStream(Encoding.UTF8.GetBytes(sb.ToString()));
            scpClient.Upload(importStream, remotePath);
        }
        // <SPARK-7375> second key isn't recognized - end

        // -s = disable password login, Also disables a bunch of other stuff.
        CreateSshClient(info, true).Dispose();
        string keyLogins = " -s";
        result = sshClient.RunCommand($"echo DROPBEAR_EXTRA_ARGS={keyLogins} > /etc/default/dropbear");

        return $"Device Locked to KeyFile {keyFiles.PrivateKeyPath}";
    }

    public static string UnlockDevice(IConnectionInfo info, string applicationLockFile, IProgress<string>? progress = null)
    {
        using SshClient sshClient = CreateSshClient(info);
        progress?.Report("Enable Logins on Device");

        // -B = allow blank pw password login, required for Spark to enable the dropbear service.
        string disableKeyLogins = " -B";
        sshClient.RunCommand($"echo DROPBEAR_EXTRA_ARGS={disableKeyLogins} > /etc/default/dropbear");
        sshClient.RunCommand($"rm {QuoteShellArgument(applicationLockFile)}");
        CreateSshClient(info, false).Dispose();
        
        return "Device UnLocked";
    }

    public static KeyFileInfo AddToSshConfiguration(KeyFileInfo keyFiles, string keyName, string hostName, string userName)
    {
        StringBuilder sb = new StringBuilder();
        bool shouldAddKey = true;
        bool shouldAddHostName = true;
        if (File.Exists(keyFiles.ConfigPath))
        {
           var existingFile = File.ReadAllText(keyFiles.ConfigPath);
           shouldAddKey = !existingFile.Contains($"Host {keyName}");
           shouldAddHostName = !existingFile.Contains($"Host {hostName}");
           sb.Append(existingFile);
        }

        if (shouldAddKey)
        {
            var newHostCode = Resources.SSHConfigFile;
            newHostCode = newHostCode.Replace("KEYNAME", keyName)
                .Replace("HOSTNAME", hostName)
                .Replace("KEYFILEPATH", keyFiles.PrivateKeyPath)
                .Replace("USERNAME", userName);
            sb.Insert(0, newHostCode);
        }

        if (shouldAddHostName && hostName != keyName)
        {
            var newHostCode = Resources.SSHConfigFile;
            newHostCode = newHostCode.Replace("KEYNAME", hostName)
                .Replace("HOSTNAME", hostName)
                .Replace("KEYFILEPATH", keyFiles.PrivateKeyPath)
                .Replace("USERNAME", userName);
            sb.Insert(0, newHostCode);
        }

        if (shouldAddHostName || shouldAddKey) 
        {
            File.WriteAllText(keyFiles.ConfigPath, sb.ToString()); 
        }

        return keyFiles;
    }

    public static KeyFileInfo CreateKeyFile(string keyName)
    {
        KeyFileInfo keyFiles = GetKeyFileNames(keyName);
        if (!File.Exists(keyFiles.PublicKeyPath))
        {
            KeyValuePair<string, string> pair = CreatePrivateKeyContent(keyName);

            if (!Directory.Exists(Path.GetDirectoryName(keyFiles.PrivateKeyPath)!))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(keyFiles.PrivateKeyPath)!);
            }
            File.WriteAllText(keyFiles.PrivateKeyPath, pair.Key);
            File.WriteAllText(keyFiles.PublicKeyPath, pair.Value);
        }

        return keyFiles;
    }

    /// <summary>
    /// Creates A New Key Pair using ssh-keygen.
    /// </summary> 
    private static KeyValuePair<string, string>
        CreatePrivateKeyContent(string keyName)
    {
        string keyPath = Path.GetTempFileName().Replace(".tmp", "");
        ProcessUtility.RunProcess("ssh-keygen",
            $"-t ecdsa -b 256 -f {Path.GetFileNameWithoutExtension(keyPath)} -m pem -q -N \"\"",
            Path.GetDirectoryName(keyPath), out var _, out var _, 1000);

        string publicPath = Path.Combine(keyPath + ".pub");
        
        KeyValuePair<string, string> pair = new KeyValuePair<string, string>(
            File.ReadAllText(keyPath),
            File.ReadAllText(publicPath));

        File.Delete(keyPath);
        File.Delete(publicPath);
        return pair;
    }

    public static KeyFileInfo GetKeyFileNames(string keyName)
    {
        string privateKeyPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile),
            ".ssh\\Ahsoka");
        string configPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile),
            ".ssh");

        return new KeyFileInfo
        {
            PrivateKeyPath = Path.Combine(privateKeyPath, keyName),
            ConfigPath = Path.Combine(configPath, "config"),
            Name = keyName
        };
    }

    public static string AddApplicationKey(IConnectionInfo info, string keyFile, string targetPath, Guid deviceId)
    {
        using SshClient sshClient = CreateSshClient(info);
        using ScpClient scpClient = CreateScpClient(info);
        string factoryPath = Path.GetDirectoryName(targetPath)!;

        SshCommand? result = sshClient.RunCommand($@"mkdir -p {QuoteShellArgument(factoryPath.Replace('\\', '/'))}");
        if (result.Error != string.Empty)
        {
            throw new Exception(result.Result);
        }

        try
        {
            var fileContent = File.ReadAllBytes(keyFile);
            // Encrypt the content of the file using AES
            var key = AesEncryption.KeyFromDeviceId(deviceId);
            var encryptedFileStream = AesEncryption.Encrypt(new MemoryStream(fileContent), key.Key, key.IV);

            // Send the encrypted file to a private device folder using SCP
            scpClient.Upload(encryptedFileStream, targetPath);
        }
        catch (ScpException)
        {
            // Nothing was written: the copy error goes to the caller.
            throw;
        }

        return $"Installer Signing Key installed at  {factoryPath}";
    }

    private static string QuoteShellArgument(string? value)
    {
        return "'" + (value ?? string.Empty).Replace("'", "'\\''") + "'";
    }
}
