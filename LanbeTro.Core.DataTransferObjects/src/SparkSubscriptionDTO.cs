/*
 * Links a channel id to a release name as one subscription entry, held in
 * SparkAccountDTO.Subscriptions.
 */
using LanbeTro.Core.Client;
using System;
using System.Runtime.Serialization;

namespace LanbeTro.Core.DataTransferObjects
{
    [DataContract]
    public class SparkSubscriptionDTO
    {

        [DataMember]
        public Guid ChannelID { get; set; }


        [DataMember]
        public string ReleaseName { get; set; }


    }

}
