/*
 * Groups eight signal-quality thresholds as keyed entity properties: an RSSI value and a second
 * quality measure for each of AM, FM, WB and DAB. Each accessor reads or writes its value through
 * GetValue and SetValue with the matching static descriptor. There is no editing hook and no
 * constructor default, so each threshold is edited as a plain integer within its declared limits.
 */
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.Applications
{
    /// <summary>
    /// Represents the tuner signal strength threshold for accepting a frequency
    /// </summary>
    public class MediaAppTunerSignalThresholds : ApplicationDataBase
    {
        public static readonly EntityClass MediaAppTunerSignalThresholdsClass = new("MediaAppTunerSignalThresholds");

        /// <summary>
        /// All eight thresholds declare -128 to 127, the signed 8-bit range. Keys run 100 to 107
        /// and display ordinals 0 to 7 in declaration order, with each band's pair kept adjacent.
        /// </summary>
        public static readonly EntityProperty AmRssiProperty = new(100, "AmRssi")
        {
            DisplayOrdinal = 0,
            Label = "AM RSSI",
            Group = "Valid Signal Thresholds",
            MinValue = -128,
            MaxValue = 127,
            HelpText = "RSSI threshold for valid AM signal (dBuV)."
        };
        /// <summary>
        /// The accessors use int, so a value outside -128 to 127 still fits the storage type and is
        /// not checked in this class.
        /// </summary>
        public int AmRssi
        {
            get { return GetValue<int>(AmRssiProperty); }
            set { SetValue(AmRssiProperty, value); }
        }

        /// <summary>
        /// AM, FM and WB pair RSSI with SNR, whereas DAB pairs RSSI with SQI.
        /// </summary>
        public static readonly EntityProperty AmSnrProperty = new(101, "AmSnr")
        {
            DisplayOrdinal = 1,
            Label = "AM SNR",
            Group = "Valid Signal Thresholds",
            MinValue = -128,
            MaxValue = 127,
            HelpText = "SNR threshold for valid AM signal (dB)."
        };
        public int AmSnr
        {
            get { return GetValue<int>(AmSnrProperty); }
            set { SetValue(AmSnrProperty, value); }
        }

        public static readonly EntityProperty FmRssiProperty = new(102, "FmRssi")
        {
            DisplayOrdinal = 2,
            Label = "FM RSSI",
            Group = "Valid Signal Thresholds",
            MinValue = -128,
            MaxValue = 127,
            HelpText = "RSSI threshold for valid FM signal (dBuV)."
        };
        public int FmRssi
        {
            get { return GetValue<int>(FmRssiProperty); }
            set { SetValue(FmRssiProperty, value); }
        }

        public static readonly EntityProperty FmSnrProperty = new(103, "FmSnr")
        {
            DisplayOrdinal = 3,
            Label = "FM SNR",
            Group = "Valid Signal Thresholds",
            MinValue = -128,
            MaxValue = 127,
            HelpText = "SNR threshold for valid FM signal (dB)."
        };
        public int FmSnr
        {
            get { return GetValue<int>(FmSnrProperty); }
            set { SetValue(FmSnrProperty, value); }
        }

        public static readonly EntityProperty WbRssiProperty = new(104, "WbRssi")
        {
            DisplayOrdinal = 4,
            Label = "WB RSSI",
            Group = "Valid Signal Thresholds",
            MinValue = -128,
            MaxValue = 127,
            HelpText = "RSSI threshold for valid WB signal (dBuV)."
        };
        public int WbRssi
        {
            get { return GetValue<int>(WbRssiProperty); }
            set { SetValue(WbRssiProperty, value); }
        }

        public static readonly EntityProperty WbSnrProperty = new(105, "WbSnr")
        {
            DisplayOrdinal = 5,
            Label = "WB SNR",
            Group = "Valid Signal Thresholds",
            MinValue = -128,
            MaxValue = 127,
            HelpText = "SNR threshold for valid WB signal (dB)."
        };
        public int WbSnr
        {
            get { return GetValue<int>(WbSnrProperty); }
            set { SetValue(WbSnrProperty, value); }
        }

        /// <summary>
        /// The DAB pair comes last with keys 106 and 107, so a further band would continue from key
        /// 108 and ordinal 8 to keep the sequence unbroken.
        /// </summary>
        public static readonly EntityProperty DabRssiProperty = new(106, "DabRssi")
        {
            DisplayOrdinal = 6,
            Label = "DAB RSSI",
            Group = "Valid Signal Thresholds",
            MinValue = -128,
            MaxValue = 127,
            HelpText = "RSSI threshold for valid DAB signal (dBm)."
        };
        public int DabRssi
        {
            get { return GetValue<int>(DabRssiProperty); }
            set { SetValue(DabRssiProperty, value); }
        }

        public static readonly EntityProperty DabSqiProperty = new(107, "DabSqi")
        {
            DisplayOrdinal = 7,
            Label = "DAB SQI",
            Group = "Valid Signal Thresholds",
            MinValue = -128,
            MaxValue = 127,
            HelpText = "SQI threshold for valid DAB signal (dB)."
        };
        public int DabSqi
        {
            get { return GetValue<int>(DabSqiProperty); }
            set { SetValue(DabSqiProperty, value); }
        }

        /// <summary>
        /// Nothing is assigned here, so each threshold starts at whatever the base class provides
        /// until it is set.
        /// </summary>
        public MediaAppTunerSignalThresholds() : base()
        {
            
        }
        
    }
}
