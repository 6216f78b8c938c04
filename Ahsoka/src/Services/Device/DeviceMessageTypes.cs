/*
 * Declares the protobuf-net message contracts the device service exchanges: a message-id enum plus
 * request, reply, notification and configuration payloads. Each class implements IExtensible with
 * a private extension field, so fields it does not recognise survive a deserialize and
 * re-serialize round trip. The ProtoMember tag numbers and the enum values form the wire format.
 * Peers depend on those numbers rather than on member names or declaration order.
 */
using System.Collections.Generic;
using System.ComponentModel;
using ProtoBuf;
using Ahsoka.System;


/// <summary>
/// These are message types used in the Device Service
/// </summary>
namespace Ahsoka.Services.Device
{
    /// <summary>
    /// Serves only as a holder for the nested Ids enum and has no serialized members of its own.
    /// </summary>
    [ProtoContract]
    public class DeviceMessageTypes : IExtensible
    {
        /// <summary>
        /// protobuf-net manages this storage for unrecognised fields through GetExtensionObject,
        /// and every contract below repeats the same pattern.
        /// </summary>
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// Message Ids
        /// </summary>
        [ProtoContract]
        public enum Ids
        {
            /// <summary>
            /// Zero is the protobuf default, so an unset or missing id reads back as NoMessage. The
            /// Name strings are the proto-side identifiers, while the numeric values are what
            /// travel on the wire.
            /// </summary>
            [ProtoEnum(Name = "NO_MESSAGE")]
            NoMessage = 0,
            [ProtoEnum(Name = "GET_BRIGHTNESS")]
            GetBrightness = 1,
            [ProtoEnum(Name = "SET_BRIGHTNESS")]
            SetBrightness = 2,
            [ProtoEnum(Name = "GET_USB_INFO")]
            GetUsbInfo = 3,
            [ProtoEnum(Name = "SET_USB_INFO")]
            SetUsbInfo = 4,
            [ProtoEnum(Name = "SET_SERIAL_CONFIG")]
            SetSerialConfig = 5,
            [ProtoEnum(Name = "UPDATE_TOUCH_TUNE")]
            UpdateTouchTune = 6,

            /// <summary>
            /// Values 7 through 9 are unassigned. The ids from here on cover device listing,
            /// enabling and disabling, and hot-plug events.
            /// </summary>
            [ProtoEnum(Name = "GET_DEVICES")]
            GetDevices = 10,
            [ProtoEnum(Name = "ENABLE_DEVICE_NOTIFICATIONS")]
            EnableDeviceNotifications = 11,
            [ProtoEnum(Name = "ENABLE_DEVICE")]
            EnableDevice = 12,
            [ProtoEnum(Name = "DISABLE_DEVICE")]
            DisableDevice = 13,
            /// <summary>
            /// Notification that the onboard hardware (wifi, bt, etc) is ready for operation.
            /// </summary>
            [ProtoEnum(Name = "ONBOARD_DEVICE_READY")]
            OnboardDeviceReady = 14,
            [ProtoEnum(Name = "USB_DEVICE_ADDED")]
            UsbDeviceAdded = 15,
            [ProtoEnum(Name = "USB_DEVICE_REMOVED")]
            UsbDeviceRemoved = 16,
            /// <summary>
            /// DeviceEnabled and DeviceDisabled are the ids that DeviceHandlerBase passes to the
            /// notification callback after it changes a device's state.
            /// </summary>
            [ProtoEnum(Name = "DEVICE_ENABLED")]
            DeviceEnabled = 17,
            [ProtoEnum(Name = "DEVICE_DISABLED")]
            DeviceDisabled = 18,
        }
    }

    [ProtoContract]
    public class DeviceInfoRequest : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// A zero value here is the enum's implicit default, so it cannot be told apart from an
        /// unset field.
        /// </summary>
        [ProtoMember(1, Name = "feature_search")]
        public SupportedFeatures FeatureSearch { get; set; }
    }

    [ProtoContract]
    public class DeviceList : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// The list is get-only and created up front, so it is never null. protobuf-net appends
        /// decoded entries to this existing list, and an empty list is sent as no entries at all.
        /// </summary>
        [ProtoMember(1, Name = "devices")]
        public List<DeviceInfo> Devices { get; } = new List<DeviceInfo>();
    }

    [ProtoContract]
    public class UsbDeviceInfo: IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// The DefaultValue matches the initializer, so an empty path counts as the default and is
        /// left off the wire. An absent field leaves the initial empty string in place rather than
        /// null.
        /// </summary>
        [ProtoMember(1, Name = "device_path")]
        [DefaultValue("")]
        public string DevicePath { get; set; } = "";

        /// <summary>
        /// This is a nested message, and it stays null when the field is absent.
        /// </summary>
        [ProtoMember(2, Name = "device_info")]
        public DeviceInfo DeviceInfo { get; set; }

        /// <summary>
        /// Vendor and product ids are carried as plain unsigned integers with no range check.
        /// </summary>
        [ProtoMember(3, Name = "vendor_id")]
        public uint VendorId { get; set; }

        [ProtoMember(4, Name = "product_id")]
        public uint ProductId { get; set; }
    }

    [ProtoContract]
    public class RS485ConfigNotification : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// The flags and the two RTS delays are carried as raw unsigned values that this class does
        /// not interpret.
        /// </summary>
        [ProtoMember(1, Name = "flags")]
        public uint Flags { get; set; }
        [ProtoMember(2, Name = "delay_rts_before_send")]
        public uint DelayRtsBeforeSend { get; set; }
        [ProtoMember(3, Name = "delay_rts_after_send")]
        public uint DelayRtsAfterSend { get; set; }
    }

    /// <summary>
    /// Information about the hardware usb connector(s).
    /// </summary>
    [ProtoContract]
    public class UsbInfo : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// Name of the hardware connection.
        /// </summary>
        [ProtoMember(1, Name = "device")]
        public UsbPort Device { get; set; }

        /// <summary>
        /// The current mode.
        /// </summary>
        [ProtoMember(2, Name = "mode")]
        public UsbMode Mode { get; set; }

        /// <summary>
        /// The mount point for mass storage devices.
        /// </summary>
        [ProtoMember(3, Name = "mount_point")]
        [DefaultValue("")]
        public string MountPoint { get; set; } = "";
    }

    [ProtoContract]
    public class TouchTuneInfo : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1, Name = "firmware_file_name")]
        [DefaultValue("")]
        public string FirmwareFileName { get; set; } = "";

        [ProtoMember(2, Name = "configuration_file_name")]
        [DefaultValue("")]
        public string ConfigurationFileName { get; set; } = "";
    }

    [ProtoContract]
    public class TouchTuneInfoReply : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1, Name = "reply_status")]
        public MessageReplyStatus ReplyStatus { get; set; }

        [ProtoMember(2, Name = "reply_reason")]
        [DefaultValue("")]
        public string ReplyReason { get; set; } = "";

        /// <summary>
        /// The dictionary is get-only and filled in place on deserialization. ProtoMap encodes it
        /// as repeated key/value entries. Its tag of 100 sits apart from tags 1 and 2.
        /// </summary>
        [ProtoMember(100, Name = "version_info")]
        [ProtoMap]
        public Dictionary<string, string> VersionInfoes { get; } = new Dictionary<string, string>();
    }

    [ProtoContract]
    public class HardwareConfiguration : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// Tags 2 and 3 are declared before tag 1. The tags, not the declaration order, define the
        /// encoding.
        /// </summary>
        [ProtoMember(2, Name = "usb_start_state_primary")]
        public UsbMode UsbStartStatePrimary { get; set; }
        [ProtoMember(3, Name = "usb_start_state_secondary")]
        public UsbMode UsbStartStateSecondary { get; set; }
        [ProtoMember(1, Name = "hardware_items")]
        public List<HardwareItem> HardwareItems { get; } = new List<HardwareItem>();
    }

    [ProtoContract]
    public class HardwareItem : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1, Name = "name")]
        [DefaultValue("")]
        public string Name { get; set; } = "";

        /// <summary>
        /// This is the value DeviceHandlerBase.GetDeviceHandler switches on to pick a handler.
        /// </summary>
        [ProtoMember(2, Name = "device_type")]
        public DeviceTypes DeviceType { get; set; }

        [ProtoMember(6, Name = "custom_startup")]
        [DefaultValue("")]
        public string CustomStartup { get; set; } = "";

        /// <summary>
        /// AutoEnable is false unless set, and the false default is not written to the wire.
        /// </summary>
        [ProtoMember(7, Name = "auto_enable")]
        public bool AutoEnable { get; set; }
    }
}
