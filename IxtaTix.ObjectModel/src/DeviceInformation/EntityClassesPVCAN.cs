/*
 * Defines configuration entities whose values live in EntityBase's property store, read and
 * written through GetValue and SetValue with static EntityProperty keys. FreeFormStringMessage
 * describes how a free-form CAN message is matched and split into packets: a 29-bit PGN code and
 * mask kept as ints with hex-string views, start and continue packet filters and masks kept as two
 * 32-bit words each with a 16-digit hex view, and byte positions for sequence and data. Its
 * constructor creates the owned event and string mappings that import, deserialization, validation
 * and deletion later use without null checks. FreeFormStringMessageItem turns a reserved-string
 * key into a display name, and InputOutputPortBase derives variable and group names for port
 * subclasses.
 */
using IxtaTix.ObjectModel.Framework;
using System;
using System.Collections.Generic;
using System.Threading;
using IxtaTix.ObjectModel.Programming;
using IxtaTix.ObjectModel.Applications.ApplicationData;

namespace IxtaTix.ObjectModel.DeviceInformation
{

    #region Eentity Classes
    #region FF CAN
    /// <summary>
    /// A free-form CAN message definition; on import it attaches itself to the CAN port whose
    /// description matches the import item, and validation assumes its Parent is a CANPort.
    /// </summary>
    public class FreeFormStringMessage : EntityBase, IHasName
    {
        public static readonly EntityClass FreeFormStringMessageClass = new EntityClass("FreeFormStringMessage");

        #region MessageType
        /// <summary>
        /// The two raw binary values make DeserializationComplete give CompleteEvent
        /// CANMessageBuffer as its receive data type, and the two string values are the only ones
        /// for which validation asks for a mapped string.
        /// </summary>
        public enum MessageType
        {
            ExtendedStringMessage = 0,
            ExtendedRawBinaryMessage = 1,
            StandardStringMessage = 2,
            StandardRawBinaryMessage = 3
        }

        #endregion

        #region Public Property - CanMessageType
        public MessageType CanMessageType
        {
            get { return GetValue<MessageType>(CanMessageTypeProperty); }
            set { SetValue(CanMessageTypeProperty, value); }
        }

        /// <summary>
        /// Unlike most of the word and byte properties below, this one lists ConfigToolFormat and
        /// LargeDeviceFormat explicitly.
        /// </summary>
        public static readonly EntityProperty CanMessageTypeProperty =
            new EntityProperty(136, "CanMessageType", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);
        #endregion
        #region Public Property - MultiPacketCompatible
        public bool MultiPacketCompatible
        {
            get { return GetValue<bool>(MultiPacketCompatibleProperty); }
            set { SetValue(MultiPacketCompatibleProperty, value); }
        }

        public static readonly EntityProperty MultiPacketCompatibleProperty =
            new EntityProperty(137, "MultiPacketCompatible", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);
        #endregion


        #region Public Property - Name

        public string Name
        {
            get { return GetValue<string>(NameProperty); }
            set { SetValue(NameProperty, value); }
        }

        public static readonly EntityProperty NameProperty =
            new EntityProperty(102, "Name", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);

        #endregion

        #region Public Property - MappedString

        public ReservedStringMappingEntityBaseSingle MappedString
        {
            get { return GetValue<ReservedStringMappingEntityBaseSingle>(MappedStringProperty); }
            set { SetValue(MappedStringProperty, value); }
        }

        public static readonly ReservedStringMappingProperty MappedStringProperty =
            new ReservedStringMappingProperty(105, "MappedString");

        #endregion

        #region Public Property - CompleteEvent

        /// <summary>
        /// The setter is private and the constructor assigns a new instance, so after construction
        /// this is non-null; OnDelete and DeserializationComplete dereference it without checking.
        /// </summary>
        public EventMappingEntitySingle CompleteEvent
        {
            get { return GetValue<EventMappingEntitySingle>(CompleteEventProperty); }
            private set { SetValue(CompleteEventProperty, value); }
        }

        public static readonly EventMappingProperty CompleteEventProperty =
            new EventMappingProperty(106, "CompleteEvent");

        #endregion


        #region Public Property - ErrorEvent

        public EventMappingEntitySingle ErrorEvent
        {
            get { return GetValue<EventMappingEntitySingle>(ErrorEventProperty); }
            private set { SetValue(ErrorEventProperty, value); }
        }

        public static readonly EventMappingProperty ErrorEventProperty =
            new EventMappingProperty(107, "ErrorEvent");

        #endregion

        #region Public Property - TimeOut

        /// <summary>
        /// Set to 250 by the constructor.
        /// </summary>
        public int TimeOut
        {
            get { return GetValue<int>(TimeOutProperty); }
            set { SetValue(TimeOutProperty, value); }
        }

        public static readonly EntityProperty TimeOutProperty =
            new EntityProperty(108, "TimeOut");

        #endregion


        #region Public Property - PGNCode

        public int PGNCode
        {
            get { return GetValue<int>(PGNCodeProperty); }
            set { SetValue(PGNCodeProperty, value); }
        }

        public static readonly EntityProperty PGNCodeProperty =
            new EntityProperty(103, "PGNCode");

        #endregion

        #region Public Property - PGN Code Hex String

        /// <summary>
        /// The getter pads to eight hex digits, so PGNCode 0xFEF1 reads as "0000FEF1"; values
        /// written through the setter fit in 29 bits and never need more than eight digits.
        /// </summary>
        public String PGNCodeHex
        {
            get { return PGNCode.ToString("X").PadLeft(8, '0'); }
            set
            {
                try
                {
                    // Parses as a signed int, so up to eight hex digits are accepted and
                    // "FFFFFFFF" becomes -1 before masking; the mask then keeps only the low 29
                    // bits, turning "3FFFFFFF" or "FFFFFFFF" into 0x1FFFFFFF.
                    PGNCode = 0x1FFFFFFF & int.Parse(value, System.Globalization.NumberStyles.HexNumber); ;
                }
                catch
                {
                    // Null, empty, non-hex or longer-than-int text lands here and clears the code
                    // to 0 instead of throwing.
                    PGNCode = 0;
                }
            }
        }

        #endregion
        #region Public Property - PGNMask

        public int PGNMask
        {
            get { return GetValue<int>(PGNMaskProperty); }
            set { SetValue(PGNMaskProperty, value); }
        }

        public static readonly EntityProperty PGNMaskProperty =
            new EntityProperty(104, "PGNMask");

        #endregion


        #region Public Property - PGN Mask Hex String

        /// <summary>
        /// Same conversion as PGNCodeHex; the constructor sets it to "1FFFFFFF", so a new message
        /// starts with all 29 mask bits set.
        /// </summary>
        public String PGNMaskHex
        {
            get { return PGNMask.ToString("X").PadLeft(8, '0'); }
            set
            {
                try
                {
                    PGNMask = 0x1FFFFFFF & int.Parse(value, System.Globalization.NumberStyles.HexNumber); ;
                }
                catch
                {
                    PGNMask = 0;
                }
            }
        }
        #endregion


        #region Public Property - StartPacketFilter

        /// <summary>
        /// Exposes the 64-bit filter held in two int properties as one 16-digit hex string; setting
        /// it rewrites both words at once.
        /// </summary>
        public String StartPacketFilter
        {
            get { return GetStringFromWords(StartPacketFilterHWordProperty, StartPacketFilterLWordProperty); }
            set { SetStringFromWords(value, StartPacketFilterHWordProperty, StartPacketFilterLWordProperty); }
        }
        #endregion


        #region Public Property - StartPacketMask

        public String StartPacketMask
        {
            get { return GetStringFromWords(StartPacketMaskHWordProperty, StartPacketMaskLWordProperty); }
            set { SetStringFromWords(value, StartPacketMaskHWordProperty, StartPacketMaskLWordProperty); }
        }
        #endregion

        #region Public Property - StartPacketFilterHWord

        /// <summary>
        /// Holds the upper 32 bits of StartPacketFilter as a signed int, so it reads as negative
        /// when the top bit of the 64-bit value is set.
        /// </summary>
        public int StartPacketFilterHWord
        {
            get { return GetValue<int>(StartPacketFilterHWordProperty); }
            set { SetValue(StartPacketFilterHWordProperty, value); }
        }

        public static readonly EntityProperty StartPacketFilterHWordProperty =
            new EntityProperty(109, "StartPacketFilterHWord");

        #endregion

        #region Public Property - StartPacketFilterLWord

        /// <summary>
        /// Holds the lower 32 bits of StartPacketFilter; for example a filter of "00000012FFFFFFFF"
        /// stores -1 here and 0x12 in the high word.
        /// </summary>
        public int StartPacketFilterLWord
        {
            get { return GetValue<int>(StartPacketFilterLWordProperty); }
            set { SetValue(StartPacketFilterLWordProperty, value); }
        }

        public static readonly EntityProperty StartPacketFilterLWordProperty =
            new EntityProperty(110, "StartPacketFilterLWord");

        #endregion

        #region Public Property - StartPacketMaskHWord

        public int StartPacketMaskHWord
        {
            get { return GetValue<int>(StartPacketMaskHWordProperty); }
            set { SetValue(StartPacketMaskHWordProperty, value); }
        }

        public static readonly EntityProperty StartPacketMaskHWordProperty =
            new EntityProperty(111, "StartPacketMaskHWord");

        #endregion

        #region Public Property - StartPacketMaskLWord

        public int StartPacketMaskLWord
        {
            get { return GetValue<int>(StartPacketMaskLWordProperty); }
            set { SetValue(StartPacketMaskLWordProperty, value); }
        }

        public static readonly EntityProperty StartPacketMaskLWordProperty =
            new EntityProperty(112, "StartPacketMaskLWord");

        #endregion

        #region Public Property - StartPacketSequenceByte

        /// <summary>
        /// Unless MultiPacketCompatible is set, validation requires this to be less than
        /// StartPacketDataStartByte.
        /// </summary>
        public int StartPacketSequenceByte
        {
            get { return GetValue<int>(StartPacketSequenceByteProperty); }
            set { SetValue(StartPacketSequenceByteProperty, value); }
        }

        public static readonly EntityProperty StartPacketSequenceByteProperty =
            new EntityProperty(114, "StartPacketSequenceByte");

        #endregion

        #region Public Property - StartPacketLengthByte

        public int StartPacketLengthByte
        {
            get { return GetValue<int>(StartPacketLengthByteProperty); }
            set { SetValue(StartPacketLengthByteProperty, value); }
        }

        public static readonly EntityProperty StartPacketLengthByteProperty =
            new EntityProperty(115, "StartPacketLengthByte");

        #endregion

        #region Public Property - StartPacketDataStartByte

        /// <summary>
        /// Unless MultiPacketCompatible is set, validation requires this to be no greater than
        /// StartPacketDataEndByte; for example sequence 0 with data 1 to 7 passes.
        /// </summary>
        public int StartPacketDataStartByte
        {
            get { return GetValue<int>(StartPacketDataStartByteProperty); }
            set { SetValue(StartPacketDataStartByteProperty, value); }
        }

        public static readonly EntityProperty StartPacketDataStartByteProperty =
            new EntityProperty(116, "StartPacketDataStartByte");

        #endregion

        #region Public Property - StartPacketDataEndByte

        public int StartPacketDataEndByte
        {
            get { return GetValue<int>(StartPacketDataEndByteProperty); }
            set { SetValue(StartPacketDataEndByteProperty, value); }
        }

        public static readonly EntityProperty StartPacketDataEndByteProperty =
            new EntityProperty(117, "StartPacketDataEndByte");

        #endregion

        #region Public Property - LengthIsPackets

        public bool LengthIsPackets
        {
            get { return GetValue<bool>(LengthIsPacketsProperty); }
            set { SetValue(LengthIsPacketsProperty, value); }
        }

        public static readonly EntityProperty LengthIsPacketsProperty =
            new EntityProperty(125, "LengthIsPackets", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);

        #endregion


        #region Public Property - ContinuePacketFilter

        /// <summary>
        /// Same 64-bit hex view as StartPacketFilter, built from the continue-packet high and low
        /// words.
        /// </summary>
        public String ContinuePacketFilter
        {
            get { return GetStringFromWords(ContinuePacketFilterHWordProperty, ContinuePacketFilterLWordProperty); }
            set { SetStringFromWords(value, ContinuePacketFilterHWordProperty, ContinuePacketFilterLWordProperty); }
        }
        #endregion


        #region Public Property - ContinuePacketMask

        public String ContinuePacketMask
        {
            get { return GetStringFromWords(ContinuePacketMaskHWordProperty, ContinuePacketMaskLWordProperty); }
            set { SetStringFromWords(value, ContinuePacketMaskHWordProperty, ContinuePacketMaskLWordProperty); }
        }
        #endregion

        #region Public Property - ContinuePacketFilterHWord

        public int ContinuePacketFilterHWord
        {
            get { return GetValue<int>(ContinuePacketFilterHWordProperty); }
            set { SetValue(ContinuePacketFilterHWordProperty, value); }
        }

        public static readonly EntityProperty ContinuePacketFilterHWordProperty =
            new EntityProperty(118, "ContinuePacketFilterHWord");

        #endregion

        #region Public Property - ContinuePacketFilterLWord

        public int ContinuePacketFilterLWord
        {
            get { return GetValue<int>(ContinuePacketFilterLWordProperty); }
            set { SetValue(ContinuePacketFilterLWordProperty, value); }
        }

        public static readonly EntityProperty ContinuePacketFilterLWordProperty =
            new EntityProperty(119, "ContinuePacketFilterLWord");

        #endregion

        #region Public Property - ContinuePacketMaskHWord

        public int ContinuePacketMaskHWord
        {
            get { return GetValue<int>(ContinuePacketMaskHWordProperty); }
            set { SetValue(ContinuePacketMaskHWordProperty, value); }
        }

        public static readonly EntityProperty ContinuePacketMaskHWordProperty =
            new EntityProperty(120, "ContinuePacketMaskHWord");

        #endregion

        #region Public Property - ContinuePacketMaskLWord

        public int ContinuePacketMaskLWord
        {
            get { return GetValue<int>(ContinuePacketMaskLWordProperty); }
            set { SetValue(ContinuePacketMaskLWordProperty, value); }
        }

        public static readonly EntityProperty ContinuePacketMaskLWordProperty =
            new EntityProperty(121, "ContinuePacketMaskLWord");

        #endregion

        #region Public Property - ContinuePacketSequenceByte

        /// <summary>
        /// Checked against ContinuePacketDataStartByte the same way the start packet sequence byte
        /// is checked.
        /// </summary>
        public int ContinuePacketSequenceByte
        {
            get { return GetValue<int>(ContinuePacketSequenceByteProperty); }
            set { SetValue(ContinuePacketSequenceByteProperty, value); }
        }

        public static readonly EntityProperty ContinuePacketSequenceByteProperty =
            new EntityProperty(122, "ContinuePacketSequenceByte");

        #endregion

        #region Public Property - ContinuePacketDataStartByte

        public int ContinuePacketDataStartByte
        {
            get { return GetValue<int>(ContinuePacketDataStartByteProperty); }
            set { SetValue(ContinuePacketDataStartByteProperty, value); }
        }

        public static readonly EntityProperty ContinuePacketDataStartByteProperty =
            new EntityProperty(123, "ContinuePacketDataStartByte");

        #endregion

        #region Public Property - ContinuePacketDataEndByte

        public int ContinuePacketDataEndByte
        {
            get { return GetValue<int>(ContinuePacketDataEndByteProperty); }
            set { SetValue(ContinuePacketDataEndByteProperty, value); }
        }

        public static readonly EntityProperty ContinuePacketDataEndByteProperty =
            new EntityProperty(124, "ContinuePacketDataEndByte");

        #endregion

        /// <summary>
        /// PGNMask goes through the hex setter so it is masked to 29 bits; the three mapping
        /// objects are created here because other members use them without null checks.
        /// </summary>
        public FreeFormStringMessage()
        {
            TimeOut = 250;
            PGNMaskHex = "1FFFFFFF";
            Name = "Free Form Data Message";
            CompleteEvent = new EventMappingEntitySingle();
            ErrorEvent = new EventMappingEntitySingle();
            MappedString = new ReservedStringMappingEntityBaseSingle();
        }

        public override void ImportItem(ExportPackage package, ExportImportItem exportItem, List<EntityBase> reprocessItems, Dictionary<string, string> nameShifts)
        {
            // The base import runs before the null check, so base handling happens even when
            // package or exportItem is null.
            base.ImportItem(package, exportItem, reprocessItems, nameShifts);
            if ((package == null) || (exportItem == null))
                return;
            // Scans every CAN port in the current configuration; if no port's ObjectDescription
            // equals the item's ToggleText, the message is imported but added to no port.
            foreach (CANPort port in ConfigurationService.CurrentConfiguration.DeviceConfiguration.DevicePortInformation.CANPorts)
            {
                if (port.ObjectDescription == exportItem.ToggleText)
                {
                    // Each matching port imports the child mappings again and receives this same
                    // instance, so the body runs once per matching port.
                    CompleteEvent?.ImportItem(package, exportItem, reprocessItems, nameShifts);
                    ErrorEvent?.ImportItem(package, exportItem, reprocessItems, nameShifts);
                    MappedString?.ImportItem(package, exportItem, reprocessItems, nameShifts);
                    // Renames against the target port's existing messages before adding, so the
                    // added entry does not reuse a name already in that collection.
                    Name = port.FreeFormStringMessages.CreateUniqueName(Name);
                    port.FreeFormStringMessages.Add(this);
                }
            }
        }

        public override void DeserializationComplete(EntityDataSerializer entityDataSerializer, System.Xml.Linq.XElement element)
        {
            base.DeserializationComplete(entityDataSerializer, element);

            // Runs after the stored values are loaded, so CanMessageType is set by now; raw binary
            // types get CANMessageBuffer and string types get null.
            CompleteEvent.DefaultEventReceiveDataType = ((CanMessageType == MessageType.ExtendedRawBinaryMessage) || (CanMessageType == MessageType.StandardRawBinaryMessage)) ? typeof(CANMessageBuffer) : null;
        }

        /// <summary>
        /// Rebuilds the 64-bit value with HWord in bits 63..32 and LWord in bits 31..0; for HWord
        /// 0x12 and LWord -1 the result is "00000012FFFFFFFF".
        /// </summary>
        private string GetStringFromWords(EntityProperty HWordProperty, EntityProperty LWordProperty)
        {
            int HWord = GetValue<int>(HWordProperty);
            // LWord goes through uint so that a negative stored value does not sign-extend into
            // the high half when ORed in.
            uint LWord = (uint)GetValue<int>(LWordProperty);
            ulong result = ((ulong)(uint)HWord << 32) | LWord;
            return result.ToString("X").PadLeft(16, '0');       //Always return a 16 character result

        }

        /// <summary>
        /// Splits a hex string of up to 16 digits into the two words; for "FF" the high word
        /// becomes 0 and the low word 0xFF.
        /// </summary>
        private void SetStringFromWords(string value, EntityProperty HWordProperty, EntityProperty LWordProperty)
        {
            uint HWord = 0;
            uint LWord = 0;
            try
            {
                // Null, empty, non-hex or over-64-bit text throws here, and the catch leaves both
                // words at 0, so bad input clears the whole filter or mask.
                ulong val = ulong.Parse(value, System.Globalization.NumberStyles.HexNumber);
                LWord = (uint)(val & 0xFFFFFFFF);
                HWord = (uint)(val >> 32);
            }
            catch
            {
            }
            // The uint halves are stored as int bit patterns, so 0xFFFFFFFF is kept as -1; both
            // words are always written, even after a failed parse.
            SetValue(HWordProperty, (int)(HWord), false);
            SetValue(LWordProperty, (int)(LWord), false);

        }

        protected override void OnValidate(ValidationItemCollection validationItems, CancellationTokenSource cancellationTokenSource = null)
        {
            // A null collection returns before the base validation runs.
            if (validationItems == null)
                return;
            base.OnValidate(validationItems);

            // Only the string message types get this warning; raw binary messages need no mapped
            // string.
            if (MappedString.GetReservedString() == null)
            {
                if ((CanMessageType == MessageType.ExtendedStringMessage) || (CanMessageType == MessageType.StandardStringMessage))
                {
                    // Builds the message from the parent CANPort's CanPlugId, so it relies on
                    // Parent being a CANPort.
                    validationItems.Add(new ValidationError(string.Format("Free Form String message \"{0}\" on \"{1}\" has no string selected", Name, (Parent as CANPort).CanPlugId), "Free Form String", ErrorLevel.Warning, this));
                }
            }
            // Byte layout checks apply only when MultiPacketCompatible is false; otherwise no
            // layout warning is produced.
            if (!MultiPacketCompatible)
            {
                // Either packet type failing is enough; for example a sequence byte of 2 with data
                // starting at 2 warns.
                if ((StartPacketSequenceByte >= StartPacketDataStartByte) || (ContinuePacketSequenceByte >= ContinuePacketDataStartByte))
                {
                    validationItems.Add(new ValidationError(string.Format("Free Form String message \"{0}\" on \"{1}\" has a sequence byte defined within the data byte range", Name, (Parent as CANPort).CanPlugId), "Free Form CAN", ErrorLevel.Warning, this));
                    // Returning here keeps the data range check below from adding a second layout
                    // warning for the same message.
                    return;
                }
                // An equal start and end byte is allowed, meaning a single data byte.
                if ((StartPacketDataStartByte > StartPacketDataEndByte) || (ContinuePacketDataStartByte > ContinuePacketDataEndByte))
                {
                    validationItems.Add(new ValidationError(string.Format("Free Form String message \"{0}\" on \"{1}\" has an invalid data range", Name, (Parent as CANPort).CanPlugId), "Free Form CAN", ErrorLevel.Warning, this));
                }
            }
        }

        /// <summary>
        /// The base delete runs first, then each event is deleted only when OwnsEvent says this
        /// message owns it, leaving events owned elsewhere untouched.
        /// </summary>
        protected override void OnDelete()
        {
            base.OnDelete();
            if (CompleteEvent.OwnsEvent)
                CompleteEvent.Delete();
            if (ErrorEvent.OwnsEvent)
                ErrorEvent.Delete();
        }
    }


    /// <summary>
    /// Holds only a reserved-string key and looks up its display name from the current
    /// configuration on each read.
    /// </summary>
    public class FreeFormStringMessageItem : EntityBase
    {
        public static readonly EntityClass FreeFormStringMessageItemClass = new EntityClass("FreeFormStringMessageItem");

        /// <summary>
        /// Stores the key passed to ReservedStrings.FindByKey, not the display text.
        /// </summary>
        public string MappedString
        {
            get { return GetValue<string>(MappedStringProperty); }
            set { SetValue(MappedStringProperty, value, false); }
        }

        public static readonly ReservedStringProperty MappedStringProperty =
            new ReservedStringProperty(102, "MappedString");

        /// <summary>
        /// Computed on every read; returns "(Not Mapped)" when the key finds nothing or finds an
        /// object that is not a ReservedString.
        /// </summary>
        public string MappedStringDescription
        {
            get
            {
                var item = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings.FindByKey(MappedString) as ReservedString;
                if (item != null)
                {
                    return (item.Name);
                }
                return ("(Not Mapped)");
            }
        }
    }
    #endregion

    #region IOPort
    /// <summary>
    /// Base for input/output port entities; it supplies naming for VariableMappingEntityBase and
    /// leaves the user interface type to each subclass.
    /// </summary>
    public abstract class InputOutputPortBase : VariableMappingEntityBase, IHasUserInterfaceDefinition
    {
        #region Public Property - PortName

        public string PortName
        {
            get { return GetValue<string>(PortNameProperty); }
            set { SetValue(PortNameProperty, value); }
        }

        public static readonly EntityProperty PortNameProperty =
            new EntityProperty(101, "PortName", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);

        #endregion

        #region Public Property - PortId

        public int PortId
        {
            get { return GetValue<int>(PortIdProperty); }
            set { SetValue(PortIdProperty, value); }
        }

        public static readonly EntityProperty PortIdProperty =
            new EntityProperty(104, "PortId");

        #endregion

        #region Public Property - PortType

        public InputOutputPortType PortType
        {
            get { return GetValue<InputOutputPortType>(PortTypeProperty); }
            set { SetValue(PortTypeProperty, value); }
        }

        public static readonly EntityProperty PortTypeProperty =
            new EntityProperty(105, "PortType");

        #endregion

        /// <summary>
        /// New ports start as Unspecified until a subclass or caller sets PortType.
        /// </summary>
        protected InputOutputPortBase():base()
        {
            PortType = InputOutputPortType.Unspecified;
        }

        /// <summary>
        /// Prefixes the port name, so PortName "Relay1" gives the variable name "IO.Relay1";
        /// renaming the port changes the generated name.
        /// </summary>
        protected override string GenerateVariableName()
        {
            return "IO."+PortName;
        }

        /// <summary>
        /// Every port derived from this class reports the same group name.
        /// </summary>
        protected override string GenerateGroupName()
        {
            return "Input Output Port Manager";
        }

        /// <summary>
        /// Returns PortName as stored, which is null if no name has been set.
        /// </summary>
        public override string ToString()
        {
            return PortName;
        }

        public override void SerializationCompleted(EntityDataSerializer entityDataSerializer)
        {
            base.SerializationCompleted(entityDataSerializer);
        }

        /// <summary>
        /// Each concrete port reports the Type of the user interface that goes with it, as
        /// IHasUserInterfaceDefinition requires.
        /// </summary>
        public abstract Type UserInterfaceType { get; }

    }
    #endregion

    #endregion
}
