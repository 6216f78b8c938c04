using Ahsoka.Services.LayerManager;
using Ahsoka.Services.Network;
using Ahsoka.Utility;
using Newtonsoft.Json;
using Ahsoka.Services;

namespace Ahsoka.System.Hardware;

/// <summary>
///  Provides information about the platform running the Ahsoka Application  
/// </summary>
public class HardwareInfo : ICanDeserializeBase
{
    /// <summary>
    /// Keyed by platform description; rebuilt from scratch on every LoadHardwareInfo call, so
    /// definitions added earlier with AddHardwareInfo are dropped.
    /// </summary>
    private static Dictionary<string, HardwareInfo> hardwareDefinitions;

    /// <summary>
    /// Gets the target's platform family
    /// </summary>
    [JsonIgnore]
    public PlatformFamily PlatformFamily => FactoryInfo.PlatformFamily;


    /// <summary>
    /// Gets the target's platform qualifier
    /// </summary>
    [JsonIgnore]
    public string PlatformQualifier => FactoryInfo.PlatformQualifier;


    /// <summary>
    /// Gets the target's version infofrmation 
    /// </summary>
    [JsonIgnore]
    public string PlatformDescription => FactoryInfo.PlatformDescription;


    /// <summary>
    /// Gets the target's factory settings
    /// </summary>
    public FactoryInfo FactoryInfo { get; set; }

    /// <summary>
    /// Gets the target's bluetooth settings  
    /// </summary>
    [JsonProperty] internal BluetoothHardwareInfo BluetoothInfo { get; set; }

    /// <summary>
    /// Gets the target's ethernet settings  
    /// </summary>
    public NetworkHardwareInfo NetworkInfo { get; set; }

    /// <summary>
    /// Gets the target's screen settings  
    /// </summary>
    public ScreenInfo ScreenInfo { get; set; }  = new() {ScreenWidth=800, ScreenHeight=480};

    /// <summary>
    /// Gets the target's i/o pin definitions 
    /// </summary>
    [JsonProperty] internal IOHardwareInfo IOInfo { get; set; }

    /// <summary>
    /// Gets the target's CAN mapping information 
    /// </summary>
    [JsonProperty] internal CANHardwareInfo CANInfo { get; set; }

    /// <summary>
    /// Gets the paths on the target platform 
    /// </summary>
    [JsonIgnore] public TargetPathInfo TargetPathInfo { get; init; }


    public HardwareInfo()
    {
        // Path lookups read FactoryInfo.RootPath lazily, so FactoryInfo must be set before any
        // TargetPathInfo method is called.
        TargetPathInfo = new TargetPathInfo(this);
    }

    /// <summary>
    /// Gets the target's unique key to be used for signing and encrypting data
    /// </summary>
    /// <param name="publicKeyOnly">indicates to only return the public key and not the private key</param>
    internal string GetDeviceSigningKey( bool publicKeyOnly =true)
    {
        // Key material always comes from the running system's hardware info, not from this
        // instance, even when called on a loaded definition.
        var key = AesEncryption.KeyFromDeviceId(SystemInfo.HardwareInfo.FactoryInfo.DeviceId);
        var publicKeyPath = TargetPathInfo.GetFactoryPath(FactoryPaths.HardwareDeviceSigningPublicKeyPEMFile);
        var privateKeyPath = TargetPathInfo.GetFactoryPath(FactoryPaths.HardwareDeviceSigningKeyPEMFile);

        // Only OpenViewLinux rebuilds the encrypted PEM files; other families return null when the
        // encrypted file is absent.
        if (SystemInfo.HardwareInfo.PlatformFamily == PlatformFamily.OpenViewLinux &&
            (!File.Exists(privateKeyPath) || !File.Exists(publicKeyPath)))
        {
            // Runs when either encrypted file is missing and rewrites both of them.
            UpgradeKeys(privateKeyPath, publicKeyPath);
        }

        string path = publicKeyOnly ? publicKeyPath : privateKeyPath;

        if (File.Exists(path))
        {
            // Files are decrypted with the device id, so a file copied from another device will
            // not decrypt here.
            var contents = AesEncryption.DecryptFile( path, SystemInfo.HardwareInfo.FactoryInfo.DeviceId);
            return global::System.Text.Encoding.UTF8.GetString(contents.ToArray());
        }
        return null;
    }

    private void UpgradeKeys(string privatePEMPathEnc, string publicPEMPathEnc)
    {
        // The plain PEM path is the encrypted path with ".enc" removed, e.g.
        // "DevicePublicKeyPEM.cert.enc" becomes "DevicePublicKeyPEM.cert".
        var publicKeyPEMPath = TargetPathInfo.GetFactoryPath(FactoryPaths.HardwareDeviceSigningPublicKeyPEMFile).Replace(".enc", "");
        var publicKeyXmlPath = TargetPathInfo.GetFactoryPath(FactoryPaths.HardwareDeviceSigningXmlPublicKeyFile);

        // An existing plain PEM wins over the XML key; XML is converted only when no PEM is
        // present.
        if (!File.Exists(publicKeyPEMPath) && File.Exists(publicKeyXmlPath))
        {
            var xmlStr = File.ReadAllText(publicKeyXmlPath);
            File.WriteAllText(publicKeyPEMPath,RSAEncryption.ConvertXMLToPublicPEM(xmlStr, 2048));
        }

        var privateKeyPEMPath = TargetPathInfo.GetFactoryPath(FactoryPaths.HardwareDeviceSigningKeyPEMFile).Replace(".enc", "");
        var privateKeyXmlPath = TargetPathInfo.GetFactoryPath(FactoryPaths.HardwareDeviceSigningXmlKeyFile);
        if (!File.Exists(privateKeyPEMPath) && File.Exists(privateKeyXmlPath))
        {
            var xmlStr = File.ReadAllText(TargetPathInfo.GetFactoryPath(FactoryPaths.HardwareDeviceSigningXmlKeyFile));
            File.WriteAllText(privateKeyPEMPath, RSAEncryption.ConvertXMLToPrivatePEM(xmlStr, 2048));
        }

        // Encryption reads the plain PEM files, so they must exist by this point, either from
        // before or from the XML conversion above.
        var bytesEnc = AesEncryption.EncryptFile(privateKeyPEMPath, SystemInfo.HardwareInfo.FactoryInfo.DeviceId);
        File.WriteAllBytes(privatePEMPathEnc, bytesEnc.ToArray());

        bytesEnc = AesEncryption.EncryptFile(publicKeyPEMPath, SystemInfo.HardwareInfo.FactoryInfo.DeviceId);
        File.WriteAllBytes(publicPEMPathEnc, bytesEnc.ToArray());
    }

    /// <summary>
    /// Called during deserialization for nested objects; the new object is stored on this instance
    /// before it is returned so that it gets filled in place.
    /// </summary>
    internal override ICanDeserializeBase CreatePropertyObject(string propertyName)
    {
        switch (propertyName)
        {
            case "factoryInfo":
                // Names are in camelCase to match the JSON keys; an unmatched name returns null.
                return FactoryInfo = new FactoryInfo();
            case "networkInfo":
                return NetworkInfo = new NetworkHardwareInfo();
            case "screenInfo":
                // Replaces the 800x480 default set in the initializer with a fresh ScreenInfo,
                // which carries the same defaults.
                return ScreenInfo = new ScreenInfo();
        }

        return null;
    }

    /// <summary>
    /// Loads the hardware information from the standard folder on this platform
    /// </summary>
    static HardwareInfo()
    {
        LoadHardwareInfo();
    }

    /// <summary>
    /// Loads the hardware information from the standard or assumed folder on this platform
    /// </summary>
    /// <param name="fallbackPath">the path to the directory where hardware information is located</param>
    public static void LoadHardwareInfo(string fallbackPath = null)
    {
        // On non-desktop systems nothing is loaded, so every lookup returns null and the
        // description list is empty.
        hardwareDefinitions = new Dictionary<string, HardwareInfo>();

        if (SystemInfo.IsDesktop())
        {
            // The support folder found beside the app is preferred; fallbackPath is used only when
            // that folder does not exist.
            var configPath = Path.Exists(PlatformSupportPathInfo.PlatformSupportRootFolder) ? PlatformSupportPathInfo.PlatformSupportRootFolder : fallbackPath;
            LoadDefs(configPath);

            if (hardwareDefinitions.Count == 0)
            {
                // The per-user developer folder is tried only when nothing loaded from the first
                // location.
                LoadDefs(PlatformSupportPathInfo.GetDeveloperPlatformSupportPath());
            }
        }
    }

    private static void LoadDefs(string path)
    {
        if (!Path.Exists(path))
        {
            return;
        }
        var dirs = Directory.GetDirectories(path);
        foreach (var dir in dirs)
        {
            var hardwareDirPath = Path.Combine(dir, "Hardware");

            if (Directory.Exists(hardwareDirPath))
            {
                var files = Directory.EnumerateFiles(hardwareDirPath, "*" + "HardwareConfiguration.json");
                foreach (var file in files)
                {
                    // One bad file is logged and skipped so that the others still load.
                    try
                    {
                        var contents = File.ReadAllText(file);
                        var hdi = JsonUtility.Deserialize<HardwareInfo>(contents);
                        AddHardwareInfo(hdi);
                    }
                    catch
                    {
                        Console.WriteLine("Failed to load HardwareConfiguration at " + file);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Adds a new hardware definition for a target platform 
    /// </summary>
    /// <param name="hd">the <see cref="HardwareInfo"/> instance describing the target platform </param>
    public static void AddHardwareInfo(HardwareInfo hd)
    {
        // Duplicate descriptions overwrite, so the last file loaded wins; a null FactoryInfo
        // throws.
        hardwareDefinitions[hd.FactoryInfo.PlatformDescription] = hd;
    }

    /// <summary>
    /// Gets the target's hardware information based on its platform family and qualifier 
    /// </summary>
    /// <param name="family">the platform family to match</param>
    /// <param name="qualifier"> the platform qualifier to match</param>
    public static HardwareInfo GetHardwareInfo(PlatformFamily family, string qualifier)
        => hardwareDefinitions
            .FirstOrDefault(x => x.Value.PlatformFamily == family && x.Value.PlatformQualifier == qualifier).Value;

    /// <summary>
    /// Attempts to load the target's hardware information based on its description
    /// </summary>
    /// <param name="value">the description to search for</param>

    public static HardwareInfo GetHardwareInfoByDescription(string value)
    {
        // A null description is replaced so that TryGetValue does not throw on a null key.
        value ??= "";

        if (hardwareDefinitions.TryGetValue(value, out var result))
        {
            return result;
        }
        return null;
    }

    /// <summary>
    /// Gets all descriptions for target hardware that has been loaded
    /// </summary>

    public static List<string> GetHardwareInfoDescriptions() => [.. hardwareDefinitions.Keys];
}
