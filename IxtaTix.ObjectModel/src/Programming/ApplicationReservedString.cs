using IxtaTix.ObjectModel.Framework;


namespace IxtaTix.ObjectModel.Programming
{
    public class ApplicationReservedString : EntityBase
    {

        public static readonly EntityClass ApplicationReservedStringClass = new EntityClass("ApplicationReservedString");


        public static readonly ReservedStringProperty ReservedStringProperty = new ReservedStringProperty(100, "ReservedString");
        public static readonly EntityProperty ReservedStringDeviceNameProperty = new EntityProperty(101, "ReservedStringDeviceName");
        public static readonly EntityProperty StringEnumerationValueProperty = new EntityProperty(102, "StringEnumerationValue");
        //This is used to index the array during streaming, it doesn't need any special formatting other than its getter/setter implement a readonly solution
        public int Ordinal
        {
            get
            { 
                int countOfKeys = -1;
                foreach (var hardwareVariable in ((ApplicationInformation)Parent).HardwareApplication.ReservedStrings)
                {
                    countOfKeys++;
                    if (hardwareVariable.Key == ReservedStringDeviceName)
                        return countOfKeys;
                }
                return -1;
            }
        }
        public string ReservedStringDeviceName
        {
            get => GetValue<string>(ReservedStringDeviceNameProperty);
            set => SetValue(ReservedStringDeviceNameProperty, value);
        }
        public string ReservedString
        {
            get => GetValue<string>(ReservedStringProperty);
            set => SetValue(ReservedStringProperty, value);
        }
        public int StringEnumerationValue
        {
            get => GetValue<int>(StringEnumerationValueProperty);
            set => SetValue(StringEnumerationValueProperty, value);
        }

        /// <summary>
        /// Reads the current configuration on each access. An unmatched GUID yields the placeholder
        /// text rather than null.
        /// </summary>
        public string ReservedStringDescription
        {
            get
            {
                //Another cross referential value that's readonly:
                //it's very dangerous because if the "parent" object
                //marks it as dirty, it may not serialize correctly
                foreach(var reservedString in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings)
                {
                    if(reservedString.GuidAsString == ReservedString)
                    {
                        return reservedString.Name;
                    }
                }

                return "(Not Mapped - Disabled)";
            }
        }
        //Special packing requirements (applications are designed to run on various platforms - they must be comparable, this requires enumeration values)
        public override void SerializationStarted(EntityDataSerializer serializer)
        {
            // The device index is stored as the enumeration value so that it is written out with
            // the entity, letting the same application be compared across platforms.
            StringEnumerationValue = Ordinal;
            // The base serialization must see the updated value.
            base.SerializationStarted(serializer); //this must occur after the "pack"
        }
    }
}
