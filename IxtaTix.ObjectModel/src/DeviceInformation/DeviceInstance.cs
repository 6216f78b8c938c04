/*
 * Holds one device's configuration as keyed entity properties: address settings, protocol, names,
 * and owned collections of parameter-group, DTC, DM memory and NMEA instance mappings, all read
 * and written through GetValue/SetValue with the static EntityProperty descriptors. Changing
 * DataID, directly or through Name, first renames every variable owned by a DTC or parameter
 * mapping so its name follows the new id. PrepareForExport swaps stored parameter and DTC guids
 * for their long name or description. ImportItem later uses those names to relink the mappings to
 * the receiving configuration and attaches the device to the CAN port named by the export item.
 * Construction and both transfers read ConfigurationService.CurrentConfiguration, which must be
 * set first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxtaTix.Core.ObjectModel;
using IxtaTix.ObjectModel.Framework;
using System.Xml.Linq;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.DeviceInformation
{
    /// <summary>
    /// Entity for a single device on a CAN port; IHasName is satisfied by Name, which is an alias
    /// for DataID.
    /// </summary>
    public class DeviceInstance : EntityBase, IHasName
    {
        /// <summary>
        /// Fills every mapping collection and the name set up front, so the getters return empty
        /// collections rather than null on a freshly created instance.
        /// </summary>
        public DeviceInstance()
        {
            this.NMEADeviceInstances = new EntityCollection<IxtaTix.ObjectModel.DeviceInformation.DeviceNMEADInstance>();
            this.ParameterGroupMappings = new EntityCollection<ParameterGroupMapping>();
            this.DTCMappings = new EntityCollection<DTCMapping>();
            this.DMMemoryMappings = new EntityCollection<DMMemoryMapping>();
            this.DeviceName = new StringInstanceSet();

            // Hands the new name set to the current configuration's culture settings, so creating
            // an instance throws if CurrentConfiguration or its CultureConfiguration is null.
            ConfigurationService.CurrentConfiguration.CultureConfiguration.VerifyLanguages(this.DeviceName);

            // New devices default to a static address on J1939; both are plain strings chosen from
            // the constants declared below.
            this.AddressType = STATIC_ADDRESS;
            this.Protocol = PROTOCOL_J1939;
            // The default variable name set here is replaced by the Device setter and reset to
            // this same literal by DeserializationComplete.
            this.SourceOverrideMappedVariable = new VariableMappingEntityBaseSingle()
            {
                DefaultVariableName = "CustomDeviceAddress"
            };
        }

        /// <summary>
        /// Declared with new, so it hides a same-named member of EntityBase; the legacy name is the
        /// older element path for this entity.
        /// </summary>
        public static new readonly EntityClass DeviceInstanceClass = new EntityClass("DeviceInstance") { LegacyName = "device-config/device" }; // //configuration/device-config/device
        /// <summary>
        /// Each descriptor pairs a numeric id with a property name; this class uses ids 101 to 127,
        /// with 118 and 122 not assigned.
        /// </summary>
        public static readonly EntityProperty NMEADeviceInstancesProperty = new EntityProperty(101, "NMEADeviceInstances");//device/nmeaInstances/instances/instance
        public static readonly EntityProperty ModbusAddressProperty = new EntityProperty(102, "ModbusAddress");//device/modbusAddress
        public static readonly EntityProperty DeviceProperty = new EntityProperty(103, "Device");//device/device
        public static readonly EntityProperty PlugIDProperty = new EntityProperty(104, "PlugID");//device/plugId
        public static readonly EntityProperty ProtocolProperty = new EntityProperty(105, "Protocol");//device/protocol
        public static readonly EntityProperty DataIDProperty = new EntityProperty(106, "DataID");// /device/dataId/dataid
        public static readonly EntityProperty DeviceNameProperty = new EntityProperty(107, "DeviceName");///device/deviceName/instances/instance
        public static readonly EntityProperty RemarkProperty = new EntityProperty(108, "Remark");// /device/remark
        public static readonly EntityProperty SourceAddressProperty = new EntityProperty(109, "SourceAddress");//device/sourceAdress
        public static readonly EntityProperty RequestSpecificProperty = new EntityProperty(110, "RequestSpecific");//device/requestSpecific
        public static readonly EntityProperty RequestFaultSpecificProperty = new EntityProperty(111, "RequestFaultSpecific"); //device/requestFaultSpecific
        public static readonly EntityProperty VehicleSystemProperty = new EntityProperty(112, "VehicleSystem");//device/vehicleSystem
        public static readonly EntityProperty FunctionAddressProperty = new EntityProperty(113, "FunctionAddress");//device/functionAddress
        public static readonly EntityProperty FunctionInstanceProperty = new EntityProperty(114, "FunctionInstance");//device/functionInstance
        public static readonly EntityProperty DeviceFunctionProperty = new EntityProperty(115, "DeviceFunction");//device/deviceFunction
        public static readonly EntityProperty DeviceClassProperty = new EntityProperty(116, "DeviceClass"); //device/deviceClass
        public static readonly EntityProperty DeviceInstanceIdProperty = new EntityProperty(117, "DeviceInstanceId");//device/deviceInstance
        public static readonly EntityProperty AddressTypeProperty = new EntityProperty(119, "AddressType");// /device/addressType
        public static readonly EntityProperty IsModbusDeviceProperty = new EntityProperty(120, "IsModbusDevice");
        public static readonly EntityProperty TransmitDeviceProperty = new EntityProperty(121, "TransmitDevice");// /device/transmitDevice
        public static readonly EntityProperty ParameterGroupMappingProperty = new EntityProperty(123, "ParameterGroupMappings");// /device/parameterGroupMapping/mapping
        public static readonly EntityProperty DTCMappingProperty = new EntityProperty(124, "DTCMappings");// /device/dtcMapping/mapping
        public static readonly EntityProperty DMMemoryMappingsProperty = new EntityProperty(125, "DMMemoryMappings");// /device/dmMemoryMapping/dmMemoryMap
        public static readonly VariableMappingProperty SourceOverrideMappedVariableProperty = new VariableMappingProperty(126, "SourceOverrideMappedVariable");
        /// <summary>
        /// The only descriptor here that passes serializer format flags, limiting this value to the
        /// config-tool and large-device formats.
        /// </summary>
        public static readonly EntityProperty DeviceManufacturerProperty = new EntityProperty(127, "DeviceManufacturer", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);

        /// <summary>
        /// Values stored in Protocol; the constructor picks J1939.
        /// </summary>
        public const string PROTOCOL_J1939 = "J1939";
        public const string PROTOCOL_NMEA = "NMEA2000";
        /// <summary>
        /// Values meant for AddressType; nothing here checks membership, and OnValidate only
        /// rejects a null or empty address type.
        /// </summary>
        public const string SOURCE_ADDRESS_FUNC_ADDR = "Function Address";
        public const string SOURCE_ADDRESS_FUNC_INST = "Function Instance Address";
        public const string STATIC_ADDRESS = "Static Address";
        public const string SYSTEM_ADDRESS = "System Address";
        public const string SYSTEM_FUNCTION_ADDRESS = "System Function Address";
        public const string SYSTEM_INSTANCE_ADDRESS = "System Instance Address";
        public const string MANUFACTURE_SYSTEM_INSTANCE_ADDRESS = "Manufacturer System Instance Address";
        public const string CLASS_ADDRESS = "Class Address";
        public const string CLASS_FUNCTION_ADDRESS = "Class Function Address";
        public const string CLASS_INSTANCE_ADDRESS = "Class Instance Address";
        public const string MANUFACTURE_CLASS_INSTANCE_ADDRESS = "Manufacturer Class Instance Address";

        #region  Properties 

        /// <summary>
        /// Gets or Sets the Source Override Mapped Variable
        /// </summary>
        public VariableMappingEntityBaseSingle SourceOverrideMappedVariable
        {
            get { return this.GetValue<VariableMappingEntityBaseSingle>(SourceOverrideMappedVariableProperty); }
            set { this.SetValue(SourceOverrideMappedVariableProperty, value); }
        }

        /// <summary>
        /// Gets or sets an alias for the subject.
        /// </summary>
        public string Name
        {
            // Routes through DataID, so setting Name runs the variable-renaming logic in the
            // DataID setter.
            get { return this.DataID; }
            set { this.DataID = value; }
        }

        /// <summary>
        /// Gets or Sets the DMMemoryMappings for the instance
        /// </summary>
        public EntityCollection<DMMemoryMapping> DMMemoryMappings
        {
            get { return this.GetValue<EntityCollection<DMMemoryMapping>>(DMMemoryMappingsProperty); }
            set { this.SetValue(DMMemoryMappingsProperty, value); }
        }

        /// <summary>
        /// Gets or Sets the DTC Mappings for the instance
        /// </summary>
        public EntityCollection<DTCMapping> DTCMappings
        {
            get { return this.GetValue<EntityCollection<DTCMapping>>(DTCMappingProperty); }
            set { this.SetValue(DTCMappingProperty, value); }
        }

        /// <summary>
        /// Gets or Sets the Parameter group Mappings for the instance
        /// </summary>
        public EntityCollection<ParameterGroupMapping> ParameterGroupMappings
        {
            get { return this.GetValue<EntityCollection<ParameterGroupMapping>>(ParameterGroupMappingProperty); }
            private set { this.SetValue(ParameterGroupMappingProperty, value); }
        }

        /// <summary>
        /// Gets or sets the NMEADeviceInstance(s) of this device instance.
        /// </summary>
        public EntityCollection<DeviceNMEADInstance> NMEADeviceInstances
        {
            get { return this.GetValue<EntityCollection<DeviceNMEADInstance>>(NMEADeviceInstancesProperty); }
            private set { this.SetValue(NMEADeviceInstancesProperty, value); }
        }

        /// <summary>
        /// Gets or sets the modbusAddress for the device instance.
        /// </summary>
        public int ModbusAddress
        {
            get { return this.GetValue<int>(ModbusAddressProperty); }
            set { this.SetValue(ModbusAddressProperty, value); }
        }

        /// <summary>
        /// Gets or sets the instance device.
        /// </summary>
        public string Device
        {
            get { return this.GetValue<string>(DeviceProperty); }
            set 
            {
                this.SetValue(DeviceProperty, value);
                // The default name is built from the string form of DeviceName, not from the
                // Device value just stored, followed by " Address".
                this.SourceOverrideMappedVariable.DefaultVariableName = $"{DeviceName}"+" Address";
            }
        }

        /// <summary>
        /// Gets or sets the instance plugId.
        /// </summary>
        public string PlugID
        {
            get { return this.GetValue<string>(PlugIDProperty); }
            set { this.SetValue(PlugIDProperty, value); }
        }

        /// <summary>
        /// Gets or sets the device protocol.
        /// </summary>
        public string Protocol
        {
            get { return this.GetValue<string>(ProtocolProperty); }
            set { this.SetValue(ProtocolProperty, value); }
        }

        /// <summary>
        /// Gets or sets an alias for the device instance.
        /// </summary>
        public string DataID
        {
            get { return this.GetValue<string>(DataIDProperty); }
            set
            {
                // The renames must run before SetValue at the end, because this.DataID still
                // returns the old id here; for example old "Pump" and new "Pump2" turn
                // "Eng.Pump.Status" into "Eng.Pump2.Status".
                if (this.DTCMappings != null && this.DTCMappings.Count > 0)
                {
                    //Need to update all of the device specific variables that have custom names
                    foreach (DTCMapping mapping in this.DTCMappings)
                    {
                        // Only variables owned by the mapping are renamed; a variable that cannot
                        // be found is skipped without error.
                        if (mapping.OwnsVariable)
                        {
                            Variable variable = Variable.FindVariable(mapping.MappedVariable);

                            if (variable != null)
                            {
                                // Only occurrences wrapped in dots are replaced, so an id at the
                                // very start or end of a variable name is left as it is.
                                variable.Name = variable.Name.Replace($".{this.DataID}.", $".{value}.");
                            }
                        }
                    }
                }

                // Same rename for variables owned by the individual parameter mappings inside
                // every parameter group mapping.
                if (this.ParameterGroupMappings != null && this.ParameterGroupMappings.Count > 0)
                {
                    foreach (ParameterGroupMapping mapping in this.ParameterGroupMappings)
                    {
                        foreach (ParameterMapping parmMapping in mapping.ParameterMappings)
                        {
                            if (parmMapping.OwnsVariable)
                            {
                                Variable variable = Variable.FindVariable(parmMapping.MappedVariable);

                                if (variable != null)
                                {
                                    variable.Name = variable.Name.Replace($".{this.DataID}.", $".{value}.");
                                }
                            }
                        }
                    }
                }

                // Stored last so that both rename passes above could read the previous id.
                this.SetValue(DataIDProperty, value);
            }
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
        /// Gets or sets the device instance sourceAdress.
        /// </summary>
        public int SourceAddress
        {
            get { return this.GetValue<int>(SourceAddressProperty); }
            set { this.SetValue(SourceAddressProperty, value); }
        }

        /// <summary>
        /// Gets or sets value indicating if the instance has a request specific Address.
        /// </summary>
        public bool RequestSpecific
        {
            get { return this.GetValue<bool>(RequestSpecificProperty); }
            set { this.SetValue(RequestSpecificProperty, value); }
        }

        /// <summary>
        /// Gets or sets value indicating if the instance has a request fault specific Address.
        /// </summary>
        public bool RequestFaultSpecific
        {
            get { return this.GetValue<bool>(RequestFaultSpecificProperty); }
            set { this.SetValue(RequestFaultSpecificProperty, value); }
        }

        /// <summary>
        /// Gets or sets vehicle system for the Function instance
        /// </summary>
        public int VehicleSystem
        {
            get { return this.GetValue<int>(VehicleSystemProperty); }
            set { this.SetValue(VehicleSystemProperty, value); }
        }

        /// <summary>
        /// Gets or sets the function address
        /// </summary>
        public int FunctionAddress
        {
            get { return this.GetValue<int>(FunctionAddressProperty); }
            set { this.SetValue(FunctionAddressProperty, value); }
        }

        /// <summary>
        /// Gets or sets the function instance
        /// </summary>
        public int FunctionInstance
        {
            get { return this.GetValue<int>(FunctionInstanceProperty); }
            set { this.SetValue(FunctionInstanceProperty, value); }
        }

        /// <summary>
        /// Gets or sets the device function
        /// </summary>
        public int DeviceFunction
        {
            get { return this.GetValue<int>(DeviceFunctionProperty); }
            set { this.SetValue(DeviceFunctionProperty, value); }
        }

        /// <summary>
        /// Gets or sets the device class
        /// </summary>
        public int DeviceClass
        {
            get { return this.GetValue<int>(DeviceClassProperty); }
            set { this.SetValue(DeviceClassProperty, value); }
        }

        /// <summary>
        /// Gets or sets the device instance Id
        /// </summary>
        public int DeviceInstanceId
        {
            get { return this.GetValue<int>(DeviceInstanceIdProperty); }
            set { this.SetValue(DeviceInstanceIdProperty, value); }
        }

        /// <summary>
        /// Gets or sets the device instance manufacturerId
        /// </summary>
        public int DeviceManufacturer
        {
            get { return this.GetValue<int>(DeviceManufacturerProperty); }
            set { this.SetValue(DeviceManufacturerProperty, value); }
        }

        /// <summary>
        /// Gets or sets the address type of the instance.
        /// </summary>
        public string AddressType
        {
            get { return this.GetValue<string>(AddressTypeProperty); }
            set { this.SetValue(AddressTypeProperty, value); }
        }

        /// <summary>
        /// Gets or sets value indicating if the device is modbus
        /// </summary>
        public bool IsModbusDevice
        {
            get { return this.GetValue<bool>(IsModbusDeviceProperty); }
            set { this.SetValue(IsModbusDeviceProperty, value); }
        }

        /// <summary>
        /// Gets or sets value indicating if the device transmit messages
        /// </summary>
        public bool TransmitDevice
        {
            get { return this.GetValue<bool>(TransmitDeviceProperty); }
            set { this.SetValue(TransmitDeviceProperty, value); }
        }

        #endregion

        #region Methods

        public override string ToString()
        {
            // Uses DataID, so an instance with no id prints just the prefix.
            return "Device Instance:" + this.DataID;
        }

        /// <summary>
        /// Clears out mappings prior to the object being deleted
        /// </summary>
        protected override void OnDelete()
        {
            // Base handling runs before the three mapping collections are emptied; NMEA instances
            // are not cleared here.
            base.OnDelete();

            this.DMMemoryMappings.Clear();
            this.DTCMappings.Clear();
            this.ParameterGroupMappings.Clear();
        }

        /// <summary>
        /// Prepares this element and its Items for Export.
        /// </summary>
        /// <param name="package"></param>
        /// <param name="validationitems"></param>
        public override void PrepareForExport(ExportPackage package, ValidationItemCollection validationitems)
        {
            // With either argument null the method returns at once, so neither base preparation
            // nor any mapping is processed.
            if (validationitems == null) { return; }
            if (package == null) { return; }

            base.PrepareForExport(package, validationitems);

            //Reset all of our foriegn id's
            foreach (ParameterGroupMapping pgmapping in this.ParameterGroupMappings)
            {
                foreach (ParameterMapping mapItem in pgmapping.ParameterMappings)
                {
                    // Maps the parameter guid held in the mapping to its long name, so the import
                    // side can find the parameter by name in another configuration.
                    var parmValue = ConfigurationService.CurrentConfiguration.CANConfiguration.ParametersValues.Where(value => value.GuidAsString == mapItem.MappedParameter).FirstOrDefault();

                    if (parmValue != null)
                    {
                        mapItem.MappedParameter = parmValue.LongName;
                        // Adds one information item per matched parameter mapping, so several
                        // mappings into one group each add their own note.
                        validationitems.Add(new ValidationError($"A Device is dependent on the ParameterGroup " + parmValue.ParameterGroup.Description, "Export", ErrorLevel.Information, parmValue.ParameterGroup));
                    }
                    
                    // Runs even when no parameter matched, in which case MappedParameter keeps its
                    // guid.
                    mapItem.PrepareForExport(package, validationitems);
                }
            }

            foreach (DTCMapping mapping in this.DTCMappings)
            {
                // A matched DTC's description becomes the mapping's external key, and the DTC is
                // added to the package's secondary items so import can recreate it; MappedDTC
                // keeps the guid.
                var dtc = ConfigurationService.CurrentConfiguration.DeviceConfiguration.DTCInformation.Where(n => n.GuidAsString == mapping.MappedDTC).FirstOrDefault();

                if (dtc != null)
                {
                    mapping.ExternalKey = dtc.ObjectDescription;
                    package.SecondaryItems.Add(dtc);
                    // Only mappings whose DTC was found are prepared; unmatched ones are exported
                    // as they stand.
                    mapping.PrepareForExport(package, validationitems);
                }
            }

            foreach (DMMemoryMapping mapping in this.DMMemoryMappings)
            {
                // DM memory mappings hold no foreign ids here and are simply prepared.
                mapping.PrepareForExport(package, validationitems);
            }
        }

        /// <summary>
        /// Imports the export item into Configuration package
        /// </summary>
        /// <param name="package"></param>
        /// <param name="exportItem"></param>
        /// <param name="reprocessItems"></param>
        /// <param name="nameShifts"></param>
        public override void ImportItem(ExportPackage package, ExportImportItem exportItem, List<EntityBase> reprocessItems, Dictionary<string, string> nameShifts)
        {
            // nameShifts is not checked and goes to the base and mapping imports as given.
            if (exportItem == null) { return; }
            if (reprocessItems == null) { return; }
            if (package == null) { return; }

            base.ImportItem(package, exportItem, reprocessItems, nameShifts);

            // The device joins a port whose description equals the export item's toggle text; with
            // no matching port the base import still runs, but the device is not attached and no
            // mapping is relinked.
            foreach (CANPort port in ConfigurationService.CurrentConfiguration.DeviceConfiguration.DevicePortInformation.CANPorts)
            {
                if (port.ObjectDescription == exportItem.ToggleText)
                {
                    // The unique name is computed before the device is added, so its own current
                    // name is not compared against itself.
                    string uniqueName = port.DeviceInstances.CreateUniqueName(this.Name);

                    port.DeviceInstances.Add(this);

                    foreach (var pgmapping in this.ParameterGroupMappings)
                    {
                        foreach (var parmMapItem in pgmapping.ParameterMappings)
                        {
                            //Reset all of our foriegn id's
                            var parmValue = ConfigurationService.CurrentConfiguration.CANConfiguration.ParametersValues.Where(item => item.LongName == parmMapItem.MappedParameter).FirstOrDefault();

                            if (parmValue != null)
                            {
                                pgmapping.ParameterGroup = parmValue.ParameterGroup.GuidAsString;
                                parmMapItem.MappedParameter = parmValue.GuidAsString;
                            }

                            parmMapItem.ImportItem(package, exportItem, reprocessItems, nameShifts);
                        }
                    }

                    foreach (DTCMapping mapping in this.DTCMappings)
                    {
                        // An existing DTC with the same description is relinked by guid; otherwise
                        // the DTC carried in the package under the exported guid is added to the
                        // configuration, and the mapping keeps that guid.
                        var dtc = ConfigurationService.CurrentConfiguration.DeviceConfiguration.DTCInformation.Where(n => n.ObjectDescription == mapping.ExternalKey).FirstOrDefault();

                        if (dtc != null)
                        {
                            mapping.MappedDTC = dtc.GuidAsString;
                        }
                        else
                        {
                            var newdtc = package.SecondaryItems.Where(n => n.GuidAsString == mapping.MappedDTC).FirstOrDefault() as DTC;

                            if (newdtc != null)
                            {
                                ConfigurationService.CurrentConfiguration.DeviceConfiguration.DTCInformation.Add(newdtc);
                            }
                        }
                        // Imported whether or not a DTC was found or added.
                        mapping.ImportItem(package, exportItem, reprocessItems, nameShifts);
                    }

                    foreach (DMMemoryMapping mapping in this.DMMemoryMappings)
                    {
                        mapping.ImportItem(package, exportItem, reprocessItems, nameShifts);
                    }

                    // Applied after all mappings are imported, and through the DataID setter, so
                    // owned variables are renamed from the imported id to the unique one.
                    this.Name = uniqueName;
                }
            }
        }

        public override void DeserializationComplete(EntityDataSerializer entityDataSerializer, XElement element)
        {
            base.DeserializationComplete(entityDataSerializer, element);

            // Reset after loading, overriding any default name the Device setter produced while
            // properties were being read.
            this.SourceOverrideMappedVariable.DefaultVariableName = "CustomDeviceAddress";
        }

        protected override void OnValidate(ValidationItemCollection validationItems, System.Threading.CancellationTokenSource cancellationTokenSource = null)
        {
            Framework.Utility.Arg.ValidateNotNull("validationItems", validationItems);
            // The cancellation source is not passed on; the base always receives null.
            base.OnValidate(validationItems, null);

            // Only presence is checked; any non-empty string passes.
            if (string.IsNullOrEmpty(this.AddressType))
            {
                validationItems.Add(new ValidationError($"The device {this.Name} does not have a valid address type", "Validation Error", ErrorLevel.Error, this));
            }

            // Parameter mappings from every group are gathered so that a single error is reported
            // however many of them have no description.
            var mappings = new List<ParameterMapping>();

            foreach (ParameterGroupMapping pgmapping in this.ParameterGroupMappings)
            {
                mappings.AddRange(pgmapping.ParameterMappings);
            }

            if (mappings.Any(x => string.IsNullOrEmpty(x.MappedParameterDescription)))
            {
                validationItems.Add(new ValidationError($"The device {this.Name} has invalid parameter mappings.", "Validation Error", ErrorLevel.Error, this));
            }

            // Likewise one error covers all DTC mappings that have no description.
            if(this.DTCMappings.Any(x => string.IsNullOrEmpty(x.MappedDTCDescription)))
            {
                validationItems.Add(new ValidationError($"The device {this.Name} has invalid DTC mappings.", "Validation Error", ErrorLevel.Error, this));
            }
        }

        #endregion
    }
}
