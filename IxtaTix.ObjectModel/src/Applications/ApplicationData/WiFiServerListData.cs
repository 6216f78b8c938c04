/*
 * Holds one WiFi entry as a flat set of values in the EntityBase property store: security type,
 * status, SSID, BSSID, frequency, signal level and flags. Every property is a plain
 * GetValue/SetValue pair over a static EntityProperty key. There are no constructor defaults,
 * derived values or overrides, so each value is whatever the store returns until it is set.
 */
using System;
using IxtaTix.ObjectModel.Applications;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    /// <summary>
    /// Object Model which describes one candidate WiFi Server configuration which can be sent to the controller
    /// </summary>
    public class WiFiServerListData : EntityBase
    {
        public static readonly EntityClass WiFiServerListDataClass = new EntityClass("WiFiServerListData");

        /// <summary>
        /// Ids run from 201 to 207, one per property.
        /// </summary>
        public static readonly EntityProperty WiFiSecurityTypeProperty = new EntityProperty(201, "WiFiSecurityType");
        public static readonly EntityProperty WiFiStatusProperty = new EntityProperty(202, "WiFiStatus");
        /// <summary>
        /// Only the three string properties carry a FixedSizeProperty: 64 for the SSID, 32 for the
        /// BSSID and 128 for the flags; the int and enum properties have none.
        /// </summary>
        public static readonly EntityProperty WiFiSSIDProperty = new EntityProperty(203, "WiFiSSID") { FixedSizeProperty = 64 };
        public static readonly EntityProperty WiFiBSSIDProperty = new EntityProperty(204, "WiFiBSSID") { FixedSizeProperty = 32 };
        public static readonly EntityProperty WiFiFrequencyProperty = new EntityProperty(205, "WiFiFrequency");
        public static readonly EntityProperty WiFiSignalLevelProperty = new EntityProperty(206, "WiFiSignalLevel");
        public static readonly EntityProperty WiFiFlagsProperty = new EntityProperty(207, "WiFiFlags") { FixedSizeProperty = 128 };

        /// <summary>
        /// Uses WifiSecurityType, the same enum that NetworkSetupData converts to and from int in
        /// its WiFiSecurityType wrapper.
        /// </summary>
        public WifiSecurityType WiFiSecurityType
        {
            get { return GetValue<WifiSecurityType>(WiFiSecurityTypeProperty); }
            set { SetValue(WiFiSecurityTypeProperty, value); }
        }

        public WiFiServerStatusValue WiFiStatus
        {
            get { return GetValue<WiFiServerStatusValue>(WiFiStatusProperty); }
            set { SetValue(WiFiStatusProperty, value); }
        }

        public string WiFiSSID
        {
            get { return GetValue<string>(WiFiSSIDProperty); }
            set { SetValue(WiFiSSIDProperty, value); }
        }

        public string WiFiBSSID
        {
            get { return GetValue<string>(WiFiBSSIDProperty); }
            set { SetValue(WiFiBSSIDProperty, value); }
        }

        /// <summary>
        /// Frequency and signal level are stored as plain ints, with no unit or range enforced
        /// here.
        /// </summary>
        public int WiFiFrequency
        {
            get { return GetValue<int>(WiFiFrequencyProperty); }
            set { SetValue(WiFiFrequencyProperty, value); }
        }

        public int WiFiSignalLevel
        {
            get { return GetValue<int>(WiFiSignalLevelProperty); }
            set { SetValue(WiFiSignalLevelProperty, value); }
        }

        public string WiFiFlags
        {
            get { return GetValue<string>(WiFiFlagsProperty); }
            set { SetValue(WiFiFlagsProperty, value); }
        }
    }
}
