/*
 * Enumerates AVRCP setting types with explicit values: None is 0 and the four settings run 1 to 4.
 * Each member carries a caption text and the same second caption string.
 */
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.Applications
{
    public enum AvrcpSettingType
    {
        [CaptionValue("None", "PvVAVRCPExtendedCmdSettingType")]
        None = 0,
        [CaptionValue("AVRCP Equalizer", "PvVAVRCPExtendedCmdSettingType")]
        AvrcpEqualizer = 1,
        [CaptionValue("AVRCP Repeat", "PvVAVRCPExtendedCmdSettingType")]
        AvrcpRepeat = 2,
        [CaptionValue("AVRCP Shuffle", "PvVAVRCPExtendedCmdSettingType")]
        AvrcpShuffle = 3,
        [CaptionValue("AVRCP Scan", "PvVAVRCPExtendedCmdSettingType")]
        AvrcpScan = 4,
    }
}
