/*
 * Enumerates audio/video device subcategories with explicit values. Each value is paired through a
 * Description attribute with display text that System.ComponentModel readers can show. The values
 * do not form one unbroken run.
 */
using System.ComponentModel;


namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    public enum AudioVideoMinorDeviceClass
    {
        [Description("Uncategorized")]
        Uncategorized = 0,
        [Description("Wearable Headset Device")]
        WearableHeadsetDevice = 1,
        [Description("Hands-free Device")]
        HandsfreeDevice = 2,
        /// <summary>
        /// No member has value 3, so casting 3 to this enum gives an unnamed value with no
        /// Description.
        /// </summary>
        [Description("Microphone")]
        Microphone = 4,
        [Description("Loudspeaker")]
        Loudspeaker = 5,
        [Description("Headphones")]
        Headphones = 6,
        [Description("Portable Audio")]
        PortableAudio = 7,
        [Description("Car Audio")]
        CarAudio = 8,
        [Description("Set-top Box")]
        SettopBox = 9,
        [Description("HiFi Audio Device")]
        HiFiAudioDevice = 10,
        [Description("VCR")]
        VCR = 11,
        [Description("Video Camera")]
        VideoCamera = 12,
        [Description("Camcorder")]
        Camcorder = 13,
        [Description("Video Monitor")]
        VideoMonitor = 14,
        [Description("Video Display and Loudspeaker")]
        VideoDisplayandLoudspeaker = 15,
        [Description("Video Conferencing")]
        VideoConferencing = 16,
        /// <summary>
        /// Value 17 is skipped, so GamingToy is 18 and not the number after VideoConferencing at
        /// 16.
        /// </summary>
        [Description("Gaming/Toy")]
        GamingToy = 18
    }
}
