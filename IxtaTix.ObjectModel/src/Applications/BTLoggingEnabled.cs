/*
 * Each logging category has its own power-of-two value from 1 to 512, so error plus pairing
 * logging gives 1 | 8 = 9.
 */
namespace IxtaTix.ObjectModel.Applications
{
    public enum BTLoggingEnabled
    {
        eLoggingErrorLogging = 1,
        eLoggingDeviceLogging = 2,
        eLoggingConnectionLogging = 4,
        eLoggingPairingLogging = 8,
        eLoggingAudioLogging = 16,
        eLoggingPhoneLogging = 32,
        eLoggingTextLogging = 64,
        eLoggingAudioPacketLogging = 128,
        eLoggingVerboseLogging = 256,
        eLoggingStackLogging = 512
    }
}
