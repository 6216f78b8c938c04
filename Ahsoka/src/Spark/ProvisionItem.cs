/*
 * Describes one device to provision by its platform family, part number, serial number and device
 * id; init-only setters keep the values fixed after construction.
 */
using Ahsoka.System;

namespace Ahsoka.Spark;

public class ProvisionItem
{
    public PlatformFamily ProvisionPlatformFamily { get; init; }
    public string ProvisionPartNumber { get; init; }
    public string ProvisionSerialNumber { get; init; }
    public string ProvisionDeviceId { get; init; }

    /// <summary>
    /// Arguments are stored as given, unchecked, so null or empty strings pass through.
    /// </summary>
    public ProvisionItem(PlatformFamily provisionPlatformFamily, string provisionPartNumber, string provisionSerialNumber, string provisionDeviceId)
    {
        ProvisionPlatformFamily = provisionPlatformFamily;
        ProvisionPartNumber = provisionPartNumber;
        ProvisionSerialNumber = provisionSerialNumber;
        ProvisionDeviceId = provisionDeviceId;
    }
}
