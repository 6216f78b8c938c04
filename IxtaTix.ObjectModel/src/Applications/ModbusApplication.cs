/*
 * Describes the Modbus port manager as a hardware application. The constructor registers its
 * script actions, its hardware variables and two programming-object keys. GetActionList builds the
 * pick lists those actions draw from. The two data keys, MODBUS_MAPPING_GROUP and MODBUS_PORT, tie
 * these parts together: actions are created with them, ProgrammingObjects is keyed by them, and
 * GetActionList compares its argument with them to choose which list to build. Both lists are read
 * from the serial ports of ConfigurationService.CurrentConfiguration when the call is made, so
 * they follow whichever configuration is current at that moment.
 */
using System;
using System.Collections.Generic;

using IxtaTix.Core.ProtoConduit;

using IxtaTix.ObjectModel.DeviceInformation;
using IxtaTix.ObjectModel.Programming;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.Applications
{
    public class ModbusApplication : HardwareApplication
    {
        /// <summary>
        /// Data key for lists of mapping groups; GetActionList answers it with one entry for each
        /// device and group pair.
        /// </summary>
        public const string MODBUS_MAPPING_GROUP = "ModbusMappingGroupIDs";
        public const string MODBUS_PORT = "ModbusPort";

        public ModbusApplication()
            : base(ApplicationTypes.Modbus, "MODBus Port Manager")
        {
            // The second argument is the data key that GetActionList later matches, so the three
            // refresh actions offer the mapping group list and UpdatePort offers the port list.
            Actions.Add(new HardwareAction("StartRefreshingMappingGroup", MODBUS_MAPPING_GROUP, string.Empty));
            Actions.Add(new HardwareAction("StopRefreshingMappingGroup", MODBUS_MAPPING_GROUP, string.Empty));
            Actions.Add(new HardwareAction("RefreshMappingGroup", MODBUS_MAPPING_GROUP, string.Empty));
            Actions.Add(new HardwareAction("UpdatePort", MODBUS_PORT, string.Empty));
            Variables.Add("LampStatus", new HardwareVariable("Dm1.LampStatus")); //read only
            Variables.Add("ModbusExceptionSlaveAddress", new HardwareVariable("Modbus.Exception.Slave.Address")); //read only
            Variables.Add("ModbusExceptionSlaveGroup", new HardwareVariable("Modbus.Exception.Slave.Group")); //read only
            Variables.Add("ModbusExceptionCode", new HardwareVariable("Modbus.Exception.Code")); //read only
            var v1 = new HardwareVariable("Modbus.Protocal.Mode.Serial1", -1, true);
            v1.EnumerationValues.Add(3, "Modbus");
            v1.EnumerationValues.Add(7, "LocalDisplay");
            Variables.Add("ModbusProtocolOverrideSerial1Mode", v1);
            // Adds modbusGauge1 through modbusGauge12, each keyed by the same string it uses as
            // its hardware name.
            for (int i = 1; i <= 12; i++)
				Variables.Add("modbusGauge" + i.ToString(), new HardwareVariable("modbusGauge" + i.ToString(), true));
			v1 = new HardwareVariable("Modbus.BeepPattern", 0, true);
			v1.EnumerationValues.Add(0, "Alarm Off");
			v1.EnumerationValues.Add(1, "Intermitant Alarm");
			v1.EnumerationValues.Add(2, "Constant Alarm");
            Variables.Add("ModbusBeepPattern", v1);
            Variables.Add("resistor.0", new HardwareVariable("Modbus.Resistor", 1){ IncludedHardware = " VRU VRU-Advanced"});

            ProgrammingObjects.Add(MODBUS_MAPPING_GROUP, new ScriptInfo { ScriptItemSignature = "<b>ModbusMappingGroupIDs</b>", ScriptItemName = MODBUS_MAPPING_GROUP, ScriptItemDescription = "<i>List of Modbus mapping groups available in this configuration</i>" });
            ProgrammingObjects.Add(MODBUS_PORT, new ScriptInfo { ScriptItemSignature = "<b>ModbusPort</b>", ScriptItemName = MODBUS_PORT, ScriptItemDescription = "<i>List of Modbus serial ports available in this configuration</i>" });
        }

        /// <summary>
        /// Adds nothing to the configuration or to newList for this application.
        /// </summary>
        protected override void OnGenerateConfiguration(ConfigurationRoot configuration, EntityDataSerializer serializer, string tarPath, List<FileDefinition> newList)
        {
        }

        public override ConfigListItemCollection GetActionList(string actionDataType)
        {
            if (actionDataType == MODBUS_MAPPING_GROUP)
            {
                var actionList = new ConfigListItemCollection();
                // The foreach casts each serial port to ModbusInterface, so every port in the list
                // must be one, or the loop throws InvalidCastException.
                foreach (ModbusInterface modbusInterface in ConfigurationService.CurrentConfiguration.DeviceConfiguration.DevicePortInformation.SerialPorts)
                {
					// Only RTU master and TCP client ports contribute groups; ports with any other
					// protocol are skipped.
					if (modbusInterface.SerialPortProtocol == SerialPortProtocol.ModbusRtuMaster ||
						modbusInterface.SerialPortProtocol == SerialPortProtocol.ModbusTcpClient)
					{
						foreach (var device in modbusInterface.ModbusDevices)
						{
							foreach (ModbusMappingGroup mappingGroup in device.MappingGroups)
							{
								// A device named Pump with a group named Flow gives the name
								// Pump.Flow, which is also turned into a script identifier. The
								// last argument is the 1-based position, so the first item gets 1
								// and the third gets 3. Tag keeps the group object itself.
								string name = string.Format("{0}.{1}", device.Name, mappingGroup.Name);
								ConfigListItem item = new ConfigListItem(name, Script.CreateIdentifier(name),
									mappingGroup.GuidAsString, actionList.Count + 1)
								{
									Tag = mappingGroup
								};

								actionList.Add(item);
							}
						}
					}
                }
                return actionList;
            }

            else if (actionDataType == MODBUS_PORT)
            {
                var actionList = new ConfigListItemCollection();
                // Unlike the mapping group branch, this branch lists every serial port whatever
                // its protocol, and passes ObjectId where that branch passes the position.
                foreach (ModbusInterface modbusInterface in ConfigurationService.CurrentConfiguration.DeviceConfiguration.DevicePortInformation.SerialPorts)
                {
                    actionList.Add(modbusInterface.Name, Script.CreateIdentifier(modbusInterface.Name),
                        modbusInterface.GuidAsString, modbusInterface.ObjectId);
                }
                return actionList;
            }
            else
                return base.GetActionList(actionDataType);
        }
    }
}
