/*
 * Each logging option is its own bit from 1 to 128, so iAP2 sync plus USB sync logging is 1 | 16 =
 * 17.
 */
namespace IxtaTix.ObjectModel.Applications
{
    public enum MediaLoggingEnabled
    {
        eLoggingIap2SyncLogging = 1,
        eLoggingIap2AllSongsLogging = 2,
        eLoggingIap2PpsLogging = 4,
        eLoggingIap2NowPlayingLogging = 8,
        eLoggingUsbSyncLogging = 16,
        eLoggingUsbAllSongsLogging = 32,
        eLoggingUsbPpsLogging = 64,
        eLoggingUsbNowPlayingLogging = 128
    }
}
