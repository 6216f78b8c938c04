/*
 * Ties a device variable name to its position in the parent's hardware application variables.
 * SerializationStarted stores that position in VariableEnumerationValue before the base
 * serialization step runs, so the stored value matches the current hardware list.
 * ApplicationInformation reads the MappedVariable value of this entity when it packs variable IDs.
 */
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.HardwareDefinitions;


namespace IxtaTix.ObjectModel.Programming
{
    public class ApplicationVariable : VariableMappingEntityBase
    {
        public static readonly EntityClass ApplicationVariableClass = new EntityClass("ApplicationVariable")
        {
            LegacyName = "Application Variable"
        };

        public static readonly EntityProperty VariableDeviceNameProperty = new EntityProperty(104, "VariableDeviceName");

        public static readonly EntityProperty VariableEnumerationValueProperty = new EntityProperty(105, "VariableEnumerationValue");
        
        public string VariableDeviceName
        {
            get => GetValue<string>(VariableDeviceNameProperty);
            set => SetValue(VariableDeviceNameProperty, value);
        }

        /// <summary>
        /// For a name that is not found, this returns -1, as it does when the
        /// hardware list is empty.
        /// </summary>
        public int Ordinal
        {
            get
            {
                int countOfKeys = -1;
                // Parent must be an ApplicationInformation for the cast to succeed. Each read
                // resolves HardwareApplication through the current configuration again. For
                // example, hardware keys A, B and C with the device name B give 1.
                foreach (var hardwareVariable in ((ApplicationInformation)Parent).HardwareApplication.Variables)
                {
                    countOfKeys++;
                    if (hardwareVariable.Key == VariableDeviceName)
                        return countOfKeys;
                }
                return -1;
            }
        }
        public int VariableEnumerationValue
        {
            get => GetValue<int>(VariableEnumerationValueProperty);
            set => SetValue(VariableEnumerationValueProperty, value);
        }

        public override void SerializationStarted(EntityDataSerializer serializer)
        {
            // Copying Ordinal first means the base step sees the current position, not a value
            // left from an earlier run.
            VariableEnumerationValue = Ordinal;
            base.SerializationStarted(serializer); //this must occur after the "pack"
        }
    }
}
