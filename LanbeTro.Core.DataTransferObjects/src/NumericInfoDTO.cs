/*
 * Describes one numeric variable in a parsed log view: unit and variable descriptions, the value
 * as text and its raw bytes.
 */
using System.Runtime.Serialization;

namespace LanbeTro.Core.DataTransferObjects
{
    [DataContract()]
    public class NumericInfoDTO
    {
  
        [DataMember()]
        public string UnitResourceDescription { get; set; }

        [DataMember()]
        public string VariableResourceDescription { get; set; }

        [DataMember()]
        public string Value { get; set; }

        [DataMember()]
        public byte[] ValueData { get; set; }
    }
}
