/*
 * Describes a group: name, Guid, SecurityGroopType, an item count and its channels, which start as
 * an empty list. Its properties carry [DataMember] although the class itself has no
 * [DataContract].
 */
using System;
using LanbeTro.Core.Client;
using System.Runtime.Serialization;


namespace LanbeTro.Core.DataTransferObjects
{
    public class GroopDTO : DataTransferObjectBase
    {
        [DataMember()]
        public string GroopName { get; set; }

        [DataMember()]
        public Guid GroopID { get; set; }

        [DataMember()]
        public SecurityGroopType SecurityGroopType { get; set; }

        [DataMember()]
        public int ItemCount { get; set; }

        [DataMember()]
        public GroopChannelDTOCollection GroopChannels { get; set; } = new GroopChannelDTOCollection();
    }
}
