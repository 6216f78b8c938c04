/*
 * Describes one container by its release and container IDs, track type, name and version, with an
 * optional expiration date and protection flag; the DataContractSerializer handles only the
 * [DataMember] properties.
 */
using System;
using System.Runtime.Serialization;
using LanbeTro.Core.Client;

namespace LanbeTro.Core.DataTransferObjects
{
	[DataContract]
    public class SparkContainerDTO : DataTransferObjectBase
    {
		[DataMember]
		public Guid ReleaseID { get; set; }

		[DataMember]
		public Guid ContainerID { get; set; }

		[DataMember]
		public SparkTrackType TrackType { get; set; }

		[DataMember]
		public String Name { get; set; }

		[DataMember]
		public String Version { get; set; }

		[DataMember]
		public DateTime? ExpirationDate { get; set; }

		/// <summary>
		/// Nullable, so an unset protection flag stays distinct from an explicit false.
		/// </summary>
		[DataMember]
		public bool? Protected { get; set; }
    }
}
