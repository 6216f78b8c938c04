/*
 * Holds per-zone audio output settings as keyed entity properties: the output zone, volume and
 * balance offsets, a mute flag, a crossover value and a zone ordinal hidden from scripting. The
 * editing hook fills the zone dropdown from the media application in the current configuration. It
 * withholds the crossover editor unless the stored Zone is the internal subwoofer. That check
 * reads the Zone value held at the moment the hook runs.
 */
using IxtaTix.ObjectModel.Applications.ApplicationData;
using IxtaTix.ObjectModel.Applications.ApplicationData.MediaApp;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;
using System.Linq;
using IxtaTix.ObjectModel.HardwareDefinitions;

namespace IxtaTix.ObjectModel.Applications
{
    /// <summary>
    /// Describes an audio output zone, handling volume control and output
    /// </summary>
    public class MediaAppZoneAudioObject : ApplicationDataBase
    {
        public static readonly EntityClass MediaAppZoneAudioObjectClass = new("MediaAppZoneAudioObject");

        public static readonly EntityProperty ZoneProperty = new(100, "Zone")
        {
            DisplayOrdinal = 0,
            Label = "Zone",
            Group = "Zone Data",
        };
        public AudioOutputZone Zone
        {
            get { return GetValue<AudioOutputZone>(ZoneProperty); }
            set { SetValue(ZoneProperty, value); }
        }

        public static readonly EntityProperty VolumeOffsetProperty = new(101, "VolumeOffset")
        {
            DisplayOrdinal = 1,
            Label = "Volume Offset",
            Group = "Zone Data",
            MinValue = -100,
            MaxValue = 100,
        };
        public int VolumeOffset
        {
            get { return GetValue<int>(VolumeOffsetProperty); }
            set { SetValue(VolumeOffsetProperty, value); }
        }

        /// <summary>
        /// Balance offset declares -200 to 200, twice the span of VolumeOffset's -100 to 100.
        /// </summary>
        public static readonly EntityProperty BalanceOffsetProperty = new(102, "BalanceOffset")
        {
            DisplayOrdinal = 2,
            Label = "Balance Offset",
            Group = "Zone Data",
            MinValue = -200,
            MaxValue = 200,
        };
        public int BalanceOffset
        {
            get { return GetValue<int>(BalanceOffsetProperty); }
            set { SetValue(BalanceOffsetProperty, value); }
        }

        public static readonly EntityProperty MuteEnabledProperty = new(103, "MuteEnabled")
        {
            DisplayOrdinal = 3,
            Label = "Mute Enabled",
            Group = "Zone Data",
        };
        public bool MuteEnabled
        {
            get { return GetValue<bool>(MuteEnabledProperty); }
            set { SetValue(MuteEnabledProperty, value); }
        }

        /// <summary>
        /// Crossover declares 30 to 250 and is offered for editing only when Zone is
        /// InternalSubwoofer, as decided in OnAddEditableProperty.
        /// </summary>
        public static readonly EntityProperty CrossoverProperty = new(104, "Crossover")
        {
            DisplayOrdinal = 4,
            Label = "Crossover",
            Group = "Zone Data",
            MinValue = 30,
            MaxValue = 250,
        };
        public int Crossover
        {
            get { return GetValue<int>(CrossoverProperty); }
            set { SetValue(CrossoverProperty, value); }
        }

        /// <summary>
        /// Of the six properties in this class, only this one sets HideInScripting; its 0 to 8
        /// limits are declared, but nothing in this class assigns it.
        /// </summary>
        public static readonly EntityProperty ZoneOrdinalProperty = new(105, "ZoneOrdinal")
        {
            DisplayOrdinal = 5,
            Label = "ZoneOrdinal",
            Group = "Zone Data",
            MinValue = 0,
            MaxValue = 8,
            HideInScripting = true,
        };
        public int ZoneOrdinal
        {
            get { return GetValue<int>(ZoneOrdinalProperty); }
            set { SetValue(ZoneOrdinalProperty, value); }
        }

        /// <summary>
        /// For Zone, the dropdown comes from MediaApplication.GetZonesList, called with the media
        /// app data and false, and is skipped when no media application is configured. For
        /// Crossover on any zone other than InternalSubwoofer, the method returns false at once
        /// without calling the base. Every other case returns the base result.
        /// </summary>
        protected override bool OnAddEditableProperty(PropertyEditInfo info)
        {
            if (info.PropertyName == ZoneProperty.PropertyName)
            {
                info.RefreshGridOnChange = true;

                var mediaApp = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Applications.FirstOrDefault(x => x.Name == ApplicationTypes.MediaApp.ToString());
                if(mediaApp is not null)
                {
                    info.UpdateDropDownValues(MediaApplication.GetZonesList(mediaApp.ApplicationDataEntity as MediaAppData, false));
                }
                
            }
            else if(info.PropertyName == CrossoverProperty.PropertyName)
            {
                if (!IsSubwooferZone(Zone))
                {
                    // Cannot modify crossover for non-sub zones
                    return false;
                }
            }

            return base.OnAddEditableProperty(info);
        }

        /// <summary>
        /// An exact match on a single enum member: only InternalSubwoofer counts, so the crossover
        /// rule depends on this one value.
        /// </summary>
        private static bool IsSubwooferZone(AudioOutputZone zone)
        {
            return zone == AudioOutputZone.InternalSubwoofer;
        }

        public MediaAppZoneAudioObject() : base()
        {

        }
    }

}
