/*
 * Holds the device-details record of a Unity controller as entity properties and turns it into a
 * ConfigurationInfo. Each value is declared as a static EntityProperty with its id (202 to 208)
 * and read and written through GetValue and SetValue. The version strings and the unique
 * identifier are fixed at 16 bytes. GetConfigurationInfo is the only logic: it fills defaults so
 * that the result's version fields are never null.
 */
using System;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Unity.UnityHeaders;

namespace IxtaTix.ObjectModel.Unity.UnityData
{
    /// <summary>
    /// Device details of a Unity controller, class number 256 (UnityType.UnityDeviceInfo). The
    /// conduits read it with a UnityObjectRequest at index 0 and turn it into the connected
    /// ConfigurationInfo. Version strings are fixed 16-byte fields, zero-padded on the wire.
    /// </summary>
    public class UnityDeviceInfo : UnityEntityBase
    {
        #region Property Fields
        /// <summary>
        /// Registers the class under the type's name, with UnityType.UnityDeviceInfo as its class
        /// number.
        /// </summary>
        public static readonly EntityClass UnityDeviceInfoResponseClass = new EntityClass(typeof(UnityDeviceInfo).Name, (int)UnityType.UnityDeviceInfo) { Label = "Unity Device Info" };
        /// <summary>
        /// C# runs every static field initializer of the class before this body, including the
        /// property declarations that appear below it, so RemoveEntityProperties runs once all of
        /// this type's EntityProperty fields exist.
        /// </summary>
        static UnityDeviceInfo()
        {
            UnityEntityBase.RemoveEntityProperties(UnityDeviceInfoResponseClass);
        }

        public static readonly EntityProperty DeviceNameProperty = new EntityProperty(202, "DeviceName");
        public String DeviceName
        {
            get { return GetValue<String>(DeviceNameProperty); }
            set { SetValue(DeviceNameProperty, value); }
        }

        public static readonly EntityProperty ConfigurationVersionProperty = new EntityProperty(203, "ConfigurationVersion");
        public String ConfigurationVersion
        {
            get { return GetValue<String>(ConfigurationVersionProperty); }
            set { SetValue(ConfigurationVersionProperty, value); }
        }

        /// <summary>
        /// Fixed at 16 bytes, as are OSVersion, LoaderVersion and UniqueIdentifier; DeviceName,
        /// ConfigurationVersion and ScreenInfoData have no fixed size.
        /// </summary>
        public static readonly EntityProperty AppVersionProperty = new EntityProperty(204, "AppVersion") { FixedSizeProperty = 16 };
        public String AppVersion
        {
            get { return GetValue<String>(AppVersionProperty); }
            set { SetValue(AppVersionProperty, value); }
        }

        public static readonly EntityProperty OSVersionProperty = new EntityProperty(205, "OSVersion") { FixedSizeProperty = 16 };
        public String OSVersion
        {
            get { return GetValue<String>(OSVersionProperty); }
            set { SetValue(OSVersionProperty, value); }
        }

        public static readonly EntityProperty LoaderVersionProperty = new EntityProperty(206, "LoaderVersion") { FixedSizeProperty = 16 };
        public String LoaderVersion
        {
            get { return GetValue<String>(LoaderVersionProperty); }
            set { SetValue(LoaderVersionProperty, value); }
        }

        public static readonly EntityProperty UniqueIdentifierProperty = new EntityProperty(207, "UniqueIdentifier") { FixedSizeProperty = 16 };
        /// <summary>
        /// Kept as raw bytes and passed to the ConfigurationInfo unchanged.
        /// </summary>
        public Byte[] UniqueIdentifier
        {
            get { return GetValue<Byte[]>(UniqueIdentifierProperty); }
            set { SetValue(UniqueIdentifierProperty, value); }
        }

        public static readonly EntityProperty ScreenInfoDataProperty = new EntityProperty(208, "ScreenInfoData");
        public Byte[] ScreenInfoData
        {
            get { return GetValue<Byte[]>(ScreenInfoDataProperty); }
            set { SetValue(ScreenInfoDataProperty, value); }
        }
        #endregion

        /// <summary>
        /// Copies the device details into a ConfigurationInfo. A device that reports no name is
        /// named after the address it answered discovery from.
        /// </summary>
        public ConfigurationInfo GetConfigurationInfo(UnityDiscoveryResponse response)
        {
            // Defaults replace only null values. A null ConfigurationVersion becomes "0.0" but an
            // empty one stays empty, and null application, OS and loader versions become empty
            // strings. The name falls back only when it is null or empty and a response is given:
            // an empty name answered from address text A becomes "Unity A". With a null response
            // the name stays as reported, possibly null. ScreenInfoData and UniqueIdentifier are
            // handed over as the same array references.
            return new ConfigurationInfo()
            {
                DeviceName = string.IsNullOrEmpty(DeviceName) && response != null ? "Unity " + response.AddressAsString : DeviceName,
                ConfigurationVersion = ConfigurationVersion ?? "0.0",
                AppVersion = AppVersion ?? string.Empty,
                OSVersion = OSVersion ?? string.Empty,
                LoaderVersion = LoaderVersion ?? string.Empty,
                ScreenInfoData = ScreenInfoData,
                UniqueIdentifier = UniqueIdentifier
            };
        }
    }
}
