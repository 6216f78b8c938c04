using ProtoBuf;

namespace Ahsoka.Services.Device
{
    /// <summary>
    /// Device information
    /// </summary>
    [ProtoContract]
    public enum DeviceState
    {
        /// <summary>
        /// Device state is unknown
        /// </summary>
        [ProtoEnum(Name = "NO_STATE")]
        NoState = 0,

        /// <summary>
        /// Device is ready to be enabled.
        /// </summary>
        [ProtoEnum(Name = "READY")]
        Ready = 1,

        /// <summary>
        /// Device is disabled
        /// </summary>
        [ProtoEnum(Name = "DISABLED")]
        Disabled = 2,

        /// <summary>
        /// Device is enabled
        /// </summary>
        [ProtoEnum(Name = "ENABLED")]
        Enabled = 3
    }

    /// <summary>
    /// Wire values are fixed by protobuf; AnyLocation at zero is also the default when the field is
    /// absent.
    /// </summary>
    [ProtoContract]
    public enum DeviceLocation
    {
        /// <summary>
        /// Any device location
        /// </summary>
        [ProtoEnum(Name = "ANY_LOCATION")]
        AnyLocation = 0,

        /// <summary>
        /// Native device on the platform
        /// </summary>
        [ProtoEnum(Name = "NATIVE")]
        Native = 1,

        /// <summary>
        /// USB device
        /// </summary>
        [ProtoEnum(Name = "USB")]
        Usb = 2
    }

    /// <summary>
    /// Zero is the unknown type, so an unset field deserializes as DeviceTypeUnknown.
    /// </summary>
    [ProtoContract]
    public enum DeviceTypes
    {
        /// <summary>
        /// Device type unknown
        /// </summary>
        [ProtoEnum(Name = "DEVICE_TYPE_UNKNOWN")]
        DeviceTypeUnknown = 0,

        /// <summary>
        /// Onboard combo wifi and bluetooth device
        /// </summary>
        [ProtoEnum(Name = "ONBOARD_WIRELESS_COMBO_MODULE")]
        OnboardWirelessComboModule = 1,

        /// <summary>
        /// Onboard wifi device
        /// </summary>
        [ProtoEnum(Name = "ONBOARD_WIFI_MODULE")]
        OnboardWifiModule = 2,

        /// <summary>
        /// Onboard bluetooth device
        /// </summary>
        [ProtoEnum(Name = "ONBOARD_BT_MODULE")]
        OnboardBtModule = 3,

        /// <summary>
        /// Onboard ethernet device
        /// </summary>
        [ProtoEnum(Name = "ONBOARD_ETHERNET")]
        OnboardEthernet = 4,

        /// <summary>
        /// USB wireless device
        /// </summary>
        [ProtoEnum(Name = "USB_CELLULAR_NETWORK")]
        UsbCellularNetwork = 5,

        /// <summary>
        /// IO Device
        /// </summary>
        [ProtoEnum(Name = "IO_CONTROL_MODULE")]
        IoControlModule = 6
    }

    /// <summary>
    /// Feature flags are plain ordinals, not bit flags, so a device reports one value per entry.
    /// </summary>
    [ProtoContract]
    public enum SupportedFeatures
    { 
        /// <summary>
        /// Features unknown
        /// </summary>
        [ProtoEnum(Name = "FEATURES_UNKNOWN")]
        FeaturesUnknown = 0,

        /// <summary>
        /// WIFI feature
        /// </summary>
        [ProtoEnum(Name = "WIFI")]
        Wifi = 1,

        /// <summary>
        /// Bluetooth classic
        /// </summary>
        [ProtoEnum(Name = "BLUETOOTH_CLASSIC")]
        BluetoothClassic = 2,

        /// <summary>
        /// Bluetooth LE
        /// </summary>
        [ProtoEnum(Name = "BLUETOOTH_LE")]
        BluetoothLe = 3,

        /// <summary>
        /// Ethernet
        /// </summary>
        [ProtoEnum(Name = "ETHERNET")]
        Ethernet = 4,

        /// <summary>
        /// Cellular Wide Area Network
        /// </summary>
        [ProtoEnum(Name = "CELLULAR")]
        Cellular = 5,

        /// <summary>
        /// Controller Area Network
        /// </summary>
        [ProtoEnum(Name = "CAN")]
        Can = 6,

        /// <summary>
        /// Analog and Digital IO
        /// </summary>
        [ProtoEnum(Name = "IO")]
        Io = 7
    }

    /// <summary>
    /// USB identity pair as 16-bit numbers, kept internal and outside the protobuf contract.
    /// </summary>
    internal struct UsbDeviceId
    { 
        public ushort VendorId;
        public ushort ProductId;
    }

    /// <summary>
    /// Default at zero means an unset mode leaves the port in its default role.
    /// </summary>
    [ProtoContract]
    public enum UsbMode
    {
        /// <summary>
        /// Default mode 
        /// </summary>
        [ProtoEnum(Name = "DEFAULT")]
        Default = 0,

        /// <summary>
        /// USB host mode 
        /// </summary>
        [ProtoEnum(Name = "HOST")]
        Host = 1,

        /// <summary>
        /// USB device mode 
        /// </summary>
        [ProtoEnum(Name = "DEVICE")]
        Device = 2
    }

    /// <summary>
    /// Primary is zero, so a missing port field selects the CPU port.
    /// </summary>
    [ProtoContract]
    public enum UsbPort
    {
        /// <summary>
        /// Primary USB Type C connector port direct off the CPU
        /// </summary>
        [ProtoEnum(Name = "PRIMARY")]
        Primary = 0,

        /// <summary>
        /// Secondary USB Type C connector port from a USB hub
        /// </summary>
        [ProtoEnum(Name = "SECONDARY")]
        Secondary = 1
    }
}
