/*
 * Holds a tuner frequency and related digital service identifiers as keyed entity properties.
 * There are no constructor defaults and no dropdown customisation, so each value is edited as a
 * plain number within its declared limits.
 */
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.Applications
{
    /// <summary>
    /// Represents the tuner frequency for FM/AM/HD/AMHD/TPEG
    /// </summary>
    public class MediaAppTunerFrequency : ApplicationDataBase
    {
        public static readonly EntityClass MediaAppTunerFrequencyClass = new("MediaAppTunerFrequency");

        /// <summary>
        /// Frequency is kept in whole hertz as an int; the declared maximum lies within int's
        /// positive range, so the int accessor can hold every allowed value.
        /// </summary>
        public static readonly EntityProperty FrequencyHzProperty = new(100, "FrequencyHz")
        {
            DisplayOrdinal = 0,
            Label = "Frequency Hz",
            Group = "Tuner Frequency",
            MinValue = 0,
            MaxValue = 239200000,
            HelpText = "The frequency of the tuner in Hz, ranges dependent on mode"
        };
        public int FrequencyHz
        {
            get { return GetValue<int>(FrequencyHzProperty); }
            set { SetValue(FrequencyHzProperty, value); }
        }

        /// <summary>
        /// Only limits are declared here; nothing in this class ties the channel to the frequency
        /// value.
        /// </summary>
        public static readonly EntityProperty DigitalChannelProperty = new(101, "DigitalChannel")
        {
            DisplayOrdinal = 1,
            Label = "Digital Channel",
            Group = "Tuner Frequency",
            MinValue = 0,
            MaxValue = 8,
            HelpText = "The tuner's digital channel for FMHD/AMHD"
        };
        public int DigitalChannel
        {
            get { return GetValue<int>(DigitalChannelProperty); }
            set { SetValue(DigitalChannelProperty, value); }
        }

        /// <summary>
        /// The declared maximum 4294967295 is the full unsigned 32-bit range, which the accessor
        /// reads and writes as a uint.
        /// </summary>
        public static readonly EntityProperty ServiceIDProperty = new(102, "ServiceID")
        {
            DisplayOrdinal = 2,
            Label = "Service ID",
            Group = "Tuner Frequency",
            MinValue = 0,
            MaxValue = 4294967295,
            HelpText = "The service ID for a DAB digital service"
        };
        public uint ServiceID
        {
            get { return GetValue<uint>(ServiceIDProperty); }
            set { SetValue(ServiceIDProperty, value); }
        }

        /// <summary>
        /// ComponentID declares 0 to 65535, the unsigned 16-bit range, but is stored in an int,
        /// unlike ServiceID, which uses uint for its larger range.
        /// </summary>
        public static readonly EntityProperty ComponentIDProperty = new(103, "ComponentID")
        {
            DisplayOrdinal = 3,
            Label = "Component ID",
            Group = "Tuner Frequency",
            MinValue = 0,
            MaxValue = 65535,
            HelpText = "The component ID for a DAB digital service"
        };
        public int ComponentID
        {
            get { return GetValue<int>(ComponentIDProperty); }
            set { SetValue(ComponentIDProperty, value); }
        }

        /// <summary>
        /// The empty constructor assigns nothing, so each value starts at whatever the base class
        /// supplies.
        /// </summary>
        public MediaAppTunerFrequency() : base()
        {

        }
    }
}
