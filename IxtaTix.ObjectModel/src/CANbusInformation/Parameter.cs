/*
 * Describes one CAN bus signal inside a parameter group: where its bits sit in the message, its
 * value ranges, simulation settings, unit and scaling. Values live in the entity property system.
 * Several accessors add rules: ByteLength and BitLength clear each other, ParmType and ParmUnit
 * fill in defaults when read, and ParmUnit rejects unknown units. Validate and OnValidate check
 * for duplicate PGN and SPN pairs, a missing length, inverted ranges and packet size limits.
 * OnDelete strips device mappings that point at the parameter. Much of this reads
 * ConfigurationService.CurrentConfiguration, so a current configuration must be loaded first.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Xml.Serialization;
using IxtaTix.ObjectModel.Framework;


namespace IxtaTix.ObjectModel.CANbusInformation
{
    public class Parameter : EntityBase, IComparable, IHasName
    {
        public static readonly EntityClass ParameterClass = new EntityClass("Parameter")
                                                              {
                                                                  LegacyName = "PV750 J1939 Measured Value Parameter"
                                                              };

        #region Entity Properties

        public static readonly EntityProperty LongNameProperty =
            new EntityProperty(101, "LongName");

        public static readonly EntityProperty SpnProperty =
            new EntityProperty(103, "SPN");

        public static readonly EntityProperty ParmTypeProperty =
            new EntityProperty(104, "ParmType");

        public static readonly EntityProperty StartByteProperty =
            new EntityProperty(105, "StartByte");

        public static readonly EntityProperty ByteLengthProperty =
            new EntityProperty(106, "ByteLength");

        public static readonly EntityProperty StartBitProperty =
            new EntityProperty(107, "StartBit");

        public static readonly EntityProperty BitLengthProperty =
            new EntityProperty(108, "BitLength");

        public static readonly EntityProperty DataPageProperty =
            new EntityProperty(109, "DataPage");

        public static readonly EntityProperty DataRangeHighProperty =
            new EntityProperty(110, "DataRangeHigh");

        public static readonly EntityProperty DataRangeLowProperty =
            new EntityProperty(111, "DataRangeLow");

        public static readonly EntityProperty SimRangeHighProperty =
            new EntityProperty(112, "SimRangeHigh");

        public static readonly EntityProperty SimRangeLowProperty =
            new EntityProperty(113, "SimRangeLow");

        public static readonly EntityProperty SimulationStepProperty =
            new EntityProperty(114, "SimulationStep");

        public static readonly EntityProperty DataSmoothingProperty =
            new EntityProperty(115, "DataSmoothing");

        public static readonly EntityProperty ParmUnitProperty =
            new EntityProperty(116, "ParmUnit");

        public static readonly EntityProperty RepetitionRateProperty =
            new EntityProperty(117, "RepetitionRate");

        public static readonly EntityProperty
            ResolutionProperty = new EntityProperty(118, "Resolution");

        public static readonly EntityProperty
            OffsetProperty = new EntityProperty(119, "Offset");

        #endregion

        #region Public Properties

        public string LongName
        {
            get { return GetValue<string>(LongNameProperty); }

            set
            {
                SetValue(LongNameProperty, value);
            }
        }


        /// <summary>
        /// Property added to facilitate IHasName. Maps to existing LongName property.
        /// </summary>
        public string Name
        {
            get { return LongName; }
            set { LongName = value; }
        }


        public int PgnNumber
        {
            // Casts Parent directly, so it expects the parameter to sit inside a ParameterGroup.
            // IsNmeaParameter and ParameterGroup use an as-cast instead.
            get { return ((ParameterGroup) Parent).PGN; }
        }


        public int SPN
        {
            get { return GetValue<int>(SpnProperty); }

            set
            {
                SetValue(SpnProperty, value);
            }
        }


        public string ParmType
        {
            get
            {
                // An empty stored type is replaced on first read, with "unsigned" for parameters
                // in an NMEA group and "measured" otherwise. The default is written back, so later
                // reads return it from storage.
                if (string.IsNullOrEmpty(GetValue<string>(ParmTypeProperty)))
                {
                    if (IsNmeaParameter)
                    {
                        SetValue(ParmTypeProperty, "unsigned");
                    }
                    else
                    {
                        SetValue(ParmTypeProperty, "measured");
                    }
                }

                return GetValue<string>(ParmTypeProperty);
            }

            set
            {
                SetValue(ParmTypeProperty, value);
            }
        }

        /// <summary>
        /// A plain auto-property that does not go through GetValue and SetValue like the other
        /// properties.
        /// </summary>
        public string SwitchParmType { get; set; }


        public int StartByte
        {
            get { return GetValue<int>(StartByteProperty); }

            set
            {
                SetValue(StartByteProperty, value);
            }
        }


        public int ByteLength
        {
            get { return GetValue<int>(ByteLengthProperty); }

            set
            {
                SetValue(ByteLengthProperty, value);
                // Keeps ByteLength and BitLength mutually exclusive: a positive byte length zeroes
                // the bit length. Setting 0 here leaves BitLength alone, and the nested BitLength
                // = 0 does not loop back because its value is not positive.
                if (value > 0)
                {
                    BitLength = 0;
                }
            }
        }


        public int StartBit
        {
            get { return GetValue<int>(StartBitProperty); }

            set
            {
                SetValue(StartBitProperty, value);
            }
        }


        public int BitLength
        {
            get { return GetValue<int>(BitLengthProperty); }

            set
            {
                SetValue(BitLengthProperty, value);
                // Mirror of the ByteLength rule. For example, ByteLength 2 followed by BitLength 3
                // leaves BitLength at 3 and ByteLength at 0.
                if (value > 0)
                {
                    ByteLength = 0;
                }
            }
        }


        public bool DataPage
        {
            get { return GetValue<bool>(DataPageProperty); }

            set
            {
                SetValue(DataPageProperty, value);
            }
        }


        public float DataRangeHigh
        {
            get { return GetValue<float>(DataRangeHighProperty); }
            set { SetValue(DataRangeHighProperty, value); }
        }


        public float DataRangeLow
        {
            get { return GetValue<float>(DataRangeLowProperty); }

            set
            {
                SetValue(DataRangeLowProperty, value);
            }
        }

        public float SimRangeHigh
        {
            get { return GetValue<float>(SimRangeHighProperty); }

            set
            {
                SetValue(SimRangeHighProperty, value);
            }
        }


        public float SimRangeLow
        {
            get { return GetValue<float>(SimRangeLowProperty); }

            set
            {
                SetValue(SimRangeLowProperty, value);
            }
        }

        public float SimulationStep
        {
            get { return GetValue<float>(SimulationStepProperty); }

            set
            {
                SetValue(SimulationStepProperty, value);
            }
        }


        public bool DataSmoothing
        {
            get { return GetValue<bool>(DataSmoothingProperty); }

            set
            {
                SetValue(DataSmoothingProperty, value);
            }
        }


        public string ParmUnit
        {
            get
            {
                // Reading an empty unit stores "raw" and returns it, so an unset unit reads back
                // as raw.
                if (String.IsNullOrEmpty(GetValue<string>(ParmUnitProperty)))
                {
                    SetValue(ParmUnitProperty, "raw");
                }
                return GetValue<string>(ParmUnitProperty);
            }

            set
            {
                // Empty input becomes "raw", and so does any value that matches no UnitAbbr in the
                // current culture units. The match is exact and case-sensitive.
                if (String.IsNullOrEmpty(value))
                {
                    SetValue(ParmUnitProperty, "raw");
                    return;
                }
                //check to ensure the unit insertion is found
                if (
                    ConfigurationService.CurrentConfiguration.CultureConfiguration.Units.FirstOrDefault(
                        x => x.UnitAbbr == value) == null)
                {
                    SetValue(ParmUnitProperty, "raw");
                }
                else
                {
                    SetValue(ParmUnitProperty, value);
                }
            }
        }


        public string ParmUnitId
        {
            get
            {
                // Returns "0" when InputUnit finds no unit for ParmUnit, and otherwise the unit's
                // ID as text.
                return InputUnit != null ? InputUnit.UnitID.ToString() : "0";
            }
        }

        public string ParmDataID
        {
            get { return LongName; }
        }


        public int RepetitionRate
        {
            get { return GetValue<int>(RepetitionRateProperty); }

            set
            {
                SetValue(RepetitionRateProperty, value);
            }
        }


        public float Resolution
        {
            get { return GetValue<float>(ResolutionProperty); }

            set { SetValue(ResolutionProperty, value); }
        }


        public float Offset
        {
            get { return GetValue<float>(OffsetProperty); }

            set { SetValue(OffsetProperty, value); }
        }


        public bool IsNmeaParameter
        {
            get
            {
                // A parameter without a group parent counts as non-NMEA.
                if (ParameterGroup == null) return false;
                return ParameterGroup.IsNMEAParameter;
            }
        }

        public ParameterGroup ParameterGroup
        {
            get { return Parent as ParameterGroup; }
        }

        #endregion

        #region IComparable

        public int CompareTo(object obj)
        {
            Parameter item = (Parameter) obj;
            // Parameters compare equal when both PGN and SPN match. PGN decides first, and SPN
            // only breaks ties. Validate relies on a zero result to find duplicates.
            return obj == null ? 1 : item.PgnNumber == PgnNumber ? item.SPN.CompareTo(SPN) : item.PgnNumber.CompareTo(PgnNumber);
        }
        #endregion
        #region IObjectDescription
        public string ObjectDescription
        {
            // Gives the location text used as the source of the errors Validate produces.
            get { return "Parameter PGN = " + PgnNumber + " Byte = " + StartByte + " Bit = " + StartBit; }
        }
        #endregion
        #region IValidateable

        public List<ValidationError> Validate()
        {
            List<ValidationError> errorList = new List<ValidationError>();
            // Every match other than the parameter itself is reported, one error per duplicate.
            bool firstDuplicateFlag = true;

            // Duplicates are searched across every parameter in the current configuration, not
            // only the same group. The Guid check keeps the parameter from matching itself.
            foreach (Parameter parameter in ConfigurationService.CurrentConfiguration.CANConfiguration.ParametersValues)
            {
                if ((this.CompareTo(parameter) == 0) && (this.Guid != parameter.Guid))
                {
                    if (!firstDuplicateFlag)
                    {
                        firstDuplicateFlag = true;
                    }
                    else
                    {
                        errorList.Add(new ValidationError("Duplicate Parameter Found", ObjectDescription, ErrorLevel.Error));
                    }
                }
            }

            // Setting ByteLength above 0 clears BitLength. A parameter sized in bytes is therefore
            // accepted when its ByteLength is set.
            if (BitLength == 0 && ByteLength == 0)
            {
                // The message speaks of bit length, but it fires only when both lengths are zero.
                errorList.Add(new ValidationError("A parameter was found with a bit length of 0", ObjectDescription, ErrorLevel.Error));
            }

            // The 0.000001 tolerance lets a high value slightly below the low one pass. For
            // example, high 10 and low 10.0000005 give 10 < 9.9999995, which is false, so no error
            // is raised.
            if (this.DataRangeHigh < this.DataRangeLow - 0.000001)
            {
                errorList.Add(new ValidationError("A parameter was found with an invalid high or low value", ObjectDescription, ErrorLevel.Error));
            }
            return errorList;
        }

        public Framework.Unit InputUnit
        {
            get
            {
                // Looks the unit up by the ParmUnit text, whose getter may first store "raw".
                return ConfigurationService.CurrentConfiguration.CultureConfiguration.GetUnitByName(ParmUnit);
            }
        }
        #endregion



        protected override void OnDelete()
        {
            base.OnDelete();

            // Walks every CAN port, device instance and group mapping. The ToArray snapshots let
            // items be removed from the underlying collections during the loops.
            foreach (var canPort in ConfigurationService.CurrentConfiguration.DeviceConfiguration.DevicePortInformation.CANPorts)
            {
                foreach (var device in canPort.DeviceInstances)
                {
                    foreach (var paramMapping in device.ParameterGroupMappings.ToArray())
                    {
                        foreach (var subParamMapping in paramMapping.ParameterMappings.ToArray())
                        {
                            if (subParamMapping.MappedParameter == this.GuidAsString)
                            {
                                paramMapping.ParameterMappings.Remove(subParamMapping);
                                // A group mapping left with no parameter mappings is removed from
                                // the device as well.
                                if (paramMapping.ParameterMappings.Count == 0)
                                {
                                    device.ParameterGroupMappings.Remove(paramMapping);
                                }
                            }
                        }
                    }
                }
            }
        }

        protected override void OnValidate(ValidationItemCollection validationItems, System.Threading.CancellationTokenSource cancellationTokenSource = null)
        {
            // A null collection is ignored here, whereas CANConfiguration throws on it.
            if (validationItems == null) return;
            base.OnValidate(validationItems, null);

            // Fast-packet NMEA parameters must end within 223 bytes, and all others within 1785.
            // The end is StartByte + ByteLength, so StartByte 220 with ByteLength 4 gives 224 and
            // fails the fast-packet limit. A parameter sized in bits has ByteLength 0, so only its
            // StartByte counts.
            if (this.ParameterGroup.FastPkt && this.IsNmeaParameter)
            {
                if (this.StartByte + this.ByteLength > 223)
                {
                    validationItems.Add(new ValidationError(this.LongName + " - Fast Packet length must not exceed 223 bytes", "Parameter", ErrorLevel.Error, this));
                }
            }
            else if (this.StartByte + this.ByteLength > 1785)
            {
                validationItems.Add(new ValidationError(this.LongName + " - Multi-Packet length must not exceed 1785 bytes", "Parameter", ErrorLevel.Error, this));
            }
        }
    }
}
