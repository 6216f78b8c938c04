/*
 * Describes one log record for display: the device identifiers, the record's title and dates, the
 * raw configuration and log text, and a list of parsed views. Each ParsedLogViewDTO groups a
 * resource description with three lists of numeric variables, strings and events. The item classes
 * NumericInfoDTO, StringInfoDTO and EventInfoDTO are data contracts but do not derive from
 * DataTransferObjectBase.
 */
using System;
using System.Runtime.Serialization;

namespace LanbeTro.Core.DataTransferObjects
{
    [DataContract]
    public class LogViewDTO : DataTransferObjectBase
    {
        [DataMember] public string PartNumber { get; set; }
        [DataMember] public string SerialNumber { get; set; }
        
        [DataMember] public Guid LogRecordID { get; set; }
        [DataMember] public string ConfigurationTitle { get; set; }
        [DataMember] public DateTime UploadDate { get; set; }

        [DataMember] public DateTime CreatedDate { get; set; }

        /// <summary>
        /// LogViewResults is declared outside these files; it is serialized as that type defines.
        /// </summary>
        [DataMember] public LogViewResults Result { get; set; }
        
        [DataMember] public string ConfigurationData { get; set; }
        
        [DataMember] public string LogData { get; set; }
        
        /// <summary>
        /// ParsedViews has no DataMember, so DataContractSerializer leaves it out; the raw
        /// ConfigurationData and LogData are what travel, and the receiver gets an empty or null
        /// list here.
        /// </summary>
        public ParsedLogViewDTOCollection ParsedViews { get; set; } = new ParsedLogViewDTOCollection();
    }

    [DataContract]
    public class ParsedLogViewDTO : DataTransferObjectBase
    {
        [DataMember] public string ResourceDescription { get; set; }

        [DataMember] public VariableInfoDTOCollection Variables { get; set; } = new VariableInfoDTOCollection();

        [DataMember] public StringInfoDTOCollection Strings { get; set; } = new StringInfoDTOCollection();

        [DataMember] public EventInfoDTOCollection Events { get; set; } = new EventInfoDTOCollection();
    }

    [CollectionDataContract]
    public class ParsedLogViewDTOCollection : System.Collections.Generic.List<ParsedLogViewDTO>
    {
    }

    [DataContract]
    public class NumericInfoDTO
    {
        [DataMember] public string UnitResourceDescription { get; set; }

        [DataMember] public string VariableResourceDescription { get; set; }

        /// <summary>
        /// A variable has both a text Value and the raw ValueData bytes; the class keeps them
        /// separately and does not derive one from the other.
        /// </summary>
        [DataMember] public string Value { get; set; }

        [DataMember] public byte[] ValueData { get; set; }
    }

    [CollectionDataContract]
    public class VariableInfoDTOCollection : System.Collections.Generic.List<NumericInfoDTO>
    {
    }

    [DataContract]
    public class StringInfoDTO
    {
        [DataMember] public string StringResourceDescription { get; set; }

        [DataMember] public string Data { get; set; }
    }

    [CollectionDataContract]
    public class StringInfoDTOCollection : System.Collections.Generic.List<StringInfoDTO>
    {
    }

    [DataContract]
    public class EventInfoDTO
    {
        [DataMember] public string EventType { get; set; }

        [DataMember] public string EventResourceDescription { get; set; }

        [DataMember] public string Value { get; set; }

        /// <summary>
        /// Data is an unsigned 32-bit number, so it holds 0 to 4294967295 and cannot carry a
        /// negative value.
        /// </summary>
        [DataMember] public uint Data { get; set; }
    }

    [CollectionDataContract]
    public class EventInfoDTOCollection : System.Collections.Generic.List<EventInfoDTO>
    {
    }
}
