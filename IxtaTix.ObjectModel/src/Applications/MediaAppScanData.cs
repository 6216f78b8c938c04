/*
 * Stores two scan settings for the FM tuner, a PTY code filter and a dwell time, as keyed entity
 * properties read and written through GetValue and SetValue. The constructor sets defaults, and
 * the editing hook turns the PTY code into a dropdown.
 */
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.Applications
{
    /// <summary>
    /// Represents the custom scanning options for the FM tuner
    /// </summary>
    public class MediaAppScanData : ApplicationDataBase
    {
        public static readonly EntityClass MediaAppScanDataClass = new("MediaAppScanData");

        public static readonly EntityProperty PtyCodeProperty = new(100, "PtyCode")
        {
            DisplayOrdinal = 0,
            Label = "PTY Code",
            Group = "Scan Data",
            MinValue = -1,
            MaxValue = 31,
            HelpText = "PTY code to match before dwell timer starts"
        };
        public int PtyCode
        {
            get { return GetValue<int>(PtyCodeProperty); }
            set { SetValue(PtyCodeProperty, value); }
        }

        public static readonly EntityProperty DwellTimeProperty = new(101, "DwellTime")
        {
            DisplayOrdinal = 1,
            Label = "Dwell Time",
            Group = "Scan Data",
            MinValue = 0,
            MaxValue = 60,
            HelpText = "Time in seconds to dwell on a station before seeking again"
        };
        public int DwellTime
        {
            get { return GetValue<int>(DwellTimeProperty); }
            set { SetValue(DwellTimeProperty, value); }
        }

        /// <summary>
        /// Defaults are PtyCode -1, which the dropdown labels as matching any code, and DwellTime 5
        /// seconds.
        /// </summary>
        public MediaAppScanData() : base()
        {
            PtyCode = -1;
            DwellTime = 5;
        }

        /// <summary>
        /// For PtyCode the dropdown holds 33 entries: -1 first, then 0 through 31, each labelled by
        /// its own digits, matching the declared -1 to 31 limits. The base result is returned for
        /// every property.
        /// </summary>
        protected override bool OnAddEditableProperty(PropertyEditInfo info)
        {

            if (info.PropertyName == PtyCodeProperty.PropertyName)
            {
                ConfigListItemCollection options = new()
                {
                    {"Any PTY Code", -1},
                };
                for (int i = 0; i <= 31; ++i)
                {
                    options.Add(i.ToString(), i);
                }

                info.UpdateDropDownValues(options);
            }

            return base.OnAddEditableProperty(info);
        }
    }
}
