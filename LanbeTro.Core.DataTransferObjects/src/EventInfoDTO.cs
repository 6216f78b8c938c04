/*
 * Describes one event in a parsed log view: type, resource description, value text and a uint Data
 * field. It does not derive from DataTransferObjectBase.
 */
using System.Runtime.Serialization;

namespace LanbeTro.Core.DataTransferObjects
{
    [DataContract()]
    public class EventInfoDTO
    {
  
        [DataMember()]
        public string EventType { get; set; }

        [DataMember()]
        public string EventResourceDescription { get; set; }

        [DataMember()]
        public string Value { get; set; }

        [DataMember()]
        public uint Data { get; set; }
    }
}
