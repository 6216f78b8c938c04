/*
 * Holds the media application's configuration: which tuner, Bluetooth, media player and output
 * devices are fitted, the variable mappings exposed to scripting, volume curves, custom DSP
 * programs and one packed byte per A2B output zone. Changing any of the four device properties
 * calls RefreshSources, which rebuilds MediaSources from those device choices, keeps existing
 * entries of the same SourceType, sorts them and widens the configured MediaSources list to fit.
 * Every notified property change passes through NotifyPropertyChanged, which reapplies default
 * names and flags to each variable mapping. Zone1Node to Zone8Node read and write single bytes of
 * A2BZoneOutputInfo through SetZoneByte.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;
using IxtaTix.ObjectModel.DeviceInformation.IODefinition;

namespace IxtaTix.ObjectModel.Applications.ApplicationData.MediaApp
{
	public class MediaAppData : ApplicationDataBase
	{
		public static readonly EntityClass MediaAppDataClass = new EntityClass("MediaAppData");
		/// <summary>
		/// Ids run from 100 to 113 in declaration order; the six advanced and internal mappings use
		/// VariableMappingProperty and the rest use plain EntityProperty.
		/// </summary>
		public static readonly EntityProperty MediaSourcesProperty = new EntityProperty(100, "MediaSources");
		public static readonly EntityProperty TunerAudioDeviceProperty = new EntityProperty(101, "TunerAudioDevice");
        public static readonly EntityProperty BluetoothAudioDeviceProperty = new EntityProperty(102, "BluetoothAudioDevice");
        public static readonly EntityProperty MediaPlayerAudioDeviceProperty = new EntityProperty(103, "MediaPlayerAudioDevice");
        public static readonly EntityProperty AudioOutputDevice1Property = new EntityProperty(104, "AudioOutputDevice1");
        public static readonly VariableMappingProperty AdvancedLoudnessEnabledProperty =
            new VariableMappingProperty(105, "AdvancedLoudnessEnabled");
        public static readonly VariableMappingProperty AdvancedSpeedVolumeLevelProperty =
            new VariableMappingProperty(106, "AdvancedSpeedVolumeLevel");
        public static readonly VariableMappingProperty AdvancedCurrentSpeedValueProperty =
            new VariableMappingProperty(107, "AdvancedCurrentSpeedValue");
        public static readonly VariableMappingProperty AdvancedDSPWorkspaceProperty =
            new VariableMappingProperty(108, "AdvancedDSPWorkspace");
        public static readonly VariableMappingProperty JDABDSPProfileProperty =
            new VariableMappingProperty(109, "JDABDSPProfile");
        public static readonly VariableMappingProperty InternalLoudnessEnabledProperty =
            new VariableMappingProperty(110, "InternalLoudnessEnabled");
        public static readonly EntityProperty VolumeCurvesProperty = new EntityProperty(111, "VolumeCurves");
        public static readonly EntityProperty CustomDspProgramsProperty =
           new EntityProperty(112, "CustomDspPrograms");
        public static readonly EntityProperty A2BZoneOutputInfoProperty = new EntityProperty(113, "A2BZoneOutputInfo");
        /// <summary>
        /// Static, so one value is shared by every MediaAppData instance; each ZoneNNode setter
        /// overwrites it with N, making it the number of the zone set most recently rather than a
        /// count of configured zones.
        /// </summary>
        private static int _zoneCount = 0;

        /// <summary>
        /// Packs eight zone node bytes, lowest first: byte k (bits 8k to 8k+7) belongs to zone k+1.
        /// The constructor sets every bit, so each zone reads 0xFF until it is assigned.
        /// </summary>
        public ulong A2BZoneOutputInfo
        {
            get { return GetValue<ulong>(A2BZoneOutputInfoProperty); }
            set { SetValue(A2BZoneOutputInfoProperty, value); }
        }

        public EntityCollection<MediaAppCustomDsp> CustomDspPrograms
        {
            get { return GetValue<EntityCollection<MediaAppCustomDsp>>(CustomDspProgramsProperty); }
            set { SetValue(CustomDspProgramsProperty, value); }
        }

        /// <summary>
        /// LinearVolumeCurve fills this with a single default curve when it is empty.
        /// </summary>
        public EntityCollection<CurveDefinition> VolumeCurves
        {
            get { return GetValue<EntityCollection<CurveDefinition>>(VolumeCurvesProperty); }
            set { SetValue(VolumeCurvesProperty, value); }
        }

        public VariableMappingEntityBaseSingle InternalLoudnessEnabled
        {
            get { return GetValue<VariableMappingEntityBaseSingle>(InternalLoudnessEnabledProperty); }
            set { SetValue(InternalLoudnessEnabledProperty, value); }
        }

        public VariableMappingEntityBaseSingle JDABDSPProfile
        {
            get { return GetValue<VariableMappingEntityBaseSingle>(JDABDSPProfileProperty); }
            set { SetValue(JDABDSPProfileProperty, value); }
        }
        public VariableMappingEntityBaseSingle AdvancedLoudnessEnabled
        {
            get
            {
                return GetValue<VariableMappingEntityBaseSingle>(AdvancedLoudnessEnabledProperty);
            }
            set
            {
                SetValue(AdvancedLoudnessEnabledProperty, value);
            }
        }
        public VariableMappingEntityBaseSingle AdvancedDSPWorkspace
        {
            get
            {
                return GetValue<VariableMappingEntityBaseSingle>(AdvancedDSPWorkspaceProperty);
            }
            set
            {
                SetValue(AdvancedDSPWorkspaceProperty, value);
            }
        }
        public VariableMappingEntityBaseSingle AdvancedSpeedVolumeLevel
        {
            get
            {
                return GetValue<VariableMappingEntityBaseSingle>(AdvancedSpeedVolumeLevelProperty);
            }
            set
            {
                SetValue(AdvancedSpeedVolumeLevelProperty, value);
            }
        }
        public VariableMappingEntityBaseSingle AdvancedCurrentSpeedValue
        {
            get
            {
                return GetValue<VariableMappingEntityBaseSingle>(AdvancedCurrentSpeedValueProperty);
            }
            set
            {
                SetValue(AdvancedCurrentSpeedValueProperty, value);
            }
        }
        
        /// <summary>
        /// Rebuilt by RefreshSources, which adds, removes and re-sorts entries in place rather than
        /// assigning a new collection.
        /// </summary>
        public EntityCollection<MediaSource> MediaSources
        {
            get
            {
                return GetValue<EntityCollection<MediaSource>>(MediaSourcesProperty);
            }
            set
            {
                SetValue(MediaSourcesProperty, value);
            }
        }

        public BluetoothAudioDevice BluetoothAudioDevice
        {
            get
            {
                return GetValue<BluetoothAudioDevice>(BluetoothAudioDeviceProperty);
            }
            set
            {
                SetValue(BluetoothAudioDeviceProperty, value);
                // RefreshSources runs after the new value is stored, so the rebuild sees the new
                // device; the other three device setters follow the same order.
                RefreshSources();
            }
        }

        public TunerAudioDevice TunerAudioDevice
        {
            get { return GetValue<TunerAudioDevice>(TunerAudioDeviceProperty); }
            set
            {
                SetValue(TunerAudioDeviceProperty, value);
                RefreshSources();
            }
        }

        public MediaPlayerAudioDevice MediaPlayerAudioDevice
        {
            get { return GetValue<MediaPlayerAudioDevice>(MediaPlayerAudioDeviceProperty); }
            set
            {   
                SetValue(MediaPlayerAudioDeviceProperty, value);
                RefreshSources();
            }
        }

        public AudioOutputDevice AudioOutputDevice1
        {
            get
            {
                return GetValue<AudioOutputDevice>(AudioOutputDevice1Property);
            }
            set
            {
                SetValue(AudioOutputDevice1Property, value);
                RefreshSources();
            }
        }


        /// <summary>
        /// Backed by the static field, so setting it through one instance changes it for all of
        /// them.
        /// </summary>
        public int ZoneCount
		{
			get { return _zoneCount;  }
			set { _zoneCount = value; }
        }

        public byte Zone1Node
        {
            // Zone 1 is the lowest byte; with A2BZoneOutputInfo at its constructor value of
            // ulong.MaxValue this returns 0xFF.
            get { return (byte)(A2BZoneOutputInfo & 0xFF); }
            set
            {
                // ZoneCount must be set first because SetZoneByte takes ZoneCount - 1 as the byte
                // index, here 0 for the lowest byte; each later zone setter follows this pattern
                // with its own number.
                ZoneCount = 1;
                SetZoneByte(ZoneCount-1, value);
                // The byte is stored through A2BZoneOutputInfo, so the change under the zone's own
                // name is raised separately here.
                RaiseNotifyPropertyChanged("Zone1Node");
            }
        }
        public byte Zone2Node
        {
            get { return (byte)((A2BZoneOutputInfo >> 8) & 0xFF); }
            set
            {
                ZoneCount = 2;
                SetZoneByte(ZoneCount - 1, value);
                RaiseNotifyPropertyChanged("Zone2Node");
            }
        }
        public byte Zone3Node
        {
            get { return (byte)((A2BZoneOutputInfo >> 16) & 0xFF); }
            set
            {
                ZoneCount = 3;
                SetZoneByte(ZoneCount - 1, value);
                RaiseNotifyPropertyChanged("Zone3Node");
            }
        }
        public byte Zone4Node
        {
            get { return (byte)((A2BZoneOutputInfo >> 24) & 0xFF); }
            set
            {
                ZoneCount = 4;
                SetZoneByte(ZoneCount - 1, value);
                RaiseNotifyPropertyChanged("Zone4Node");
            }
        }

        public byte Zone5Node
        {
            // Zones 5 to 8 occupy the upper 32 bits, which is why the packed value needs a ulong.
            get { return (byte)((A2BZoneOutputInfo >> 32) & 0xFF); }
            set
            {
                ZoneCount = 5;
                SetZoneByte(ZoneCount - 1, value);
                RaiseNotifyPropertyChanged("Zone5Node");
            }
        }
        public byte Zone6Node
        {
            get { return (byte)((A2BZoneOutputInfo >> 40) & 0xFF); }
            set
            {
                ZoneCount = 6;
                SetZoneByte(ZoneCount - 1, value);
                RaiseNotifyPropertyChanged("Zone6Node");
            }
        }
        public byte Zone7Node
        {
            get { return (byte)((A2BZoneOutputInfo >> 48) & 0xFF); }
            set
            {
                ZoneCount = 7;
                SetZoneByte(ZoneCount - 1, value);
                RaiseNotifyPropertyChanged("Zone7Node");
            }
        }
        public byte Zone8Node
        {
            // Shifting by 56 leaves only the top byte, which holds zone 8.
            get { return (byte)((A2BZoneOutputInfo >> 56) & 0xFF); }
            set
            {
                ZoneCount = 8;
                SetZoneByte(ZoneCount - 1, value);
                RaiseNotifyPropertyChanged("Zone8Node");
            }
        }

		public MediaAppData()
		{
            // MediaSources is created before anything else, since RefreshSources adds to and
            // removes from this collection.
            MediaSources = new EntityCollection<MediaSource>();
            // Device defaults go through SetValue rather than the property setters, so
            // construction does not run RefreshSources; the source list stays empty until a device
            // setter or another caller runs it.
            SetValue(MediaPlayerAudioDeviceProperty, MediaPlayerAudioDevice.None);
            SetValue(TunerAudioDeviceProperty, TunerAudioDevice.None);
            SetValue(BluetoothAudioDeviceProperty, BluetoothAudioDevice.None);
            SetValue(AudioOutputDevice1Property, AudioOutputDevice.None);
            // Each mapping starts empty; NotifyPropertyChanged fills in its default name and flags
            // whenever a property change is notified.
            AdvancedCurrentSpeedValue = new VariableMappingEntityBaseSingle();
            AdvancedLoudnessEnabled = new VariableMappingEntityBaseSingle();
            InternalLoudnessEnabled = new VariableMappingEntityBaseSingle();
            AdvancedSpeedVolumeLevel = new VariableMappingEntityBaseSingle();
            AdvancedDSPWorkspace = new VariableMappingEntityBaseSingle();
            JDABDSPProfile = new VariableMappingEntityBaseSingle();
            VolumeCurves = new EntityCollection<CurveDefinition>();
            CustomDspPrograms = new EntityCollection<MediaAppCustomDsp>();
            // With all bits set, every zone byte starts as 0xFF.
            A2BZoneOutputInfo = ulong.MaxValue;
        }

        /// <summary>
        /// Calls the base first. Then, on every notified change, whichever property it was, it
        /// rewrites the default name, group, persisted and initially-invalid flags of each non-null
        /// mapping, so a mapping replaced through its setter picks up its defaults on the next
        /// notification. The values are fixed, so repeating them has no cumulative effect.
        /// </summary>
        public override void NotifyPropertyChanged(EntityProperty entityProperty, object value, object previousValue, object reference = null)
        {
            base.NotifyPropertyChanged(entityProperty, value, previousValue, reference);
            if (InternalLoudnessEnabled != null)
            {
                InternalLoudnessEnabled.DefaultVariableName = "MediaApp.Internal.LoudnessEnabled";
                InternalLoudnessEnabled.DefaultGroupName = MediaApplication.AppDescription;
                InternalLoudnessEnabled.DefaultPersisted = true;
                InternalLoudnessEnabled.DefaultInitiallyInvalid = false;
            }

            if (JDABDSPProfile != null)
            {
                JDABDSPProfile.DefaultVariableName = "MediaApp.Advanced.JDABDSPProfile";
                JDABDSPProfile.DefaultGroupName = MediaApplication.AppDescription;
                JDABDSPProfile.DefaultPersisted = true;
                JDABDSPProfile.DefaultInitiallyInvalid = false;
            }

            if (AdvancedDSPWorkspace != null)
            {
                AdvancedDSPWorkspace.DefaultVariableName = "MediaApp.Advanced.DSPWorkspaceEnum";
                AdvancedDSPWorkspace.DefaultGroupName = MediaApplication.AppDescription;
                AdvancedDSPWorkspace.DefaultPersisted = true;
                AdvancedDSPWorkspace.DefaultInitiallyInvalid = false;
            }

            if (AdvancedCurrentSpeedValue != null)
            {
                AdvancedCurrentSpeedValue.DefaultVariableName = "MediaApp.Advanced.SpeedVolumeValue";
                AdvancedCurrentSpeedValue.DefaultGroupName = MediaApplication.AppDescription;
                // The current speed value is the only mapping that is not persisted. It and the
                // other advanced mappings below start initially invalid, while internal loudness,
                // the DAB profile and the workspace start valid.
                AdvancedCurrentSpeedValue.DefaultPersisted = false;
                AdvancedCurrentSpeedValue.DefaultInitiallyInvalid = true;
            }

            if (AdvancedLoudnessEnabled != null)
            {
                AdvancedLoudnessEnabled.DefaultVariableName = "MediaApp.Advanced.LoudnessEnabled";
                AdvancedLoudnessEnabled.DefaultGroupName = MediaApplication.AppDescription;
                AdvancedLoudnessEnabled.DefaultPersisted = true;
                AdvancedLoudnessEnabled.DefaultInitiallyInvalid = true;
            }

            if (AdvancedSpeedVolumeLevel != null)
            {
                AdvancedSpeedVolumeLevel.DefaultVariableName = "MediaApp.Advanced.SpeedVolumeMode";
                AdvancedSpeedVolumeLevel.DefaultGroupName = MediaApplication.AppDescription;
                AdvancedSpeedVolumeLevel.DefaultPersisted = true;
                AdvancedSpeedVolumeLevel.DefaultInitiallyInvalid = true;
            }
        }

        /// <summary>
        /// Builds the list of sources the current device choices call for, then merges it into
        /// MediaSources by SourceType so that entries already present keep their settings. Example:
        /// switching the tuner from None to a non-Caribou tuner adds AM, FM and Weather Radio, each
        /// marked available, and leaves every other entry untouched.
        /// </summary>
        internal void RefreshSources()
        {
            var sources = new List<MediaSource>();
            // The no-input, audio-alerts and analog-input sources depend only on an output device
            // being fitted.
            if (AudioOutputDevice1 != AudioOutputDevice.None)
            {
                sources.Add(new MediaSource
                {
                    Name = "No Input",
                    IsActive = false,
                    IsAvailable = false,
                    SourceType = MediaSourceType.None,
                    SourceInfo = "",
                    MixerLevel = 100,
                    FadeLevel = 0
                });


                sources.Add(new MediaSource
                {
                    Name = "AudioAlerts",
                    IsActive = false,
                    IsAvailable = false,
                    SourceType = MediaSourceType.MediaAudioAlerts,
                    SourceInfo = "",
                    MixerLevel = 100,
                    FadeLevel = 0
                });

                sources.Add(new MediaSource
                {
                    Name = "Analog Input 1",
                    IsActive = false,
                    IsAvailable = false,
                    SourceType = MediaSourceType.AuxInput1,
                    SourceInfo = "",
                    MixerLevel = 100,
                    FadeLevel = 0
                });

            }

            // Setup the tuner inputs
            if (TunerAudioDevice != TunerAudioDevice.None)
            {
                sources.Add(new MediaSource
                {
                    Name = "AM Radio",
                    IsActive = false,
                    IsAvailable = false,
                    SourceType = MediaSourceType.RadioAM,
                    SourceInfo = "",
                    MixerLevel = 100,
                    FadeLevel = 0
                });

                sources.Add(new MediaSource
                {
                    Name = "FM Radio",
                    IsActive = false,
                    IsAvailable = false,
                    SourceType = MediaSourceType.RadioFM,
                    SourceInfo = "",
                    MixerLevel = 100,
                    FadeLevel = 0
                });

                sources.Add(new MediaSource
                {
                    Name = "Weather Radio",
                    IsActive = false,
                    IsAvailable = false,
                    SourceType = MediaSourceType.RadioWeather,
                    SourceInfo = "",
                    MixerLevel = 100,
                    FadeLevel = 0
                });

                // DAB is added only for this tuner, on top of AM, FM and Weather.
                if (TunerAudioDevice == TunerAudioDevice.CaribouTuner)
                {
                    sources.Add(new MediaSource
                    {
                        Name = "DAB Radio",
                        IsActive = false,
                        IsAvailable = false,
                        SourceType = MediaSourceType.RadioDAB,
                        SourceInfo = "",
                        MixerLevel = 100,
                        FadeLevel = 0
                    });
                }
            }

            // Add inputs based on media player type
            if (MediaPlayerAudioDevice == MediaPlayerAudioDevice.Internal)
            {
                sources.Add(new MediaSource
                {
                    Name = "USB Stick",
                    IsActive = false,
                    IsAvailable = false,
                    SourceType = MediaSourceType.MediaPlayerUSB1,
                    SourceInfo = "",
                    MixerLevel = 100,
                    FadeLevel = 0
                });
                sources.Add(new MediaSource
                {
                    Name = "Media Device",
                    IsActive = false,
                    IsAvailable = false,
                    SourceType = MediaSourceType.MediaPlayerMobileDevice1,
                    SourceInfo = "",
                    MixerLevel = 100,
                    FadeLevel = 0
                });
                sources.Add(new MediaSource
                {
                    Name = "iPod/iPhone",
                    IsActive = false,
                    IsAvailable = false,
                    SourceType = MediaSourceType.MediaPlayeriPod,
                    SourceInfo = "",
                    MixerLevel = 100,
                    FadeLevel = 0
                });
            }

            // Add Video Playback (no matter what)
            sources.Add(new MediaSource
            {
                Name = "Video Playback",
                IsActive = false,
                IsAvailable = false,
                SourceType = MediaSourceType.MediaPlayerVideoPlayback,
                SourceInfo = "",
                MixerLevel = 100,
                FadeLevel = 0
            });

            // Add Bluetooth (Internal)
            if (BluetoothAudioDevice == BluetoothAudioDevice.WT32iInternal)
            {
                // WT32iInternal yields one source of its own type, BT111Internal yields four
                // numbered inputs, and any other non-None device yields only BluetoothInput1.
                sources.Add(new MediaSource
                {
                    Name = "BluetoothWt32iInternal",
                    IsActive = false,
                    IsAvailable = false,
                    SourceType = MediaSourceType.BluetoothInternalWT32i,
                    SourceInfo = "",
                    MixerLevel = 100,
                    FadeLevel = 0
                });
            }
            else if (BluetoothAudioDevice == BluetoothAudioDevice.BT111Internal)
            {
                sources.Add(new MediaSource
                {
                    Name = "Bluetooth Audio 1",
                    IsActive = false,
                    IsAvailable = false,
                    SourceType = MediaSourceType.BluetoothInput1,
                    SourceInfo = "",
                    MixerLevel = 100,
                    FadeLevel = 0
                });
                sources.Add(new MediaSource
                {
                    Name = "Bluetooth Audio 2",
                    IsActive = false,
                    IsAvailable = false,
                    SourceType = MediaSourceType.BluetoothInput2,
                    SourceInfo = "",
                    MixerLevel = 100,
                    FadeLevel = 0
                });
                sources.Add(new MediaSource
                {
                    Name = "Bluetooth Audio 3",
                    IsActive = false,
                    IsAvailable = false,
                    SourceType = MediaSourceType.BluetoothInput3,
                    SourceInfo = "",
                    MixerLevel = 100,
                    FadeLevel = 0
                });
                sources.Add(new MediaSource
                {
                    Name = "Bluetooth Audio 4",
                    IsActive = false,
                    IsAvailable = false,
                    SourceType = MediaSourceType.BluetoothInput4,
                    SourceInfo = "",
                    MixerLevel = 100,
                    FadeLevel = 0
                });
            }
            // Add External Bluetooth
            else if (BluetoothAudioDevice != BluetoothAudioDevice.None)
            {
                sources.Add(new MediaSource
                {
                    Name = "Bluetooth Audio 1",
                    IsActive = false,
                    IsAvailable = false,
                    SourceType = MediaSourceType.BluetoothInput1,
                    SourceInfo = "",
                    MixerLevel = 100,
                    FadeLevel = 0
                });
            }


            // Add new sources
            var existingList = new List<MediaSource>();
            // existingList starts as a copy of every current source, and each match is removed
            // from it, so what remains afterwards is the set of sources the devices no longer call
            // for.
            existingList.AddRange(MediaSources);
            foreach (var possibleNewSource in sources)
            {
                bool exists = false;
                // Matching stops at the first entry of a SourceType, so if MediaSources holds
                // duplicates of one type only the first survives; the others stay in existingList
                // and are removed below.
                foreach (var existingSrc in MediaSources)
                {
                    if (existingSrc.SourceType == possibleNewSource.SourceType)
                    {
                        exists = true;
                        existingList.Remove(existingSrc);
                        break;
                    }
                }

                if (!exists)
                {
                    // Every built source starts with IsAvailable false; only the ones newly added
                    // are flipped to true, while kept entries retain whatever IsAvailable they
                    // already had.
                    possibleNewSource.IsAvailable = true;
                    MediaSources.Add(possibleNewSource);
                }
            }

            // Anything left over doesn't exist anymore
            foreach (var src in existingList)
            {
                // Removal waits until after the add loop, because existingList is only complete
                // once every desired source has been checked.
                MediaSources.Remove(src);
            }
            // We want to resort the list to make editing it a little easier
            MediaSources.Sort(new MediaSourceComparer());

            // The limit of the Source List is known by it's very nature - the same as it's number of rows,  so we can ensure this is set correctly automatically... This avoids human error.
            var listDef = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration?.Lists.FirstOrDefault(x => x.ListManagerType == IxtaTix.Core.ProtoConduit.ListManagerType.MediaSources);
            // Only ever raises RowCount: with 4 rows and 9 sources it becomes 9, and with 12 rows
            // and 9 sources it stays 12. If ProgrammingConfiguration is null, the ?. leaves
            // listDef null and this step is skipped.
            if (listDef != null)
                listDef.RowCount = Math.Max(listDef.RowCount, MediaSources.Count());
        }

        /// <summary>
        /// Orders sources by the natural order of their SourceType enum values, for the sort in
        /// RefreshSources.
        /// </summary>
        class MediaSourceComparer : IComparer
        {
            public int Compare(Object a, Object b)
            {
                var aA = a as MediaSource;
                var bB = b as MediaSource;

                // Both arguments are cast with as and compared only through their SourceType.
                return aA.SourceType.CompareTo(bB.SourceType);
            }
        }

        /// <summary>
        /// Adds the default curve only when no curves exist, so repeated calls leave an existing
        /// set unchanged.
        /// </summary>
        internal void LinearVolumeCurve()
        {
            if(VolumeCurves.Count == 0)
            {
                // Three fit points map 0 to -120, 50 to -35 and 100 to 0, so the midpoint sits 35
                // below the top rather than halfway down the range.
                CurveDefinition cd = new CurveDefinition
                {
                    Name = "Linear Volume",
                    Group = "(Default Group)",
                    PolynomialOrder = -1,
                    CurveFitPoints = new List<CurveFitPoint>
                    {
                        new CurveFitPoint { X = 0 , Y = -120f},
                        new CurveFitPoint { X = 50 , Y = -35f},
                        new CurveFitPoint { X = 100 , Y = 0f},
                    }
                };
                VolumeCurves.Add(cd);
            }
        }

        private void SetZoneByte(int index, byte value)
        {
            // The index selects the byte at bit index*8, so index 2 gives mask 0xFF0000. With all
            // bits set and value 0x05 at index 2, the result is 0xFFFFFFFFFF05FFFF and every other
            // byte is unchanged. Callers pass 0 to 7; C# masks ulong shift counts to six bits, so
            // an index of 8 would wrap to byte 0.
            ulong mask = 0xFFul << (index * 8);
            ulong newValue = ((ulong)value << (index * 8)); 
           // Assigns through the A2BZoneOutputInfo property, so the packed value is stored with
           // SetValue like every other property.
           A2BZoneOutputInfo = (A2BZoneOutputInfo & ~mask) | newValue;
        }

    }
}
