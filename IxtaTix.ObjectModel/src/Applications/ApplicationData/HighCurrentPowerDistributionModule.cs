/*
 * Models a power distribution module entity whose settings live in entity properties read and
 * written through GetValue/SetValue. Besides the status variable mapping from the base class, it
 * carries two extra single mappings for software version and battery voltage. Initialize sets
 * working defaults and builds the port list, with every port name prefixed by the module name. The
 * Name setter rewrites those prefixes and the mappings' default names. After deserialization,
 * default names and port types are rebuilt from the current name and the saved port names.
 * Validation, export and import walk the same port list, and also reach into the nested mappings
 * of HighCurrentPdmOutput ports.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxtaTix.ObjectModel.DeviceInformation;
using System.Threading;
using System.Xml.Linq;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ObjectModel.Programming;
using IxtaTix.ObjectModel.Framework;


namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    public class HighCurrentPowerDistributionModule : VariableMappingEntityBase, IHasName
    {
        public static readonly EntityClass PowerDistributionModuleClass = new EntityClass("HighCurrentPowerDistributionModule");

        public static readonly EntityProperty ModuleTypeProperty
            = new EntityProperty(100, "ModuleType");

        public HCPdmType ModuleType
        {
            get
            {
                return GetValue<HCPdmType>(ModuleTypeProperty);
            }
            set
            {
                SetValue(ModuleTypeProperty, value);
            }

        }

        public static readonly EntityProperty InstanceNumberProperty
            = new EntityProperty(101, "InstanceNumber");

        public int InstanceNumber
        {
            get
            {
                return GetValue<int>(InstanceNumberProperty);
            }
            set
            {
                SetValue(InstanceNumberProperty, value);
            }
        }
        /// <summary>
        /// Name passes the ConfigTool and LargeDevice format flags, while the other properties in
        /// this class give no format argument.
        /// </summary>
        public static readonly EntityProperty NameProperty = new EntityProperty(104, "Name", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);

        public override string Name
        {
            get
            {
                return GetValue<string>(NameProperty);
            }
            set
            {
                // The old name is read before SetValue at the end, so the replacements below can
                // still find it; the stored value changes last. Example: renaming "PDM1" to "PDM2"
                // turns port "PDM1.Output03" into "PDM2.Output03", and also replaces any other
                // occurrence of "PDM1" in a port name.
                var currentname = Name;

                foreach (var port in InputsOutputs)
                    port.PortName = port.PortName.Replace(currentname, value);

                // The status default name is always reset to the same "<name>.Status" form that
                // GenerateVariableName returns. A description is rewritten only when the mapping
                // owns its variable.
                DefaultVariableName = value + ".Status";
                if (OwnsVariable)
                    VariableDescription = VariableDescription.Replace(currentname, value);

                SoftwareVersionVariable.DefaultVariableName = value + ".SoftwareVersion";
                if (SoftwareVersionVariable.OwnsVariable)
                    SoftwareVersionVariable.VariableDescription = SoftwareVersionVariable.VariableDescription.Replace(currentname, value);



                BatteryVoltageVariable.DefaultVariableName = value + ".BatteryVoltage";
                if (BatteryVoltageVariable.OwnsVariable)
                    BatteryVoltageVariable.VariableDescription = BatteryVoltageVariable.VariableDescription.Replace(currentname, value);


                SetValue(NameProperty, value);
            }
        }

        public static readonly EntityProperty SourceAddressProperty = new EntityProperty(105, "SourceAddress");
        public int SourceAddress
        {
            get
            {
                return GetValue<int>(SourceAddressProperty);
            }
            set
            {
                SetValue(SourceAddressProperty, value);
            }
        }

        public static readonly EntityProperty InputsOutputsProperty = new EntityProperty(106, "InputsOutputs");
        public EntityCollection<InputOutputPortBase> InputsOutputs
        {
            get
            {
                return GetValue<EntityCollection<InputOutputPortBase>>(InputsOutputsProperty);
            }
            private set
            {
                SetValue(InputsOutputsProperty, value);
            }
        }

        public static readonly EntityProperty CANPortProperty = new EntityProperty(107, "CANPort");
        public CanPortId CANPort
        {
            get
            {
                return GetValue<CanPortId>(CANPortProperty);
            }
            set
            {
                // Choosing CanPortId.None marks the module to be left out of binary formats, and
                // any other port clears that flag. Because the constructor sets None, a new module
                // stays excluded until a port is chosen.
                IgnoreInBinaryFormats = value == CanPortId.None ? true : false;
                SetValue(CANPortProperty, value);
            }
        }

        public static readonly EntityProperty RepetitionRateProperty = new EntityProperty(108, "RepetitionRate");
        public int RepetitionRate
        {
            get
            {
                return GetValue<int>(RepetitionRateProperty);
            }
            set
            {
                SetValue(RepetitionRateProperty, value);
            }
        }

        public static readonly EntityProperty FeedbackRateProperty = new EntityProperty(109, "FeedbackRate");
        public PdmFeedbackRate FeedbackRate
        {
            get
            {
                return GetValue<PdmFeedbackRate>(FeedbackRateProperty);
            }
            set
            {
                SetValue(FeedbackRateProperty, value);
            }
        }

        /// <summary>
        /// Import does its own renaming with CreateUniqueName at the end of ImportItem, so the base
        /// rename step is switched off here.
        /// </summary>
        public override bool RenameOnImport
        {
            get { return false; }
        }

        public static readonly VariableMappingProperty SoftwareVersionVariableProperty = new VariableMappingProperty(110, "SoftwareVersionVariable");
        public VariableMappingEntityBaseSingle SoftwareVersionVariable
        {
            get
            {
                return GetValue<VariableMappingEntityBaseSingle>(SoftwareVersionVariableProperty);
            }
            set
            {
                SetValue(SoftwareVersionVariableProperty, value);
            }
        }

        public static readonly VariableMappingProperty BatteryVoltageVariableProperty = new VariableMappingProperty(111, "BatteryVoltageVariable");
        public VariableMappingEntityBaseSingle BatteryVoltageVariable
        {
            get
            {
                return GetValue<VariableMappingEntityBaseSingle>(BatteryVoltageVariableProperty);
            }
            set
            {
                SetValue(BatteryVoltageVariableProperty, value);
            }
        }

        /// <summary>
        /// The port list starts empty and is filled only by Initialize. Setting ModuleType here to
        /// HCPDM12V triggers NotifyPropertyChanged, but with no ports yet it changes nothing.
        /// </summary>
        public HighCurrentPowerDistributionModule()
        {
            InputsOutputs = new EntityCollection<InputOutputPortBase>();
            CANPort = CanPortId.None;
            FeedbackRate = PdmFeedbackRate.Milliseconds10;
            SoftwareVersionVariable = new VariableMappingEntityBaseSingle();
            BatteryVoltageVariable = new VariableMappingEntityBaseSingle();
            ModuleType = HCPdmType.HCPDM12V;
        }

        /// <summary>
        /// Initialize is meant for a freshly constructed module. It appends 6 analog inputs, 8
        /// outputs and 2 high-side outputs without clearing the list, so a second call adds another
        /// 16 ports. Port ids restart at 1 for each kind (1–6, 1–8, 1–2), so an id is unique only
        /// within one kind. The D2 format pads numbers to two digits, so the third output of "PDM1"
        /// is "PDM1.Output03".
        /// </summary>
        public void Initialize(string pdmName)
        {
            // Name is set first because the default names built below read it back.
            Name = pdmName;

            CANPort = CanPortId.CANPort1;
            SourceAddress = 40;
            RepetitionRate = 10;
            SoftwareVersionVariable.DefaultVariableName = Name + ".SoftwareVersion";
            SoftwareVersionVariable.DefaultGroupName = GenerateGroupName();
            // DefaultGroupName is assigned before the port loops, which copy it into every port.
            DefaultVariableName = GenerateVariableName();
            DefaultGroupName = GenerateGroupName();

            BatteryVoltageVariable.DefaultVariableName = Name + ".BatteryVoltage";
            BatteryVoltageVariable.DefaultGroupName = GenerateGroupName();
            BatteryVoltageVariable.DefaultDataType = "V";


            var portIndex = 1;
            for (int i = 1; i <= 6; i++)
            {
                InputsOutputs.Add(new HighCurrentPdmInput()
                {
                    PortType = InputOutputPortType.AnalogIn,
                    PortName = $"{pdmName}.AnalogInput{i:D2}",
                    PortId = portIndex,
                    DefaultGroupName = DefaultGroupName
                });
                portIndex++;
            }


            for (int i = 1; i <= 8; i++)
            {
                // Output ports take their group and name through the constructor; only type and id
                // come from the initializer.
                InputsOutputs.Add(new HighCurrentPdmOutput(DefaultGroupName, $"{pdmName}.Output{i:D2}")
                {
                    PortType = InputOutputPortType.AnalogOut,
                    PortId = i
                });
            }



            for (int i = 1; i <= 2; i++)
            {
                InputsOutputs.Add(new HighCurrentPdmHighSideOutput()
                {
                    PortType = InputOutputPortType.HighSideOutput,
                    PortName = $"{pdmName}.HighSideOutput{i:D2}",
                    PortId = i,
                    DefaultGroupName = DefaultGroupName
                });
            }

        }

        protected override string GenerateGroupName()
        {
            return "IX3212 (PDM) Manager";
        }


        protected override string GenerateVariableName()
        {
            return $"{Name}.Status";
        }


        /// <summary>
        /// Stored default names are not kept. They are regenerated from the current Name, so they
        /// always follow the "&lt;name&gt;.&lt;suffix&gt;" form.
        /// </summary>
        public override void DeserializationComplete(EntityDataSerializer entityDataSerializer, XElement element)
        {
            base.DeserializationComplete(entityDataSerializer, element);

            DefaultVariableName = GenerateVariableName();
            // The group name is set before the loop because each output's nested mappings copy it.
            DefaultGroupName = GenerateGroupName();
            SoftwareVersionVariable.DefaultVariableName = Name + ".SoftwareVersion";
            SoftwareVersionVariable.DefaultGroupName = GenerateGroupName();

            BatteryVoltageVariable.DefaultVariableName = Name + ".BatteryVoltage";
            BatteryVoltageVariable.DefaultGroupName = GenerateGroupName();

            // Port types are recovered from the port names. "DigitalIn" is tested before
            // "AnalogIn". Any other HighCurrentPdmOutput becomes AnalogOut and gets its nested
            // default names from the port name, e.g. "PDM1.Output03.Feedback". High-side outputs
            // match no branch and keep their stored type.
            foreach (var port in InputsOutputs)
            {
                if (port.PortName.Contains("DigitalIn"))
                    port.PortType = InputOutputPortType.DigitalIn;

                else if (port.PortName.Contains("AnalogIn"))
                    (port as HighCurrentPdmInput).PortType = InputOutputPortType.AnalogIn;

                else if (port is HighCurrentPdmOutput)
                {
                    var outputPortl = port as HighCurrentPdmOutput;

                    outputPortl.PortType = InputOutputPortType.AnalogOut;
                    outputPortl.FeedbackVariable.DefaultVariableName = outputPortl.PortName + ".Feedback";
                    outputPortl.FeedbackVariable.DefaultGroupName = DefaultGroupName;
                    outputPortl.DiagnosticBitsVariable.DefaultVariableName = outputPortl.PortName + ".DiagnosticBits";
                    outputPortl.DiagnosticBitsVariable.DefaultGroupName = DefaultGroupName;
                    outputPortl.CommandModeChangedEvent.DefaultEventName = outputPortl.PortName + ".CommandModeChanged";
                    outputPortl.CommandModeChangedEvent.DefaultGroupName = DefaultGroupName;

                    outputPortl.PositionOverrideVariable.DefaultVariableName = $"{outputPortl.PortName}.PositionOverride";
                    outputPortl.PositionOverrideVariable.DefaultGroupName = DefaultGroupName;
                    outputPortl.PositionHysteresisVariable.DefaultVariableName = $"{outputPortl.PortName}.PositionHysteresis";
                    outputPortl.PositionHysteresisVariable.DefaultGroupName = DefaultGroupName;
                    outputPortl.MotorModelStalledResistanceVariable.DefaultVariableName = $"{outputPortl.PortName}.MotorModelStalledResistance";
                    outputPortl.MotorModelStalledResistanceVariable.DefaultGroupName = DefaultGroupName;
                    outputPortl.MotorModelGainVariable.DefaultVariableName = $"{outputPortl.PortName}.MotorModelGain";
                    outputPortl.MotorModelGainVariable.DefaultGroupName = DefaultGroupName;
                }


            }
        }

        /// <summary>
        /// Any module with nothing mapped is reported as a fatal error naming the module.
        /// </summary>
        protected override void OnValidate(ValidationItemCollection validationItems, CancellationTokenSource cancellationTokenSource = null)
        {
            base.OnValidate(validationItems);

            if (NothingIsMapped(this))
                validationItems.Add(new ValidationError($"{Name} has no I/O port or module variables mapped. Delete or configure the PDM", "Validation Error", ErrorLevel.Fatal, this));
        }

        /// <summary>
        /// This returns true only when the status, software version and battery voltage mappings
        /// and every port have an empty MappedVariable. With an empty port list, All is true, so
        /// only the three module mappings decide. Output ports' nested feedback and diagnostic
        /// mappings are not checked here.
        /// </summary>
        static bool NothingIsMapped(HighCurrentPowerDistributionModule module)
        {
            return string.IsNullOrEmpty(module.MappedVariable)
                && string.IsNullOrEmpty(module.SoftwareVersionVariable.MappedVariable)
                && string.IsNullOrEmpty(module.BatteryVoltageVariable.MappedVariable)
                && module.InputsOutputs.All(x => string.IsNullOrEmpty(x.MappedVariable));
        }

        /// <summary>
        /// When ModuleType changes to HCPDM12V, every output port is forced to current feedback and
        /// PWM command mode. Other module types leave the ports as they are.
        /// </summary>
        public override void NotifyPropertyChanged(EntityProperty entityProperty, object value, object previousValue, object reference = null)
        {
            base.NotifyPropertyChanged(entityProperty, value, previousValue, reference);
            if (entityProperty == ModuleTypeProperty && value != previousValue)
            {
                if ((HCPdmType)value == HCPdmType.HCPDM12V)
                {
                    foreach (var port in InputsOutputs.OfType<HighCurrentPdmOutput>())
                    {
                        port.FeedbackType = PdmFeedbackType.CurrentFeedback;
                        port.MotorModelCommandMode = PdmMotorModelCommandMode.PwmCommandMode;
                    }
                }
            }
        }

        /// <summary>
        /// A null package exports nothing, not even the base entity. For output ports, the
        /// diagnostic bits, feedback variable and command-mode event are exported after the port
        /// itself.
        /// </summary>
        public override void PrepareForExport(ExportPackage package, ValidationItemCollection validationitems)
        {
            if (package == null)
                return;

            base.PrepareForExport(package, validationitems);

            foreach (var port in InputsOutputs)
            {
                port.PrepareForExport(package, validationitems);
                if (port is HighCurrentPdmOutput)
                {
                    var outputPortl = port as HighCurrentPdmOutput;
                    outputPortl.DiagnosticBitsVariable.PrepareForExport(package, validationitems);
                    outputPortl.FeedbackVariable.PrepareForExport(package, validationitems);
                    outputPortl.CommandModeChangedEvent.PrepareForExport(package, validationitems);

                }
            }
        }

        /// <summary>
        /// The module joins the HighCurrentPdmApp application data of the current configuration. If
        /// that application or its data is missing, it returns before the base import and the
        /// module is never added.
        /// </summary>
        public override void ImportItem(ExportPackage package, ExportImportItem exportItem, List<EntityBase> reprocessItems, Dictionary<string, string> nameShifts)
        {
            if (package == null)
                return;

            var configuration = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Applications.FirstOrDefault(x => x.Name == ApplicationTypes.HighCurrentPdmApp.ToString())?.ApplicationDataEntity as HighCurrentPdmData;

            if (configuration is null)
                return;

            base.ImportItem(package, exportItem, reprocessItems, nameShifts);
            // InstanceNumber is the list count before this module is added, so numbering is
            // zero-based: importing into an empty list gives 0.
            InstanceNumber = configuration.HighCurrentPowerDistributionModules.Count;

            // The unique name is computed before Add, so the module is not compared against
            // itself.
            var name = configuration.HighCurrentPowerDistributionModules.CreateUniqueName(Name);

            configuration.HighCurrentPowerDistributionModules.Add(this);

            SoftwareVersionVariable.ImportItem(package, exportItem, reprocessItems, nameShifts);
           
            BatteryVoltageVariable.ImportItem(package, exportItem, reprocessItems, nameShifts);

            // For output ports, the same three nested items as in PrepareForExport are imported
            // after the port.
            foreach (var port in InputsOutputs)
            {
                port.ImportItem(package, exportItem, reprocessItems, nameShifts);
                var outputPortl = port as HighCurrentPdmOutput;
                if (outputPortl != null)
                {
                    outputPortl.DiagnosticBitsVariable.ImportItem(package, exportItem, reprocessItems, nameShifts);
                    outputPortl.FeedbackVariable.ImportItem(package, exportItem, reprocessItems, nameShifts);
                    outputPortl.CommandModeChangedEvent.ImportItem(package, exportItem, reprocessItems, nameShifts);
                }

            }

            // The rename runs last, after all ports are imported, so the Name setter rewrites the
            // imported port names and descriptions to the new prefix. It is skipped when the name
            // is unchanged.
            if (!String.Equals(Name, name))
                Name = name;

        }
    }
}
