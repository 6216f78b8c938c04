/*
 * Models one power distribution module together with its input/output ports and its status,
 * software-version and battery-voltage variables. Initialize fills a new module with default
 * addressing and a fixed set of 32 ports. DeserializationComplete rebuilds every default name that
 * is derived from the module's name after a load. Renaming through Name rewrites the ports' names
 * and any owned variable descriptions, so names stay prefixed by the module name. Validation, the
 * module-type change hook, export and import each walk InputsOutputs and treat PdmOutput ports,
 * with their extra variables, as a special case.
 */
using IxtaTix.ObjectModel.DeviceInformation;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ObjectModel.Programming;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Xml.Linq;

namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    public class PowerDistributionModule : VariableMappingEntityBase, IHasName
    {
        public static readonly EntityClass PowerDistributionModuleClass =
            new EntityClass(nameof(PowerDistributionModule));
        /// <summary>
        /// Property ids 100 to 111 identify this entity's values in the property store; 102 and 103
        /// are not used here.
        /// </summary>
        public static readonly EntityProperty ModuleTypeProperty = new EntityProperty(100, nameof(ModuleType));
        public static readonly EntityProperty InstanceNumberProperty = new EntityProperty(101, nameof(InstanceNumber));
        /// <summary>
        /// Only Name is given explicit serializer formats: config tool, large device and small
        /// device.
        /// </summary>
        public static readonly EntityProperty NameProperty = new EntityProperty(104, nameof(Name),SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat);
        public static readonly EntityProperty SourceAddressProperty = new EntityProperty(105, nameof(SourceAddress));
        public static readonly EntityProperty InputsOutputsProperty = new EntityProperty(106, nameof(InputsOutputs));
        public static readonly EntityProperty CANPortProperty = new EntityProperty(107, nameof(CANPort));
        public static readonly EntityProperty RepetitionRateProperty = new EntityProperty(108, nameof(RepetitionRate));
        public static readonly EntityProperty FeedbackRateProperty =  new EntityProperty(109, nameof(FeedbackRate));
        public static readonly VariableMappingProperty SoftwareVersionVariableProperty = new VariableMappingProperty(110, nameof(SoftwareVersionVariable));
        public static readonly VariableMappingProperty BatteryVoltageVariableProperty = new VariableMappingProperty(111, nameof(BatteryVoltageVariable));
        
        public PdmType ModuleType
        {
            get => GetValue<PdmType>(ModuleTypeProperty);
            set => SetValue(ModuleTypeProperty, value);
        }

        public int InstanceNumber
        {
            get => GetValue<int>(InstanceNumberProperty);
            set => SetValue(InstanceNumberProperty, value);
        }


        /// <summary>
        /// Name drives the names of the ports and variables derived from it, so setting it renames
        /// them too.
        /// </summary>
        public override string Name
        {
            get => GetValue<string>(NameProperty);
            set
            {
                //get name before it is changed
                string oldName = Name;

                // change port names for the input/outputs
                foreach (var port in InputsOutputs)
                {
                    // Replace swaps every occurrence of the old name, so renaming "PDM1" to "Pump"
                    // turns "PDM1.Output03" into "Pump.Output03". When Initialize sets Name on a
                    // new module, no ports exist yet and this loop has nothing to rename.
                    port.PortName = port.PortName.Replace(oldName, value);
                }
                
                // change default name, if owned, when name changes
                DefaultVariableName = value + ".Status";
                // Descriptions are rewritten only when this module owns the variable.
                if (OwnsVariable)
                    VariableDescription = VariableDescription.Replace(oldName, value);

                SoftwareVersionVariable.DefaultVariableName = value + ".SoftwareVersion";
                if (SoftwareVersionVariable.OwnsVariable)
                    SoftwareVersionVariable.VariableDescription =
                        SoftwareVersionVariable.VariableDescription.Replace(oldName, value);
                
                BatteryVoltageVariable.DefaultVariableName = value + ".BatteryVoltage";
                if (BatteryVoltageVariable.OwnsVariable)
                    BatteryVoltageVariable.VariableDescription =
                        BatteryVoltageVariable.VariableDescription.Replace(oldName, value);


                // The new value is stored last, because the steps above read the old name through
                // the getter.
                SetValue(NameProperty, value);
            }
        }
        
        public int SourceAddress
        {
            get => GetValue<int>(SourceAddressProperty);
            set => SetValue(SourceAddressProperty, value);
        }

        /// <summary>
        /// Private setter: the collection is created once in the constructor and filled by
        /// Initialize.
        /// </summary>
        public EntityCollection<InputOutputPortBase> InputsOutputs
        {
            get => GetValue<EntityCollection<InputOutputPortBase>>(InputsOutputsProperty);
            private set => SetValue(InputsOutputsProperty, value);
        }

        public CanPortId CANPort
        {
            get => GetValue<CanPortId>(CANPortProperty);
            set
            {
                // With no CAN port the module is left out of the binary formats. The constructor
                // sets None, so a module stays excluded until a port such as CANPort1 is set in
                // Initialize.
                IgnoreInBinaryFormats = value == CanPortId.None;
                SetValue(CANPortProperty, value);
            }
        }
        public int RepetitionRate
        {
            get => GetValue<int>(RepetitionRateProperty);
            set => SetValue(RepetitionRateProperty, value);
        }

        public PdmFeedbackRate FeedbackRate
        {
            get => GetValue<PdmFeedbackRate>(FeedbackRateProperty);
            set => SetValue(FeedbackRateProperty, value);
        }

        //for import
        public override bool RenameOnImport => false;

        public VariableMappingEntityBaseSingle SoftwareVersionVariable
        {
            get => GetValue<VariableMappingEntityBaseSingle>(SoftwareVersionVariableProperty);
            set => SetValue(SoftwareVersionVariableProperty, value);
        }

        public VariableMappingEntityBaseSingle BatteryVoltageVariable
        {
            get => GetValue<VariableMappingEntityBaseSingle>(BatteryVoltageVariableProperty);
            set => SetValue(BatteryVoltageVariableProperty, value);
        }
        
        /// <summary>
        /// The constructor creates empty sub-entities and defaults only. Ports, CAN settings and
        /// variable names are set later by Initialize for a new module, or by deserialization for a
        /// loaded one.
        /// </summary>
        public PowerDistributionModule()
        {
            InputsOutputs = new EntityCollection<InputOutputPortBase>();
            CANPort = CanPortId.None;
            FeedbackRate = PdmFeedbackRate.Milliseconds10;
            SoftwareVersionVariable = new VariableMappingEntityBaseSingle();
            BatteryVoltageVariable = new VariableMappingEntityBaseSingle();
            ModuleType = PdmType.PDM24V;
        }

        /// <summary>
        /// Gives a newly created module its defaults: CAN port 1, source address 30 and repetition
        /// rate 10. It then adds 12 digital inputs, 8 analog inputs and 12 outputs. Calling it
        /// again would append another 32 ports.
        /// </summary>
        public void Initialize(string pdmName)
        {
            Name = pdmName;
            CANPort = CanPortId.CANPort1;
            SourceAddress = 30;
            RepetitionRate = 10;

            // Name was assigned just above, so these defaults use the new module name.
            SoftwareVersionVariable.DefaultVariableName = Name + ".SoftwareVersion";
            SoftwareVersionVariable.DefaultGroupName = GenerateGroupName();
            DefaultVariableName = GenerateVariableName();
            DefaultGroupName = GenerateGroupName();

            BatteryVoltageVariable.DefaultVariableName = Name + ".BatteryVoltage";
            BatteryVoltageVariable.DefaultGroupName = GenerateGroupName();
            BatteryVoltageVariable.DefaultDataType = "V";

            // Inputs share one running id, so digital inputs get 1 to 12 and analog inputs 13 to
            // 20; "{1:D2}" pads the index, giving names such as "PDM1.DigitalInput01".
            int portId = 1;
            for (int i = 1; i <= 12; i++)
            {
                InputsOutputs.Add(new PdmInput{PortType = InputOutputPortType.DigitalIn,
                    PortName = string.Format("{0}.DigitalInput{1:D2}", pdmName, i), 
                    PortId = portId,
                    DefaultGroupName = DefaultGroupName});
                portId++;
            }

            for (int i = 1; i <= 8; i++)
            {
                InputsOutputs.Add(new PdmInput{PortType = InputOutputPortType.AnalogIn,
                    PortName = string.Format("{0}.AnalogInput{1:D2}", pdmName, i), 
                    PortId = portId,
                    DefaultGroupName = DefaultGroupName});
                portId++;
            }

            for (int i = 1; i <= 12; i++)
            {
                // Outputs number their PortId from 1 to 12 on their own rather than continuing
                // after the inputs, and they take the group and port name through the constructor.
                InputsOutputs.Add(new PdmOutput(DefaultGroupName, string.Format("{0}.Output{1:D2}", pdmName, i))
                {
                    PortType = InputOutputPortType.AnalogOut,
                    PortId=i
                });
            }
        }
        protected override string GenerateGroupName()
        {
            // Every module, whatever its name, uses the same fixed group name.
            return "IX3212 (PDM) Manager";
        }
        
        protected override string GenerateVariableName()
        {
            return Name + ".Status";
        }

        /// <summary>
        /// After loading, all derived default names are recomputed from the current Name, and each
        /// port's type is restored.
        /// </summary>
        public override void DeserializationComplete(EntityDataSerializer entityDataSerializer, XElement element)
        {
            base.DeserializationComplete(entityDataSerializer, element);

            DefaultVariableName = GenerateVariableName();
            DefaultGroupName = GenerateGroupName();

            SoftwareVersionVariable.DefaultVariableName = Name + ".SoftwareVersion";
            SoftwareVersionVariable.DefaultGroupName = GenerateGroupName();
            
            BatteryVoltageVariable.DefaultVariableName = Name + ".BatteryVoltage";
            BatteryVoltageVariable.DefaultGroupName = GenerateGroupName();

            foreach (var inputOutputPortBase in InputsOutputs)
            {

                // The port type is inferred from text in the port name, checked before the
                // PdmOutput test. Because the whole name includes the module prefix, a port whose
                // name contains "DigitalIn" or "AnalogIn" anywhere takes that input type and skips
                // the output branch.
                if (inputOutputPortBase.PortName.Contains("DigitalIn"))
                {
                    inputOutputPortBase.PortType = InputOutputPortType.DigitalIn;
                }
                else if (inputOutputPortBase.PortName.Contains("AnalogIn"))
                {
                    inputOutputPortBase.PortType = InputOutputPortType.AnalogIn;
                }
                else if (inputOutputPortBase is PdmOutput)
                {
                    // Each output sub-variable and event is named after its port, for example
                    // "PDM1.Output01.Feedback", and placed in the module's group.
                    var pdmOutput = inputOutputPortBase as PdmOutput;
                    pdmOutput.PortType = InputOutputPortType.AnalogOut;

                    pdmOutput.FeedbackVariable.DefaultVariableName = pdmOutput.PortName + ".Feedback";
                    pdmOutput.FeedbackVariable.DefaultGroupName = DefaultGroupName;

                    pdmOutput.DiagnosticBitsVariable.DefaultVariableName = pdmOutput.PortName + ".DiagnosticBits";
                    pdmOutput.DiagnosticBitsVariable.DefaultGroupName = DefaultGroupName;
                    
                    pdmOutput.CommandModeChangedEvent.DefaultEventName = pdmOutput.PortName + ".CommandModeChanged";
                    pdmOutput.CommandModeChangedEvent.DefaultGroupName = DefaultGroupName;
                    
                    pdmOutput.PositionOverrideVariable.DefaultVariableName = pdmOutput.PortName + ".PositionOverride";
                    pdmOutput.PositionOverrideVariable.DefaultGroupName = DefaultGroupName;
                    
                    pdmOutput.PositionHysteresisVariable.DefaultVariableName = pdmOutput.PortName + ".PositionHysteresis";
                    pdmOutput.PositionHysteresisVariable.DefaultGroupName = DefaultGroupName;
                    
                    pdmOutput.MotorModelStalledResistanceVariable.DefaultVariableName =
                        pdmOutput.PortName + ".MotorModelStalledResistance";
                    pdmOutput.MotorModelStalledResistanceVariable.DefaultGroupName = DefaultGroupName;
                    
                    pdmOutput.MotorModelGainVariable.DefaultVariableName = pdmOutput.PortName + ".MotorModelGain";
                    pdmOutput.MotorModelGainVariable.DefaultGroupName = DefaultGroupName;
                    

                }
            }

        }
        protected override void OnValidate(ValidationItemCollection validationItems, CancellationTokenSource cancellationTokenSource = null)
        {
            base.OnValidate(validationItems, null);
            // The module raises only a warning, and only when neither it nor any of its ports has
            // a variable mapped.
            if (NothingIsMapped(this))
                validationItems.Add(new ValidationError(Name + " has no I/O port or module variables mapped. Delete or configure the PDM"
                    , "Validation Error", ErrorLevel.Warning, this));

        }

        private static bool NothingIsMapped(PowerDistributionModule module)
        {
            // True only if the status, software-version and battery-voltage mappings are all empty
            // and no port has a mapping. All returns true on an empty port collection.
            return (string.IsNullOrEmpty(module.MappedVariable) &&
                    string.IsNullOrEmpty(module.SoftwareVersionVariable.MappedVariable) &&
                    string.IsNullOrEmpty(module.BatteryVoltageVariable.MappedVariable) &&
                    module.InputsOutputs.All(x => string.IsNullOrEmpty(x.MappedVariable)));
        }

        public override void NotifyPropertyChanged(EntityProperty entityProperty, object value, object previousValue,
            object reference = null)
        {
            base.NotifyPropertyChanged(entityProperty, value, previousValue, reference);
            // Runs after the base notification. When the type is switched to PDM24V, every output
            // is forced to current feedback and PWM command mode. The constructor also sets
            // PDM24V, but the port collection is still empty then.
            if (entityProperty == ModuleTypeProperty && value != previousValue && (PdmType)value == PdmType.PDM24V)
            {
                foreach (PdmOutput output in this.InputsOutputs.OfType<PdmOutput>())
                {
                    output.FeedbackType = PdmFeedbackType.CurrentFeedback;
                    output.MotorModelCommandMode = PdmMotorModelCommandMode.PwmCommandMode;

                    // This comparison relies on the enum's order. Any level above Amps15p0 is
                    // clamped down to it, and lower levels are kept.
                    if (output.OvercurrentShutdownLevel > PdmOvercurrentShutdownLevel.Amps15p0)
                        output.OvercurrentShutdownLevel = PdmOvercurrentShutdownLevel.Amps15p0;
                }
            }
        }

        public override void PrepareForExport(ExportPackage package, ValidationItemCollection validationitems)
        {
            // With no package, nothing is prepared, not even the base entity.
            if (package == null)
                return;

            base.PrepareForExport(package, validationitems);

            foreach (var inputOutputPortBase in InputsOutputs)
            {
                // Every port is prepared. Outputs also prepare their diagnostic-bits and feedback
                // variables and their command-mode-changed event.
                inputOutputPortBase.PrepareForExport(package, validationitems);

                if (inputOutputPortBase is PdmOutput)
                {
                    var pdmOutput = inputOutputPortBase as PdmOutput;
                    pdmOutput.DiagnosticBitsVariable.PrepareForExport(package, validationitems);
                    pdmOutput.FeedbackVariable.PrepareForExport(package, validationitems);
                    pdmOutput.CommandModeChangedEvent.PrepareForExport(package, validationitems);
                }
            }
        }

        public override void ImportItem(ExportPackage package, ExportImportItem exportItem, List<EntityBase> reprocessItems, Dictionary<string, string> nameShifts)
        {
            if (package == null)
                return;

            // Import needs the PDM application data to attach to; without it the item is dropped
            // silently before the base import runs.
            var pdmData = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Applications.FirstOrDefault(x => x.Name == ApplicationTypes.PdmApp.ToString())?.ApplicationDataEntity as PdmData;
            if (pdmData == null)
                return;

            base.ImportItem(package, exportItem, reprocessItems, nameShifts);


            // InstanceNumber is read before this module is added, so it is a zero-based index:
            // with two modules already present it becomes 2.
            InstanceNumber = pdmData.PowerDistributionModules.Count;

            // The unique name is worked out from the collection before this module joins it, and
            // it is applied only at the end.
            string uniqueName = pdmData.PowerDistributionModules.CreateUniqueName(Name);

            pdmData.PowerDistributionModules.Add(this);

            SoftwareVersionVariable.ImportItem(package, exportItem, reprocessItems, nameShifts);

            BatteryVoltageVariable.ImportItem(package, exportItem, reprocessItems, nameShifts);

            foreach (var inputOutputPortBase in InputsOutputs)
            {
                // Ports and their output sub-items are imported under the imported name. A rename
                // afterwards goes through the Name setter, which rewrites their names to the
                // unique name.
                inputOutputPortBase.ImportItem(package, exportItem, reprocessItems, nameShifts);

                var aPdmOutput = inputOutputPortBase as PdmOutput;
                if (aPdmOutput != null)
                {
                    aPdmOutput.DiagnosticBitsVariable.ImportItem(package, exportItem, reprocessItems, nameShifts);
                    aPdmOutput.FeedbackVariable.ImportItem(package, exportItem, reprocessItems, nameShifts);
                    aPdmOutput.CommandModeChangedEvent.ImportItem(package, exportItem, reprocessItems, nameShifts);
                }
            }

            if (!Equals(Name, uniqueName))
                Name = uniqueName;
        }
    }
}
