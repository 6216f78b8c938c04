/*
 * Links a group to a channel by channel Guid, track type and channel name; GroopDTO.GroopChannels
 * holds a list of these.
 */
using System;
using LanbeTro.Core.Client;
using System.Runtime.Serialization;




namespace LanbeTro.Core.DataTransferObjects
{
    [DataContract()]
    public class GroopChannelDTO : DataTransferObjectBase
    {
        [DataMember()]
        public Guid ChannelID { get; set; }

        [DataMember()]
        public SparkTrackType TrackType { get; set; }

        [DataMember()]
        public string ChannelName { get; set; }
    }
}
