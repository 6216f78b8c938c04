/*
 * Holds an application's Bluetooth settings, which are stored as entity properties keyed by ids
 * 200 to 204 and read and written through GetValue and SetValue. The device-count setter keeps the
 * BluetoothDevices collection in step by trimming or appending preconfigured device setups. The
 * chip type is not stored on this entity at all: it is redirected to a variable in the current
 * programming configuration. Validation adds a warning for each device that has no allowed classes
 * of device.
 */
using System.Linq;
using System.Threading;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.Applications.ApplicationData;

public class BluetoothDataM2 : ApplicationDataBase
{
    public static readonly EntityClass BluetoothDeviceClass = new("BluetoothDataM2");

    public static readonly EntityProperty BluetoothDevicesProperty = new(200, nameof(BluetoothDevices));
    public static readonly EntityProperty BluetoothDeviceCountProperty = new(201, nameof(BluetoothDeviceCount));
    public static readonly EntityProperty AutoConnectTimeoutProperty = new(202, nameof(AutoConnectTimeout));
    public static readonly EntityProperty CommunicationInterfaceProperty = new(203, nameof(CommunicationInterface));
    public static readonly EntityProperty AudioOutputProperty = new(204, nameof(AudioOutput));

    public EntityCollection<BluetoothDeviceSetup> BluetoothDevices
    {
        get => GetValue<EntityCollection<BluetoothDeviceSetup>>(BluetoothDevicesProperty);
        set => SetValue(BluetoothDevicesProperty, value, false);
    }

    public int BluetoothDeviceCount
    {
        get => GetValue<int>(BluetoothDeviceCountProperty);
        set
        {
            // The stored count is read before it is overwritten, because the choice between
            // trimming and appending compares the new value with this previous count and not with
            // the collection size.
            var oldCount = BluetoothDeviceCount;
            SetValue(BluetoothDeviceCountProperty, value, false);

            // Example: going from 3 to 1 removes the last two devices. When the new value is not
            // below the old count, devices are appended until the collection holds value entries.
            if (oldCount > value)
                while (BluetoothDevices.Count > value)
                    BluetoothDevices.Remove(BluetoothDevices.Last());
            else
                while (BluetoothDevices.Count < value)
                {
                    // DeviceIndex is the collection position at append time. Growing from 2 to 4
                    // adds devices 2 and 3, named "Bluetooth Connection 2" and "3", with reserved
                    // strings "BluetoothProfileName.Device2" and "Device3".
                    var d = new BluetoothDeviceSetup { DeviceIndex = BluetoothDevices.Count };
                    d.ProfileReservedString.DefaultGroupName = "Bluetooth Profile Manager (M2)";
                    d.ProfileReservedString.DefaultStringLength = 100;
                    d.ProfileReservedString.DefaultReservedStringName = "BluetoothProfileName.Device" + d.DeviceIndex;
                    d.ProfileReservedString.OwnsReservedString = true;
                    d.ProfileName = "Bluetooth Connection " + d.DeviceIndex;
                    BluetoothDevices.Add(d);
                }
        }
    }

    public int AutoConnectTimeout
    {
        get => GetValue<int>(AutoConnectTimeoutProperty);
        set => SetValue(AutoConnectTimeoutProperty, value, false);
    }

    /// <summary>
    /// Backed by the first programming-configuration variable named "Bluetooth.ChipType". Reads
    /// return Discover when there is no configuration or no such variable, and writes are dropped
    /// in that case.
    /// </summary>
    public M2BluetoothChipType BluetoothChipType
    {
        get
        {
            if (ConfigurationService.CurrentConfiguration.ProgrammingConfiguration is not null)
            {
                var v = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.FirstOrDefault(x =>
                    x.Name.Equals("Bluetooth.ChipType"));
                if (v is not null)
                    return (M2BluetoothChipType)v.InitialValueInt;
            }

            return M2BluetoothChipType.Discover;
        }
        set
        {
            if (ConfigurationService.CurrentConfiguration.ProgrammingConfiguration is not null)
            {
                var v = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.FirstOrDefault(x =>
                    x.Name.Equals("Bluetooth.ChipType"));
                if (v is not null)
                    v.InitialValue = (int)value;
            }
        }
    }

    public BluetoothCommunicationInterface CommunicationInterface
    {
        get => GetValue<BluetoothCommunicationInterface>(CommunicationInterfaceProperty);
        set => SetValue(CommunicationInterfaceProperty, value, false);
    }

    public BluetoothAudioOutput AudioOutput
    {
        get => GetValue<BluetoothAudioOutput>(AudioOutputProperty);
        set => SetValue(AudioOutputProperty, value, false);
    }

    public BluetoothDataM2()
    {
        BluetoothDevices = new EntityCollection<BluetoothDeviceSetup>();
        AutoConnectTimeout = 60;

        // This assignment goes to the configuration variable, not to this entity, so it only has
        // an effect when that variable already exists.
        BluetoothChipType = M2BluetoothChipType.Discover;
        CommunicationInterface = BluetoothCommunicationInterface.InternalSerial;
        AudioOutput = BluetoothAudioOutput.Analog;
    }

    protected override void OnValidate(ValidationItemCollection validationItems,
        CancellationTokenSource? cancellationTokenSource = null)
    {
        base.OnValidate(validationItems);

        // Each device with an empty AllowedClassesOfDevice collection adds a warning-level item in
        // the "Bluetooth" group that carries the device itself as its source.
        foreach (var device in BluetoothDevices)
            if (device.AllowedClassesOfDevice.Count == 0)
                validationItems.Add(new ValidationError($"Bluetooth device {device.DeviceIndex} has no allowed classes of device", "Bluetooth", ErrorLevel.Warning, device));
    }
}
