/*
 * Identifies a channel by Guid and name for transfer; ChannelDTOCollection holds lists of these.
 */
using System;
using LanbeTro.Core.Client;
using System.Runtime.Serialization;
namespace LanbeTro.Core.DataTransferObjects
{
    [DataContract()]
    public class ChannelDTO : DataTransferObjectBase
    {
        [DataMember()]
        public Guid ChannelID { get; set; }

        [DataMember()]
        public String Name { get; set; }
    }
}
