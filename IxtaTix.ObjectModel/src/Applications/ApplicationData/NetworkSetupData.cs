using System;
using System.Text;
using IxtaTix.Core;
using IxtaTix.ObjectModel.Applications;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.HardwareDefinitions;
using System.Net;
using IxtaTix.ObjectModel.Programming;
using System.Threading;

namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    public enum NetworkSetupType { Client, AccessPoint, Direct }
    public enum ConnectionTypeValue { DHCP, Static, PppoE }

    /// <summary>
    /// Object Model which describes one candidate network configuration which can be sent to the controller
    /// </summary>
    public class NetworkSetupData : EntityBase
    {
        /// <summary>
        /// Defines the format of this object
        /// </summary>
        public static readonly EntityClass NetworkSetupDataClass = new EntityClass("NetworkSetup");

        /// <summary>
        /// The numbers passed to EntityProperty identify each property within this class; 103 is
        /// not used here, and reusing or changing a number would change how stored profiles map to
        /// properties.
        /// </summary>
        public static readonly EntityProperty NetworkNameProperty = new EntityProperty(100, "NetworkName", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);

        public static readonly EntityProperty DefaultNetworkProperty = new EntityProperty(101, "DefaultNetwork");

        public static readonly EntityProperty NetworkSetupTypeProperty = new EntityProperty(102, "NetworkSetupType");


        public static readonly EntityProperty WANIPSetupProperty = new EntityProperty(104, "WANIPSetup");
        //whether or not the WAN setup is a static ip or dhcp or pppoe


        public static readonly EntityProperty ClientIPSetupProperty = new EntityProperty(105, "ClientIPSetup");//whether or not the LAN setup is a static ip or dhcp
        public static readonly EntityProperty WiFiSetupProperty = new EntityProperty(106, "WiFiSetup");

        public static readonly EntityProperty GatewaySetupProperty = new EntityProperty(107, "GatewaySetup");
        public static readonly EntityProperty ClientIPExpandedProperty = new EntityProperty(108, "ClientIPExpanded", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);
        public static readonly EntityProperty WifiExpandedProperty = new EntityProperty(109, "WifiExpanded", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);
        public static readonly EntityProperty GatewayExpandedProperty = new EntityProperty(110, "GatewayExpanded", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);
        /// <summary>
        /// Serialized in the ConfigToolFormat (XML) and large device formats, so the selected
        /// interface is part of what the controller receives.
        /// </summary>
        public static readonly EntityProperty SupportedInterfaceProperty = new EntityProperty(111, "SupportedInterface", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);
        /// <summary>
        /// The user-entered override is kept in the ConfigToolFormat (XML) and large device formats;
        /// the large device format also carries MACAddressOverrideFormatted, which
        /// SerializationStarted rebuilds each time.
        /// </summary>
        public static readonly EntityProperty MACAddressOverrideProperty = new EntityProperty(112, "MACAddressOverride", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);
        public static readonly EntityProperty MACAddressOverrideFormattedProperty = new EntityProperty(113, "MACAddressOverrideFormatted", SerializerFormats.LargeDeviceFormat);
        public string MACAddressOverride
        {
            get => GetValue<string>(MACAddressOverrideProperty);
            set => SetValue(MACAddressOverrideProperty, value);
        }

        public string MACAddressOverrideFormatted
        {
            get => GetValue<string>(MACAddressOverrideFormattedProperty);
            set => SetValue(MACAddressOverrideFormattedProperty, value);
        }

        public SupportedNetworkHardware SupportedInterface
        {
            get { return GetValue<SupportedNetworkHardware>(SupportedInterfaceProperty); }
            set { SetValue(SupportedInterfaceProperty, value); }
        }
        public bool ClientIPExpanded
        {
            get { return GetValue<bool>(ClientIPExpandedProperty); }
            set { SetValue(ClientIPExpandedProperty, value); }
        }

        public bool WifiExpanded
        {
            get { return GetValue<bool>(WifiExpandedProperty); }
            set { SetValue(WifiExpandedProperty, value); }
        }

        public bool GatewayExpanded
        {
            get { return GetValue<bool>(GatewayExpandedProperty); }
            set { SetValue(GatewayExpandedProperty, value); }
        }

        public NetworkSetupType NetworkSetupType
        {
            get { return GetValue<NetworkSetupType>(NetworkSetupTypeProperty); }
            set { SetValue(NetworkSetupTypeProperty, value); }
        }

        /// <summary>
        /// Name of the network profile, to be provided by the user.  There must not be any other network profiles with the same name
        /// </summary>
        public string NetworkName
        {
            get { return GetValue<string>(NetworkNameProperty); }
            set { SetValue(NetworkNameProperty, value); }
        }

        /// <summary>
        /// Whether or not this is the default network profile.  This wil be the only network applied to the product after rebooting.
        /// There must only be one default network profile.
        /// </summary>
        public bool DefaultNetwork
        {
            get { return GetValue<bool>(DefaultNetworkProperty); }
            set { SetValue(DefaultNetworkProperty, value); }
        }

        /// <summary>
        /// Contains the ip information associated with the WAN Connection (Ethernet line into the back of the 
        /// controller).  This information is valid only when the NetworkSetupType is Client.
        /// </summary>
        public IPSetupData WANIPSetup
        {
            get { return GetValue<IPSetupData>(WANIPSetupProperty); }
            set { SetValue(WANIPSetupProperty, value); }
        }


        /// <summary>
        /// Contains the ip information associated with the client network (Ethernet jack on the base or Onboard network if using the 
        /// Axia M2 Controller).  This information is valid only when the NetworkSetupType is Access Point.
        /// </summary>
        public IPSetupData ClientIPSetup
        {
            get { return GetValue<IPSetupData>(ClientIPSetupProperty); }
            set { SetValue(ClientIPSetupProperty, value); }
        }

        public WiFiSetupData WiFiSetup
        {
            get { return GetValue<WiFiSetupData>(WiFiSetupProperty); }
            set { SetValue(WiFiSetupProperty, value); }
        }

        /// <summary>
        /// Contains the gateway settings which are valid when NetworkSetupType* is AccessPoint
        /// </summary>
        public GatewaySetupData GatewaySetup
        {
            get { return GetValue<GatewaySetupData>(GatewaySetupProperty); }
            set { SetValue(GatewaySetupProperty, value); }
        }

        #region Client Network Interface 
        /// <summary>
        /// These wrappers reach into the nested setup objects without null checks, so they rely on
        /// the constructor having created WANIPSetup, ClientIPSetup, WiFiSetup and GatewaySetup.
        /// </summary>
        public ConnectionTypeValue WANConnectionType
        {
            get { return WANIPSetup.ConnectionType; }
            set { WANIPSetup.ConnectionType = value; }
        }
        public bool ClientUseDHCP
        {
            get { return ClientIPSetup.ConnectionType == ConnectionTypeValue.DHCP; }
            set
            {
                // Setting false always selects Static, so PppoE cannot be chosen through this
                // property, and a PppoE value reads back as false.
                ClientIPSetup.ConnectionType = (value == true) ? ConnectionTypeValue.DHCP : ConnectionTypeValue.Static;
            }
        }
        /// <summary>
        /// The static IP address assigned to each client
        /// </summary>
        public string ClientIPAddress
        {
            // The mapped default is stored as an int in the byte order of the parsed address, so
            // the getter casts it back and GetIPAddress rebuilds the same dotted string.
            get { return GetIPAddress((int)ClientIPSetup.IPAddress.DefaultValue); }
            set
            {
                ClientIPSetup.IPAddress.DefaultValue = GetIPAddressInt(value);
            }
        }
        public string ClientGatewayIP
        {
            get { return GetIPAddress((int)ClientIPSetup.GatewayIP.DefaultValue); }
            set
            {
                ClientIPSetup.GatewayIP.DefaultValue = GetIPAddressInt(value);
            }
        }
        public string ClientSubnetMask
        {
            get { return GetIPAddress((int)ClientIPSetup.SubnetMask.DefaultValue); }
            set
            {
                ClientIPSetup.SubnetMask.DefaultValue = GetIPAddressInt(value);
            }
        }
        public string ClientPrimaryDNSServer
        {
            get { return GetIPAddress((int)ClientIPSetup.PrimaryDNSServer.DefaultValue); }
            set
            {
                ClientIPSetup.PrimaryDNSServer.DefaultValue = GetIPAddressInt(value);
            }
        }
        public string ClientAlternateDNSServer
        {
            get { return GetIPAddress((int)ClientIPSetup.AlternateDNSServer.DefaultValue); }
            set
            {
                ClientIPSetup.AlternateDNSServer.DefaultValue = GetIPAddressInt(value);
            }
        }
        #endregion

        #region Wifi Network Interface 

        public bool ConnectWithoutSSIDBroadcastingEnabled
        {
            get
            {          
                return this.WiFiSetup.ConnectWithoutSSIDBroadcastingEnabled;
            }
            set
            {        
                this.WiFiSetup.ConnectWithoutSSIDBroadcastingEnabled = value;
            }
        }

        public string WifiDefaultSSID
        {
            get
            {
                return this.WiFiSetup.SSID.DefaultValue;
            }
            set
            {
                this.WiFiSetup.SSID.DefaultValue = value;
            }
        }

        public string WifiDefaultNetworkSecurityKey
        {
            get
            {
                return this.WiFiSetup.NetworkSecurityKey.DefaultValue;
            }
            set
            {
                this.WiFiSetup.NetworkSecurityKey.DefaultValue = value;
            }
        }
        public WifiSecurityType WiFiSecurityType
        {
            get
            {
                // The security and encryption types are stored as mapped integer defaults;
                // Convert.ToInt32 accepts whatever numeric type the default holds before it is
                // cast to the enum.
                return (WifiSecurityType)Convert.ToInt32(this.WiFiSetup.SecurityType.DefaultValue);
            }
            set
            {
                this.WiFiSetup.SecurityType.DefaultValue = (int)value;
            }
        }

        public WifiEncryptionType WifiEncryptionType
        {
            get
            {
                return (WifiEncryptionType)Convert.ToInt32(this.WiFiSetup.EncryptionType.DefaultValue);
            }
            set
            {
                this.WiFiSetup.EncryptionType.DefaultValue = (int)value;
            }
        }

        #endregion

        #region Gateway Setup
        public string GatewayDHCPIPAddressRangeHigh
        {
            // The DHCP range bounds are stored directly as int fields on GatewaySetup, in the same
            // byte order GetIPAddressInt produces.
            get { return GetIPAddress(this.GatewaySetup.DHCPIPAddressRangeHigh); }
            set
            {
                this.GatewaySetup.DHCPIPAddressRangeHigh = GetIPAddressInt(value);
            }
        }
        public string GatewayDHCPIPAddressRangeLow
        {
            get { return GetIPAddress(this.GatewaySetup.DHCPIPAddressRangeLow); }
            set
            {
                this.GatewaySetup.DHCPIPAddressRangeLow = GetIPAddressInt(value);
            }
        }
        public bool GatewayBroadcastSSIDEnabled
        {
            get { return this.GatewaySetup.BroadcastSSIDEnabled; }
            set
            {
                this.GatewaySetup.BroadcastSSIDEnabled = value;
            }
        }
        public bool GatewayDHCPEnabled
        {
            get { return this.GatewaySetup.DHCPEnabled; }
            set
            {
                this.GatewaySetup.DHCPEnabled = value;
            }
        }
        public int GatewayDefaultLeaseTimeout
        {
            get { return this.GatewaySetup.DefaultLeaseTimeout; }
            set
            {
                this.GatewaySetup.DefaultLeaseTimeout = value;
            }
        }
        public int GatewayMaxLeaseTimeout
        {
            get { return this.GatewaySetup.MaxLeaseTimeout; }
            set
            {
                this.GatewaySetup.MaxLeaseTimeout = value;
            }
        }


        #endregion

        
        /// <summary>
        /// Every nested setup object is created here so the wrapper properties can dereference them
        /// immediately; the editor sections start expanded.
        /// </summary>
        public NetworkSetupData()
        {
            WiFiSetup = new WiFiSetupData();
            ClientIPSetup = new IPSetupData();
            WANIPSetup = new IPSetupData(); 

            GatewaySetup = new GatewaySetupData();
            WifiExpanded = ClientIPExpanded =  GatewayExpanded = true;
        }

        public static int GetIPAddressInt(string value)
        {
            System.Net.IPAddress ipAddress = null;

            // Try to parse the ip address.  If there is a failure, assume the address is all zero
            if (System.Net.IPAddress.TryParse(value, out ipAddress)) return BitConverter.ToInt32(ipAddress.GetAddressBytes(), 0);

            // Zero is also the value the DHCP range check treats as unset, so unparsable input
            // later fails that check.
            return 0;
        }
        private string GetIPAddress(int ipAddress)
        {
            return new System.Net.IPAddress(BitConverter.GetBytes(ipAddress)).ToString();
        }

        protected override void OnValidate(ValidationItemCollection validationItems, System.Threading.CancellationTokenSource cancellationTokenSource = null)
        {
            base.OnValidate(validationItems);
            // The casts assume the current hardware definition is an M2HardwareDefinitionBase;
            // another type would throw InvalidCastException rather than add a validation item.
            if (this.SupportedInterface == SupportedNetworkHardware.OnboardWiFi && ((M2HardwareDefinitionBase)ConfigurationService.CurrentConfiguration.HardwareDefinition).OTP.OtpWifi == Core.HardwareDefinitionProto.WifiType.eWifiNone)
                validationItems.Add(new ValidationError("This hardware does not have a Wifi chip", "System", ErrorLevel.Error, this));

            if (this.SupportedInterface == SupportedNetworkHardware.OnboardEthernet && ((M2HardwareDefinitionBase)ConfigurationService.CurrentConfiguration.HardwareDefinition).OTP.OtpEthernet == Core.HardwareDefinitionProto.EthernetType.eEthernetNone)
                validationItems.Add(new ValidationError("This hardware does not have Ethernet supported", "System", ErrorLevel.Error, this));

            if (this.NetworkSetupType == NetworkSetupType.AccessPoint && this.GatewaySetup.DHCPEnabled)
            {
                // The bounds are converted to host order and compared as unsigned so addresses with
                // a first octet of 128 or more, which become negative ints, still order correctly; a
                // zero bound means the text did not parse or was never set. Equal bounds are accepted.
                if (this.GatewaySetup.DHCPIPAddressRangeLow == 0 || this.GatewaySetup.DHCPIPAddressRangeHigh == 0 || (uint)System.Net.IPAddress.NetworkToHostOrder(this.GatewaySetup.DHCPIPAddressRangeLow) > (uint)System.Net.IPAddress.NetworkToHostOrder(this.GatewaySetup.DHCPIPAddressRangeHigh))
                    validationItems.Add(new ValidationError("For the network setup named \"" + this.NetworkName + "\", the DHCP range is not correct.", "System", ErrorLevel.Error, this));
            }

            // The key, encryption and security checks only run when the SSID is mapped to a
            // variable; the marker text must match exactly what the mapping reports for an
            // unmapped entry.
            if (this.WiFiSetup.SSID.ReservedStringDescription != "(Not Mapped - Disabled)")
            {

                if (this.WiFiSetup.NetworkSecurityKey.ReservedStringDescription == "(Not Mapped - Disabled)")
                    validationItems.Add(new ValidationError("For the network setup named \"" + this.NetworkName + "\", please create a variable for Network Key", "System", ErrorLevel.Error, this));

                if (this.WiFiSetup.EncryptionType.VariableDescription == "(Not Mapped - Disabled)")
                    validationItems.Add(new ValidationError("For the network setup named \"" + this.NetworkName + "\", please create a variable for Encryption Type", "System", ErrorLevel.Error, this));

                if (this.WiFiSetup.SecurityType.VariableDescription == "(Not Mapped - Disabled)")
                    validationItems.Add(new ValidationError("For the network setup named \"" + this.NetworkName + "\", please create a variable for Security Type", "System", ErrorLevel.Error, this));
            }
        }

        /// <summary>
        /// Rebuilds the formatted override before each serialization so the binary output always
        /// reflects the current MACAddressOverride.
        /// </summary>
        public override void SerializationStarted(EntityDataSerializer serializer)
        {
            base.SerializationStarted(serializer);
            try
            {
                if (MACAddressOverride == null)
                    MACAddressOverrideFormatted = string.Empty;
                else
                {
                    // Colons are stripped so "00:1A:2B:3C:4D:5E" becomes "001A2B3C4D5E". The
                    // hexadecimal conversion result is unused; it serves only to throw on non-hex
                    // text, which the catch turns into an empty string.
                    string formatValue = MACAddressOverride.Replace(":", "");
                    ulong temp = Convert.ToUInt64(formatValue, 16);
                    // Only exactly 12 hex digits, six bytes, are kept; shorter or longer values
                    // clear the formatted field. An empty override throws in the conversion and
                    // also ends up empty.
                    if (formatValue.Length == 12)
                        MACAddressOverrideFormatted = formatValue;
                    else
                        MACAddressOverrideFormatted = string.Empty;
                }
            }
            catch
            {
                MACAddressOverrideFormatted = string.Empty;
            }
        }
    }
}
