/*
 * Works out a hardware definition's audio and media choices from its model's OTP audio and tuner
 * types and its capability flags. Every list property builds a new list on each read and puts None
 * first, so callers always get at least one option. The Bluetooth and USB media choices also
 * depend on ConfigurationService.IsAllInstallation. Every member reads through
 * ParentDefinition.HardwareModel at read time, so results follow the current state of the
 * definition.
 */
using IxtaTix.ObjectModel.Applications.ApplicationData.MediaApp;
using System.Collections.Generic;

namespace IxtaTix.ObjectModel.HardwareDefinitions
{
    public class MediaCapabilities
    {
        public HardwareDefinitionBase ParentDefinition { get; }

        /// <summary>
        /// Maps the audio type to a zone count: none 0, one-zone and one-zone DSP 1, three-zone 3,
        /// five-zone 5. Any other value gives 4.
        /// </summary>
        public int InternalAudioZoneCount => ParentDefinition.HardwareModel.OTP.OtpAudio switch
        {
            Core.HardwareDefinitionProto.M2AudioType.M2AudioNone => 0,
            Core.HardwareDefinitionProto.M2AudioType.M2AudioThreeZone => 3,
            Core.HardwareDefinitionProto.M2AudioType.M2AudioOneZone => 1,
            Core.HardwareDefinitionProto.M2AudioType.M2AudioFiveZone => 5,
            Core.HardwareDefinitionProto.M2AudioType.M2AudioOneZoneDSP => 1,
            _ => 4
        };
        public bool SupportsBluetoothMedia => ParentDefinition.HardwareModel.MediaCapabilities.SupportsBluetoothMedia;

        public bool SupportsUSBMedia => ParentDefinition.HardwareModel.MediaCapabilities.SupportsUSBMedia;

        public IEnumerable<AudioOutputDevice> AudioOutputDevices
        {
            get
            {
                // None is added first, so the returned list is never empty.
                var devices = new List<AudioOutputDevice>() { AudioOutputDevice.None };
                switch (ParentDefinition.HardwareModel.OTP.OtpAudio)
                {
                    case Core.HardwareDefinitionProto.M2AudioType.M2AudioThreeZone:
                        devices.Add(AudioOutputDevice.InternalThreeZone);
                        break;
                    case Core.HardwareDefinitionProto.M2AudioType.M2AudioOneZone:
                        devices.Add(AudioOutputDevice.SingleZone);
                        break;
                    // Five-zone and one-zone DSP hardware offer the same InternalThreeZone device
                    // as three-zone hardware. Only OneZone maps to SingleZone, and any other audio
                    // type adds nothing from this switch.
                    case Core.HardwareDefinitionProto.M2AudioType.M2AudioFiveZone:
                        devices.Add(AudioOutputDevice.InternalThreeZone);
                        break;
                    case Core.HardwareDefinitionProto.M2AudioType.M2AudioOneZoneDSP:
                        devices.Add(AudioOutputDevice.InternalThreeZone);
                        break;
                    default:
                        break;
                }
                // Legacy radio support adds both amplifier entries together. A2B is checked on its
                // own, so both blocks can add entries to one list.
                if (ParentDefinition.HardwareModel.SystemCapabilities.SupportsLegacyRadioFeatures)
                {
                    devices.Add(AudioOutputDevice.JdabAmplifierFourZones);
                    devices.Add(AudioOutputDevice.JdabAmplifierFiveZones);
                }
                if (ParentDefinition.HardwareModel.SystemCapabilities.SupportsA2B)
                {
                    devices.Add(AudioOutputDevice.A2B);
                }
                return devices;
            }
        }

        public IEnumerable<BluetoothAudioDevice> AudioBluetoothDevices
        {
            get
            {
                var devices = new List<BluetoothAudioDevice>() { BluetoothAudioDevice.None };
                // Simple needs Bluetooth media support. The three internal module entries also
                // need an all-installation configuration.
                if (SupportsBluetoothMedia)
                {
                    devices.Add(BluetoothAudioDevice.Simple);
                    if (ConfigurationService.IsAllInstallation)
                    {
                        devices.Add(BluetoothAudioDevice.BT111Internal);
                        devices.Add(BluetoothAudioDevice.CypressInternal);
                        devices.Add(BluetoothAudioDevice.WT32iInternal);
                    }
                }
                return devices;
            }
        }
        public IEnumerable<TunerAudioDevice> AudioTunerDevices
        {
            get
            {
                var devices = new List<TunerAudioDevice>() { TunerAudioDevice.None };
                // Both checks compare the same field, so at most one tuner entry is added. Any
                // other tuner type leaves only None.
                if (ParentDefinition.HardwareModel.OTP.OtpTuner == Core.HardwareDefinitionProto.TunerType.eTunerSi4743)
                    devices.Add(TunerAudioDevice.InternalTuner);
                if (ParentDefinition.HardwareModel.OTP.OtpTuner == Core.HardwareDefinitionProto.TunerType.eTunerCaribou)
                    devices.Add(TunerAudioDevice.CaribouTuner);
                return devices;
            }
        }
        public IEnumerable<MediaPlayerAudioDevice> AudioMediaDevices
        {
            get
            {
                var devices = new List<MediaPlayerAudioDevice>() { MediaPlayerAudioDevice.None };
                // The internal player is offered only when USB media is supported and the
                // configuration is an all-installation one.
                if (SupportsUSBMedia && ConfigurationService.IsAllInstallation)
                    devices.Add(MediaPlayerAudioDevice.Internal);

                return devices;
            }
        }
        /// <summary>
        /// Stores the definition without checking it. A null def fails only when a property is
        /// first read.
        /// </summary>
        public MediaCapabilities(HardwareDefinitionBase def)
        {
            ParentDefinition = def;
        }
    }
}
