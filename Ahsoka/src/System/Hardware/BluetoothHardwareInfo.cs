using Ahsoka.Utility;

namespace Ahsoka.System.Hardware
{
    /// <summary>
    /// Data describing Bluetooth hardware within a given device.
    /// </summary>
    internal class BluetoothHardwareInfo : ICanDeserializeBase
    {
        /// <summary>
        /// Get a list of Bluetooth adapters.
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public List<BluetoothHardwareAdapter> BluetoothAdapters
        {
            get;
            // Settable only in an object initializer or by the deserializer. It defaults to an
            // empty list, so a device with no adapters can be enumerated without a null check.
            init;
        } = new();
    }
    
    /// <summary>
    /// Data describing a single Bluetooth Adapter in a given device.
    /// </summary> 
    internal class BluetoothHardwareAdapter : ICanDeserializeBase
    {      
        /// <summary>
        /// Index of this Bluetooth adapter. This should match the index you'd see from 'hcitool dev', where
        /// the hci name for this device would be 'hci[Index]'. Note that you might still have to run 'hciconfig up'
        /// before you can get the adapter to appear this way.
        /// </summary>
        public int Index
        {
            get;
            set;
        }
        
        /// <summary>
        /// Device interface path for this Bluetooth device. Can be used to get more device info via DBus.
        /// </summary>
        public string DeviceInterfacePath
        {
            get;
            // Has no default, so it stays null until a value is assigned.
            set;
        }
        
        /// <summary>
        /// The underlying software stack supporting this Bluetooth adapter.
        /// </summary>
        public Stack Stack
        {
            get;
            set;
        }
    }
}
