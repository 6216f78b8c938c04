/*
 * Holds a latitude and longitude bounding box as minimum and maximum doubles, for data-contract
 * serialization.
 */
using LanbeTro.Core.Client;
using System.Runtime.Serialization;

namespace LanbeTro.Core.DataTransferObjects
{
    [DataContract]
    public class TrailDTO : DataTransferObjectBase
    {

        [DataMember]
        public double MinLat { get; set; }


        [DataMember]
        public double MinLon { get; set; }


        [DataMember]
        public double MaxLat { get; set; }


        [DataMember]
        public double MaxLon { get; set; }
    }

}
