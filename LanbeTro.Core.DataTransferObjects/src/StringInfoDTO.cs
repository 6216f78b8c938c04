/*
 * One string entry of a parsed log view: its resource description and data text.
 */
using System.Runtime.Serialization;

namespace LanbeTro.Core.DataTransferObjects
{
    [DataContract()]
    public class StringInfoDTO
    {
  
        [DataMember()]
        public string StringResourceDescription { get; set; }

        [DataMember()]
        public string Data { get; set; }
    }
}
