/*
 * Describes one Modbus mapping that ties a register to a program variable. The register is given
 * by type, address, an optional bit range, a data type, scaling and data order, and the variable
 * is found by GUID in the current configuration. The setters keep type and data type compatible,
 * and the data-type setter resets scaling, so the order of assignments matters.
 * DisplayRegisterAddress (type prefix, five-digit address, bit suffix) is the common key: variable
 * names, validation messages, the conflict lookup in ValidateMappingCollection and the sort order
 * in ModbusRegisterMappingAddressComparer all use it. ModbusFullAddressProperty packs the prefix
 * and address into one int for the device serializer formats and unpacks it again on load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;
using System.Threading;

namespace IxtaTix.ObjectModel.DeviceInformation
{
    /// <summary>
    /// Represents a single Modbus register mapping entity.
    /// </summary>
    public class ModbusRegisterMapping : VariableMappingEntityBase
    {
        public static readonly EntityClass ModbusRegisterMappingClass =
            new EntityClass("ModbusRegisterMapping");

        /// <summary>
        /// The register type is serialized only in the ConfigToolFormat (XML) and large device
        /// formats.
        /// </summary>
        public static readonly EntityProperty RegisterTypeProperty =
            new EntityProperty(101, "RegisterType",
                SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);

        /// <summary>
        /// Like RegisterTypeProperty, this is restricted to the config-tool and large device
        /// formats. The small device format gets the address only through
        /// FullRegisterAddressProperty.
        /// </summary>
        public static readonly EntityProperty RegisterAddressProperty =
            new EntityProperty(104, "RegisterAddress",
                SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);

        public static readonly EntityProperty RegisterDataTypeProperty =
            new EntityProperty(105, "RegisterDataType");

        public static readonly EntityProperty ResolutionProperty =
            new EntityProperty(106, "Resolution");

        public static readonly EntityProperty OffsetProperty =
            new EntityProperty(107, "Offset");

        /// <summary>
        /// Computed property: it exists only for the large and small device formats,
        /// where type and address are packed into one int.
        /// </summary>
        public static readonly ModbusFullAddressProperty FullRegisterAddressProperty =
            new ModbusFullAddressProperty(108, "FullRegisterAddress", typeof(int));

        /// <summary>
        /// Start and end bit select a bit range inside a 16-bit register.
        /// ModbusRegisterBitNumber.All in the start bit means the whole register is mapped.
        /// </summary>
        public static readonly EntityProperty RegisterAddressStartBitProperty =
            new EntityProperty(109, "RegisterAddressStartBit");

        public static readonly EntityProperty RegisterAddressEndBitProperty =
            new EntityProperty(110, "RegisterAddressEndBit");

        public static readonly EntityProperty DataOrderProperty =
            new EntityProperty(111, "DataOrder");

        /// <summary>
        /// Pads addresses to five digits, so 12 becomes "00012". Its Length of 5 also tells
        /// ModbusFullAddressProperty.SetValue how many digits to take for the address.
        /// </summary>
        public static string AddressFormatString
        {
            get { return "00000"; }
        }

        /// <summary>
        /// Upper bound used by OnValidate. Addresses above it are reported, not rejected by the
        /// setter.
        /// </summary>
        public static int AddressMaximum
        {
            get { return 65536; }
        }

        /// <summary>
        /// Modbus register type e.g. Coil, Register, Discrete input, Input register.
        /// </summary>
        public ModbusRegisterType RegisterType
        {
            get { return GetValue<ModbusRegisterType>(RegisterTypeProperty); }
            // The value is stored before the data type is adjusted. Any change made here goes
            // through the RegisterDataType setter, which also resets Resolution to 1 and Offset to
            // 0.
            set
            {
                SetValue(RegisterTypeProperty, value);
                // Update the associated DataType to prevent incompatible modbus selections
                if (value == ModbusRegisterType.Coil || value == ModbusRegisterType.DiscreteInput)
                {
                    // The check avoids needlessly resetting scaling when the data type is already
                    // Bool.
                    if (RegisterDataType != ModbusRegisterDataType.Bool)
                    {
                        RegisterDataType = ModbusRegisterDataType.Bool;
                    }
                }
                else
                {
                    // This branch covers every type other than Coil and DiscreteInput, None
                    // included. Only a Bool data type is moved, to Short, so 32-bit and other
                    // types are kept.
                    if (RegisterDataType == ModbusRegisterDataType.Bool)
                    {
                        RegisterDataType = ModbusRegisterDataType.Short;
                    }
                }
            }
        }

        /// <summary>
        /// The prefix is the register type's numeric value as text: "4" for a type with value 4,
        /// and empty for None.
        /// </summary>
        public string RegisterPrefix
        {
            get { return GetRegisterAddressPrefix(RegisterType); }
        }

        /// <summary>
        /// Register address.
        /// </summary>
        public int RegisterAddress
        {
            get { return GetValue<int>(RegisterAddressProperty); }
            set
            {
                // The old formatted address must be read before SetValue; afterwards the getter
                // would return the new value and the text to replace would be lost.
                string valueString = RegisterAddress.ToString(AddressFormatString);
                SetValue(RegisterAddressProperty, value);
                if (OwnsVariable)
                {
                    // Replaces every occurrence of the old five-digit text in the owned variable's
                    // name. For example, "Modbus.Pump.400012" with the address going from 12 to 13
                    // becomes "Modbus.Pump.400013". Names that do not contain the old text are
                    // left unchanged.
                    VariableName = VariableName.Replace(valueString, value.ToString(AddressFormatString));
                }
            }
        }

        public string RegisterAddressStartBitDisplay
        {
            // Shows "All" for a whole-register mapping, otherwise the bit number as plain text,
            // such as "3".
            get
            {
                if (RegisterAddressStartBit == ModbusRegisterBitNumber.All)
                {
                    return "All";
                }
                return ((int)RegisterAddressStartBit).ToString();
            }
            set
            {
                // Besides "All", the text must parse as an integer, or int.Parse throws
                // FormatException. A null value is ignored. A parsed number that is not a defined
                // bit is silently dropped by the RegisterAddressStartBit setter.
                if (value == "All")
                {
                    RegisterAddressStartBit = ModbusRegisterBitNumber.All;
                }
                else if (value != null)
                {
                    RegisterAddressStartBit = (ModbusRegisterBitNumber)int.Parse(value);
                }
            }
        }

        public ModbusRegisterBitNumber RegisterAddressStartBit
        {
            get { return GetValue<ModbusRegisterBitNumber>(RegisterAddressStartBitProperty); }
            set
            {
                // An undefined enum value is ignored without error, so the previous bit stays in
                // place.
                if (Enum.IsDefined(typeof(ModbusRegisterBitNumber), value))
                {
                    SetValue(RegisterAddressStartBitProperty, value);
                }
            }
        }

        public ModbusRegisterBitNumber RegisterAddressEndBit
        {
            get { return GetValue<ModbusRegisterBitNumber>(RegisterAddressEndBitProperty); }
            set
            {
                if (Enum.IsDefined(typeof(ModbusRegisterBitNumber), value))
                {
                    SetValue(RegisterAddressEndBitProperty, value);
                }
            }
        }

        /// <summary>
        /// Builds the address shown everywhere else. Prefix "4" with address 12 gives "400012". For
        /// holding and input registers with a specific start bit a suffix is added: start 3 and end
        /// 3 give "400012:03", start 3 and end 7 give "400012:03-07". Other register types never
        /// get a suffix.
        /// </summary>
        public string DisplayRegisterAddress
        {
            get
            {
                string registerText = RegisterPrefix + RegisterAddress.ToString(AddressFormatString);
                if (RegisterType == ModbusRegisterType.HoldingRegister || RegisterType == ModbusRegisterType.InputRegister)
                {
                    if (RegisterAddressStartBit != ModbusRegisterBitNumber.All)
                    {
                        if (RegisterAddressStartBit == RegisterAddressEndBit)
                        {
                            registerText = string.Format("{0}:{1}", registerText, ((int)RegisterAddressStartBit).ToString("00"));
                        }
                        else
                        {
                            registerText = string.Format("{0}:{1}-{2}", registerText, ((int)RegisterAddressStartBit).ToString("00"), ((int)RegisterAddressEndBit).ToString("00"));
                        }
                    }
                }
                return registerText;
            }
        }

        /// <summary>
        /// The variable's data type
        /// </summary>
        public ModbusRegisterDataType RegisterDataType
        {
            // Every assignment, even of the same value, resets scaling. Callers must therefore set
            // Resolution and Offset after the data type.
            get { return GetValue<ModbusRegisterDataType>(RegisterDataTypeProperty); }
            set
            {
                SetValue(RegisterDataTypeProperty, value);
                Resolution = 1.0;
                Offset = 0.0;
            }
        }

        public string VariableName
        {
            get
            {
                // Looks up the mapped variable in the current configuration by comparing GUID
                // strings, one by one. If none matches, EmptyText is returned rather than null.
                foreach (Variable curVariable in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables)
                {
                    if (curVariable.GuidAsString == MappedVariable)
                    {
                        return curVariable.Name;
                    }
                }
                return EmptyText;
            }
            set
            {
                // Renames every variable whose GUID matches. If none matches, the assignment does
                // nothing.
                foreach (Variable curVariable in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables)
                {
                    if (curVariable.GuidAsString == MappedVariable)
                    {
                        curVariable.Name = value;
                    }
                }
            }
        }

        public string VariableUnitsAbbr
        {
            // Reads the mapped variable's DataType, which serves as its unit text. EmptyText is
            // returned when no variable matches.
            get
            {
                foreach (Variable curVariable in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables)
                {
                    if (curVariable.GuidAsString == MappedVariable)
                    {
                        return curVariable.DataType;
                    }
                }
                return EmptyText;
            }
            set
            {
                // Only a mapping that owns its variable may change the variable's units; otherwise
                // the assignment is ignored.
                if (OwnsVariable)
                {
                    foreach (Variable curVariable in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables)
                    {
                        if (curVariable.GuidAsString == MappedVariable)
                        {
                            curVariable.DataType = value;
                        }
                    }
                }
            }
        }

        public double Resolution
        {
            get { return GetValue<double>(ResolutionProperty); }
            set
            {
                SetValue(ResolutionProperty, value);
            }
        }


        public double Offset
        {
            get { return GetValue<double>(OffsetProperty); }
            set
            {
                SetValue(OffsetProperty, value);
            }
        }

        public ModbusRegisterDataOrder DataOrder
        {
            get { return GetValue<ModbusRegisterDataOrder>(DataOrderProperty); }
            set
            {
                SetValue(DataOrderProperty, value);
            }
        }

        /// <summary>
        /// Creates a new default instance of the <see cref="ModbusRegisterMapping" />.
        /// </summary>
        public ModbusRegisterMapping()
        {
            // RegisterType is assigned first because its setter reads and may change
            // RegisterDataType. The data type is then set explicitly to None, which overrides
            // whatever the type setter chose, and the scaling is set last.
            RegisterType = ModbusRegisterType.HoldingRegister;
            RegisterAddress = 0;
            RegisterDataType = ModbusRegisterDataType.None;
            MappedVariable = string.Empty;
            Resolution = 1;
            Offset = 0;
            RegisterAddressStartBit = ModbusRegisterBitNumber.All;
            RegisterAddressEndBit = ModbusRegisterBitNumber.All;
        }

        /// <summary>
        /// Creates a new instance of the <see cref="ModbusRegisterMapping" />.
        /// </summary>
        public ModbusRegisterMapping(
            ModbusRegisterType registerType,
            int registerAddress,
            ModbusRegisterDataType dataType)
            : this()
        {
            // These run after the default constructor. The data type is assigned last, so it wins
            // over the type setter's adjustment. For example, Coil with Short ends up as Short,
            // which OnValidate then reports.
            RegisterType = registerType;
            RegisterAddress = registerAddress;
            RegisterDataType = dataType;
        }

        /// <summary>
        /// Returns the Modbus register address prefix for the specified <see cref="ModbusRegisterType" />.
        /// </summary>
        /// <param name="registerType">The register type.</param>
        public static string GetRegisterAddressPrefix(ModbusRegisterType registerType)
        {
            // Example: a type with value 4 gives "4". None gives an empty prefix, so a packed full
            // address holds only the digits of the address.
            if (registerType == ModbusRegisterType.None)
                return "";
            else
                return ((int)registerType).ToString();
        }

        /// <summary>
        /// Generate a variable name based on this device's name and register address.
        /// </summary>
        protected override string GenerateVariableName()
        {
            // The device is either the direct parent or the grandparent through a
            // ModbusMappingGroup. If neither is found, the base DefaultVariableName is used.
            ModbusDevice device = Parent as ModbusDevice;
            if (device == null)
            {
                ModbusMappingGroup grp = Parent as ModbusMappingGroup;
                if (grp != null)
                    device = grp.Parent as ModbusDevice;
                if (device == null)
                    return DefaultVariableName;
            }
            string variableName = string.Empty;
            if (device != null)
            {
                // Produces names such as "Modbus.Pump.400012:03". CreateUniqueName then makes the
                // name distinct within the configuration's variables.
                variableName = string.Format("{0}.{1}.{2}", "Modbus",
                    device.Name, DisplayRegisterAddress);
                variableName = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.CreateUniqueName(variableName);
            }
            return variableName;
        }

        /// <summary>
        /// Generate a group name for the variable.
        /// </summary>
        protected override string GenerateGroupName()
        {
            // Every variable generated for a Modbus mapping is placed in this fixed group.
            return "MODBus Port Manager";
        }

        protected override void OnValidate(ValidationItemCollection validationItems, CancellationTokenSource cancellationTokenSource = null)
        {
            if (validationItems == null)
            {
                return;
            }

            // Get the information about the mapping
            string deviceName = (Parent as ModbusDevice ?? Parent.Parent as ModbusDevice).Name + ": " +
                RegisterPrefix + RegisterAddress.ToString(AddressFormatString);
            // Each check below runs on its own, so one mapping can add several errors. The device
            // part of each message comes from the parent device, or from the grandparent when the
            // mapping sits in a group.
            string categoryName = "Modbus Register Mapping";

            // If the address is less than the min, add error
            if (RegisterAddress < 1)
            {
                // The minimum shown is built from the type number, so type 4 reads "400001".
                validationItems.Add(new ValidationError(string.Format("The Modbus Register Address {0} is below the minimum value of {1}00001.",
                    deviceName, (int)RegisterType),
                    categoryName, ErrorLevel.Error, this));
            }
            // If the address is greater than the Max, add error
            if (RegisterAddress > AddressMaximum)
            {
                // Type 4 with maximum 65536 reads "465536" in the message.
                validationItems.Add(new ValidationError(string.Format("The Modbus Register Address {0} exceeds the maximum value of {1}{2}.",
                    deviceName, (int)RegisterType, AddressMaximum),
                    categoryName, ErrorLevel.Error, this));
            }

            // If the register type is Coil or Discrete input, the data type should be a bool
            if (RegisterType == ModbusRegisterType.Coil || RegisterType == ModbusRegisterType.DiscreteInput)
            {
                // This repeats the rule the RegisterType setter enforces. It catches combinations
                // created by assigning the data type afterwards, as the three-argument constructor
                // does.
                if (RegisterDataType != ModbusRegisterDataType.Bool)
                {
                    validationItems.Add(new ValidationError(string.Format("A mapping for Register Address \"{0}\" " +
                        "has an invalid Register Data Type.  The Register Data Type for Coil and Discrete "+
                        "Input mappings should be Bool.", deviceName),
                        categoryName, ErrorLevel.Error, this));
                }
            }

            // If the variable is not set, we have a problem.
            if (string.IsNullOrEmpty(VariableName))
            {
                // VariableName returns EmptyText when no variable matches the GUID, so whether
                // this fires depends on that text being empty.
                validationItems.Add(new ValidationError(string.Format("A mapping for Register Address \"{0}\" " +
                    "does not reference a valid Variable.", deviceName), categoryName, ErrorLevel.Error, this));
            }
        }

        /// <summary>
        /// Checks one device's mappings against each other in collection order. The first mapping
        /// to claim a register is kept in the lookup, and every later mapping that overlaps it gets
        /// an error. The mapping's own OnValidate checks are not repeated here, except for a
        /// missing variable.
        /// </summary>
        internal static void ValidateMappingCollection(
            ValidationItemCollection validationItems,
            ModbusDevice device,
            EntityCollection<ModbusRegisterMapping> mappings)
        {
            if (validationItems == null)
            {
                return;
            }

            // When the device has mapping groups, messages name the group of the mapping involved
            // instead of "Local Modbus Slave".
            Boolean hasGroups = device.MappingGroups.Count > 0;
            string deviceName = device.Name + ": Local Modbus Slave";
            string categoryName = hasGroups ? "Modbus Mapping Group" : "Local Modbus Slave";
            // The keys are DisplayRegisterAddress strings, plus an extra key for the second
            // register of each 32-bit mapping.
            Dictionary<string, ModbusRegisterMapping> registerLookup = new Dictionary<string, ModbusRegisterMapping>();
            foreach (ModbusRegisterMapping curMapping in mappings)
            {
                ModbusRegisterMapping mappingFound = null;
                string prefix = string.Empty;
                // Bool mappings on holding or input registers can share a register as long as
                // their bit ranges do not overlap. Every stored mapping is scanned for the same
                // prefix and address with either a whole-register start or an overlapping range.
                // Example: a stored 400012:00-07 and a new 400012:05 overlap, since 0 <= 5 and 7
                // >= 5.
                if ((curMapping.RegisterType == ModbusRegisterType.HoldingRegister || curMapping.RegisterType == ModbusRegisterType.InputRegister) &&
                    curMapping.RegisterDataType == ModbusRegisterDataType.Bool)
                {
                    mappingFound = registerLookup.Values.Cast<ModbusRegisterMapping>().Where(item =>
                        item.RegisterPrefix == curMapping.RegisterPrefix &&
                        item.RegisterAddress == curMapping.RegisterAddress &&
                        (item.RegisterAddressStartBit == ModbusRegisterBitNumber.All ||
                        (item.RegisterAddressStartBit <= curMapping.RegisterAddressEndBit &&
                        item.RegisterAddressEndBit >= curMapping.RegisterAddressStartBit))).FirstOrDefault();
                }
                else if (curMapping.RegisterDataType == ModbusRegisterDataType.Long ||
                    curMapping.RegisterDataType == ModbusRegisterDataType.ULong ||
                    curMapping.RegisterDataType == ModbusRegisterDataType.Float)
                {
                    // Long, ULong and Float take two consecutive registers. A Float at 400012 also
                    // claims "400013".
                    prefix = curMapping.RegisterPrefix + (curMapping.RegisterAddress + 1).ToString(AddressFormatString);
                }
                if (mappingFound == null)
                {
                    // An exact display-address match is checked first. The second-register key is
                    // checked only when there is no exact match.
                    if (registerLookup.ContainsKey(curMapping.DisplayRegisterAddress))
                    {
                        mappingFound = registerLookup[curMapping.DisplayRegisterAddress];
                    }
                    else if (!string.IsNullOrEmpty(prefix))
                    {
                        // This catches a 32-bit mapping whose second register is already used. For
                        // example, a 16-bit 400013 stored earlier conflicts with a Float at
                        // 400012.
                        if (registerLookup.ContainsKey(prefix))
                        {
                            mappingFound = registerLookup[prefix];
                        }
                    }
                }

                // If we found a mapping, then this one conflicts
                if (mappingFound != null)
                {
                    // Get the device name
                    if (hasGroups)
                    {
                        // The group named in the message is the one holding the earlier,
                        // conflicting mapping.
                        ModbusMappingGroup group = mappingFound.Parent as ModbusMappingGroup;
                        deviceName = device.Name + ": " + group.Name;
                    }
                    validationItems.Add(new ValidationError(string.Format("The Modbus Mapping for register {0} " +
                        "conflicts with the another mapping for register {1} on {2}.",
                        curMapping.DisplayRegisterAddress, mappingFound.DisplayRegisterAddress, deviceName),
                        categoryName, ErrorLevel.Error, curMapping));
                }
                else
                {
                    // Add it to the lookup
                    registerLookup.Add(curMapping.DisplayRegisterAddress, curMapping);
                    // A conflicting mapping was never added, so the keys added here cannot already
                    // exist: both were checked above. Storing the second-register key lets later
                    // mappings at that address be caught.
                    if (curMapping.RegisterDataType == ModbusRegisterDataType.Long ||
                        curMapping.RegisterDataType == ModbusRegisterDataType.ULong ||
                        curMapping.RegisterDataType == ModbusRegisterDataType.Float)
                    {
                        registerLookup.Add(prefix, curMapping);
                    }
                }
                // If the variable is not set, we have a problem
                if (string.IsNullOrEmpty(curMapping.MappedVariable))
                {
                    // This check looks only at whether the MappedVariable GUID is empty. Unlike
                    // OnValidate, it does not check that a variable with that GUID exists.
                    if (hasGroups)
                    {
                        ModbusMappingGroup group = curMapping.Parent as ModbusMappingGroup;
                        deviceName = device.Name + ": " + group.Name;
                    }
                    validationItems.Add(new ValidationError(string.Format("The Modbus register address \"{0}\" " +
                        "in mapping group \"{1}\" is not mapped to a variable.", curMapping.DisplayRegisterAddress, deviceName),
                        categoryName, ErrorLevel.Error, curMapping));
                }
            }
        }

        internal void ShowMappingItem(ModbusRegisterMapping modMap)
        {
        }

        #region EntityBase Overrides

        public override void PrepareForSerialization(EntityDataSerializer entityDataSerializer, CancellationTokenSource cancellationTokenSource)
        {
            if (entityDataSerializer == null)
            {
                return;
            }

            // The change is made to the live entity, not to a copy. A range such as 03-07 becomes
            // 03, so DisplayRegisterAddress shows "400012:03" after serialization.
            base.PrepareForSerialization(entityDataSerializer, cancellationTokenSource);

            // Only a 16 bit value is exported, so the end bit is made the same as the start bit
            RegisterAddressEndBit = RegisterAddressStartBit;
        }

        #endregion EntityBase Overrides

    }

    /// <summary>
    /// Orders mappings by their display address as strings. Zero-padding keeps addresses with the
    /// same prefix in numeric order, for example "400009" before "400012".
    /// </summary>
    public class ModbusRegisterMappingAddressComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            ModbusRegisterMapping xMapping = x as ModbusRegisterMapping;
            ModbusRegisterMapping yMapping = y as ModbusRegisterMapping;
            if (xMapping == null || yMapping == null)
            {
                // Arguments that are not ModbusRegisterMapping instances compare as equal.
                return 0;
            }

            if (string.Equals(xMapping.DisplayRegisterAddress, yMapping.DisplayRegisterAddress))
            {
                // A tie on the display address is broken by the start-bit text. This comparison is
                // also textual, so "10" sorts before "2".
                return string.Compare(xMapping.RegisterAddressStartBitDisplay, yMapping.RegisterAddressStartBitDisplay);
            }
            return string.Compare(xMapping.DisplayRegisterAddress, yMapping.DisplayRegisterAddress);
        }
    }

    public class ModbusFullAddressProperty : EntityProperty
    {
        public Type MappedType { get; set; }

        public ModbusFullAddressProperty(int ordinal, string propertyName, Type mappedType)
            : base(ordinal, propertyName)
        {
            MappedType = mappedType;
            // The given type also becomes PropertyType, which is what the serializer sees for this
            // computed value.
            PropertyType = mappedType;
        }

        /// <summary>
        /// Value exists only in the large and small device formats, for example type 4 and address
        /// 10 giving 400010. Other formats get null.
        /// </summary>
        public override object GetValue(EntityBase entity, EntityDataSerializer serializer)
        {
            if (serializer == null)
            {
                throw new ArgumentNullException("serializer");
            }

            // The value is produced only for the two device formats; every other format gets null,
            // so the separate type and address properties carry the data there.
            if (serializer.Format == SerializerFormats.LargeDeviceFormat ||
                serializer.Format == SerializerFormats.SmallDeviceFormat)
            {
                ModbusRegisterMapping mapping = entity as ModbusRegisterMapping;
                // The prefix and five-digit address are joined as text and parsed back as an int.
                // With a None type the result is just the address.
                return Convert.ToInt32(mapping.RegisterPrefix + mapping.RegisterAddress.ToString(ModbusRegisterMapping.AddressFormatString));
            }
            return null;
        }

        public override void SetValue(EntityBase entity, object value, EntityDataSerializer serializer)
        {
            if (serializer == null)
            {
                throw new ArgumentNullException("serializer");
            }

            if (serializer.Format == SerializerFormats.LargeDeviceFormat ||
                serializer.Format == SerializerFormats.SmallDeviceFormat)
            {
                // Only a boxed Int32 is accepted. Other value types, null, and formats other than
                // the two device formats leave the entity unchanged.
                if (value != null && value.GetType() == typeof(Int32))
                {
                    // The value is formatted to at least six digits, so address 10 with no type
                    // digit becomes "000010", which keeps the type digit in position 0.
                    string formattedValue = ((int)value).ToString("0" + ModbusRegisterMapping.AddressFormatString);
                    // The first digit becomes the register type. Setting it through the property
                    // can change RegisterDataType, and the address is assigned after it. Example:
                    // 400010 gives type 4 and address 10.
                    int registerTypeInt = Convert.ToInt32(formattedValue.Substring(0, 1));
                    (entity as ModbusRegisterMapping).RegisterType
                        = (ModbusRegisterType)Enum.ToObject(typeof(ModbusRegisterType), registerTypeInt);
                    // The next five digits become the address. The RegisterAddress setter may also
                    // rename an owned variable.
                    int registerAddressInt = Convert.ToInt32(formattedValue.Substring(1, ModbusRegisterMapping.AddressFormatString.Length));
                    (entity as ModbusRegisterMapping).RegisterAddress = registerAddressInt;
                }
            }
        }
    }
}
