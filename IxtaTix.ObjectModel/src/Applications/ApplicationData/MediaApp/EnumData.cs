/*
 * Collects the media application's audio enumerations: file types, media sources, output devices,
 * Bluetooth, player and tuner audio devices, and output zones. Most members carry Description
 * display text. Explicit values split several enums into numeric blocks, so a member's number
 * comes from its own value or from the member before it, not from its position in the list.
 */
using System;
using System.ComponentModel;

namespace IxtaTix.ObjectModel.Applications.ApplicationData.MediaApp
{
    /// <summary>
    /// DSP is 0 and A2BDat is 1; neither has a Description.
    /// </summary>
    public enum AudioFileTypes
    {
        DSP,
        A2BDat,
    }

    /// <summary>
    /// MediaSourceType enumeration
    /// </summary>
    public enum MediaSourceType
    {
        /// <summary>
        /// None is 0 and is the default; RadioAM is pinned to 1, so the radio sources run from 1 to
        /// 4.
        /// </summary>
        None,
        [Description("AM Radio")]
        RadioAM = 1,
        [Description("FM Radio")]
        RadioFM,
        [Description("Weather Radio")]
        RadioWeather,
        [Description("DAB Radio")]
        RadioDAB,
        /// <summary>
        /// USB storage starts a new block at 20, so MediaAudioAlerts is 21.
        /// </summary>
        [Description("Attached Storage (USB Media)")]
        MediaPlayerUSB1 = 20,
        [Description("Audio Alerts")]
        MediaAudioAlerts,
        /// <summary>
        /// Mobile device sources start at 30, so MediaPlayeriPod is 31 and MediaPlayerVideoPlayback
        /// is 32.
        /// </summary>
        [Description("Mobile Device (USB Media)")]
        MediaPlayerMobileDevice1 = 30,
        [Description("iPod/iPhone (USB Media")]
        MediaPlayeriPod,
        [Description("Video Playback")]
        MediaPlayerVideoPlayback,
        /// <summary>
        /// The Bluetooth inputs take 40 to 43 in order.
        /// </summary>
        [Description("Bluetooth Input 1")]
        BluetoothInput1 = 40,
        [Description("Bluetooth Input 2")]
        BluetoothInput2,
        [Description("Bluetooth Input 3")]
        BluetoothInput3,
        [Description("Bluetooth Input 4")]
        BluetoothInput4,
        /// <summary>
        /// Aux inputs start at 100, so AuxInput3 is 102, and BluetoothInternalWT32i has no value of
        /// its own and becomes 103.
        /// </summary>
        [Description("Aux Input 1")]
        AuxInput1 = 100,
        [Description("Aux Input 2")]
        AuxInput2,
        [Description("Aux Input 3")]
        AuxInput3,
        [Description("BluetoothInternalWT32i)")]
        BluetoothInternalWT32i,
        /// <summary>
        /// MapsAudio is pinned to 150, which leaves 104 to 149 unnamed.
        /// </summary>
        [Description("Navigation Audio")]
        MapsAudio = 150,
    }

    public enum AudioOutputDevice
    {
        /// <summary>
        /// The first four members take 0 to 3; value 4 has no member because JdabAmplifierFiveZones
        /// is set to 5.
        /// </summary>
        None,
        [Description("Internal (3 to 5 Zones)")]
        InternalThreeZone,
        [Description("JDAB Amplifier (4 Zones)")]
        JdabAmplifierFourZones,
        [Description("Single Zone")]
        SingleZone,
        [Description("JDAB Amplifier (5 Zones)")]
        JdabAmplifierFiveZones = 5,
        [Description("A2B")]
        A2B = 6,
    }

    public enum BluetoothAudioDevice
    {
        None,
        [Description("WT32i Internal")]
        WT32iInternal,
        [Description("BT111 Internal")]
        BT111Internal,
        [Description("Cypress Internal")]
        CypressInternal,
        [Description("Simple")]
        Simple
    }

    public enum MediaPlayerAudioDevice
    {
        None,
        [Description("Internal")]
        Internal,
    }

    public enum TunerAudioDevice
    {
        None,
        [Description("Si4743 Internal")]
        InternalTuner,
        [Description("HD Internal")]
        CaribouTuner
    }

    public enum AudioOutputZone
    {
        /// <summary>
        /// The amplifier zones that follow AllZones take 1 to 8.
        /// </summary>
        [Description("All Zones (All Devices)")]
        AllZones = 0,
        [Description("Amp Zone 1")]
        eAudioOutputAmplifierZone1,
        [Description("Amp Zone 2")]
        eAudioOutputAmplifierZone2,
        [Description("Amp Zone 3")]
        eAudioOutputAmplifierZone3,
        [Description("Amp Zone 4")]
        eAudioOutputAmplifierZone4,
        [Description("Amp Zone 5")]
        eAudioOutputAmplifierZone5,
        [Description("Amp Zone 6")]
        eAudioOutputAmplifierZone6,
        [Description("Amp Zone 7")]
        eAudioOutputAmplifierZone7,
        [Description("Amp Zone 8")]
        eAudioOutputAmplifierZone8,
        /// <summary>
        /// Internal members are pinned from 20 to 25, and 23 is InternalSubwoofer, so no member is
        /// named internal zone 3.
        /// </summary>
        [Description("Internal All Zones")]
        InternalAllZones = 20,
        [Description("Internal Zone 1")]
        InternalZone1 = 21,
        [Description("Internal Zone 2")]
        InternalZone2 = 22,
        [Description("Internal Subwoofer")]
        InternalSubwoofer = 23,
        [Description("Internal Zone 4")]
        InternalZone4 = 24,
        [Description("Internal Zone 5")]
        InternalZone5 = 25,
        /// <summary>
        /// The external amplifier members have no values of their own and continue after
        /// InternalZone5 = 25: all zones is 26, zone 1 is 27, and zone 6 is 35. Inserting a member
        /// above them shifts every one of these numbers.
        /// </summary>
        [Description("External Amp All Zones")]
        eAudioOutputExternalAmplifierAllZones,
        [Description("External Amp Zone 1")]
        eAudioOutputExternalAmplifierZone1,
        [Description("External Amp Zone 2")]
        eAudioOutputExternalAmplifierZone2,
        [Description("External Amp Zone 3")]
        eAudioOutputExternalAmplifierZone3,
        [Description("External Amp Zone 4")]
        eAudioOutputExternalAmplifierZone4,
        [Description("External Amp SubWoofer")]
        eAudioOutputExternalAmplifierSubWoofer,
        [Description("External Amp Zone 5")]
        eAudioOutputExternalAmplifierZone5,
        [Description("External Amp Zone 2 Sub")]
        eAudioOutputExternalAmplifierZone2Sub,
        [Description("External Amp Zone 3 Sub")]
        eAudioOutputExternalAmplifierZone3Sub,
        [Description("External Amp Zone 6")]
        eAudioOutputExternalAmplifierZone6,
    }
}
