/*
 * Describes one NMEA 2000 instance of a device, with an instance number, data id, localized name,
 * remark and device id stored as keyed entity properties. The constructor creates an empty name
 * set and checks it against the configured languages, which needs
 * ConfigurationService.CurrentConfiguration to be set. Instances sort by DeviceID first and then
 * by Instance.
 */
using System;
using IxtaTix.Core.ObjectModel;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.DeviceInformation
{
    public class DeviceNMEADInstance : EntityBase, IComparable<DeviceNMEADInstance>
    {
        public static readonly EntityClass NMEADeviceInstanceClass = new EntityClass("NMEADeviceInstance") { LegacyName = "nmea-instance" }; //device/nmeaInstances/instances/instance
        /// <summary>
        /// Descriptor names come from nameof, so they always match the property names; ids run from
        /// 101 to 105.
        /// </summary>
        public static readonly EntityProperty InstanceProperty = new EntityProperty(101, nameof(Instance));//device/nmeaInstances/instances/instance/instance
        public static readonly EntityProperty DataIDProperty = new EntityProperty(102, nameof(DataID));//device/nmeaInstances/instances/instance/dataId 
        public static readonly EntityProperty DeviceNameProperty = new EntityProperty(103, nameof(DeviceName));//device/nmeaInstances/instances/instance/deviceName  
        public static readonly EntityProperty RemarkProperty = new EntityProperty(104, nameof(Remark));//device/nmeaInstances/instances/instance/remark 
        public static readonly EntityProperty DeviceIDProperty = new EntityProperty(105, nameof(DeviceID));//device/nmeaInstances/deviceId 

        #region Properties

        /// <summary>
        /// Gets or sets the device nmea instance
        /// </summary>
        public int Instance
        {
            get { return this.GetValue<int>(InstanceProperty); }
            set { this.SetValue(InstanceProperty, value); }
        }

        /// <summary>
        /// Gets or sets the unique identifier.
        /// </summary>
        public string DataID
        {
            get { return this.GetValue<string>(DataIDProperty); }
            set { this.SetValue(DataIDProperty, value); }
        }

        /// <summary>
        /// Gets or sets the device instance deviceName.
        /// </summary>
        public StringInstanceSet DeviceName
        {
            get { return this.GetValue<StringInstanceSet>(DeviceNameProperty); }
            set { this.SetValue(DeviceNameProperty, value); }
        }

        /// <summary>
        /// Gets or sets the device instance Remark.
        /// </summary>
        public string Remark
        {
            get { return this.GetValue<string>(RemarkProperty); }
            set { this.SetValue(RemarkProperty, value); }
        }

        /// <summary>
        /// Gets or sets the device ID
        /// </summary>
        public int DeviceID
        {
            get { return this.GetValue<int>(DeviceIDProperty); }
            set { this.SetValue(DeviceIDProperty, value); }
        }

        #endregion


        /// <summary>
        /// Creates a new instance of <see cref="DeviceNMEADInstance"/>.
        /// </summary>
	    public DeviceNMEADInstance()
        {
            this.DeviceName = new StringInstanceSet();

            // Throws if the current configuration or its culture settings are null.
            ConfigurationService.CurrentConfiguration.CultureConfiguration.VerifyLanguages(this.DeviceName);

        }

        public int CompareTo(DeviceNMEADInstance other)
        {
            // A null argument is treated as equal rather than ordered before or after.
            if(other == null) { return 0; }

            // DeviceID decides the order whenever it differs; for DeviceID 2 against 5 the result
            // is negative whatever the instances are.
            if(other.DeviceID != this.DeviceID)
            {
                return this.DeviceID.CompareTo(other.DeviceID);
            }

            // With equal device ids the instance numbers decide, so instance 1 sorts before
            // instance 4, and equal pairs return 0.
            return this.Instance.CompareTo(other.Instance);
        }

    }
}
