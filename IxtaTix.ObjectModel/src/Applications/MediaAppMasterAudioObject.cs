/*
 * Holds master audio settings for the media application as keyed entity properties: volume,
 * balance, an EQ mode, five EQ band levels and a digital volume. Each public property reads and
 * writes its value through GetValue and SetValue with its static EntityProperty descriptor, which
 * carries the key, display order, label, group and declared limits. The constructor starts every
 * instance in five-band EQ mode, and the editing hook restricts the EQ mode editor to a fixed
 * two-entry dropdown before deferring to the base class.
 */
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;
using Ahsoka.Utility;

namespace IxtaTix.ObjectModel.Applications
{
    public class MediaAppMasterAudioObject : ApplicationDataBase
    {
        public static readonly EntityClass MediaAppMasterAudioObjectClass = new("MediaAppMasterAudioObject");

        /// <summary>
        /// Keys run 100 to 108 and display ordinals 0 to 8 in declaration order across this class,
        /// so a new property continues both sequences.
        /// </summary>
        public static readonly EntityProperty VolumeProperty = new(100, "Volume")
        {
            DisplayOrdinal = 0,
            Label = "Volume",
            Group = "Master Audio Data",
            MinValue = 0,
            MaxValue = 100,
        };
        public int Volume
        {
            get { return GetValue<int>(VolumeProperty); }
            set { SetValue(VolumeProperty, value); }
        }

        /// <summary>
        /// Balance is centred on zero with declared limits of -100 to 100, unlike Volume, which
        /// starts at zero.
        /// </summary>
        public static readonly EntityProperty BalanceProperty = new(101, "Balance")
        {
            DisplayOrdinal = 1,
            Label = "Balance",
            Group = "Master Audio Data",
            MinValue = -100,
            MaxValue = 100,
        };
        public int Balance
        {
            get { return GetValue<int>(BalanceProperty); }
            set { SetValue(BalanceProperty, value); }
        }

        /// <summary>
        /// No MinValue or MaxValue is declared because the value is an EQMode enumeration; its
        /// choices come from the dropdown built in OnAddEditableProperty.
        /// </summary>
        public static readonly EntityProperty EQModeProperty = new(102, "EQMode")
        {
            DisplayOrdinal = 2,
            Label = "EQ Mode",
            Group = "Master Audio Data",
        };
        public EQMode EQMode
        {
            get { return GetValue<EQMode>(EQModeProperty); }
            set { SetValue(EQModeProperty, value); }
        }

        /// <summary>
        /// The five band properties share the -100 to 100 limits and differ only in key, ordinal
        /// and label; they are separate fields, so another band needs its own descriptor and
        /// accessor pair.
        /// </summary>
        public static readonly EntityProperty EQBand0Property = new(103, "EQBand0")
        {
            DisplayOrdinal = 3,
            Label = "EQ Band 0",
            Group = "Master Audio Data",
            MinValue = -100,
            MaxValue = 100,
        };
        public int EQBand0
        {
            get { return GetValue<int>(EQBand0Property); }
            set { SetValue(EQBand0Property, value); }
        }

        public static readonly EntityProperty EQBand1Property = new(104, "EQBand1")
        {
            DisplayOrdinal = 4,
            Label = "EQ Band 1",
            Group = "Master Audio Data",
            MinValue = -100,
            MaxValue = 100,
        };
        public int EQBand1
        {
            get { return GetValue<int>(EQBand1Property); }
            set { SetValue(EQBand1Property, value); }
        }

        public static readonly EntityProperty EQBand2Property = new(105, "EQBand2")
        {
            DisplayOrdinal = 5,
            Label = "EQ Band 2",
            Group = "Master Audio Data",
            MinValue = -100,
            MaxValue = 100,
        };
        public int EQBand2
        {
            get { return GetValue<int>(EQBand2Property); }
            set { SetValue(EQBand2Property, value); }
        }

        public static readonly EntityProperty EQBand3Property = new(106, "EQBand3")
        {
            DisplayOrdinal = 6,
            Label = "EQ Band 3",
            Group = "Master Audio Data",
            MinValue = -100,
            MaxValue = 100,
        };
        public int EQBand3
        {
            get { return GetValue<int>(EQBand3Property); }
            set { SetValue(EQBand3Property, value); }
        }

        public static readonly EntityProperty EQBand4Property = new(107, "EQBand4")
        {
            DisplayOrdinal = 7,
            Label = "EQ Band 4",
            Group = "Master Audio Data",
            MinValue = -100,
            MaxValue = 100,
        };
        public int EQBand4
        {
            get { return GetValue<int>(EQBand4Property); }
            set { SetValue(EQBand4Property, value); }
        }

        public static readonly EntityProperty DigitalVolumeProperty = new(108, "DigitalVolume")
        {
            DisplayOrdinal = 8,
            Label = "DigitalVolume",
            Group = "Master Audio Data",
            MinValue = 0,
            MaxValue = 100,
        };
        public int DigitalVolume
        {
            get { return GetValue<int>(DigitalVolumeProperty); }
            set { SetValue(DigitalVolumeProperty, value); }
        }

        /// <summary>
        /// Assigns EQMode through its setter after the base constructor has run, so a newly built
        /// object reports FiveEQBands.
        /// </summary>
        public MediaAppMasterAudioObject() : base()
        {
            EQMode = EQMode.FiveEQBands;
        }

        /// <summary>
        /// Only the EQMode entry is customised: its dropdown is replaced with exactly two options,
        /// Disabled and FiveEQBands, each labelled by its GetDescription text and carrying the enum
        /// value itself. Every property, EQMode included, then goes to the base implementation,
        /// whose result is returned unchanged.
        /// </summary>
        protected override bool OnAddEditableProperty(PropertyEditInfo info)
        {

            if (info.PropertyName == EQModeProperty.PropertyName)
            {
                ConfigListItemCollection options = new()
                {
                    new ConfigListItem(EQMode.Disabled.GetDescription(), EQMode.Disabled),
                    new ConfigListItem(EQMode.FiveEQBands.GetDescription(), EQMode.FiveEQBands),
                };

                info.UpdateDropDownValues(options);
            }

            return base.OnAddEditableProperty(info);
        }
    }

}
