using System.Text;
using Ahsoka.Utility;
using Newtonsoft.Json;

namespace Ahsoka.System.Hardware;

/// <summary>
/// Information specific to the parts on a platform contained within a given <see cref="PlatformFamily"/>.
/// </summary>
public class ManufacturingInfo : ICanDeserializeBase
{
    /// <summary>
    /// Primary MAC address associated with a given device, if known. This could be either Wi-Fi or Ethernet.
    /// Format: Six hexadecimal digits separated by colons (":")
    /// </summary>
    public string MacAddress { get; set; }

    /// <summary>
    /// The part number given to this platform and manufactured on the outside of it.
    /// </summary>
    public string PartNumber { get; set; }

    /// <summary>
    /// The serial number assigned to this platforms motherboard by the manufacturer.
    /// </summary>
    public string SerialNumber { get; set; }
    
    /// <summary>
    /// Matching is exact and case-sensitive on these camelCase keys. Any other name is ignored
    /// without error.
    /// </summary>
    internal override void SetProperty(string propertyName, string value)
    {
        if (propertyName == "macAddress")
            MacAddress = value;
        else if (propertyName == "serialNumber")
            SerialNumber = value;
        else if (propertyName == "partNumber")
            PartNumber = value;
    }
}

/**
 * A type that describes a specific Platform.
 */
public class FactoryInfo : ManufacturingInfo
{
    /// <summary>
    /// The platform family describing the closest approximation of the target platform.
    /// This is usually the top level description of a platform such as OpenView 537
    /// </summary>
    public PlatformFamily PlatformFamily { get; set; }
    
    /// <summary>
    /// The specific platform qualifier as provided by the manufacturer.
    /// This is usually made up of the glb or asm zip file the firmware is based on, truncated.
    /// Example: 537_UB-07.12.29_Bundler-01_44_g1ed1779
    /// </summary>
    public string PlatformQualifier { get; set; }

    /// <summary>
    /// The fully qualified Platform Description for a unit.
    /// OpenView 777 (537_UB-07.12.32_Bundler-1_19_g305b7b0)
    /// </summary>
    [JsonIgnore]
    public string PlatformDescription => $"{this.PlatformFamily} ({PlatformQualifier})";
    
    /// <summary>
    /// The deviceId for the device primarily based on model and serial number.
    /// </summary>
    public Guid DeviceId { get; set; }

    /// <summary>
    /// The hardware model as either shipped from the manufacturer or as used by the upper level operating system.
    /// May be prefixed and suffixed with data outside of the sets unique model number.
    /// </summary>
    public string HardwareModel { get; set; }
    
    /// <summary>
    /// The security model as either shipped from the manufacturer or as used by the upper level operating system.
    /// May be prefixed and suffixed with data outside of the sets unique security model number.
    /// </summary>
    public string SecurityModelNumber { get; set; }
    
    public string RootPath { get; set; }

    /// <summary>
    /// The same family and hardware ID always give the same Guid. A null hardwareID contributes
    /// nothing, so the result then depends on the family alone.
    /// </summary>
    internal static Guid CreateDeviceId(PlatformFamily platformFamily, string hardwareID)
    {
        string hardwareId = platformFamily.ToString() + hardwareID;
        // MD5 yields 16 bytes, exactly the length the Guid byte-array constructor requires.
        byte[] hashed = global::System.Security.Cryptography.MD5.HashData(new UTF8Encoding().GetBytes(hardwareId));
        return new Guid(hashed);
    }

    /// <summary>
    /// This type's keys are checked first. Every other name goes to the base, so the MAC, serial
    /// and part number keys also work here.
    /// </summary>
    internal override void SetProperty(string propertyName, string value)
    {
        // Guid.Parse and Enum.Parse throw on malformed text, leaving properties set by earlier
        // calls unchanged.
        if (propertyName == "deviceId")
            DeviceId = Guid.Parse(value);
        else if (propertyName == "platformFamily")
            PlatformFamily = Enum.Parse<PlatformFamily>(value);
        else if (propertyName == "platformQualifier")
            PlatformQualifier = value;
        else if (propertyName == "rootPath")
            RootPath = value;
        else if (propertyName == "hardwareModel")
            HardwareModel = value;
        else if (propertyName == "securityModelNumber")
            SecurityModelNumber = value;
        else
            base.SetProperty(propertyName, value);
    }
}
