/*
 * Defines protobuf-net contracts for a log format: a LogRecordList holds LogRecord entries, each
 * carrying a uint time field, an optional GnssInformation, and repeated numeric, string and event
 * items. LogConfiguration groups LogView entries that describe numeric, string and event items by
 * ID and resource text. Every member has an explicit field number, and that number alone
 * identifies it on the wire, so numbers must stay fixed while C# names may change. Scalar values
 * equal to their DefaultValue are left off the wire. Each type stores unrecognised fields in an
 * extension object, so they survive a read-then-write round trip.
 */
#pragma warning disable CS1591, CS0612, CS3021, IDE1006
namespace LanbeTro.Data.Proto
{

    /// <summary>
    /// Top-level container whose only field, number 1, is a repeated LogRecord. Each record is
    /// written as its own length-delimited entry, so an empty list produces no bytes at all for
    /// this field.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name=@"LogRecordList")]
    public class LogRecordList : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// The list is readonly with a getter-only property, so protobuf-net fills this existing
        /// instance by adding to it. Deserializing into an object that already holds records
        /// therefore appends to them rather than replacing them.
        /// </summary>
        private readonly global::System.Collections.Generic.List<LogRecord> _Records = new global::System.Collections.Generic.List<LogRecord>();
        [global::ProtoBuf.ProtoMember(1, Name=@"Records", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<LogRecord> Records
        {
            get { return _Records; }
        }

        /// <summary>
        /// Holds any fields with unrecognised numbers that were met while deserializing.
        /// Extensible.GetExtensionObject creates the store on first need only when createIfMissing
        /// is true, and serializing writes its contents back out unchanged.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// One log entry: a time value, an optional location, and three repeated item lists under
    /// separate field numbers. Each list keeps its own order, but the object model keeps no
    /// ordering between items of different kinds.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name=@"LogRecord")]
    public class LogRecord : global::ProtoBuf.IExtensible
    {
        private uint _LinuxTime;
        /// <summary>
        /// TwosComplement on a uint is a plain varint. 0 is omitted because it equals the
        /// DefaultValue, 300 takes two bytes, and the largest value, 4294967295, takes five.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"LinuxTime", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint LinuxTime
        {
            get => _LinuxTime;
            set => _LinuxTime = value;
        }

        private GnssInformation _Location;
        /// <summary>
        /// A null Location is not written. A record read without field 2 leaves Location null, so
        /// readers must check it before use.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"Location", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public GnssInformation Location
        {
            get => _Location;
            set => _Location = value;
        }

        private readonly global::System.Collections.Generic.List<LogNumericData> _NumericItems = new global::System.Collections.Generic.List<LogNumericData>();
        /// <summary>
        /// Follows the same append-on-read behaviour as Records. The three item lists are
        /// initialised inline and readonly, so they are never null.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, Name=@"NumericItems", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<LogNumericData> NumericItems
        {
            get { return _NumericItems; }
        }

        private readonly global::System.Collections.Generic.List<LogStringData> _StringItems = new global::System.Collections.Generic.List<LogStringData>();
        [global::ProtoBuf.ProtoMember(4, Name=@"StringItems", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<LogStringData> StringItems
        {
            get { return _StringItems; }
        }

        private readonly global::System.Collections.Generic.List<LogEventData> _EventItems = new global::System.Collections.Generic.List<LogEventData>();
        [global::ProtoBuf.ProtoMember(5, Name=@"EventItems", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<LogEventData> EventItems
        {
            get { return _EventItems; }
        }

        /// <summary>
        /// The same unknown-field store as in LogRecordList, kept separately for each record.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// A numeric item keyed by a uint ID, whose value is carried as raw bytes; this type applies no
    /// interpretation to those bytes.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name=@"LogNumericData")]
    public class LogNumericData : global::ProtoBuf.IExtensible
    {
        private uint _NumericID;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"NumericID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint NumericID
        {
            get => _NumericID;
            set => _NumericID = value;
        }

        /// <summary>
        /// Null by default, which matches DefaultValue(null), so an unset Data is omitted and a
        /// message without field 2 reads back as null.
        /// </summary>
        private byte[] _Data;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"Data", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public byte[] Data
        {
            get => _Data;
            set => _Data = value;
        }

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// An event item made of an ID, a severity and a data word, all uint varints, plus a message
    /// string; every field is optional on the wire.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name=@"LogEventData")]
    public class LogEventData : global::ProtoBuf.IExtensible
    {
        private uint _EventID;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"EventID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint EventID
        {
            get => _EventID;
            set => _EventID = value;
        }

        private uint _EventSeverity;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"EventSeverity", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint EventSeverity
        {
            get => _EventSeverity;
            set => _EventSeverity = value;
        }

        private uint _EventData;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"EventData", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint EventData
        {
            get => _EventData;
            set => _EventData = value;
        }

        /// <summary>
        /// Initialised to the empty string to match DefaultValue(""). An unset message is omitted,
        /// and an event read without field 4 holds "" rather than null.
        /// </summary>
        private string _EventMessage = "";
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"EventMessage", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string EventMessage
        {
            get => _EventMessage;
            set => _EventMessage = value;
        }

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// A string item pairing a uint StringID with its text. Data follows the same empty-string
    /// default rule as EventMessage.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name=@"LogStringData")]
    public class LogStringData : global::ProtoBuf.IExtensible
    {
        private uint _StringID;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"StringID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint StringID
        {
            get => _StringID;
            set => _StringID = value;
        }

        /// <summary>
        /// Starts as "", so a StringData read without field 2 still has non-null text.
        /// </summary>
        private string _Data = "";
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"Data", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string Data
        {
            get => _Data;
            set => _Data = value;
        }

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Eight optional varint fields, five uint and three int. The type fixes no units or scaling
    /// for any of them; all are stored as whole numbers.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name=@"GnssInformation")]
    public class GnssInformation : global::ProtoBuf.IExtensible
    {
        private uint _NumberOfSatellites;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"NumberOfSatellites", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint NumberOfSatellites
        {
            get => _NumberOfSatellites;
            set => _NumberOfSatellites = value;
        }

        private uint _HDOP;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"HDOP", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint HDOP
        {
            get => _HDOP;
            set => _HDOP = value;
        }

        private uint _VDOP;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"VDOP", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint VDOP
        {
            get => _VDOP;
            set => _VDOP = value;
        }

        private uint _Heading;
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"Heading", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint Heading
        {
            get => _Heading;
            set => _Heading = value;
        }

        private uint _Speed;
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"Speed", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint Speed
        {
            get => _Speed;
            set => _Speed = value;
        }

        /// <summary>
        /// A signed int with TwosComplement is a plain varint, not zigzag: 5 takes one byte but -5
        /// takes ten, because negative int32 values are sign-extended to 64 bits on the wire.
        /// Latitude and SignalStrength encode the same way.
        /// </summary>
        private int _Longitude;
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"Longitude", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int Longitude
        {
            get => _Longitude;
            set => _Longitude = value;
        }

        private int _Latitude;
        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"Latitude", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int Latitude
        {
            get => _Latitude;
            set => _Latitude = value;
        }

        private int _SignalStrength;
        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"SignalStrength", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int SignalStrength
        {
            get => _SignalStrength;
            set => _SignalStrength = value;
        }

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Top of the configuration tree: a title string, a description string, and a repeated list of
    /// LogView entries under field 3.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name=@"LogConfiguration")]
    public class LogConfiguration : global::ProtoBuf.IExtensible
    {
        private string _ConfigurationTitle = "";
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"ConfigurationTitle", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string ConfigurationTitle
        {
            get => _ConfigurationTitle;
            set => _ConfigurationTitle = value;
        }

        private string _ConfigurationDescription = "";
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"ConfigurationDescription", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string ConfigurationDescription
        {
            get => _ConfigurationDescription;
            set => _ConfigurationDescription = value;
        }

        /// <summary>
        /// Holds LogView entries; it is readonly and appended to on deserialization, like the other
        /// lists in these types.
        /// </summary>
        private readonly global::System.Collections.Generic.List<LogView> _LogDataTypes = new global::System.Collections.Generic.List<LogView>();
        [global::ProtoBuf.ProtoMember(3, Name=@"LogDataTypes", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<LogView> LogDataTypes
        {
            get { return _LogDataTypes; }
        }

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Groups descriptive info for numeric, string and event items under one resource description,
    /// with each kind in its own repeated field.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name=@"LogView")]
    public class LogView : global::ProtoBuf.IExtensible
    {
        private string _ResourceDescription = "";
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"ResourceDescription", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string ResourceDescription
        {
            get => _ResourceDescription;
            set => _ResourceDescription = value;
        }

        /// <summary>
        /// The three info lists are independent, so a view may describe any mix of item kinds,
        /// including none.
        /// </summary>
        private readonly global::System.Collections.Generic.List<LogViewNumericInfo> _NumericInfoItems = new global::System.Collections.Generic.List<LogViewNumericInfo>();
        [global::ProtoBuf.ProtoMember(2, Name=@"NumericInfoItems", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<LogViewNumericInfo> NumericInfoItems
        {
            get { return _NumericInfoItems; }
        }

        private readonly global::System.Collections.Generic.List<LogViewStringInfo> _StringInfoItems = new global::System.Collections.Generic.List<LogViewStringInfo>();
        [global::ProtoBuf.ProtoMember(3, Name=@"StringInfoItems", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<LogViewStringInfo> StringInfoItems
        {
            get { return _StringInfoItems; }
        }

        private readonly global::System.Collections.Generic.List<LogViewEventInfo> _EventInfoItems = new global::System.Collections.Generic.List<LogViewEventInfo>();
        [global::ProtoBuf.ProtoMember(4, Name=@"EventInfoItems", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<LogViewEventInfo> EventInfoItems
        {
            get { return _EventInfoItems; }
        }

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Describes one numeric item by an int NumericID. LogNumericData.NumericID is a uint, but both
    /// encode as the same varint for values 0 through int.MaxValue.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name=@"LogViewNumericInfo")]
    public class LogViewNumericInfo : global::ProtoBuf.IExtensible
    {
        private int _NumericID;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"NumericID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int NumericID
        {
            get => _NumericID;
            set => _NumericID = value;
        }

        private string _ResourceDescription = "";
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"ResourceDescription", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string ResourceDescription
        {
            get => _ResourceDescription;
            set => _ResourceDescription = value;
        }

        /// <summary>
        /// Initialised to LogParseType.Double, the same value as its DefaultValue. Double is
        /// therefore never written, and an entry read without field 3 holds Double.
        /// </summary>
        private LogParseType _ParseDataType = LogParseType.Double;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"ParseDataType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(LogParseType.Double)]
        public LogParseType ParseDataType
        {
            get => _ParseDataType;
            set => _ParseDataType = value;
        }

        private string _UnitResourceDescription = "";
        /// <summary>
        /// Field numbers need not be contiguous; this class uses 1, 2, 3 and 6. Only the number,
        /// not the member's position in the class, decides where the value goes on the wire.
        /// </summary>
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"UnitResourceDescription", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string UnitResourceDescription
        {
            get => _UnitResourceDescription;
            set => _UnitResourceDescription = value;
        }

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Describes one string item by an int StringID with a resource description, using the same
    /// int-versus-uint ID pairing as LogViewNumericInfo.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name=@"LogViewStringInfo")]
    public class LogViewStringInfo : global::ProtoBuf.IExtensible
    {
        private int _StringID;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"StringID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int StringID
        {
            get => _StringID;
            set => _StringID = value;
        }

        private string _ResourceDescription = "";
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"ResourceDescription", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string ResourceDescription
        {
            get => _ResourceDescription;
            set => _ResourceDescription = value;
        }

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Describes one event item by an int EventID, an EventType enum written as its integer value,
    /// and a resource description.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name=@"LogViewEventInfo")]
    public class LogViewEventInfo : global::ProtoBuf.IExtensible
    {
        private int _EventID;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"EventID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int EventID
        {
            get => _EventID;
            set => _EventID = value;
        }

        private EventType _EventType;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"EventType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(EventType.Custom)]
        public EventType EventType
        {
            get => _EventType;
            set => _EventType = value;
        }

        private string _ResourceDescription = "";
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"ResourceDescription", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string ResourceDescription
        {
            get => _ResourceDescription;
            set => _ResourceDescription = value;
        }

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

}

#pragma warning restore CS1591, CS0612, CS3021, IDE1006
