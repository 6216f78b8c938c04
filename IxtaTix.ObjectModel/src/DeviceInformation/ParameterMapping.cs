/*
 * Links one CAN parameter, referenced by GUID string, to a program variable. Its parent is a
 * ParameterGroupMapping and its grandparent a DeviceInstance. When no variable exists yet,
 * CreateDefaultVariable builds one from the parameter's ranges and units, adds it to the
 * configuration and records its GUID. Also defines ParameterGroupEntityProperty, which supplies
 * ParameterGroupMapping's group fields by reading the referenced ParameterGroup at serialization
 * time.
 */
using System;
using System.Linq;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;
using IxtaTix.ObjectModel.CANbusInformation;
using System.Threading;
using System.Reflection;

namespace IxtaTix.ObjectModel.DeviceInformation
{
    /// <summary>
    /// Represents a single parameter mapping entity.
    /// </summary>
    public class ParameterMapping : VariableMappingEntityBase
    {
        public static readonly EntityClass ParameterDatabaseMappingClass =
            new EntityClass("ParameterMapping");

        /// <summary>
        /// Stores the GUID string of the mapped Parameter in the CAN configuration's parameter
        /// values.
        /// </summary>
        public static readonly EntityProperty ParameterProperty =
            new EntityProperty(101, "MappedParameter",
                SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);

        public static readonly ParameterEntityProperty StartByteProperty =
            new ParameterEntityProperty(104, "StartByte");

        public static readonly ParameterEntityProperty ByteLengthProperty =
            new ParameterEntityProperty(105, "ByteLength");

        public static readonly ParameterEntityProperty StartBitProperty =
            new ParameterEntityProperty(106, "StartBit");

        public static readonly ParameterEntityProperty BitLengthProperty =
            new ParameterEntityProperty(107, "BitLength");

        public static readonly ParameterEntityProperty OffsetProperty =
            new ParameterEntityProperty(108, "Offset");

        public static readonly ParameterEntityProperty ResolutionProperty =
            new ParameterEntityProperty(109, "Resolution");

        public static readonly ParameterEntityProperty ParmTypeProperty =
            new ParameterEntityProperty(110, "ParmType");

        public static readonly ParameterEntityProperty ParmUnitIdProperty =
            new ParameterEntityProperty(111, "ParmUnitId");

        public static readonly ParameterEntityProperty DataRangeHighProperty =
            new ParameterEntityProperty(112, "DataRangeHigh");

        public static readonly ParameterEntityProperty DataRangeLowProperty =
            new ParameterEntityProperty(113, "DataRangeLow");


        public string MappedParameter
        {
            get { return GetValue<string>(ParameterProperty); }
            set { SetValue(ParameterProperty, value); }
        }

        public string MappedParameterDescription
        {
            // Searches the parameter values for a matching GUID and returns that parameter's long
            // name. The result is empty when nothing matches, which leaves the OnValidate message
            // without a subject.
            get
            {
                foreach (Parameter curParameter in ConfigurationService.CurrentConfiguration.CANConfiguration.ParametersValues)
                {
                    if (curParameter.GuidAsString == MappedParameter)
                    {
                        return curParameter.LongName;
                    }
                }
                return string.Empty;
            }
        }

        public string ParameterGroupNumber
        {
            // Resolves the parent group's GUID to its PGN and shows it in decimal and hex, so
            // 61444 gives "61444 (0xF004)". An unmatched GUID makes FirstOrDefault return 0,
            // giving "0 (0x0)". The result is empty when the parent is not a group mapping or has
            // no group.
            get
            {
                ParameterGroupMapping parameterGroup = (Parent as ParameterGroupMapping);
                if (parameterGroup != null && !string.IsNullOrEmpty(parameterGroup.ParameterGroup))
                {
                    int pgn = ConfigurationService.CurrentConfiguration.CANConfiguration.ParameterGroups.Where(
                        n => n.GuidAsString == parameterGroup.ParameterGroup).Select(n => n.PGN).FirstOrDefault();
                    return string.Format("{0} (0x{1})", pgn, pgn.ToString("X"));
                }

                return string.Empty;
            }
        }

        public override bool RenameOnImport
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Create the default variable for this mapping.  The variable exists in the Programming
        /// configuration.
        /// </summary>
        protected override Variable CreateDefaultVariable()
        {
            // The grandparent must be a DeviceInstance; otherwise the cast yields null and the
            // overload throws ArgumentNullException.
            return CreateDefaultVariable(Parent.Parent as DeviceInstance);
        }

        private Variable CreateDefaultVariable(DeviceInstance instance)
        {
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }

            // Create a program variable
            Parameter curParameter = ConfigurationService.CurrentConfiguration.CANConfiguration.ParametersValues.Where(
                item => item.GuidAsString == this.MappedParameter).First();

            Variable variable = new Variable();
            string protocolGroupName = curParameter.IsNmeaParameter ?
                "NMEA2000" :
                "J1939";
            // A name such as "J1939.<DataID>.<LongName>", or "NMEA2000..." for NMEA parameters, is
            // made unique within the program variables. The group name is fixed for both
            // protocols.
            string newVariableName = string.Format("{0}.{1}.{2}", protocolGroupName,
                instance.DataID, curParameter.LongName);
            variable.Name = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.
                Variables.CreateUniqueName(newVariableName);
            variable.Owner = curParameter.GuidAsString;
            variable.GroupName = "J1939 Port Manager";
            variable.DataType = curParameter.ParmUnit;
            // Values may be invalid only for instances that do not transmit.
            variable.AllowInvalid = !instance.TransmitDevice;

            // Set the current and minimum values from the parameter
            variable.SimulationMin = curParameter.DataRangeLow;
            // The simulation range and step are copied from the parameter once. Later changes to
            // the parameter do not reach this variable.
            variable.SimulationMax = curParameter.DataRangeHigh;
            variable.SimulationStep = curParameter.SimulationStep;

            // Add it to the global variables collection
            ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.Add(variable);
            // Recording the GUID is what makes the inherited variable lookups find the new
            // variable. It happens only after the variable has been added to the collection.
            MappedVariable = variable.GuidAsString;
            return variable;
        }

        protected override void OnValidate(ValidationItemCollection validationItems, CancellationTokenSource cancellationTokenSource = null)
        {
            if (validationItems == null)
            {
                return;
            }

            // The base checks run first, and the error below may be added on top of them.
            base.OnValidate(validationItems, null);

            // Fires when no GUID is stored, or when a GUID is stored but the variable description
            // comes back as the empty placeholder, for example because the variable no longer
            // exists.
            if (string.IsNullOrEmpty(MappedVariable) ||
                EmptyText == VariableDescription)
            {
                validationItems.Add(new ValidationError(
                    MappedParameterDescription + " is not mapped to a variable", "J1939 Mapping",
                    ErrorLevel.System, this));
            }
        }
    }

    public class ParameterGroupEntityProperty : EntityProperty
    {
        /// <summary>
        /// Reflected accessor for the ParameterGroup property named by propertyName.
        /// </summary>
        private PropertyInfo propInfo;

        /// <summary>
        /// Serialized only in the large and small device formats. propertyName must be a public
        /// property of ParameterGroup; otherwise GetProperty returns null and reading PropertyType
        /// throws during static initialization.
        /// </summary>
        public ParameterGroupEntityProperty(int ordinal, string propertyName)
            : base(ordinal, propertyName, SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat)
        {
            propInfo = typeof(ParameterGroup).GetProperty(propertyName);
            PropertyType = propInfo.PropertyType;
        }

        /// <summary>
        /// Finds the group whose GUID equals the mapping's ParameterGroup and returns its property
        /// value. When no group matches, zero converted to the property's type is written instead,
        /// so an int field gives 0.
        /// </summary>
        public override object GetValue(EntityBase entity, EntityDataSerializer serializer)
        {
            ParameterGroupMapping mapping = entity as ParameterGroupMapping;
            ParameterGroup group = ConfigurationService.CurrentConfiguration.CANConfiguration
                .ParameterGroups.Where(item => item.GuidAsString == mapping.ParameterGroup).FirstOrDefault();
            if (group != null)
            {
                return propInfo.GetValue(group, null);
            }
            else
            {
                return Convert.ChangeType(0, PropertyType);
            }
        }

        /// <summary>
        /// Reading a device format never changes the mapping; group data comes only from the CAN
        /// configuration.
        /// </summary>
        public override void SetValue(EntityBase entity, object value, EntityDataSerializer serializer)
        {
            // No action
        }
    }
}
