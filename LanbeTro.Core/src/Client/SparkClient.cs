/*
 * Enums shared by the Spark clients: security groups for login, release tracks, installer kinds
 * and device history events. SparkTrackType.None is fixed at 99, apart from the sequential values
 * of the others.
 */
using LanbeTro.Core.Client;
using LanbeTro.Core.DataTransferObjects;

namespace LanbeTro.Core.Client
{
    public enum SecurityGroopType
    {
        None,
        Device,
        Account,
        Administrator,
        Provisioning
    }
    public enum SparkTrackType
    {
        Development,
        Canary,
        Beta,
        Release,
        None = 99
    }

    public enum SparkInstallerType
    {
        CustomInstall = 0,
        DisplayFirmware = 1,
        GPSFirmware = 2,
        PDMFirmware = 3
    }

    public enum SparkDeviceHistoryType
    {
        None,
        ReleaseDownloaded,
        ReleaseInstallBegin,
        ReleaseInstallCompleted,
        ReleaseInstallFailed
    }
}
