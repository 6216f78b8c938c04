/*
 * Holds a network profile's gateway settings in the EntityBase property store, each read and
 * written through GetValue and SetValue with a static EntityProperty key. BroadcastSSIDEnabled and
 * DHCPEnabled are not stored on their own; each is a view over one bit of the Settings flags
 * value. NetworkSetupData owns one instance in GatewaySetup and wraps these members, turning the
 * DHCP range into dotted text and back.
 */
using System;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    /// <summary>
    /// Object Model which describes one candidate Gateway configuration which can be sent to the controller
    /// </summary>
    public class GatewaySetupData : EntityBase
    {
        /// <summary>
        /// Defines the format of this object
        /// </summary>
        public static readonly EntityClass GatewaySetupDataClass = new EntityClass("GatewaySetupData");

        /// <summary>
        /// Default IP Lease Timeout in Seconds for DHCP.  Not used.
        /// </summary>
        public int DefaultLeaseTimeout
        {
            get { return GetValue<int>(DefaultLeaseTimeoutProperty); }
            set { SetValue(DefaultLeaseTimeoutProperty, value); }
        }

        /// <summary>
        /// Maximum IP Lease Timeout in Seconds for DHCP.  Not used.
        /// </summary>
        public int MaxLeaseTimeout
        {
            get { return GetValue<int>(MaxLeaseTimeoutProperty); }
            set { SetValue(MaxLeaseTimeoutProperty, value); }
        }

        /// <summary>
        /// Holds an IPv4 address packed into an int by NetworkSetupData.GetIPAddressInt. Text that
        /// fails to parse is stored as 0, and NetworkSetupData's validation rejects a zero bound
        /// when the access point's DHCP is on.
        /// </summary>
        public int DHCPIPAddressRangeHigh
        {
            get { return GetValue<int>(DHCPIPAddressRangeHighProperty); }
            set { SetValue(DHCPIPAddressRangeHighProperty, value); }
        }

        public int DHCPIPAddressRangeLow
        {
            get { return GetValue<int>(DHCPIPAddressRangeLowProperty); }
            set { SetValue(DHCPIPAddressRangeLowProperty, value); }
        }

        public WiFiGatewaySettings Settings
        {
            get { return GetValue<WiFiGatewaySettings>(SettingsProperty); }
            set { SetValue(SettingsProperty, value); }
        }

        public bool BroadcastSSIDEnabled
        {
            get { return Settings.HasFlag(WiFiGatewaySettings.BroadcastSSID); }
            set
            {
                // The whole Settings value is read, changed in one bit and stored back through
                // SetValue, so the other bits keep their state.
                if (value == true) Settings |= WiFiGatewaySettings.BroadcastSSID;
                else Settings &= ~WiFiGatewaySettings.BroadcastSSID;
            }
        }

        public bool DHCPEnabled
        {
            get { return Settings.HasFlag(WiFiGatewaySettings.DHCPEnabled); }
            set
            {
                if (value == true) Settings |= WiFiGatewaySettings.DHCPEnabled;
                else Settings &= ~WiFiGatewaySettings.DHCPEnabled;
            }
        }
        public GatewaySetupData()
        {
            // Defaults go through the setters so they land in the property store: 600 seconds is
            // ten minutes, and 2 * 3600 is 7200 seconds, or two hours.
            DefaultLeaseTimeout = 600;
            MaxLeaseTimeout = 2 * 3600;
        }

        public static readonly EntityProperty DHCPIPAddressRangeHighProperty = new EntityProperty(200, "DHCPIPAddressRangeHigh");
        public static readonly EntityProperty DHCPIPAddressRangeLowProperty = new EntityProperty(201, "DHCPIPAddressRangeLow");
        public static readonly EntityProperty SettingsProperty = new EntityProperty(202, "Settings");
        public static readonly EntityProperty DefaultLeaseTimeoutProperty = new EntityProperty(204, "DefaultLeaseTimeout");
        public static readonly EntityProperty MaxLeaseTimeoutProperty = new EntityProperty(205, "MaxLeaseTimeout");
    }
}
