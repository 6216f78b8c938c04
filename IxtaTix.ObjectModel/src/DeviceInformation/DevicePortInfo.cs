/*
 * Holds a device's CAN ports, serial (Modbus) ports and input/output definition, and validates
 * them together. The setters ignore null, so the collections created in the constructor are never
 * replaced by null. AllDevicesInstances collects the device instances from every CAN port into a
 * new collection on each call. OnValidate checks the serial ports and their names, then Modbus TCP
 * server port clashes, then DTC and parameter mappings, CAN ports and input/output channels, and
 * adds any errors to the given collection.
 */
using System.Collections.ObjectModel;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.HardwareDefinitions;

namespace IxtaTix.ObjectModel.DeviceInformation
{
  public class DevicePortInfo : EntityBase
  {
    public static readonly EntityClass DevicePortInfoClass = new EntityClass("DevicePortInfo");

    public static readonly EntityProperty CanPortsProperty = new EntityProperty(100, "CANPorts");

    public static readonly EntityProperty SerialPortsProperty = new EntityProperty(101, "SerialPorts");

    public static readonly EntityProperty InputOutputDefinitionProperty = new EntityProperty(103, "InputOutputDefinition");

    public InputOutputPortDefinitionBase InputOutputDefinition
    {
      get {
        return this.GetValue<InputOutputPortDefinitionBase>(DevicePortInfo.InputOutputDefinitionProperty);
      }
      set {
        if (value == null)
          return;
        this.SetValue(DevicePortInfo.InputOutputDefinitionProperty, value, false);
      }
    }

    public EntityCollection<CANPort> CANPorts
    {
      get {
        return this.GetValue<EntityCollection<CANPort>>(DevicePortInfo.CanPortsProperty);
      }
      private set {
        if (value == null)
          return;
        this.SetValue(DevicePortInfo.CanPortsProperty, value, false);
      }
    }

    public EntityCollection<ModbusInterface> SerialPorts
    {
      get {
        return this.GetValue<EntityCollection<ModbusInterface>>(DevicePortInfo.SerialPortsProperty);
      }
      private set {
        if (value == null)
          return;
        this.SetValue(DevicePortInfo.SerialPortsProperty, value, false);
      }
    }

    public DevicePortInfo()
    {
      this.CANPorts = new EntityCollection<CANPort>();
      this.SerialPorts = new EntityCollection<ModbusInterface>();
    }

    public EntityCollection<DeviceInstance> AllDevicesInstances
    {
      get {
        // A new collection is built on every call, listing devices port by port in CAN port order.
        EntityCollection<DeviceInstance> deviceInstanceCollection = new EntityCollection<DeviceInstance>();
        foreach (CANPort canPort in (Collection<CANPort>) this.CANPorts)
        {
          foreach (DeviceInstance deviceInstance in (Collection<DeviceInstance>) canPort.DeviceInstances)
            deviceInstanceCollection.Add(deviceInstance);
        }
        return deviceInstanceCollection;
      }
    }

    protected override void OnValidate(ValidationItemCollection validationItems, System.Threading.CancellationTokenSource cancellationTokenSource = null)
    {
      // With no collection to report into, none of the checks run.
      if (validationItems == null)
        return;
      System.Collections.Generic.List<ModbusDevice> modbusDeviceList = new System.Collections.Generic.List<ModbusDevice>();
      foreach (ModbusInterface serialPort in (Collection<ModbusInterface>) this.SerialPorts)
      {
        // Only devices on ports using the Modbus TCP server protocol are gathered for the port
        // clash check below.
        if (serialPort.SerialPortProtocol == SerialPortProtocol.ModbusTcpServer)
          modbusDeviceList.AddRange(serialPort.ModbusDevices);
        serialPort.Validate(validationItems, null);
        // Every port is compared with every other port, so two ports sharing a name get two
        // errors, one reported against each port.
        foreach (ModbusInterface modbusInterface in (Collection<ModbusInterface>) this.SerialPorts)
        {
          if (modbusInterface.Name == serialPort.Name && modbusInterface.GuidAsString != serialPort.GuidAsString)
            validationItems.Add(new ValidationError(string.Format("Ports \"{0}\" and \"{1}\" have the same name.  Rename one of the ports.", serialPort.Name, modbusInterface.Name), "Validation Error", ErrorLevel.Error, serialPort));
        }
      }
      // The inner loop starts at index1 and skips index1 itself, so each pair is checked once; for
      // example, devices 0 and 2 both on port 502 produce one error, attached to device 2.
      for (int index1 = 0; index1 < modbusDeviceList.Count; ++index1)
      {
        for (int index2 = index1; index2 < modbusDeviceList.Count; ++index2)
        {
          if (index1 != index2 && modbusDeviceList[index1].PortNumberVariableValue == modbusDeviceList[index2].PortNumberVariableValue)
            validationItems.Add(new ValidationError(string.Format("Modbus TCP Server devices \"{0}:{1}\" and \"{2}:{3}\" have the same IP and port number.", (modbusDeviceList[index1].Parent as ModbusInterface).Name, modbusDeviceList[index1].Name, (modbusDeviceList[index2].Parent as ModbusInterface).Name, modbusDeviceList[index2].Name), "Validation Error", ErrorLevel.Error, modbusDeviceList[index2]));
        }
      }
      // Mappings are validated per device instance, followed by the CAN ports and then the
      // input/output channels of the definition.
      foreach (DeviceInstance allDevicesInstance in (Collection<DeviceInstance>) this.AllDevicesInstances)
      {
        foreach (DTCMapping dtcMapping in (Collection<DTCMapping>) allDevicesInstance.DTCMappings)
          dtcMapping.Validate(validationItems, null);
        foreach (ParameterGroupMapping parameterGroupMapping in (Collection<ParameterGroupMapping>) allDevicesInstance.ParameterGroupMappings)
        {
          foreach (ParameterMapping parameterMapping in (Collection<ParameterMapping>) parameterGroupMapping.ParameterMappings)
            parameterMapping.Validate(validationItems, null);
        }
      }
      foreach (CANPort canPort in (Collection<CANPort>) this.CANPorts)
        canPort.Validate(validationItems, null);
      foreach (InputOutputPortBase inputOutputChannel in (Collection<InputOutputPortBase>) this.InputOutputDefinition.InputOutputChannels)
        inputOutputChannel.Validate(validationItems, null);
    }
  }
}
