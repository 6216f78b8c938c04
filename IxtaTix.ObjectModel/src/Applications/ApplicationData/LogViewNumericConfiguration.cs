/*
 * Describes one numeric log entry mapped to a variable it does not own: how to parse the value, a
 * linear scale (multiplier and offset) and a unit description. The constructor sets unsigned
 * integer parsing, an identity scale and the unit "raw". SerializationStarted rebuilds the scale
 * from the mapped variable. It resets to identity, looks the variable up and, if it is found, asks
 * the current culture configuration for a conversion that matches the variable's data type and
 * this unit description. It then copies the variable's data type into ParseDataType.
 */
using LanbeTro.Data.Proto;
using IxtaTix.ObjectModel.Programming;
using IxtaTix.ObjectModel.CultureInformation;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    public class LogViewNumericConfiguration :VariableMappingEntityBase
    {
        public readonly static EntityClass LogViewNumericInfoClass = new EntityClass("LogViewNumericInfo");

        public static readonly EntityProperty ParseDataTypeProperty = new EntityProperty(201, "ParseDataType");
        public static readonly EntityProperty MultiplierProperty = new EntityProperty(202, "Multiplier");
        public static readonly EntityProperty OffsetProperty = new EntityProperty(203, "Offset");
        /// <summary>
        /// The unit description is written only in the ConfigToolFormat (XML) and large device formats.
        /// </summary>
        public static readonly EntityProperty UnitDescriptionProperty =
          new EntityProperty(204, "UnitDescription", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);

        public int ParseDataType
        {
            get { return GetValue<int>(ParseDataTypeProperty); }
            set { SetValue(ParseDataTypeProperty, value); }
        }

        public float Multiplier
        {
            get { return GetValue<float>(MultiplierProperty); }
            set { SetValue(MultiplierProperty, value); }
        }

        public float Offset
        {
            get { return GetValue<float>(OffsetProperty); }
            set { SetValue(OffsetProperty, value); }
        }

        public string UnitDescription
        {
            get { return GetValue<string>(UnitDescriptionProperty); }
            set { SetValue(UnitDescriptionProperty, value); }
        }

        public LogViewNumericConfiguration()
        {
            OwnsVariable = false;
            DefaultInitiallyInvalid = false;
            ParseDataType = (int)VariableDataType.Uint;
            Multiplier = 1.0f;
            Offset = 0.0f;
            UnitDescription = "raw";
        }

        public override void SerializationStarted(EntityDataSerializer serializer)
        {
            base.SerializationStarted(serializer);

            // Resetting before the lookup keeps a scale from an earlier serialization from
            // surviving when the variable or the conversion is missing.
            Offset = 0.0f;
            Multiplier = 1.0f;
            var variable = Variable.FindVariable(MappedVariable);
            if (variable != null)
            {
                string unitDescription = UnitDescription;

                UnitConversion unitConversion = ConfigurationService.CurrentConfiguration.CultureConfiguration.GetUnitConversion(variable.DataType, unitDescription);
                if (unitConversion != null)
                {
                    // If the entry is read as value × Multiplier + Offset, this equals (value +
                    // PreAdd) × Multiplier + PostAdd. For example, Multiplier 2, PreAdd 3 and
                    // PostAdd 1 give Offset 7, so 5 maps to 17 either way.
                    Offset = unitConversion.Multiplier * unitConversion.PreAdd + unitConversion.PostAdd;
                    Multiplier = unitConversion.Multiplier;
                }
                // This follows the variable whether or not a conversion was found. When no
                // variable is found, the previous parse type stays.
                ParseDataType = (int)variable.DataTypeEnum;
            }

        }
    }

}
