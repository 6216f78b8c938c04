/*
 * Enumerates four installer kinds, CustomInstall at 0 through PDMFirmware at 3.
 */
namespace LanbeTro.Core.Client
{
    public enum SparkInstallerType
    {
        CustomInstall,
        DisplayFirmware,
        GPSFirmware,
        PDMFirmware
    }
}
