/*
 * Describes one variable mapped into a free-form CAN message payload. Its values are a bit range
 * (StartBit to EndBit), a byte-order flag, a selector id, and a resolution and offset, each stored
 * through the entity property system under the static EntityProperty keys. OnValidate checks the
 * bit range against byte boundaries, a 32-bit width limit and the DataLength of the grandparent
 * FreeFormCanMessage. DeserializationComplete restores a loaded Resolution of 0 to the constructor
 * default of 1.
 */
using System.Xml.Linq;
using IxtaTix.ObjectModel.Programming;
using System.Threading;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.DeviceInformation
{
    public class FreeFormCanMapItem : VariableMappingEntityBase
    {
        public static readonly EntityClass FreeFormCanMapItemClass =
            new EntityClass("FreeFormCanMapItem")
            {
                LegacyName = "FreeFormDataMapItem"
            };

        /// <summary>
        /// Property ids 104 to 109 key each stored value; only SelectorID also carries the
        /// ConfigToolFormat serializer flag.
        /// </summary>
        public static readonly EntityProperty StartBitProperty =
            new EntityProperty(104, "StartBit");

        public static readonly EntityProperty EndBitProperty =
            new EntityProperty(105, "EndBit");

        public static readonly EntityProperty SelectorIDProperty =
            new EntityProperty(106, "SelectorID", SerializerFormats.ConfigToolFormat);

        public static readonly EntityProperty BigEndianProperty =
            new EntityProperty(107, "BigEndian");

        public static readonly EntityProperty ResolutionProperty =
           new EntityProperty(108, "Resolution");

        public static readonly EntityProperty OffsetProperty =
            new EntityProperty(109, "Offset");

        /// <summary>
        /// New items start with Resolution 1 and Offset 0; DeserializationComplete applies the same
        /// Resolution default to loaded items holding 0.
        /// </summary>
        public FreeFormCanMapItem()
        {
            Resolution = 1.0;
            Offset = 0;
        }

        /// <summary>
        /// Each broken rule appends its own error and checking continues, so one item can add
        /// several errors; a null collection skips every check, the base ones included.
        /// </summary>
        protected override void OnValidate(ValidationItemCollection validationItems, CancellationTokenSource cancellationTokenSource = null)
        {
            if (validationItems == null) return;

            base.OnValidate(validationItems);


            // Start Bit is on byte boundry
            if (StartBit % 8 == 0)
            {
                // Variables on FreeFormMessages cannot cross byte boundries
                if (EndBit - StartBit >= 8 && (EndBit + 1) % 8 != 0)
                {
                    // An aligned start spanning 8 bits or more must end on the last bit of a byte.
                    // For example, StartBit 0 and EndBit 15 give 15 >= 8 and 16 % 8 == 0, so this
                    // passes; EndBit 11 gives 12 % 8 == 4, so it errors.
                    validationItems.Add(
                        new ValidationError("Variables on free form messages must be either less than 8 bits or start and end on byte boundries",
                        "FreeFormMessage",
                        ErrorLevel.Error, this));
                }
            }
            else
            {
                // Despite its name, leftOverBits is the first bit of the byte that holds StartBit:
                // StartBit 10 gives 10 - 2 = 8.
                int leftOverBits = StartBit - StartBit % 8;
                // An unaligned start must end inside its own byte: StartBit 10 with EndBit 15
                // gives 7 and passes, while EndBit 16 gives 8 and errors.
                if (EndBit - leftOverBits >= 8)
                {
                    validationItems.Add(
                        new ValidationError("Variables on free form messages must be either less than 8 bits or start and end on byte boundries",
                        "FreeFormMessage",
                        ErrorLevel.Error, this));
                }
            }
            // The grandparent is read as a FreeFormCanMessage; with DataLength 8 the last valid
            // bit is 8 * 8 - 1 = 63, so a start or end bit of 64 errors.
            if (EndBit > (Parent.Parent as FreeFormCanMessage).DataLength * 8 - 1 || StartBit > (Parent.Parent as FreeFormCanMessage).DataLength * 8 - 1)
            {
                validationItems.Add(
                    new ValidationError(
                        "Variable mapping start/end bit is greater than the message data length.",
                        "FreeFormMessage",
                        ErrorLevel.Error, this));
            }
            if (string.IsNullOrEmpty(MappedVariable))
            {
                validationItems.Add(
                    new ValidationError(
                        "Variable not mapped.",
                        "FreeFormMessage",
                        ErrorLevel.Error, this));
            }
            // A difference above 31 means more than 32 bits: 0 to 31 passes, 0 to 32 errors.
            if (EndBit - StartBit > 31)
            {
                validationItems.Add(
                    new ValidationError(
                        "Variable mapping is longer than 32 bits.",
                        "FreeFormMessage",
                        ErrorLevel.Error, this));
            }
            // A reversed range gives a negative or under-8 difference, so the width checks above
            // never fire for it, and only this rule reports it.
            if (EndBit < StartBit)
            {
                validationItems.Add(
                    new ValidationError(
                        "Start bit must be less than or equal to the end bit.",
                        "FreeFormMessage",
                        ErrorLevel.Error, this));
            }
        }

        public int StartBit
        {
            get { return GetValue<int>(StartBitProperty); }
            set { SetValue(StartBitProperty, value); }
        }
        public int EndBit
        {
            get { return GetValue<int>(EndBitProperty); }
            set { SetValue(EndBitProperty, value); }
        }
        public string SelectorID
        {
            get { return GetValue<string>(SelectorIDProperty); }
            set { SetValue(SelectorIDProperty, value); }
        }
        public bool BigEndian
        {
            get { return GetValue<bool>(BigEndianProperty); }
            set { SetValue(BigEndianProperty, value); }
        }
        public double Resolution
        {
            get { return GetValue<double>(ResolutionProperty); }
            set { SetValue(ResolutionProperty, value); }
        }
        public double Offset
        {
            get { return GetValue<double>(OffsetProperty); }
            set { SetValue(OffsetProperty, value); }
        }
        protected override string GenerateGroupName()
        {
            return "FreeFormCan";
        }

        /// <summary>
        /// Base deserialization fills the properties first, so the check below sees the loaded
        /// Resolution.
        /// </summary>
        public override void DeserializationComplete(EntityDataSerializer entityDataSerializer, XElement element)
        {
            base.DeserializationComplete(entityDataSerializer, element);

            if (Resolution == 0) Resolution = 1;
        }

        protected override string GenerateVariableName()
        {
            return "FreeFormCAN.NewVariable";
        }
    }
}
