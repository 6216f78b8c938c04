/*
 * Models one configuration variable. Its settings are stored through EntityProperty descriptors
 * via GetValue/SetValue, and persistence, data type, the invalid flag and the ordinal are packed
 * into one CombinedValues integer. Renames flow from Name to NameIdentifier to every script and
 * enumeration, and enumerations can be borrowed from another variable whose guid is in
 * SharedEnumerations. For device serializer formats the enumerations are packed into
 * EnumerationsPacked in SerializationStarted and dropped in SerializationCompleted. Ordinals come
 * from a static counter shared by all instances, and simulation and diagnostics values are tracked
 * per instance.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml.Linq;
using IxtaTix.ObjectModel.CultureInformation;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.GaugeInformation;
using IxtaTix.ObjectModel.Programming.ActivityProgramming;
using IxtaTix.ObjectModel.Framework.Utility;

namespace IxtaTix.ObjectModel.Programming
{
    public class Variable : EventMappingEntityBase, IProgrammingItem, IVariableInfo, IComparable
    {
        #region Initial Value Clipping Code

        /// <summary>
        /// Backs OrdinalInitEnabled; when true, the constructor assigns an ordinal at once instead
        /// of leaving it at -1.
        /// </summary>
        private static bool enabled;
        /// <summary>
        /// Last ordinal handed out by InitOrdinal, shared by every Variable; once it reaches
        /// short.MaxValue, InitOrdinal searches for gaps instead.
        /// </summary>
        private static short currentOrdinal;
        /// <summary>
        /// Sentinel returned by SharedEnumerationsVariableName when the shared source cannot be
        /// found; SerializationStarted treats it like "not sharing" and packs this variable's own
        /// list.
        /// </summary>
        public const string EnumerationOverride = "Not Overridden";
       
        /// <summary>
        /// A value of zero or less resets the counter to 0, so the next InitOrdinal gives 1;
        /// passing 40 makes the next one 41.
        /// </summary>
        public static void InitializeOrdinals(short initialOrdinal)
        {
            currentOrdinal = 0;
            if (initialOrdinal > 0)
            {
                currentOrdinal = initialOrdinal;
            }
        }
        
        #region Ordinal support

        public static bool OrdinalInitEnabled { get { return enabled; } set { enabled = value; } }

        #endregion

        #endregion

        #region Serialization Fields

        /// <summary>
        /// Each descriptor pairs a numeric id with a property name; the SerializerFormats flags
        /// given decide which formats carry the value.
        /// </summary>
        public static readonly EntityClass VariableClass = new EntityClass("Variable") { LegacyName = "Variable" };
        public static readonly EntityProperty NameProperty = new EntityProperty(201, "Name", SerializerFormats.ConfigToolFormat) { Label = "Name" };
        public static readonly EntityProperty DataTypeProperty = new EntityProperty(202, "DataType") { Label = "Data Type", SerializationType = SerializerFormats.ConfigToolFormat };
        public static readonly EntityProperty DescriptionProperty = new EntityProperty(206, "Description", SerializerFormats.ConfigToolFormat);
        public static readonly EntityProperty InitialValueProperty = new EntityProperty(207, "InitialValue") { Label = "Initial Value" };
        public static readonly EntityProperty SimulationMinProperty = new EntityProperty(208, "SimulationMin") { Label = "Simulation Minimum", SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat };
        public static readonly EntityProperty SimulationMaxProperty = new EntityProperty(209, "SimulationMax") { Label = "Simulation Maximum", SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat };
        public static readonly EntityProperty SimulationStepProperty = new EntityProperty(210, "SimulationStep") { Label = "Simulation Step", SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat };
        public static readonly EntityProperty OwnerProperty = new EntityProperty(211, "Owner", SerializerFormats.ConfigToolFormat);
        public static readonly EntityProperty GroupNameProperty = new EntityProperty(213, "GroupName", SerializerFormats.ConfigToolFormat) { Label = "Group Name" };
        public static readonly EntityProperty EnumerationsProperty = new EntityProperty(214, "Enumerations", SerializerFormats.ConfigToolFormat);
        /// <summary>
        /// Only filled transiently: SerializationStarted builds it for device formats and
        /// SerializationCompleted clears it again.
        /// </summary>
        public static readonly EntityProperty EnumerationsPackedProperty = new EntityProperty(215, "EnumerationsPacked", SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat);
        public static readonly ConditionalEventIdentifierProperty NameIdentifierProperty = new ConditionalEventIdentifierProperty(216, "NameIdentifier") { Label = "Name", SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat };
        public static readonly EntityProperty SharedEnumerationsProperty = new EntityProperty(218, "SharedEnumerations", SerializerFormats.ConfigToolFormat);
        public static readonly EntityProperty SupportsValidChecksProperty = new EntityProperty(219, "SupportsValidChecks", SerializerFormats.ConfigToolFormat);
        public static readonly EntityProperty ClientStartValueProperty = new EntityProperty(220, "ClientStartValue", SerializerFormats.ConfigToolFormat);
        public static readonly EntityProperty IncludeInDebugProperty = new EntityProperty(221, "IncludeInDebug", SerializerFormats.ConfigToolFormat);
        public static readonly EntityProperty CombinedValuesProperty = new EntityProperty(222, "CombinedValues");
        public static readonly EntityProperty IsTimerVariableProperty = new EntityProperty(223, "IsTimerVariable", SerializerFormats.ConfigToolFormat);
        public static readonly EntityProperty APIGroupNameProperty = new EntityProperty(224, "APIGroupName", SerializerFormats.ConfigToolFormat);
        public static readonly EntityProperty IncludeInAPIProperty = new EntityProperty(225, "IncludeInAPI", SerializerFormats.ConfigToolFormat);
        public static readonly EntityProperty TimeOutProperty = new EntityProperty(226, "TimeOut", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);

        #endregion
        
        #region Public Properties

        public bool IncludeInAPI
        {
            get { return GetValue<bool>(IncludeInAPIProperty); }
            set { SetValue(IncludeInAPIProperty, value); }
        }

        public string APIGroupName
        {
            get { return GetValue<string>(APIGroupNameProperty); }
            set { SetValue(APIGroupNameProperty, value); }
        }

        public bool IsTimerVariable
        {
            get { return GetValue<bool>(IsTimerVariableProperty); }
            set { SetValue(IsTimerVariableProperty, value); }
        }

        public bool IncludeInDebug
        {
            get { return GetValue<bool>(IncludeInDebugProperty); }
            set { SetValue(IncludeInDebugProperty, value); }
        }

        public string TypeDescription
        {
            get
            {
                return GetType().Name;
            }
        }

        /// <summary>
        /// Variables owned by a SequentialActivity are local to it, so they show a "(Local) "
        /// prefix to tell them apart from global ones.
        /// </summary>
        public override string ToString()
        {
            if (Parent is SequentialActivity)
            {
                return "(Local) " + Name;
            }
            else
            {
                return Name;
            }
        }

        #region IProgrammingItem Members

        public Image Image
        {
            get
            {
                return IxtaTix.ObjectModel.Properties.Resources.Variable;
            }
        }

        public override string Name
        {
            get { return GetValue<string>(NameProperty); }
            set
            {
                // Both old values are read before anything changes; on the very first assignment
                // Name is null, both become empty and the script rewrite below is skipped.
                string previousName = Name ?? string.Empty;
                string previousIdentifier = Name != null ? NameIdentifier : string.Empty;
                SetValue(NameProperty, value);

                // Going through the NameIdentifier setter also refreshes the name of each
                // enumeration.
                NameIdentifier = Script.CreateIdentifier(value);
                if (!string.IsNullOrEmpty(previousName))
                {
                    // Every script has "VariableIDs.<old identifier>" rewritten, so with an old
                    // identifier A and a new identifier B, VariableIDs.A becomes VariableIDs.B.
                    foreach (Script script in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Scripts)
                    {
                        // Change the name of variables used in SM code
                        script.ReplaceIdentifier("VariableIDs." + previousIdentifier, "VariableIDs." + NameIdentifier);
                    }
                }
            }
        }

        public double ClientStartValue
        {
            get { return GetValue<double>(ClientStartValueProperty); }
            set { SetValue(ClientStartValueProperty, value); }
        }

        public string NameIdentifier
        {
            get { return GetValue<String>(NameIdentifierProperty); }
            set
            {
                SetValue(NameIdentifierProperty, value);
                // Enumerations may be the list of the variable being shared from, so this can
                // refresh entries owned by that other variable.
                foreach (VariableEnumeration enumeration in Enumerations)
                {
                    enumeration.UpdateName();
                }
            }
        }

        public bool SupportsValidChecks
        {
            get { return GetValue<bool>(SupportsValidChecksProperty); }
            set
            {
                SetValue(SupportsValidChecksProperty, value);
            }
        }

        #endregion

        public string GroupName
        {
            get
            {
                // A null or empty stored group is shown as "(Not Grouped)", so this getter never
                // returns an empty string.
                String rtnVal = GetValue<string>(GroupNameProperty);
                if (string.IsNullOrEmpty(rtnVal))
                {
                    return "(Not Grouped)";
                }
                else
                {
                    return rtnVal;
                }
            }
            set
            {
                // The value is also copied into DefaultGroupName on the base class.
                DefaultGroupName = value;
                SetValue(GroupNameProperty, value);
            }
        }

        public string DataType
        {
            get
            {
                // When the variable is owned, a CAN parameter whose guid equals Owner supplies the
                // unit; if none matches, the stored value is used.
                if (Owner != null)
                {
                    foreach (IxtaTix.ObjectModel.CANbusInformation.Parameter para in ConfigurationService.CurrentConfiguration.CANConfiguration.ParametersValues)
                    {
                        if (para.GuidAsString == Owner)
                        {
                            return para.ParmUnit;
                        }
                    }
                }
                return GetValue<string>(DataTypeProperty);
            }
            set
            {
                // Only abbreviations present in the configured culture Units are kept. Null, empty
                // or unknown text is stored as "raw", so setting "xyz" with no such unit stores
                // "raw".
                if (string.IsNullOrEmpty(value))
                {
                    SetValue(DataTypeProperty, "raw");
                }
                else
                {
                    Unit unit = ConfigurationService.CurrentConfiguration.CultureConfiguration.Units.FirstOrDefault(x => x.UnitAbbr == value);
                    if (unit == null)
                    {
                        SetValue(DataTypeProperty, "raw");
                    }
                    else
                    {
                        SetValue(DataTypeProperty, value);
                    }
                }   
            }
        }

        public string Description
        {
            get { return GetValue<string>(DescriptionProperty); }
            set { SetValue(DescriptionProperty, value); }
        }

        /// <summary>
        /// The first assignment through InitialValue snapshots the value held before it into
        /// InitialValueOriginal and raises this flag, so later assignments leave the snapshot
        /// alone.
        /// </summary>
        public bool InitialValueOverride { get; set; }
        public double InitialValueOriginal { get; set; }
        public double InitialValue
        {
            get { return GetValue<double>(InitialValueProperty); }
            set
            {
                if (!InitialValueOverride)
                {
                    InitialValueOriginal = InitialValue;
                    InitialValueOverride = true;
                }
                double oldValue = InitialValue;
                SetValue(InitialValueProperty, value);
                // Only the integer parts are compared, because enumerations match on an int value:
                // 2.3 to 2.7 sends no notice, while 2.9 to 3.0 does.
                if ((int)oldValue != (int)value)
                {
                    foreach (VariableEnumeration item in Enumerations)
                    {
                        item.NotifyDefaultChanged();
                    }
                }
            }
        }
        public string InitialValueHex
        {
            get
            {
                // Only positive whole values up to uint.MaxValue are shown, as 8 uppercase hex
                // digits; 255 gives "000000FF", and zero, negatives, fractions and larger values
                // all give "00000000".
                if (InitialValue > 0 && Math.Truncate(InitialValue) == InitialValue && InitialValue <= 4294967295.0)
                {
                    return (Convert.ToUInt32(InitialValue)).ToString("X").PadLeft(8, '0');
                }
                else
                {
                    return "0".PadLeft(8, '0');
                }
            }
            set
            {
                // The text is parsed as an unsigned hex number, so "FF" sets 255; any parse
                // failure, including overflow or a "0x" prefix, sets 0.
                try
                {
                    InitialValue = uint.Parse(value,
                                               System.Globalization.NumberStyles.HexNumber);
                }
                catch
                {
                    InitialValue = 0;
                }
            }
        }
        public decimal InitialValueDec
        {
            get { return Convert.ToDecimal(InitialValue); }
            set { InitialValue = (Double)value; }
        }
        public int InitialValueInt
        {
            // The cast truncates toward zero, so 2.9 reads as 2 and -2.7 as -2.
            get { return (int)InitialValue; }
            set { InitialValue = value; }
        }

        public float SimulationMin
        {
            get { return GetValue<float>(SimulationMinProperty); }
            set { SetValue(SimulationMinProperty, value); }
        }

        public float SimulationMax
        {
            get { return GetValue<float>(SimulationMaxProperty); }
            set { SetValue(SimulationMaxProperty, value); }
        }

        public float SimulationStep
        {
            get { return GetValue<float>(SimulationStepProperty); }
            set { SetValue(SimulationStepProperty, value); }
        }

        public string Owner
        {
            get { return GetValue<string>(OwnerProperty); }
            set { SetValue(OwnerProperty, value); }
        }

        public string SharedEnumerations
        {
            get { return GetValue<string>(SharedEnumerationsProperty); }
            set { SetValue(SharedEnumerationsProperty, value); }
        }

        public string SharedEnumerationsVariableName
        {
            get
            {
                // Looks up the shared source in the global cache first, then among the parent
                // activity's local variables by guid.
                Variable variable = FindVariable(SharedEnumerations);
                if (Parent is SequentialActivity && variable == null)
                {
                    variable = ((SequentialActivity)Parent).LocalVariables.FirstOrDefault(x => x.GuidAsString == SharedEnumerations);
                }
                return variable != null ? variable.Name : EnumerationOverride;
            }
        }

        public EntityCollection<VariableEnumeration> RealEnumerationList
        {
            get
            {
                // While sharing, this returns a fresh empty collection rather than the stored
                // list, so callers see only lists this variable really owns.
                if (!string.IsNullOrEmpty(SharedEnumerations))
                {
                    return new EntityCollection<VariableEnumeration>();
                }

                return GetValue<EntityCollection<VariableEnumeration>>(EnumerationsProperty);
            }
        }

        public EntityCollection<VariableEnumeration> Enumerations
        {
            get
            {
                // The source's Enumerations getter is called in turn, so it resolves through that
                // variable's own SharedEnumerations too. The setter always writes this variable's
                // own property, even while sharing.
                Variable variable = FindVariable(SharedEnumerations);

                if (Parent is SequentialActivity && variable == null)
                {
                    variable = ((SequentialActivity)Parent).LocalVariables.FindByKey(SharedEnumerations) as Variable;
                }

                return variable == null ? GetValue<EntityCollection<VariableEnumeration>>(EnumerationsProperty) : variable.Enumerations;
            }
            set { SetValue(EnumerationsProperty, value); }
        }
   
        public byte[] EnumerationsPacked
        {
            get
            {
                // Only the global cache is consulted here, with no local-variable fallback, so a
                // local source leaves this returning this variable's own stored bytes.
                Variable variable = FindVariable(SharedEnumerations);

                return variable == null ? GetValue<byte[]>(EnumerationsPackedProperty) : variable.EnumerationsPacked;
            }
            set { SetValue(EnumerationsPackedProperty, value); }
        }
      
        public bool NameChangeEnabled
        {
            // Owned variables keep their name; renaming is only offered when Owner is empty.
            get { return string.IsNullOrEmpty(Owner); }
        }

        public bool DataTypeChangeEnabled
        {
            get
            {
                // An unowned variable can always change its type. An owned one can if its owner
                // guid is not an Application, or if any CAN device memory mapping uses this
                // variable as address, count, password or mapped variable.
                bool rtnVal = string.IsNullOrEmpty(Owner);
                if (rtnVal == false)
                {
                    if(ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Applications.Where(x => x.GuidAsString == Owner).FirstOrDefault() == null)
                        rtnVal = true;
                    foreach (var port in ConfigurationService.CurrentConfiguration.DeviceConfiguration.DevicePortInformation.CANPorts)
                    {
                        foreach (var di in port.DeviceInstances)
                        {
                            foreach (var mapping in di.DMMemoryMappings)
                            {
                                if (mapping.AddressVariable == GuidAsString || mapping.CountVariable == GuidAsString || mapping.PasswordVariable == GuidAsString)
                                    rtnVal = true;
                                foreach (var item in mapping.Variables)
                                {
                                    if (item.MappedVariable == GuidAsString)
                                        rtnVal = true;
                                }
                            }
                        }
                    }
                }
                return rtnVal;
            }
        }

        public Unit InputUnit
        {
            get
            {
                // May resolve to null when DataType names no known unit; ImportItem reports that
                // case.
                return ConfigurationService.CurrentConfiguration.CultureConfiguration.GetUnitByName(DataType);
            }
        }

        /// <summary>
        /// The dynamic value is driven by SimulationTick and SimulationReset; the static one is set
        /// by hand through StaticSimulationValue.
        /// </summary>
        public double DynamicSimulationCurrentValue { get; private set; }
        public double StaticSimulationCurrentValue { get; set; }
        public bool SimulationActive { get; set; }
        public object StaticSimulationValue
        {
            get
            {
                return SimulationActive ? StaticSimulationCurrentValue : 0;
            }
            set
            {
                StaticSimulationCurrentValue = Convert.ToDouble(value);
            }
        }
        public string SimulationValueDescription
        {
            get
            {
                string simulationValue = string.Empty;

                // The dynamic value is used while DataSimulator runs, the static one otherwise.
                // The value is truncated to int text and matched against each enumeration's Value
                // text: 3.8 gives "3", and an entry with Value 3 returns its description.
                if (DataSimulator.SimulationStarted)
                {
                    simulationValue = ((int)DynamicSimulationCurrentValue).ToString();
                }
                else
                {
                    simulationValue = ((int)StaticSimulationCurrentValue).ToString();
                }

                foreach (VariableEnumeration varEnum in Enumerations)
                {
                    if (varEnum.Value.ToString() == simulationValue)
                    {
                        return varEnum.Description;
                    }
                }
                return simulationValue;
            }
        }
        public string SimulationDataType
        {
            get
            {
                string simulationValue = string.Empty;

                if (DataSimulator.SimulationStarted)
                {
                    simulationValue = ((int)DynamicSimulationCurrentValue).ToString();
                }
                else
                {
                    simulationValue = ((int)StaticSimulationCurrentValue).ToString();
                }

                foreach (VariableEnumeration varEnum in Enumerations)
                {
                    if (varEnum.Value.ToString() == simulationValue)
                    {
                        return varEnum.Description;
                    }
                }
                // Same matching as SimulationValueDescription, but without a matching entry it
                // falls back to the unit name rather than the number.
                return DataType;
            }
        }

        #endregion

        #region Variable Details
        /// <summary>
        /// Bit layout: bits 0–1 persistence, bits 2–7 data type, bit 15 set when invalid values are
        /// not allowed, bits 16–31 the signed ordinal.
        /// </summary>
        public int CombinedValues
        {
            get { return GetValue<int>(CombinedValuesProperty); }
            set { SetValue(CombinedValuesProperty, value); }
        }
        public VariablePersistance PersistanceEnum
        {
            get { return (VariablePersistance)(CombinedValues & 0x03); }
            set
            {
                int rtnVal = CombinedValues;
                rtnVal = rtnVal & ~0x3; // clear the bits
                // The new value is ORed in without masking, so it must fit in the two low bits.
                rtnVal |= Convert.ToInt32(value);

                CombinedValues = rtnVal;
            }
        }
        public VariableDataType DataTypeEnum
        {
            // The getter masks bits 2–7 without shifting, so data type members carry their values
            // already in place (multiples of 4).
            get { return (VariableDataType)(CombinedValues & 0xFC); }
            set
            {
                int rtnVal = CombinedValues;
                rtnVal = rtnVal & ~0xFC; // clear the bits
                rtnVal |= Convert.ToInt32(value);

                CombinedValues = rtnVal;
            }
        }
        public bool AllowInvalid
        {
            // The bit is inverted: a clear bit 15 means invalid values are allowed.
            get { return (CombinedValues & 0x8000) == 0x0000; }
            set
            {
                int rtnVal = CombinedValues;
                rtnVal = rtnVal & ~0x8000; // clear the bits
                rtnVal |= (Convert.ToInt32(!value)) << 15;

                CombinedValues = rtnVal;

                // AllowInvalid and TimeOut keep each other consistent: allowing invalid values
                // with a zero timeout sets 5000, and a zero timeout turns AllowInvalid off.
                // Neither setter triggers the other again, so the pair cannot loop.
                if (value == true && TimeOut == 0)
                {
                    TimeOut = 5000;
                }
            }
        }
        public int TimeOut
        {
            get { return GetValue<int>(TimeOutProperty); }
            set
            {
                SetValue(TimeOutProperty, value);
                if (value == 0 && AllowInvalid)
                {
                    AllowInvalid = false;
                }
            }
        }

        public short Ordinal
        {
            // The arithmetic shift keeps the sign, so an ordinal of -1, stored as 0xFFFF0000 in
            // the upper half, reads back as -1.
            get { return Convert.ToInt16(CombinedValues >> 16); }
            set
            {
                int rtnVal = CombinedValues;
                // Keeps the low 16 flag bits and replaces the upper half with the ordinal.
                rtnVal = rtnVal & 0xFFFF; // clear the upper bits
                rtnVal |= value << 16;

                CombinedValues = rtnVal;
            }
        }
        public int SortKey
        {
            // Orders by data type, then AllowInvalid, then persistence, then ordinal. With
            // DataTypeEnum converting to 4, AllowInvalid false, persistence 0 and ordinal 7, the
            // key is 4<<24 + 7 = 67108871.
            get { return (Convert.ToInt32(DataTypeEnum) << 24) + (Convert.ToInt32(AllowInvalid) << 20) + (Convert.ToInt32(PersistanceEnum) << 16) + Ordinal; }
        }

        #endregion

        #region IVariableInfo Members


        #region Supporting Calculations

        /// <summary>
        /// Sign of the next SimulationTick step, +1 while rising and -1 while falling.
        /// SimulationReset does not restore it.
        /// </summary>
        private float direction = 1.0f;

        #endregion

        public Variable() 
        {
            InitialValueOverride = false;
            SimulationActive = true;
            // Goes through the DataType setter, which reads
            // ConfigurationService.CurrentConfiguration, so a configuration must exist before any
            // Variable is constructed.
            DataType = "raw"; // Default value for data type
            SimulationMax = SimulationMin = SimulationStep = 0;
            Enumerations = new EntityCollection<VariableEnumeration>();
            // -1 marks "no ordinal yet"; it must be set before InitOrdinal, which only assigns
            // when Ordinal is negative.
            Ordinal = -1;

            if (OrdinalInitEnabled) InitOrdinal();

            // Written directly rather than through NameIdentifier, so no enumeration refresh runs
            // during construction.
            SetValue(NameIdentifierProperty, string.Empty);
            this.DataTypeEnum = VariableDataType.Double;
            this.PersistanceEnum = VariablePersistance.DoNotSave;
            this.AllowInvalid = false;
            this.TimeOut = 5000;


        }

        public void InitOrdinal()
        {
            // Uses the global variable list of the current configuration as the pool searched for
            // free ordinals.
            InitOrdinal(ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables);
        }
        public void InitOrdinal(EntityCollection<Variable> variables)
        {
            if (Ordinal < 0)
            {
                // While the counter is below short.MaxValue, the next ordinal is simply counter +
                // 1. At the limit, positive ordinals are walked in ascending order to find the
                // first gap from 1: with ordinals 1, 2 and 4, x ends at 3. This branch never
                // advances the counter, so later calls keep searching for gaps.
                if (currentOrdinal == short.MaxValue)
                {
                    short x = 1;
                    foreach (Variable variable in variables.OrderBy(x => x.Ordinal))
                    {
                        if (variable.Ordinal > 0)
                        {
                            if (x != variable.Ordinal)
                            {
                                break;
                            }
                            x = (short)(x + 1);
                        }
                    }
                    Ordinal = x;
                }
                else
                {
                    Ordinal = currentOrdinal = (short)(currentOrdinal + 1);
                }
            }
        }

        public static Variable FindVariable(string guid)
        {
            // Resolves the guid through the shared entity cache, restricted to Variable.
            return FindInCache<Variable>(guid);
        }

        /// <summary>
        /// On Delete
        /// </summary>
        protected override void OnDelete()
        {
            // Each entity referencing this variable is unhooked by its kind. PLU events outputting
            // to it are removed, variable mappings are cleared, and lamp data or gauges are
            // cleared only when the reference is their own guid property. Event timers are removed
            // from their parent event.
            base.OnDelete();

            foreach (ReferencedItem reference in ConfigurationService.CurrentConfiguration.FindReferencedEntities(this))
            {
                ConfigurationEventPLU plu = reference.Entity as ConfigurationEventPLU;
                if (plu != null && plu.PLUOutputObject == this.GuidAsString)
                {
                    ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Events.Remove(plu);
                }

                VariableMappingEntityBase variableRef = reference.Entity as VariableMappingEntityBase;
                if (variableRef != null)
                {
                    variableRef.MappedVariable = string.Empty;
                }

                LampData lampData = reference.Entity as LampData;
                if (lampData != null && reference.Property == LampData.LampDataGuidProperty)
                {
                    lampData.LampDataGuid = string.Empty;
                }

                Gauge gauge = reference.Entity as Gauge;
                if (gauge != null && reference.Property == Gauge.DataGuidProperty)
                {
                    gauge.DataGuid = string.Empty;
                }

                EventTimer eventTimers = reference.Entity as EventTimer;
                if (eventTimers != null)
                {
                    ConfigurationEvent eventTimerContext = eventTimers.Parent as ConfigurationEvent;
                    if (eventTimerContext != null)
                    {
                        eventTimerContext.Timers.Remove(eventTimers);
                    }
                }
            }
        }

        public static void VerifyOwners(IEnumerable<Variable> variables)
        {
            // A null sequence is ignored; otherwise any Owner that no longer matches the guid of
            // an entity in the configuration is cleared.
            if (variables == null)
            {
                return;
            }

            IEnumerable<string> guids = ConfigurationService.CurrentConfiguration.GatherEntities().Select(
                x => x.GuidAsString);

            foreach (var variable in variables)
            {
                if (!string.IsNullOrEmpty(variable.Owner) && !guids.Contains(variable.Owner))
                {
                    variable.Owner = string.Empty;
                }
            }
        }

        internal VariableEnumeration GetCurrentEnumeration()
        {
            // Matches on the truncated initial value, falling back to the first entry; an empty
            // list yields null.
            VariableEnumeration rtnEnum = Enumerations.FirstOrDefault(x => x.Value == ((int)InitialValue));
            if (rtnEnum != null)
            {
                return rtnEnum;
            }
            else
            {
                if (Enumerations.Count > 0 && Enumerations[0] != null)
                {
                    return Enumerations[0];
                }
            }
            return null;
        }

        internal void ValidateEnumeration(ValidationItemCollection validationItems)
        {
            // Compares against the untruncated initial value, so 2.5 reports an error even when an
            // entry with Value 2 exists. A variable with no enumerations is never flagged.
            if (this.Enumerations.Count > 0 && this.Enumerations.Where(myEnum => myEnum.Value == this.InitialValue).Count() == 0)
            {
                validationItems.Add(new ValidationError("The variable \"" + this.NameIdentifier + "\" has an invalid initial value of " + this.InitialValue.ToString() + ".  Change the initial value so that it matches with a value in the enumeration list.", "Compile Validation", ErrorLevel.Error, this));
            }
        }

        protected override string GenerateEventName()
        {
            // The event name follows the code identifier, for example Speed_Changed for an
            // identifier of Speed.
            return NameIdentifier + "_Changed";
        }

        protected override string GenerateGroupName()
        {
            return GroupName;
        }

        public override void SerializationStarted(EntityDataSerializer serializer)
        {
            Arg.ValidateNotNull("serializer", serializer);
            base.SerializationStarted(serializer);

            // The config tool format stores the enumeration list itself, so no packing is needed.
            if (serializer.Format == SerializerFormats.ConfigToolFormat)
            {
                return;
            }

            // Variables that borrow enumerations skip packing and receive bytes from their source,
            // unless the source cannot be resolved.
            if (string.IsNullOrEmpty(SharedEnumerations) || SharedEnumerationsVariableName == EnumerationOverride)
            {
                if (serializer.Format == SerializerFormats.LargeDeviceFormat)
                {
                    List<byte> packedItems = new List<byte>();

                    // Entries are packed in ascending Value order so device output does not depend
                    // on the order the list was edited in.
                    packedItems.AddRange(EntityBase.PackValues(serializer, Enumerations.OrderBy(x => x.Value).ToList()));

                    EnumerationsPacked = packedItems.ToArray();
                  
                }
                else if (serializer.Format == SerializerFormats.SmallDeviceFormat)
                {
                    List<byte> packedItems = new List<byte>();
                    // Small device layout: one byte holding SupportsValidChecks, then for each
                    // enumeration in value order: its value cast to a single byte, its display
                    // value as 2 bytes, and, when valid checks are on, the variable reference
                    // bytes.
                    packedItems.AddRange(BitConverter.GetBytes(this.SupportsValidChecks));
                    foreach (VariableEnumeration item in Enumerations.OrderBy(x => x.Value))
                    {
                        // The cast keeps only the low 8 bits of the value, so 258 is written as 2.
                        packedItems.Add((byte)item.Value);
                        // The display value bytes must hold at least 4 bytes to be read as an
                        // Int32, which is then narrowed to 2 bytes in BitConverter's machine byte
                        // order.
                        packedItems.AddRange(BitConverter.GetBytes((Int16)BitConverter.ToInt32((VariableEnumeration.DisplayValueProperty.GetByteValue(serializer, item)), 0)));

                        if (this.SupportsValidChecks)
                        {
                                packedItems.AddRange(VariableMappingEntityBase.VariableProperty.GetByteValue(serializer, item));
                        }
                    }

                    EnumerationsPacked = packedItems.ToArray();
                }
                // Each global variable sharing this one's enumerations gets the same bytes in its
                // own stored property.
                foreach (Variable variable in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.Where(x => x.SharedEnumerations == GuidAsString))
                {
                    variable.EnumerationsPacked = EnumerationsPacked;
                }
            }

        }

        public override void SerializationCompleted(EntityDataSerializer entityDataSerializer)
        {
            base.SerializationCompleted(entityDataSerializer);
            if (entityDataSerializer.Format == SerializerFormats.LargeDeviceFormat || entityDataSerializer.Format == SerializerFormats.SmallDeviceFormat)
            {
                // The packed bytes are dropped after device output so the next serialization
                // rebuilds them from the current enumerations.
                EnumerationsPacked = null;
            }
        }

        public int CompareTo(object obj)
        {
            // A null or non-Variable argument leaves v null and the comparison throws.
            Variable v = obj as Variable;
            return this.SortKey.CompareTo(v.SortKey);
        }

        public override void DeserializationComplete(EntityDataSerializer entityDataSerializer, XElement element)
        {
            base.DeserializationComplete(entityDataSerializer, element);
            // Only this variable's own entries are refreshed; while sharing, RealEnumerationList
            // is empty.
            if (RealEnumerationList != null)
                foreach (var item in RealEnumerationList)
                {
                    item.UpdateName();
                }
        }

        public override void PrepareForExport(ExportPackage package, ValidationItemCollection validationitems)
        {
            // A null validation collection or package returns without running the base export or
            // adding children.
            if (validationitems == null)
            {
                return;
            }

            if (package == null)
            {
                return;
            }

            base.PrepareForExport(package, validationitems);

            // Child entities are registered in the package by this variable's guid.
            ExportEngine.AddObjectChildren(package, GuidAsString);
        }

        public override void ImportItem(ExportPackage package, ExportImportItem exportItem, List<EntityBase> reprocessItems, Dictionary<string, string> nameShifts)
        {
            if (reprocessItems == null)
            {
                return;
            }

            if (package == null)
            {
                return;
            }
            // Local variables of an activity are not imported on their own here; only global
            // variables are matched or added.
            if (Parent is Activity)
            {
                return;
            }
            // An existing global variable with the same Name absorbs the import instead of a
            // duplicate being added.
            Variable existing = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.Where(item => item.Name == this.Name).FirstOrDefault();
            if (existing == null)
            {
                // A fresh ordinal is forced so the imported value cannot clash with ordinals
                // already in the configuration.
                Ordinal = -1;
                InitOrdinal();
                ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.Add(this);
                base.ImportItem(package, exportItem, reprocessItems, nameShifts);
                if (InputUnit == null)
                {
                    package.ValidationItems.Add(new ValidationError("Variable is missing its datatype " + DataType, "Import Error", ErrorLevel.Error, this));
                }
                // Reassigning runs the DataType setter's unit check, so an unknown abbreviation
                // becomes "raw"; the error above is recorded first, so it still names the imported
                // type.
                this.DataType = this.DataType;
            }
            else
            {
                // The external key only moves to the existing variable when that variable has a
                // mapped event, and the existing one is queued for reprocessing.
                if (!string.IsNullOrEmpty(existing.MappedEvent) && !string.IsNullOrEmpty(this.ExternalKey))
                {
                    existing.ExternalKey = this.ExternalKey;
                    reprocessItems.Add(existing);
                }
                // Merged entries are reduced to one per Name, keeping the lowest Value, in order
                // of first appearance. Existing {Off=0, On=1} plus imported {On=2, Idle=3} gives
                // Off=0, On=1, Idle=3.
                existing.Enumerations.AddRange(this.Enumerations);
                var distinctEnumerations = (from x in existing.Enumerations
                                            group x by x.Name into grp
                                            select grp.OrderBy(x => x.Value).First()
                                            ).ToList();
                existing.Enumerations.Clear();
                foreach (VariableEnumeration item in distinctEnumerations)
                {
                    existing.Enumerations.Add(item);
                }
            }

            // PLU events in the package that output to this variable are redirected to the
            // existing variable when one was merged, then queued and imported.
            foreach (EntityBase second in package.SecondaryItems)
            {
                ConfigurationEventPLU pluEvent = second as ConfigurationEventPLU;
                if (pluEvent != null && pluEvent.PLUOutputObject == this.GuidAsString)
                {
                    if (existing != null)
                    {
                        pluEvent.SetPLUOutputObject(existing.GuidAsString, existing.GroupName);
                    }
                    reprocessItems.Add(pluEvent);
                    pluEvent.ImportItem(package, exportItem, reprocessItems, nameShifts);
                }
            }
        }

        internal void SimulationTick()
        {
            // The value bounces between the bounds like a triangle wave. With min 0, max 10 and
            // step 4 it goes 0, 4, 8, then 12 clamped to 10 and falling, 6, 2, then -2 clamped to
            // 0 and rising again. A step of 0 leaves the value unchanged.
            DynamicSimulationCurrentValue = DynamicSimulationCurrentValue + (direction * SimulationStep);
            if (DynamicSimulationCurrentValue > SimulationMax)
            {
                DynamicSimulationCurrentValue = SimulationMax;
                direction = -1;
            }

            if (DynamicSimulationCurrentValue < SimulationMin)
            {
                DynamicSimulationCurrentValue = SimulationMin;
                direction = 1;
            }
        }

        internal void SimulationReset()
        {
            DynamicSimulationCurrentValue = SimulationMin;
        }
 
        #endregion

        /// <summary>
        /// Null unless DiagnosticHistoryEnabled is on; turning it on again replaces any recorded
        /// history with an empty queue.
        /// </summary>
        public Queue<VariableDataValue> DiagnosticsValues { get; private set; }

        public bool DiagnosticsIsValid { get; private set; }
        public double DiagnosticsValue { get; private set; }

        public bool DiagnosticHistoryEnabled 
        {
            get
            {
                return DiagnosticsValues != null;
            }
            set
            {
                if (value)
                {
                    DiagnosticsValues = new Queue<VariableDataValue>(100);
                }
                else
                {
                    DiagnosticsValues = null;
                }

                RaiseNotifyPropertyChanged("DiagnosticHistoryEnabled");
            }
        }

        internal void PushDiagnosticsValue(bool isValid, double value)
        {
            // Listeners are notified only when the validity or the value actually changes.
            if (isValid != DiagnosticsIsValid || value != DiagnosticsValue)
            {
                DiagnosticsIsValid = isValid;
                DiagnosticsValue = value;

                RaiseNotifyPropertyChanged("DiagnosticsValue");
            }

            // Every push is recorded, repeats included. Once the count passes 99 the oldest entry
            // is dropped, so the history holds at most 99 values.
            if (DiagnosticsValues != null)
            {
                DiagnosticsValues.Enqueue(new VariableDataValue { IsValid = isValid, Value = value });
                if (DiagnosticsValues.Count > 99)
                {
                    DiagnosticsValues.Dequeue();
                }
            }
        }
    }
}
