/*
 * Enumerates release history events with explicit values 0 to 4, None being 0.
 */
namespace LanbeTro.Core.Client
{
    public enum SparkDeviceHistoryType
    {
        None = 0,
        ReleaseDownloaded = 1,
        ReleaseInstallBegin = 2,
        ReleaseInstallCompleted = 3,
        ReleaseInstallFailed = 4
    }
}
