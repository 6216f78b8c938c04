/*
 * Protocol-buffer contracts, serialized with protobuf-net, for the requests and receipts exchanged
 * with the device. Each request class has a matching receipt class, and every receipt class here
 * carries Status at tag 1 and FailureReason at tag 999, so the same two reads apply to any of
 * them. Every class implements IExtensible with a lazily created store that keeps fields whose
 * tags it does not declare. Members left at zero, false, null or an empty string are not written,
 * so a receiver cannot tell them from members never set. Keys, ListManagerType values and Tokens
 * tie each reply to its request.
 */
using System.Collections.Generic;
using System.ComponentModel;
using ProtoBuf;

namespace IxtaTix.Core.ProtoConduit
{
    /// <summary>
    /// Asks the device who it is and, when IncludeAllDebugInfo is set, for its variable, string, event and list maps.
    /// </summary>
    [ProtoContract(Name = @"GetDeviceInfoMessage")]
    public class GetDeviceInfoMessage : IExtensible
    {
        /// <summary>
        /// Holds fields whose tags this class does not declare, so a message from a peer with a
        /// newer contract keeps them when it is read and written again. It stays null until
        /// something asks for it with createIfMissing true.
        /// </summary>
        private IExtension extensionObject;
        /// <summary>
        /// Implemented explicitly, so the accessor stays off the public surface.
        /// Extensible.GetExtensionObject creates the store in the field only when createIfMissing
        /// is true; otherwise it returns what is there, which may be null.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

        /// <summary>
        /// Left false, the field is not written at all, because protobuf-net omits implicit zero
        /// defaults, so false and absent are the same request on the wire.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name = @"IncludeAllDebugInfo", DataFormat = DataFormat.Default)]
        public bool IncludeAllDebugInfo { get; set; }
    }

    /// <summary>
    /// The device identity and versions. The maps and group names are filled when the request asked for all debug information; GroupIndex in a map indexes the matching group-name list.
    /// </summary>
    [ProtoContract(Name = @"GetDeviceInfoMessageReceipt")]
    public class GetDeviceInfoMessageReceipt : IExtensible
    {
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

        /// <summary>Starts at Failure, so a receipt without Status reads as Failure.</summary>
        [ProtoMember(1, IsRequired = false, Name = @"Status", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(MessageStatus.Failure)]
        public MessageStatus Status { get; set; } = MessageStatus.Failure;

        /// <summary>
        /// DeviceName and the string fields after it start as "" to match DefaultValue(""). A
        /// string equal to that default is skipped when writing, and an absent field leaves the
        /// initializer's "" in place, so readers never see null from a missing field.
        /// </summary>
        [ProtoMember(2, IsRequired = false, Name = @"DeviceName", DataFormat = DataFormat.Default)]
        [DefaultValue("")]
        public string DeviceName { get; set; } = "";

        [ProtoMember(3, IsRequired = false, Name = @"DeviceFamily", DataFormat = DataFormat.Default)]
        [DefaultValue("")]
        public string DeviceFamily { get; set; } = "";

        [ProtoMember(4, IsRequired = false, Name = @"LoaderVersion", DataFormat = DataFormat.Default)]
        [DefaultValue("")]
        public string LoaderVersion { get; set; } = "";

        [ProtoMember(5, IsRequired = false, Name = @"ConfigurationVersion", DataFormat = DataFormat.Default)]
        [DefaultValue("")]
        public string ConfigurationVersion { get; set; } = "";

        [ProtoMember(6, IsRequired = false, Name = @"ApplicationVersion", DataFormat = DataFormat.Default)]
        [DefaultValue("")]
        public string ApplicationVersion { get; set; } = "";

        [ProtoMember(7, IsRequired = false, Name = @"OSVersion", DataFormat = DataFormat.Default)]
        [DefaultValue("")]
        public string OSVersion { get; set; } = "";

        [ProtoMember(8, IsRequired = false, Name = @"PartNumber", DataFormat = DataFormat.Default)]
        [DefaultValue("")]
        public string PartNumber { get; set; } = "";

        [ProtoMember(9, IsRequired = false, Name = @"SerialNumber", DataFormat = DataFormat.Default)]
        [DefaultValue("")]
        public string SerialNumber { get; set; } = "";

        [ProtoMember(10, IsRequired = false, Name = @"MacAddress", DataFormat = DataFormat.Default)]
        [DefaultValue("")]
        public string MacAddress { get; set; } = "";

        /// <summary>
        /// BootCount 0 is not written. TwosComplement writes a plain varint, so a negative count
        /// would take ten bytes instead of being zigzag-encoded.
        /// </summary>
        [ProtoMember(11, IsRequired = false, Name = @"BootCount", DataFormat = DataFormat.TwosComplement)]
        public int BootCount { get; set; }

        /// <summary>
        /// Null when the device sent no screen info. protobuf-net neither writes a null array nor
        /// creates one for an absent field, so test for null before reading it.
        /// </summary>
        [ProtoMember(12, IsRequired = false, Name = @"ScreenInfoData", DataFormat = DataFormat.Default)]
        public byte[] ScreenInfoData { get; set; }

        /// <summary>
        /// Get-only and pre-created: protobuf-net adds decoded items to this existing list.
        /// Deserializing into an instance that already holds entries therefore appends to them
        /// rather than replacing them.
        /// </summary>
        [ProtoMember(13, Name = @"VariableMaps", DataFormat = DataFormat.Default)]
        public List<VariableInfo> VariableMaps { get; } = new List<VariableInfo>();

        /// <summary>
        /// The GroupIndex of these entries points into StringGroupNames, not into
        /// VariableGroupNames.
        /// </summary>
        [ProtoMember(14, Name = @"StringMaps", DataFormat = DataFormat.Default)]
        public List<StringInfo> StringMaps { get; } = new List<StringInfo>();

        /// <summary>
        /// EventInfo entries carry no group index, so events have no group-name list to match.
        /// </summary>
        [ProtoMember(15, Name = @"EventMaps", DataFormat = DataFormat.Default)]
        public List<EventInfo> EventMaps { get; } = new List<EventInfo>();

        /// <summary>
        /// Each value is one varint field, written one per element because IsPacked is not set. The
        /// negative members, such as NoList at -3, take ten bytes each because TwosComplement
        /// sign-extends rather than zigzag-encodes.
        /// </summary>
        [ProtoMember(16, Name = @"ListManagerTypes", DataFormat = DataFormat.TwosComplement)]
        public List<ListManagerType> ListManagerTypes { get; } = new List<ListManagerType>();

        /// <summary>
        /// A VariableInfo with GroupIndex 2 names its group through VariableGroupNames[2]. Nothing
        /// here checks the index, so a reader must test it against Count before indexing.
        /// </summary>
        [ProtoMember(17, Name = @"VariableGroupNames", DataFormat = DataFormat.Default)]
        public List<string> VariableGroupNames { get; } = new List<string>();

        [ProtoMember(18, Name = @"StringGroupNames", DataFormat = DataFormat.Default)]
        public List<string> StringGroupNames { get; } = new List<string>();

        [ProtoMember(19, IsRequired = false, Name = @"ConfigurationID", DataFormat = DataFormat.Default)]
        [DefaultValue("")]
        public string ConfigurationID { get; set; } = "";

        [ProtoMember(20, IsRequired = false, Name = @"ConfigurationSignature", DataFormat = DataFormat.Default)]
        [DefaultValue("")]
        public string ConfigurationSignature { get; set; } = "";

        [ProtoMember(21, IsRequired = false, Name = @"ConfigurationTitle", DataFormat = DataFormat.Default)]
        [DefaultValue("")]
        public string ConfigurationTitle { get; set; } = "";

        /// <summary>
        /// 0 is not sent, so a receipt without this field reads as 0.
        /// </summary>
        [ProtoMember(22, IsRequired = false, Name = @"NegotiatedDataTimeout", DataFormat = DataFormat.TwosComplement)]
        public int NegotiatedDataTimeout { get; set; }

        /// <summary>
        /// Tag 999 keeps the failure text clear of the numbered fields above and matches the tag
        /// every receipt here uses. It stays "" when the device gave no reason.
        /// </summary>
        [ProtoMember(999, IsRequired = false, Name = @"FailureReason", DataFormat = DataFormat.Default)]
        [DefaultValue("")]
        public string FailureReason { get; set; } = "";
    }

    /// <summary>
    /// One variable the device exposes: Key is the value GetVariable/SetVariable use.
    /// </summary>
    [ProtoContract(Name = @"VariableInfo")]
    public class VariableInfo : IExtensible
    {
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

        /// <summary>
        /// Nothing ties Key to the entry's position in VariableMaps, so look a variable up by its
        /// Key, not by its index.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name = @"Key", DataFormat = DataFormat.TwosComplement)]
        public int Key { get; set; }

        [ProtoMember(2, IsRequired = false, Name = @"Name", DataFormat = DataFormat.Default)]
        [DefaultValue("")]
        public string Name { get; set; } = "";

        [ProtoMember(3, IsRequired = false, Name = @"UnitOfMeasure", DataFormat = DataFormat.Default)]
        [DefaultValue("")]
        public string UnitOfMeasure { get; set; } = "";

        [ProtoMember(4, IsRequired = false, Name = @"CanSave", DataFormat = DataFormat.Default)]
        public bool CanSave { get; set; }

        /// <summary>
        /// 0 is both the first group and the value read for a missing field, so an entry sent
        /// without a group reads as belonging to VariableGroupNames[0].
        /// </summary>
        [ProtoMember(5, IsRequired = false, Name = @"GroupIndex", DataFormat = DataFormat.TwosComplement)]
        public int GroupIndex { get; set; }
    }

    /// <summary>
    /// One string the device exposes: Key is the value GetString/SetString use.
    /// </summary>
    [ProtoContract(Name = @"StringInfo")]
    public class StringInfo : IExtensible
    {
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

        [ProtoMember(1, IsRequired = false, Name = @"Key", DataFormat = DataFormat.TwosComplement)]
        public int Key { get; set; }

        [ProtoMember(2, IsRequired = false, Name = @"Name", DataFormat = DataFormat.Default)]
        [DefaultValue("")]
        public string Name { get; set; } = "";

        /// <summary>
        /// As with variables, a missing index reads as 0 and so points at StringGroupNames[0].
        /// </summary>
        [ProtoMember(3, IsRequired = false, Name = @"GroupIndex", DataFormat = DataFormat.TwosComplement)]
        public int GroupIndex { get; set; }
    }

    /// <summary>
    /// One event the device exposes: Key is sent as SendEventMessage.EventKey.
    /// </summary>
    [ProtoContract(Name = @"EventInfo")]
    public class EventInfo : IExtensible
    {
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

        /// <summary>
        /// Key 0 is not written, so an event with key 0 and one with no key look the same to the
        /// reader.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name = @"Key", DataFormat = DataFormat.TwosComplement)]
        public int Key { get; set; }

        [ProtoMember(2, IsRequired = false, Name = @"Name", DataFormat = DataFormat.Default)]
        [DefaultValue("")]
        public string Name { get; set; } = "";
    }

    /// <summary>
    /// Asks for the current values of the variables with the given keys.
    /// </summary>
    [ProtoContract(Name = @"GetVariableMessage")]
    public class GetVariableMessage : IExtensible
    {
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

        /// <summary>
        /// An empty list writes nothing and gives an empty message body. Keys go as one varint
        /// field each, since IsPacked is not set.
        /// </summary>
        [ProtoMember(1, Name = @"Keys", DataFormat = DataFormat.TwosComplement)]
        public List<int> Keys { get; } = new List<int>();
    }

    /// <summary>
    /// Values[i] belongs to Keys[i].
    /// </summary>
    [ProtoContract(Name = @"GetVariableMessageReceipt")]
    public class GetVariableMessageReceipt : IExtensible
    {
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

        /// <summary>Starts at Failure, so a receipt without Status reads as Failure.</summary>
        [ProtoMember(1, IsRequired = false, Name = @"Status", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(MessageStatus.Failure)]
        public MessageStatus Status { get; set; } = MessageStatus.Failure;

        /// <summary>
        /// Echoes the keys the values belong to. Pair each value through this list rather than
        /// through the request's Keys.
        /// </summary>
        [ProtoMember(2, Name = @"Keys", DataFormat = DataFormat.TwosComplement)]
        public List<int> Keys { get; } = new List<int>();

        /// <summary>
        /// Doubles go as fixed 64-bit fields, eight bytes each whatever the value. Nothing here
        /// checks that the count matches Keys.
        /// </summary>
        [ProtoMember(3, Name = @"Values", DataFormat = DataFormat.Default)]
        public List<double> Values { get; } = new List<double>();

        [ProtoMember(999, IsRequired = false, Name = @"FailureReason", DataFormat = DataFormat.Default)]
        [DefaultValue("")]
        public string FailureReason { get; set; } = "";
    }

    /// <summary>
    /// Sets Values[i] on the variable Keys[i].
    /// </summary>
    [ProtoContract(Name = @"SetVariableMessage")]
    public class SetVariableMessage : IExtensible
    {
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

        /// <summary>
        /// Keys.Count must equal Values.Count for every key to get a value. The class does not
        /// check this, and an extra entry in either list has no partner.
        /// </summary>
        [ProtoMember(1, Name = @"Keys", DataFormat = DataFormat.TwosComplement)]
        public List<int> Keys { get; } = new List<int>();

        /// <summary>
        /// A variable holding a whole number is still sent as a double. Whole numbers up to 2^53
        /// make the trip exactly.
        /// </summary>
        [ProtoMember(2, Name = @"Values", DataFormat = DataFormat.Default)]
        public List<double> Values { get; } = new List<double>();
    }

    /// <summary>
    /// One Status covers the whole batch and there is no per-key result, so apart from
    /// FailureReason a failure does not say which key failed.
    /// </summary>
    [ProtoContract(Name = @"SetVariableMessageReceipt")]
    public class SetVariableMessageReceipt : IExtensible
    {
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

        /// <summary>Starts at Failure, so a receipt without Status reads as Failure.</summary>
        [ProtoMember(1, IsRequired = false, Name = @"Status", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(MessageStatus.Failure)]
        public MessageStatus Status { get; set; } = MessageStatus.Failure;

        [ProtoMember(999, IsRequired = false, Name = @"FailureReason", DataFormat = DataFormat.Default)]
        [DefaultValue("")]
        public string FailureReason { get; set; } = "";
    }

    /// <summary>
    /// Asks for the current text of the strings with the given keys.
    /// </summary>
    [ProtoContract(Name = @"GetStringMessage")]
    public class GetStringMessage : IExtensible
    {
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

        [ProtoMember(1, Name = @"Keys", DataFormat = DataFormat.TwosComplement)]
        public List<int> Keys { get; } = new List<int>();
    }

    /// <summary>
    /// Values[i] belongs to Keys[i].
    /// </summary>
    [ProtoContract(Name = @"GetStringMessageReceipt")]
    public class GetStringMessageReceipt : IExtensible
    {
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

        /// <summary>Starts at Failure, so a receipt without Status reads as Failure.</summary>
        [ProtoMember(1, IsRequired = false, Name = @"Status", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(MessageStatus.Failure)]
        public MessageStatus Status { get; set; } = MessageStatus.Failure;

        [ProtoMember(2, Name = @"Keys", DataFormat = DataFormat.TwosComplement)]
        public List<int> Keys { get; } = new List<int>();

        /// <summary>
        /// An empty string is still written as a zero-length element, so an empty text keeps its
        /// place next to its key.
        /// </summary>
        [ProtoMember(3, Name = @"Values", DataFormat = DataFormat.Default)]
        public List<string> Values { get; } = new List<string>();

        [ProtoMember(999, IsRequired = false, Name = @"FailureReason", DataFormat = DataFormat.Default)]
        [DefaultValue("")]
        public string FailureReason { get; set; } = "";
    }

    /// <summary>
    /// Sets Values[i] on the string Keys[i].
    /// </summary>
    [ProtoContract(Name = @"SetStringMessage")]
    public class SetStringMessage : IExtensible
    {
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

        [ProtoMember(1, Name = @"Keys", DataFormat = DataFormat.TwosComplement)]
        public List<int> Keys { get; } = new List<int>();

        /// <summary>
        /// Each element is a UTF-8 string field. An empty string is still sent and so still reaches
        /// the device paired with its key.
        /// </summary>
        [ProtoMember(2, Name = @"Values", DataFormat = DataFormat.Default)]
        public List<string> Values { get; } = new List<string>();
    }

    /// <summary>
    /// Like the variable receipt, a single Status answers every key in the request.
    /// </summary>
    [ProtoContract(Name = @"SetStringMessageReceipt")]
    public class SetStringMessageReceipt : IExtensible
    {
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

        /// <summary>Starts at Failure, so a receipt without Status reads as Failure.</summary>
        [ProtoMember(1, IsRequired = false, Name = @"Status", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(MessageStatus.Failure)]
        public MessageStatus Status { get; set; } = MessageStatus.Failure;

        [ProtoMember(999, IsRequired = false, Name = @"FailureReason", DataFormat = DataFormat.Default)]
        [DefaultValue("")]
        public string FailureReason { get; set; } = "";
    }

    /// <summary>
    /// Raises an event on the device: a key, a touch (EventKey = x << 16 + y), a reboot or a general purpose event (EventKey = its key).
    /// </summary>
    [ProtoContract(Name = @"SendEventMessage")]
    public class SendEventMessage : IExtensible
    {
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

        /// <summary>
        /// GeneralPurpose is 0 and so is never written. A message with only EventKey set reads back
        /// as a general purpose event.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name = @"MessageType", DataFormat = DataFormat.TwosComplement)]
        public EventMessageTypes MessageType { get; set; }

        /// <summary>
        /// Key presses, releases and general events place the key or event id here directly. A
        /// negative value is sent as a ten-byte varint.
        /// </summary>
        [ProtoMember(2, IsRequired = false, Name = @"EventKey", DataFormat = DataFormat.TwosComplement)]
        public int EventKey { get; set; }
    }

    /// <summary>
    /// Asks for the layout of one list.
    /// </summary>
    [ProtoContract(Name = @"GetListInfoMessage")]
    public class GetListInfoMessage : IExtensible
    {
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

        /// <summary>
        /// An unset ListType is None (0) and is not written, so the request then names no list.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name = @"ListType", DataFormat = DataFormat.TwosComplement)]
        public ListManagerType ListType { get; set; }
    }

    /// <summary>
    /// The layout of a list: each row is RowSize bytes made of the columns in order.
    /// </summary>
    [ProtoContract(Name = @"GetListInfoMessageReceipt")]
    public class GetListInfoMessageReceipt : IExtensible
    {
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

        /// <summary>Starts at Failure, so a receipt without Status reads as Failure.</summary>
        [ProtoMember(1, IsRequired = false, Name = @"Status", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(MessageStatus.Failure)]
        public MessageStatus Status { get; set; } = MessageStatus.Failure;

        /// <summary>
        /// Compare this with the requested ListType before using the layout. Values below 0, such
        /// as UnknownListManagerType at -1, travel as ten-byte varints.
        /// </summary>
        [ProtoMember(2, IsRequired = false, Name = @"ListType", DataFormat = DataFormat.TwosComplement)]
        public ListManagerType ListType { get; set; }

        /// <summary>
        /// The current number of rows is not part of this receipt.
        /// GetListDataMessageReceipt.RowCount gives the rows actually returned.
        /// </summary>
        [ProtoMember(3, IsRequired = false, Name = @"MaxRows", DataFormat = DataFormat.TwosComplement)]
        public int MaxRows { get; set; }

        /// <summary>
        /// With columns of widths 4, 4 and 32, RowSize is 40, the columns start at byte offsets 0,
        /// 4 and 8 of each row, and row n starts at n × 40 in the row data.
        /// </summary>
        [ProtoMember(4, IsRequired = false, Name = @"RowSize", DataFormat = DataFormat.TwosComplement)]
        public int RowSize { get; set; }

        /// <summary>
        /// Order matters: a column's offset is the sum of the widths of the columns before it, so
        /// keep the columns in the order received.
        /// </summary>
        [ProtoMember(5, Name = @"ColumnData", DataFormat = DataFormat.Default)]
        public List<ColumnInfo> ColumnData { get; } = new List<ColumnInfo>();

        [ProtoMember(999, IsRequired = false, Name = @"FailureReason", DataFormat = DataFormat.Default)]
        [DefaultValue("")]
        public string FailureReason { get; set; } = "";
    }

    /// <summary>
    /// One list column: ColumnWidth bytes of DataType.
    /// </summary>
    [ProtoContract(Name = @"ColumnInfo")]
    public class ColumnInfo : IExtensible
    {
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

        [ProtoMember(1, IsRequired = false, Name = @"ColumnName", DataFormat = DataFormat.Default)]
        [DefaultValue("")]
        public string ColumnName { get; set; } = "";

        [ProtoMember(2, IsRequired = false, Name = @"ColumnWidth", DataFormat = DataFormat.TwosComplement)]
        public int ColumnWidth { get; set; }

        [ProtoMember(3, IsRequired = false, Name = @"DataType", DataFormat = DataFormat.TwosComplement)]
        public ListDataType DataType { get; set; }
    }

    /// <summary>
    /// Asks for Count rows of a list from StartRow; Compressed asks for deflated row data.
    /// </summary>
    [ProtoContract(Name = @"GetListDataMessage")]
    public class GetListDataMessage : IExtensible
    {
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

        [ProtoMember(1, IsRequired = false, Name = @"ListType", DataFormat = DataFormat.TwosComplement)]
        public ListManagerType ListType { get; set; }

        /// <summary>
        /// StartRow 10 with Count 5 covers rows 10 through 14. A StartRow of 0 is omitted on the
        /// wire.
        /// </summary>
        [ProtoMember(2, IsRequired = false, Name = @"StartRow", DataFormat = DataFormat.TwosComplement)]
        public int StartRow { get; set; }

        /// <summary>
        /// Count 0 and an absent Count are the same bytes on the wire.
        /// </summary>
        [ProtoMember(3, IsRequired = false, Name = @"Count", DataFormat = DataFormat.TwosComplement)]
        public int Count { get; set; }

        /// <summary>
        /// The request flag only asks. The receipt's own Compressed flag says how ListData came
        /// back, so decode by that one.
        /// </summary>
        [ProtoMember(4, IsRequired = false, Name = @"Compressed", DataFormat = DataFormat.Default)]
        public bool Compressed { get; set; }
    }

    /// <summary>
    /// RowCount rows of raw row data (deflated when Compressed); ListVersion changes whenever the list does.
    /// </summary>
    [ProtoContract(Name = @"GetListDataMessageReceipt")]
    public class GetListDataMessageReceipt : IExtensible
    {
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

        /// <summary>Starts at Failure, so a receipt without Status reads as Failure.</summary>
        [ProtoMember(1, IsRequired = false, Name = @"Status", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(MessageStatus.Failure)]
        public MessageStatus Status { get; set; } = MessageStatus.Failure;

        [ProtoMember(2, IsRequired = false, Name = @"ListType", DataFormat = DataFormat.TwosComplement)]
        public ListManagerType ListType { get; set; }

        /// <summary>
        /// Uncompressed, ListData holds RowCount × RowSize bytes; for example, 5 rows of 40 bytes
        /// give 200.
        /// </summary>
        [ProtoMember(3, IsRequired = false, Name = @"RowCount", DataFormat = DataFormat.TwosComplement)]
        public int RowCount { get; set; }

        /// <summary>
        /// Keep this value and send it back in SetListDataMessage.ListVersion, so a change is made
        /// against the version that was read.
        /// </summary>
        [ProtoMember(4, IsRequired = false, Name = @"ListVersion", DataFormat = DataFormat.TwosComplement)]
        public int ListVersion { get; set; }

        [ProtoMember(5, IsRequired = false, Name = @"Compressed", DataFormat = DataFormat.Default)]
        public bool Compressed { get; set; }

        /// <summary>
        /// Null when absent. With Compressed set, its length says nothing about the row count until
        /// it is inflated.
        /// </summary>
        [ProtoMember(6, IsRequired = false, Name = @"ListData", DataFormat = DataFormat.Default)]
        public byte[] ListData { get; set; }

        [ProtoMember(999, IsRequired = false, Name = @"FailureReason", DataFormat = DataFormat.Default)]
        [DefaultValue("")]
        public string FailureReason { get; set; } = "";
    }

    /// <summary>
    /// Inserts, updates or deletes Count rows at StartRow (StartRow -1 with Delete clears the list). ListVersion is the version the change was made against; SaveList also writes the list to its file.
    /// </summary>
    [ProtoContract(Name = @"SetListDataMessage")]
    public class SetListDataMessage : IExtensible
    {
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

        [ProtoMember(1, IsRequired = false, Name = @"ListType", DataFormat = DataFormat.TwosComplement)]
        public ListManagerType ListType { get; set; }

        /// <summary>
        /// StartRow -1 is sent as a ten-byte varint, because TwosComplement sign-extends negative
        /// values.
        /// </summary>
        [ProtoMember(2, IsRequired = false, Name = @"StartRow", DataFormat = DataFormat.TwosComplement)]
        public int StartRow { get; set; }

        [ProtoMember(3, IsRequired = false, Name = @"Count", DataFormat = DataFormat.TwosComplement)]
        public int Count { get; set; }

        [ProtoMember(4, IsRequired = false, Name = @"ListVersion", DataFormat = DataFormat.TwosComplement)]
        public int ListVersion { get; set; }

        /// <summary>
        /// Insert is 0 and is never written, so a message without UpdateType reads as Insert.
        /// Update and Delete are non-zero and always go on the wire.
        /// </summary>
        [ProtoMember(5, IsRequired = false, Name = @"UpdateType", DataFormat = DataFormat.TwosComplement)]
        public ListUpdateType UpdateType { get; set; }

        [ProtoMember(6, IsRequired = false, Name = @"Compressed", DataFormat = DataFormat.Default)]
        public bool Compressed { get; set; }

        /// <summary>
        /// A null array is left out of the message rather than sent as zero bytes.
        /// </summary>
        [ProtoMember(7, IsRequired = false, Name = @"ListData", DataFormat = DataFormat.Default)]
        public byte[] ListData { get; set; }

        [ProtoMember(8, IsRequired = false, Name = @"SaveList", DataFormat = DataFormat.Default)]
        public bool SaveList { get; set; }
    }

    /// <summary>
    /// Status alone reports the outcome. No new ListVersion comes back, so a caller that needs one
    /// must read the list again.
    /// </summary>
    [ProtoContract(Name = @"SetListDataMessageReceipt")]
    public class SetListDataMessageReceipt : IExtensible
    {
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

        /// <summary>Starts at Failure, so a receipt without Status reads as Failure.</summary>
        [ProtoMember(1, IsRequired = false, Name = @"Status", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(MessageStatus.Failure)]
        public MessageStatus Status { get; set; } = MessageStatus.Failure;

        [ProtoMember(999, IsRequired = false, Name = @"FailureReason", DataFormat = DataFormat.Default)]
        [DefaultValue("")]
        public string FailureReason { get; set; } = "";
    }

    /// <summary>
    /// Asks for the names of the files at a location that match Filter (empty for all).
    /// </summary>
    [ProtoContract(Name = @"GetFileListMessage")]
    public class GetFileListMessage : IExtensible
    {
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

        /// <summary>
        /// Set Location explicitly: its default of 0 is not one of the FileLocation members.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name = @"Location", DataFormat = DataFormat.TwosComplement)]
        public FileLocation Location { get; set; }

        /// <summary>
        /// A Filter of "" equals its DefaultValue and is not written, which is the request for
        /// every file.
        /// </summary>
        [ProtoMember(2, IsRequired = false, Name = @"Filter", DataFormat = DataFormat.Default)]
        [DefaultValue("")]
        public string Filter { get; set; } = "";
    }

    /// <summary>
    /// FileNames is empty both when nothing matched and when the request failed, so check Status
    /// before treating an empty list as no files.
    /// </summary>
    [ProtoContract(Name = @"GetFileListMessageReceipt")]
    public class GetFileListMessageReceipt : IExtensible
    {
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

        /// <summary>Starts at Failure, so a receipt without Status reads as Failure.</summary>
        [ProtoMember(1, IsRequired = false, Name = @"Status", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(MessageStatus.Failure)]
        public MessageStatus Status { get; set; } = MessageStatus.Failure;

        /// <summary>
        /// Holds names only; sizes and dates are not part of this receipt.
        /// </summary>
        [ProtoMember(2, Name = @"FileNames", DataFormat = DataFormat.Default)]
        public List<string> FileNames { get; } = new List<string>();

        [ProtoMember(999, IsRequired = false, Name = @"FailureReason", DataFormat = DataFormat.Default)]
        [DefaultValue("")]
        public string FailureReason { get; set; } = "";
    }

    /// <summary>
    /// Asks for a file. With RequestedDataBlockSize 0 the raw file bytes (FileSize of them) follow the receipt; otherwise the device answers DataBlockInfo, DataBlocks and then the receipt, all carrying Token.
    /// </summary>
    [ProtoContract(Name = @"GetFileMessage")]
    public class GetFileMessage : IExtensible
    {
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

        [ProtoMember(1, IsRequired = false, Name = @"Name", DataFormat = DataFormat.Default)]
        [DefaultValue("")]
        public string Name { get; set; } = "";

        [ProtoMember(2, IsRequired = false, Name = @"Location", DataFormat = DataFormat.TwosComplement)]
        public FileLocation Location { get; set; }

        /// <summary>
        /// 0 is not written, and its absence selects the raw-bytes answer. If every block but the
        /// last is full, a 10,000-byte file at 4096 bytes per block arrives as Ordinals 0, 1 and 2,
        /// carrying 4096, 4096 and 1808 bytes.
        /// </summary>
        [ProtoMember(3, IsRequired = false, Name = @"RequestedDataBlockSize", DataFormat = DataFormat.TwosComplement)]
        public uint RequestedDataBlockSize { get; set; }

        /// <summary>
        /// Token 0 is not written, so a request with Token 0 carries no Token field at all.
        /// </summary>
        [ProtoMember(4, IsRequired = false, Name = @"Token", DataFormat = DataFormat.TwosComplement)]
        public uint Token { get; set; }
    }

    /// <summary>
    /// In raw mode the file bytes follow this receipt on the stream rather than sitting inside it;
    /// no field here holds file contents.
    /// </summary>
    [ProtoContract(Name = @"GetFileMessageReceipt")]
    public class GetFileMessageReceipt : IExtensible
    {
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

        /// <summary>Starts at Failure, so a receipt without Status reads as Failure.</summary>
        [ProtoMember(1, IsRequired = false, Name = @"Status", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(MessageStatus.Failure)]
        public MessageStatus Status { get; set; } = MessageStatus.Failure;

        /// <summary>
        /// An int, so sizes above 2,147,483,647 bytes cannot be expressed. In raw mode exactly this
        /// many bytes follow and must be consumed before the next frame is read.
        /// </summary>
        [ProtoMember(2, IsRequired = false, Name = @"FileSize", DataFormat = DataFormat.TwosComplement)]
        public int FileSize { get; set; }

        [ProtoMember(3, IsRequired = false, Name = @"Token", DataFormat = DataFormat.TwosComplement)]
        public uint Token { get; set; }

        [ProtoMember(999, IsRequired = false, Name = @"FailureReason", DataFormat = DataFormat.Default)]
        [DefaultValue("")]
        public string FailureReason { get; set; } = "";
    }

    /// <summary>
    /// Writes (or deletes) a file. With RequestedDataBlockSize 0 the FileSize raw bytes follow the request; otherwise the device answers DataBlockInfo and the file goes as DataBlocks carrying Token.
    /// </summary>
    [ProtoContract(Name = @"SetFileMessage")]
    public class SetFileMessage : IExtensible
    {
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

        [ProtoMember(1, IsRequired = false, Name = @"Name", DataFormat = DataFormat.Default)]
        [DefaultValue("")]
        public string Name { get; set; } = "";

        [ProtoMember(2, IsRequired = false, Name = @"Location", DataFormat = DataFormat.TwosComplement)]
        public FileLocation Location { get; set; }

        /// <summary>
        /// For DeleteFile nothing follows, and a FileSize of 0 is simply not written.
        /// </summary>
        [ProtoMember(3, IsRequired = false, Name = @"FileSize", DataFormat = DataFormat.TwosComplement)]
        public int FileSize { get; set; }

        /// <summary>
        /// WriteFile is 0 and so is never written; a message without MessageType reads as a write.
        /// </summary>
        [ProtoMember(4, IsRequired = false, Name = @"MessageType", DataFormat = DataFormat.TwosComplement)]
        public SetFileMessageType MessageType { get; set; }

        [ProtoMember(5, IsRequired = false, Name = @"Compressed", DataFormat = DataFormat.Default)]
        public bool Compressed { get; set; }

        [ProtoMember(6, IsRequired = false, Name = @"RequestedDataBlockSize", DataFormat = DataFormat.TwosComplement)]
        public uint RequestedDataBlockSize { get; set; }

        [ProtoMember(7, IsRequired = false, Name = @"Token", DataFormat = DataFormat.TwosComplement)]
        public uint Token { get; set; }
    }

    /// <summary>
    /// Results carries the output of a script compile.
    /// </summary>
    [ProtoContract(Name = @"SetFileMessageReceipt")]
    public class SetFileMessageReceipt : IExtensible
    {
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

        /// <summary>Starts at Failure, so a receipt without Status reads as Failure.</summary>
        [ProtoMember(1, IsRequired = false, Name = @"Status", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(MessageStatus.Failure)]
        public MessageStatus Status { get; set; } = MessageStatus.Failure;

        /// <summary>
        /// Holds "" when there was no compile output. That value matches DefaultValue and is not
        /// written.
        /// </summary>
        [ProtoMember(2, IsRequired = false, Name = @"Results", DataFormat = DataFormat.Default)]
        [DefaultValue("")]
        public string Results { get; set; } = "";

        [ProtoMember(3, IsRequired = false, Name = @"Token", DataFormat = DataFormat.TwosComplement)]
        public uint Token { get; set; }

        [ProtoMember(999, IsRequired = false, Name = @"FailureReason", DataFormat = DataFormat.Default)]
        [DefaultValue("")]
        public string FailureReason { get; set; } = "";
    }

    /// <summary>
    /// One block of a block-mode file transfer; Ordinal counts from 0.
    /// </summary>
    [ProtoContract(Name = @"DataBlock")]
    public class DataBlock : IExtensible
    {
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

        /// <summary>
        /// Matches the Token of the request that started the transfer, so blocks from different
        /// transfers can be told apart.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name = @"Token", DataFormat = DataFormat.TwosComplement)]
        public uint Token { get; set; }

        /// <summary>
        /// If every earlier block is full, a block's data starts at Ordinal × block size; for
        /// example, Ordinal 2 with 4096-byte blocks starts at byte 8192.
        /// </summary>
        [ProtoMember(2, IsRequired = false, Name = @"Ordinal", DataFormat = DataFormat.TwosComplement)]
        public uint Ordinal { get; set; }

        /// <summary>
        /// Null when absent. A block's length is Data.Length; there is no separate size field.
        /// </summary>
        [ProtoMember(3, IsRequired = false, Name = @"Data", DataFormat = DataFormat.Default)]
        public byte[] Data { get; set; }
    }

    /// <summary>
    /// Stops the block-mode transfer with this Token; either side may send it.
    /// </summary>
    [ProtoContract(Name = @"AbortTransfer")]
    public class AbortTransfer : IExtensible
    {
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

        /// <summary>
        /// Token 0 is not written, so an abort for Token 0 reads the same as an abort with no
        /// Token.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name = @"Token", DataFormat = DataFormat.TwosComplement)]
        public uint Token { get; set; }
    }

    /// <summary>
    /// One file of a configuration package and the MD5 of its contents.
    /// </summary>
    [ProtoContract(Name = @"PackageManifestItem")]
    public class PackageManifestItem : IExtensible
    {
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

        /// <summary>
        /// "" is the default here and is not written, so an item without a path reads back with an
        /// empty name.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name = @"FilePathName", DataFormat = DataFormat.Default)]
        [DefaultValue("")]
        public string FilePathName { get; set; } = "";

        /// <summary>
        /// An MD5 digest is 16 bytes. A null array is left out of the message, so an item read
        /// without a hash has MD5Hash null rather than an empty array.
        /// </summary>
        [ProtoMember(2, IsRequired = false, Name = @"MD5Hash", DataFormat = DataFormat.Default)]
        public byte[] MD5Hash { get; set; }
    }
}
