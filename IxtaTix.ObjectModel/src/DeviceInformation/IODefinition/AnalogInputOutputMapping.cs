/*
 * Models an input/output port whose selector variable chooses between a list of other I/O
 * definitions, each referenced by GUID string against the current configuration's device I/O list.
 * OnValidate checks that a mapped selector has definitions and that each referenced port it can
 * resolve has a variable. Before each non-XML serialization, PackIODefinitions turns the GUID
 * references into 4-byte indexes into the device list, and SerializationCompleted clears them
 * again, so the two hooks work as a pair. UpdateVariable keeps the selector variable's enumeration
 * list in step with the definition order and the default definition.
 */
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace IxtaTix.ObjectModel.DeviceInformation.IODefinition
{
    public class AnalogInputOutputMapping : InputOutputPortBase
    {
        public static readonly EntityClass AnalogInputOutputMappingClass = new EntityClass("AnalogInputOutputMapping");
        /// <summary>
        /// IODefinitions is kept only in the ConfigToolFormat (XML), while the packed index form below
        /// is written to the ConfigToolFormat and large device formats.
        /// </summary>
        public static readonly EntityProperty IODefinitionsProperty = new EntityProperty(200, "IODefinitions", SerializerFormats.ConfigToolFormat);
        public static readonly EntityProperty IODefinitionsPackedProperty = new EntityProperty(201, "IODefinitionsPacked",
           SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);
        /// <summary>
        /// Holds the GUID string of the default definition, which UpdateVariable compares with each
        /// MappedDefinition to set the selector's initial value; it is written only to the XML
        /// format.
        /// </summary>
        public static readonly EntityProperty DefaultDefinitionProperty = new EntityProperty(202, "DefaultDefinition", SerializerFormats.ConfigToolFormat);
        /// <summary>
        /// Both indicator mappings are written in all three formats, including the small device
        /// format that neither definition list uses.
        /// </summary>
        public static readonly VariableMappingProperty FunctionIndicatorProperty = new VariableMappingProperty(203, "FunctionIndicator") { SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat };
        public static readonly VariableMappingProperty ActionIndicatorProperty = new VariableMappingProperty(204, "ActionIndicator") { SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat };

        public VariableMappingEntityBaseSingle FunctionIndicator
        {
            get
            {
                return GetValue<VariableMappingEntityBaseSingle>(FunctionIndicatorProperty);
            }
            set
            {
                SetValue(FunctionIndicatorProperty, value);
            }
        }

        public VariableMappingEntityBaseSingle ActionIndicator
        {
            get
            {
                return GetValue<VariableMappingEntityBaseSingle>(ActionIndicatorProperty);
            }
            set
            {
                SetValue(ActionIndicatorProperty, value);
            }
        }

        /// <summary>
        /// Type.GetType with an assembly-qualified name returns null rather than throwing when the
        /// WindowsClient assembly cannot be loaded.
        /// </summary>
        public override Type UserInterfaceType
        {
            get { return Type.GetType("IxtaTix.WindowsClient.DeviceInformation.IOPanels.AnalogInputOutputMappingPanel, IxtaTix.WindowsClient"); }
        }
        public EntityCollection<InputOutputDefinitionInfo> IODefinitions
        {
            get
            {
                return GetValue<EntityCollection<InputOutputDefinitionInfo>>(IODefinitionsProperty);
            }
            set
            {
                SetValue(IODefinitionsProperty, value);
            }
        }

        public byte[] IODefinitionsPacked
        {
            get
            {
                return GetValue<byte[]>(IODefinitionsPackedProperty);
            }
            set
            {
                SetValue(IODefinitionsPackedProperty, value);
            }
        }

        public string DefaultDefinition
        {
            get
            {
                return GetValue<string>(DefaultDefinitionProperty);
            }
            set
            {
                SetValue(DefaultDefinitionProperty, value);
            }
        }

        /// <summary>
        /// Starts with an empty definition list so that validation, packing and UpdateVariable can
        /// iterate it without null checks, and gives both indicators fresh mapping objects.
        /// </summary>
        public AnalogInputOutputMapping()
        {
            IODefinitions = new EntityCollection<InputOutputDefinitionInfo>();
            DefaultInitiallyInvalid = false;
            FunctionIndicator = new VariableMappingEntityBaseSingle();
            ActionIndicator = new VariableMappingEntityBaseSingle();
        }
        /// <summary>
        /// Default selector variable name; for example, PortName "AIN1" gives "IO.AIN1.Selector".
        /// </summary>
        protected override string GenerateVariableName()
        {
            return "IO." + PortName + ".Selector";
        }
        protected override string GenerateGroupName()
        {
            return "Input Output Port Manager";
        }
        /// <summary>
        /// Reports problems by adding items instead of throwing: one error if the selector is
        /// mapped while the definition list is empty, and one for each referenced port that
        /// resolves but has no variable of its own.
        /// </summary>
        protected override void OnValidate(ValidationItemCollection validationItems, CancellationTokenSource cancellationTokenSource = null)
        {
            base.OnValidate(validationItems);
            if (!string.IsNullOrEmpty(MappedVariable) && IODefinitions.Count == 0)
            {
                validationItems.Add(new ValidationError(string.Format("Selector variable on '{0}' is mapped but there are no definitions selected.", PortName),
                    "IO Connections", ErrorLevel.Error, this));
            }
            foreach(InputOutputDefinitionInfo definitionInfo in IODefinitions)
            {
                // Each definition is looked up by GUID on every validation; a GUID absent from the
                // device list yields null and is skipped without an error.
                InputOutputPortBase ioPort = ConfigurationService.CurrentConfiguration.DeviceConfiguration.IODefinitions.FirstOrDefault(x => x.GuidAsString == definitionInfo.MappedDefinition);
                if(ioPort != null && string.IsNullOrEmpty(ioPort.MappedVariable))
                {
                    // This error is attached to the referenced port rather than to this mapping,
                    // so it points at the port that lacks a variable.
                    validationItems.Add(new ValidationError(string.Format("IO definition '{0}' on '{1}' does not have a variable selected.", ioPort.PortName, PortName),
                        "IO Definitions", ErrorLevel.Error, ioPort));
                }
            }
        }
        public override void SerializationStarted(EntityDataSerializer serializer)
        {
            // Base handling runs first, and only then is IODefinitionsPacked rebuilt from the
            // current list.
            base.SerializationStarted(serializer);
            // The packed indexes are rebuilt before every serialization other than the
            // ConfigToolFormat (XML), so they match the current IODefinitions order.
            if (serializer.Format != SerializerFormats.ConfigToolFormat)
            {
                PackIODefinitions(this);
            }
        }
        /// <summary>
        /// For each definition in list order, writes the 4-byte BitConverter form of the referenced
        /// port's position in the device I/O list. For example, definitions pointing at device
        /// ports 0, 5 and 2 give a 12-byte array, in the host's byte order.
        /// </summary>
        private static void PackIODefinitions(AnalogInputOutputMapping analogInputMapping)
        {
            EntityCollection<InputOutputPortBase> IOList = ConfigurationService.CurrentConfiguration.DeviceConfiguration.IODefinitions;
            List<byte> byteList = new List<byte>();
            foreach (InputOutputDefinitionInfo definitionInfo in analogInputMapping.IODefinitions)
            {
                // The byte stream follows the order of IODefinitions, not the order of the device
                // list; only the index values come from the device list.
                byteList.AddRange(BitConverter.GetBytes(IOList.IndexOf(IOList.FirstOrDefault(x => x.GuidAsString == definitionInfo.MappedDefinition))));
            }
            analogInputMapping.IODefinitionsPacked = byteList.ToArray();
        }
        public override void SerializationCompleted(EntityDataSerializer entityDataSerializer)
        {
            base.SerializationCompleted(entityDataSerializer);
            if (entityDataSerializer.Format != SerializerFormats.ConfigToolFormat)
            {
                // The packed bytes only live for the duration of one device format serialization and are
                // cleared afterwards.
                IODefinitionsPacked = null;
            }
        }

        /// <summary>
        /// Renumbers the mapped selector variable's enumerations so each definition's value is its
        /// position in IODefinitions, and does nothing if no variable is mapped or it is not found.
        /// For example, definitions A, B and C, with DefaultDefinition equal to B's GUID, give A=0,
        /// B=1, C=2 and InitialValue 1.
        /// </summary>
        public void UpdateVariable()
        {
            if (!string.IsNullOrEmpty(MappedVariable))
            {
                Variable variable = Variable.FindVariable(MappedVariable);
                if (variable != null)
                {
                    foreach (InputOutputDefinitionInfo definitionInfo in IODefinitions)
                    {
                        int index = IODefinitions.IndexOf(definitionInfo);
                        // An existing enumeration is matched by MappedDefinitionName and only has
                        // its value renumbered; its name and display texts are kept.
                        VariableEnumeration enumeration = variable.RealEnumerationList.Where(x => x.Name == definitionInfo.MappedDefinitionName).FirstOrDefault();
                        if (enumeration != null)
                        {
                            enumeration.Value = index;
                        }
                        else
                        {
                            // A missing enumeration is created only when the definition's GUID
                            // resolves to a device port, and it is named after that port.
                            InputOutputPortBase ioPort = ConfigurationService.CurrentConfiguration.DeviceConfiguration.IODefinitions.FirstOrDefault(x => x.GuidAsString == definitionInfo.MappedDefinition);
                            if (ioPort != null)
                            {
                                enumeration = new VariableEnumeration();
                                variable.RealEnumerationList.Add(enumeration);
                                enumeration.Value = index;
                                enumeration.Name = ioPort.PortName;
                                enumeration.DisplayValue = new Framework.StringInstanceSet();
                                // The new display set goes through VerifyLanguages before the
                                // loop, so each instance it holds afterwards is given the port
                                // name.
                                ConfigurationService.CurrentConfiguration.CultureConfiguration.VerifyLanguages(enumeration.DisplayValue);
                                foreach (Framework.StringInstance instance in enumeration.DisplayValue.StringInstances)
                                {
                                    instance.Value = ioPort.PortName;
                                }
                            }
                        }
                        //remove enumerations that do not have a defintion in the list
                        foreach (VariableEnumeration item in variable.RealEnumerationList.Where(e => !IODefinitions.Any(d => d.MappedDefinitionName == e.Name)).ToList())
                        {
                            // ToList takes a snapshot of the matches first, so removing items from
                            // RealEnumerationList does not disturb the sequence being iterated.
                            variable.RealEnumerationList.Remove(item);
                        }

                        // InitialValue changes only when this definition is the default and it has
                        // an enumeration, so a default whose port cannot be resolved leaves
                        // InitialValue as it was.
                        if (enumeration != null && definitionInfo.MappedDefinition == DefaultDefinition)
                        {
                            variable.InitialValue = enumeration.Value;
                        }
                    }
                }
            }
        }

    }
}
