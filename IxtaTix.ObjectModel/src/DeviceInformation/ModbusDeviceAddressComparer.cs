namespace IxtaTix.ObjectModel.DeviceInformation;

using System;
using System.Collections;

/// <summary>
/// Orders Modbus devices by address, then by name, for use with non-generic sorting APIs.
/// </summary>
public class ModbusDeviceAddressComparer : IComparer
{
    public int Compare(object x, object y)
    {
        ModbusDevice item1 = x as ModbusDevice;
        ModbusDevice item2 = y as ModbusDevice;

        // If the item could not be cast as a ModbusDevice, return 0 to signify equality
        if (item1 == null || item2 == null)
        {
            return 0;
        }

        // Sort by address, then by name
        if (item1.AddressVariableValue == item2.AddressVariableValue)
        {
            return string.Compare(item1.Name, item2.Name);
        }
        else
        {
            // Compared as unsigned, so any negative address sorts after every non-negative one.
            return ((uint)item1.AddressVariableValue).CompareTo((uint)item2.AddressVariableValue);
        }
    }
}
