/*
 * Models one Modbus port, serial or TCP, as a configuration entity whose values live in the entity
 * property store under the static descriptors below. A serial port's baud rate, parity and stop
 * bits are held in three Variables in the current configuration's programming variables.
 * CreateVariables adds those Variables, and the entity keeps only their GUID strings and reaches
 * them through FindVariable. Changing SerialPortProtocol rebuilds the device list, and
 * BroadcastEnabled adds or removes a broadcast device for masters. Validation checks the baud rate
 * and duplicate device names and then validates each device, and deletion removes the three
 * variables.
 */
namespace IxtaTix.ObjectModel.DeviceInformation;

using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ObjectModel.Programming;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Xml.Linq;

public class ModbusInterface : EntityBase, IHasName
{
    /// <summary>
    /// Each property accessor below reads and writes the store through GetValue and SetValue with
    /// one of these descriptors. The three pointer properties hold GUID strings of Variables, not
    /// the settings themselves.
    /// </summary>
    public static readonly EntityClass ModbusInterfaceClass = new("ModbusInterface");
    public static readonly EntityProperty SerialPortIdProperty = new(101, "SerialPortId");
    public static readonly EntityProperty NameProperty = new(102, "Name", SerializerFormats.ConfigToolFormat) { CanDataBind = true };
    public static readonly EntityProperty SerialPortProtocolProperty = new(103, "SerialPortProtocol");
    public static readonly EntityPointerProperty ParityVariableProperty = new(105, "ParityVariable");
    public static readonly EntityPointerProperty StopBitsVariableProperty = new(106, "StopBitsVariable");
    public static readonly EntityProperty ModbusDevicesProperty = new(107, "ModbusDevices");
    public static readonly EntityPointerProperty BaudRateVariableProperty = new(108, "BaudRateVariable");
    public static readonly EntityProperty IsTcpIpProperty = new(109, "IsTcpIp", SerializerFormats.ConfigToolFormat);
    public static readonly EntityProperty CommunicationStandardProperty = new(110, "CommunicationStandard");
    /// <summary>
    /// Used both as the initial baud rate in CreateVariables and as the value restored when the
    /// protocol switches to PvaGauge, so the two defaults stay in step.
    /// </summary>
    private const int DefaultPvaGaugeBaudRate = 38400;

    /// <summary>
    /// The protocol is set only after the device collection exists, because the SerialPortProtocol
    /// setter clears ModbusDevices and may refill it.
    /// </summary>
    public ModbusInterface()
    {
        this.ModbusDevices = new EntityCollection<ModbusDevice>();
        this.Name = string.Empty;
        this.SerialPortProtocol = SerialPortProtocol.Disabled;
    }

    /// <summary>
    /// Same as the default constructor, but it also records the transport. For TCP the
    /// communication standard becomes ModbusTCP; otherwise it keeps whatever the store already
    /// holds.
    /// </summary>
    public ModbusInterface(bool isTcpIp)
    {
        this.ModbusDevices = new EntityCollection<ModbusDevice>();
        this.Name = string.Empty;
        this.SerialPortProtocol = SerialPortProtocol.Disabled;
        this.IsTcpIp = isTcpIp;
        this.CommunicationStandard = isTcpIp ? CommunicationStandard.ModbusTCP : this.CommunicationStandard;
    }

    public static bool SupportsPvaGauges => true;

    public int SerialPortId
    {
        get => this.GetValue<int>(SerialPortIdProperty);
        set => this.SetValue(SerialPortIdProperty, value);
    }

    public string Name
    {
        get => this.GetValue<string>(NameProperty);
        // The old name is read through this.Name before the SetValue at the end, so the variable
        // renames must run first. For a serial port each linked variable has its old prefix
        // swapped: renaming Port1 to Port2 turns Port1.BaudRate into Port2.BaudRate. Replace swaps
        // every occurrence of the prefix in the name. TCP ports have no such variables and skip
        // this step.
        set
        {
            if (this.IsTcpIp == false)
            {
                if (!string.IsNullOrEmpty(this.ParityVariable))
                {
                    this.ParityVariableName = this.ParityVariableName.Replace($"{this.Name}.", $"{value}.");
                }

                if (!string.IsNullOrEmpty(this.StopBitsVariable))
                {
                    this.StopBitsVariableName = this.StopBitsVariableName.Replace($"{this.Name}.", $"{value}.");
                }

                if (!string.IsNullOrEmpty(this.BaudRateVariable))
                {
                    this.BaudRateVariableName = this.BaudRateVariableName.Replace($"{this.Name}.", $"{value}.");
                }
            }

            this.SetValue(NameProperty, value);
        }
    }

    public SerialPortProtocol SerialPortProtocol
    {
        get => this.GetValue<SerialPortProtocol>(SerialPortProtocolProperty);
        set
        {
            // Only a real change does anything; setting the same protocol again keeps the current
            // devices.
            if (value != this.SerialPortProtocol)
            {
                // Devices from every entry in the device configuration's serial ports are
                // gathered, so the default device's name is unique across all ports and not just
                // this one.
                var existingDeviceNames = new List<ModbusDevice>();

                if (ConfigurationService.CurrentConfiguration.DeviceConfiguration != null)
                {
                    foreach (var existingEntity in ConfigurationService.CurrentConfiguration.DeviceConfiguration.DevicePortInformation.SerialPorts)
                    {
                        existingDeviceNames.AddRange(existingEntity.ModbusDevices);
                    }
                }

                // Every protocol change discards all existing devices, including any broadcast
                // device. A protocol with no case below, such as Disabled, leaves the list empty.
                this.ModbusDevices.Clear();

                switch (value)
                {
                    case SerialPortProtocol.PvaGauge:
                        // TCP interfaces own no serial variables, so there is nothing to reset.
                        if (!this.IsTcpIp)
                        {
                            // Restores 38400 baud, no parity and one stop bit. These value setters
                            // write straight to the found variable, so CreateVariables must have
                            // run before.
                            this.BaudRateVariableValue = DefaultPvaGaugeBaudRate;
                            this.ParityVariableValue = (int)System.IO.Ports.Parity.None;
                            this.StopBitsVariableValue = 1;
                        }

                        break;
                    case SerialPortProtocol.ModbusRtuSlave:
                    case SerialPortProtocol.ModbusTcpServer:
                        // A slave or server gets one local device, named from Local Modbus Server
                        // or Local Modbus Slave and made unique against the gathered devices. On
                        // TCP it also takes the local IP address once its variables exist.
                        var localSlaveDevice = new ModbusDevice
                        {
                            IsTcpIp = this.IsTcpIp,
                            IsLocalSlaveDevice = true,
                            Name = EntityCollection<ModbusDevice>.CreateUniqueName(
                                existingDeviceNames,
                                this.IsTcpIp ? "Local Modbus Server" : "Local Modbus Slave"),
                        };
                        localSlaveDevice.CreateVariables();
                        if (this.IsTcpIp)
                        {
                            localSlaveDevice.SetToLocalIpAddress();
                        }

                        this.ModbusDevices.Add(localSlaveDevice);
                        break;
                    case SerialPortProtocol.ModbusRtuMaster:
                    case SerialPortProtocol.ModbusTcpClient:
                        // A master or client starts with one remote device, named from Remote
                        // Server Device or Remote Slave Device in the same way.
                        var remoteDevice = new ModbusDevice
                        {
                            IsTcpIp = this.IsTcpIp,
                            IsLocalSlaveDevice = false,
                            Name = EntityCollection<ModbusDevice>.CreateUniqueName(
                                    existingDeviceNames,
                                    this.IsTcpIp ? "Remote Server Device" : "Remote Slave Device"),
                        };
                        remoteDevice.CreateVariables();
                        this.ModbusDevices.Add(remoteDevice);
                        break;
                }

                // The new protocol is stored only after the device list has been rebuilt.
                this.SetValue(SerialPortProtocolProperty, value);
            }
        }
    }

    /// <summary>
    /// GUID string of the baud rate Variable, assigned by CreateVariables. The parity and stop-bit
    /// pointers below work the same way.
    /// </summary>
    public string BaudRateVariable
    {
        get => this.GetValue<string>(BaudRateVariableProperty);
        set => this.SetValue(BaudRateVariableProperty, value);
    }

    public string ParityVariable
    {
        get => this.GetValue<string>(ParityVariableProperty);
        set => this.SetValue(ParityVariableProperty, value);
    }

    public string StopBitsVariable
    {
        get => this.GetValue<string>(StopBitsVariableProperty);
        set => this.SetValue(StopBitsVariableProperty, value);
    }

    /// <summary>
    /// Resolves the variable's name from its GUID and returns an empty string for TCP ports or when
    /// no variable has that GUID. The setter has no such guard and requires the variable to exist.
    /// </summary>
    public string BaudRateVariableName
    {
        get
        {
            if (this.IsTcpIp)
            {
                return string.Empty;
            }

            var variable = FindVariable(this.BaudRateVariable);
            if (variable == null)
            {
                return string.Empty;
            }

            return variable.Name;
        }

        set
        {
            FindVariable(this.BaudRateVariable).Name = value;
        }
    }

    /// <summary>
    /// Same lookup and same precondition as BaudRateVariableName, for the parity variable.
    /// </summary>
    public string ParityVariableName
    {
        get
        {
            if (this.IsTcpIp)
            {
                return string.Empty;
            }

            var variable = FindVariable(this.ParityVariable);
            if (variable == null)
            {
                return string.Empty;
            }

            return variable.Name;
        }

        set
        {
            FindVariable(this.ParityVariable).Name = value;
        }
    }

    /// <summary>
    /// Same lookup and same precondition as BaudRateVariableName, for the stop-bits variable.
    /// </summary>
    public string StopBitsVariableName
    {
        get
        {
            if (this.IsTcpIp)
            {
                return string.Empty;
            }

            var variable = FindVariable(this.StopBitsVariable);
            if (variable == null)
            {
                return string.Empty;
            }

            return variable.Name;
        }

        set
        {
            FindVariable(this.StopBitsVariable).Name = value;
        }
    }

    /// <summary>
    /// Reads the variable's InitialValue as an int. It falls back to 0 for TCP ports, an empty GUID
    /// or a missing variable, so a 0 here can mean unset rather than a real setting. The setter
    /// writes InitialValue directly and needs the variable to exist.
    /// </summary>
    public int BaudRateVariableValue
    {
        get
        {
            if (this.IsTcpIp || string.IsNullOrEmpty(this.BaudRateVariable))
            {
                return 0;
            }

            var variable = FindVariable(this.BaudRateVariable);
            if (variable == null)
            {
                return 0;
            }

            return (int)variable.InitialValue;
        }

        set
        {
            FindVariable(this.BaudRateVariable).InitialValue = value;
        }
    }

    /// <summary>
    /// Same fallbacks to 0 as BaudRateVariableValue; the stored number is the int form of
    /// System.IO.Ports.Parity.
    /// </summary>
    public int ParityVariableValue
    {
        get
        {
            if (this.IsTcpIp || string.IsNullOrEmpty(this.ParityVariable))
            {
                return 0;
            }

            var variable = FindVariable(this.ParityVariable);
            if (variable == null)
            {
                return 0;
            }

            return (int)variable.InitialValue;
        }

        set
        {
            FindVariable(this.ParityVariable).InitialValue = value;
        }
    }

    /// <summary>
    /// Same fallbacks to 0 as BaudRateVariableValue; CreateVariables and the PvaGauge reset both
    /// use 1.
    /// </summary>
    public int StopBitsVariableValue
    {
        get
        {
            if (this.IsTcpIp || string.IsNullOrEmpty(this.StopBitsVariable))
            {
                return 0;
            }

            var variable = FindVariable(this.StopBitsVariable);
            if (variable == null)
            {
                return 0;
            }

            return (int)variable.InitialValue;
        }

        set
        {
            FindVariable(this.StopBitsVariable).InitialValue = value;
        }
    }

    /// <summary>
    /// The setter is private, and in this class only the constructors assign it; callers change
    /// devices through the collection itself.
    /// </summary>
    public EntityCollection<ModbusDevice> ModbusDevices
    {
        get => this.GetValue<EntityCollection<ModbusDevice>>(ModbusDevicesProperty);
        private set => this.SetValue(ModbusDevicesProperty, value);
    }

    public bool BroadcastEnabled
    {
        // True only for a master or client that holds at least one broadcast device.
        get
        {
            if (this.SerialPortProtocol == SerialPortProtocol.ModbusRtuMaster || this.SerialPortProtocol == SerialPortProtocol.ModbusTcpClient)
            {
                foreach (var device in this.ModbusDevices)
                {
                    if (device.IsBroadcastDevice)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        // The loop keeps the last broadcast device found. Turning broadcast off removes that
        // device whatever the protocol. Turning it on adds a device only for a master or client
        // that has none, so setting true again adds no duplicate.
        set
        {
            ModbusDevice currentBroadcastDevice = null;
            foreach (var device in this.ModbusDevices)
            {
                if (device.IsBroadcastDevice)
                {
                    currentBroadcastDevice = device;
                }
            }

            if (!value && currentBroadcastDevice != null)
            {
                this.ModbusDevices.Remove(currentBroadcastDevice);
            }
            else if (value)
            {
                if (this.SerialPortProtocol == SerialPortProtocol.ModbusRtuMaster || this.SerialPortProtocol == SerialPortProtocol.ModbusTcpClient)
                {
                    if (currentBroadcastDevice == null)
                    {
                        currentBroadcastDevice = new ModbusDevice
                        {
                            IsTcpIp = this.IsTcpIp,
                            IsBroadcastDevice = true,
                            Name = "Broadcast",
                        };
                        currentBroadcastDevice.CreateVariables();

                        // Address 0 is the Modbus broadcast address.
                        currentBroadcastDevice.AddressVariableValue = 0;
                        this.ModbusDevices.Add(currentBroadcastDevice);
                    }
                }
            }
        }
    }

    public bool IsModbusMaster
    {
        get
        {
            return this.SerialPortProtocol == SerialPortProtocol.ModbusRtuMaster || this.SerialPortProtocol == SerialPortProtocol.ModbusTcpClient;
        }
    }

    public bool IsTcpIp
    {
        get => this.GetValue<bool>(IsTcpIpProperty);
        set => this.SetValue(IsTcpIpProperty, value);
    }

    public CommunicationStandard CommunicationStandard
    {
        get => this.GetValue<CommunicationStandard>(CommunicationStandardProperty);
        set => this.SetValue(CommunicationStandardProperty, value);
    }

    /// <summary>
    /// Maps the stored standard to a label, for example RS485 shows as RS-485; any other value
    /// shows as (Undefined).
    /// </summary>
    public string CommunicationStandardDisplay
    {
        get
        {
            if (this.CommunicationStandard == CommunicationStandard.RS485)
            {
                return "RS-485";
            }
            else if (this.CommunicationStandard == CommunicationStandard.RS232)
            {
                return "RS-232";
            }
            else if (this.CommunicationStandard == CommunicationStandard.ModbusTCP)
            {
                return "Modbus TCP";
            }
            else
            {
                return "(Undefined)";
            }
        }
    }

    /// <summary>
    /// A serial port's baud rate is checked against the hardware's supported RS-485 rates, compared
    /// as strings: a value of 38400 must appear as "38400" in that list. A missing variable reads
    /// as 0 and is checked the same way.
    /// </summary>
    protected override void OnValidate(
        ValidationItemCollection validationItems,
        CancellationTokenSource cancellationTokenSource = null)
    {
        if (validationItems == null)
        {
            return;
        }

        if (!this.IsTcpIp)
        {
            var supportedBaudRates = ConfigurationService.CurrentConfiguration.HardwareDefinition.CommunicationCapabilities.SupportedRS485BaudRates;
            if (!supportedBaudRates.Contains(this.BaudRateVariableValue.ToString()))
            {
                validationItems.Add(
                    new ValidationError(
                        $"Unsupported Baud Rate selected for {this.Name}.",
                        "SerialPort",
                        ErrorLevel.Caution,
                        this));
            }
        }

        // Counts devices per name and reports each repeated name once, so two devices named Pump
        // give one caution saying Pump was used 2 times.
        var deviceCount = new Dictionary<string, int>();
        foreach (var device in this.ModbusDevices)
        {
            if (!deviceCount.ContainsKey(device.Name))
            {
                deviceCount[device.Name] = 1;
            }
            else
            {
                deviceCount[device.Name]++;
            }
        }

        foreach (var deviceName in deviceCount.Keys)
        {
            if (deviceCount[deviceName] > 1)
            {
                validationItems.Add(
                    new ValidationError(
                        string.Format(
                            "The device name \"{0}\" was used {1} times on {2}.",
                            deviceName,
                            deviceCount[deviceName].ToString(),
                            this.Name),
                        "SerialPort",
                        ErrorLevel.Caution,
                        this));
            }
        }

        foreach (var device in this.ModbusDevices)
        {
            device.Validate(validationItems);
        }
    }

    /// <summary>
    /// Adds three serial variables owned by this port's GUID, defaulting to 38400 baud, no parity
    /// and one stop bit, and stores their GUIDs. Their names are the current Name plus a suffix,
    /// which is the prefix the Name setter rewrites on rename, so Name should be set before this
    /// runs. Nothing is created for TCP ports.
    /// </summary>
    public void CreateVariables()
    {
        if (!this.IsTcpIp)
        {
            Variable v = new()
            {
                Name = this.Name + ".BaudRate",
                Owner = this.GuidAsString,
                GroupName = "MODBus Port Manager",
                DataType = "raw",
                InitialValue = DefaultPvaGaugeBaudRate,
            };
            ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.Add(v);
            this.BaudRateVariable = v.GuidAsString;

            v = new Variable
            {
                Name = this.Name + ".Parity",
                Owner = this.GuidAsString,
                GroupName = "MODBus Port Manager",
                DataType = "raw",
                InitialValue = (int)System.IO.Ports.Parity.None,
            };
            ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.Add(v);
            this.ParityVariable = v.GuidAsString;

            v = new Variable
            {
                Name = this.Name + ".StopBits",
                Owner = this.GuidAsString,
                GroupName = "MODBus Port Manager",
                DataType = "raw",
                InitialValue = 1,
            };
            ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.Add(v);
            this.StopBitsVariable = v.GuidAsString;
        }
    }

    /// <summary>
    /// Linear search of all programming variables by GUID string; returns null when none matches.
    /// </summary>
    private static Variable FindVariable(string guid)
    {
        return (from n in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables where n.GuidAsString == guid select n).FirstOrDefault();
    }

    /// <summary>
    /// After the base deletion, removes whichever of the three linked variables are found; a lookup
    /// that finds nothing is skipped.
    /// </summary>
    protected override void OnDelete()
    {
        base.OnDelete();

        var v = FindVariable(this.BaudRateVariable);
        if (v != null)
        {
            _ = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.Remove(v);
        }

        v = FindVariable(this.ParityVariable);
        if (v != null)
        {
            _ = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.Remove(v);
        }

        v = FindVariable(this.StopBitsVariable);
        if (v != null)
        {
            _ = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.Remove(v);
        }
    }

    /// <summary>
    /// After loading, an IsTcpIp element whose text is exactly True forces the standard to
    /// ModbusTCP. The comparison is case-sensitive, and a missing element or other text leaves the
    /// loaded standard as it was.
    /// </summary>
    public override void DeserializationComplete(EntityDataSerializer entityDataSerializer, XElement element)
    {
        base.DeserializationComplete(entityDataSerializer, element);

        if (element == null)
        {
            return;
        }

        var temp = element.Element("IsTcpIp");

        if (temp != null)
        {
            if (temp.Value == "True")
            {
                this.CommunicationStandard = CommunicationStandard.ModbusTCP;
            }
        }
    }

    public void ShowItem(object itemToShow)
    {
    }
}
