/*
 * Holds a device's identity, its public key and a list of file paths paired with checksums, as
 * plain data.
 */
namespace Ahsoka.System.Hardware;

internal class FactoryManifest
{
    public string DeviceId { get; set; }
    public string DevicePublicKey { get; set; }
    public List<FactoryManifestFileInfo> FileInfo { get; init; } = new List<FactoryManifestFileInfo>();
}

internal class FactoryManifestFileInfo
{
    public string Path { get; set; }
    public string CheckSum { get; set; }
}
