/*
 * One row describing a recorded device at a CAN source address, with a display description and
 * image. Setting CANPortID builds DeviceDesc from configuration, using the current Address.
 * Address must therefore be assigned before CANPortID, or the description uses a stale address.
 * Items sort in ascending Address order, through CompareTo or RecordedDevicesComparer for
 * non-generic sorts.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Linq;
using IxtaTix.ObjectModel;
using IxtaTix.ObjectModel.DeviceInformation;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Utility;
using IxtaTix.ObjectModel.HardwareDefinitions;

namespace IxtaTix.ObjectModel
{
    public class RecordedDevicesItem : IComparable<RecordedDevicesItem>
    {
        private CanPortId canPortId;
        public Image Bitmap { get; set; }
        public string DeviceDesc { get; set; }
        public CanPortId CANPortID
        {
            get
            {
                return this.canPortId;
            }
            set
            {
                this.canPortId = value;
                // Finds the configured port whose CanPlugId equals the new value, then a
                // non-transmitting "Static Address" device instance whose SourceAddress equals
                // Address. The null-conditional yields null when no port matches.
                DeviceInstance deviceInstance =
                    ConfigurationService.CurrentConfiguration.DeviceConfiguration.DevicePortInformation.CANPorts.Where(cp => cp.CanPlugId == canPortId)
                                        .FirstOrDefault()?.DeviceInstances.Where(di => di.AddressType == "Static Address" && di.SourceAddress == this.Address && !di.TransmitDevice)
                                        .FirstOrDefault(); // It is possible that there is no such device ....
                if (deviceInstance == null)
                {
                    // For example, Address 12 with no matching instance gives "12: (Undefined)". A
                    // match gives "12: " followed by the instance's DataID.
                    DeviceDesc = string.Format("{0}: (Undefined)", this.Address);
                }
                else
                {
                    DeviceDesc = string.Format("{0}: {1}", this.Address, deviceInstance.DataID);
                }
            }
        }

        public string Info { get; set; }
        public byte Address { get; set; }
        public string NewDeviceName { get; set; }

        public int ParmCount { get; set; }

        #region IComparable<RecordedDevicesItem> Members

        public int CompareTo(RecordedDevicesItem other)
        {
            if (other == null)
                throw new ArgumentNullException("other");
            // Ascending order by the byte address. Items with equal addresses compare as 0.
            return this.Address.CompareTo(other.Address);
        }

        #endregion
    }

    public class RecordedDevicesComparer : IComparer
    {
        #region IComparer Members
        public int Compare(object x, object y)
        {
            // Arguments that are null, or not RecordedDevicesItem, become null here, and the
            // Address reads below then throw NullReferenceException.
            RecordedDevicesItem item1 = x as RecordedDevicesItem;
            RecordedDevicesItem item2 = y as RecordedDevicesItem;
            if (item1.Address == item2.Address)
            {
                return 0;
            }

            // Returns -1, 0 or 1 with the same ascending order as RecordedDevicesItem.CompareTo.
            if (item1.Address < item2.Address)
            {
                return -1;
            }

            return 1;
        }
        #endregion

    }

}
