using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using LanbeTro.Core.Client;

namespace LanbeTro.Core.DataTransferObjects
{
	/// <summary>
	/// Spark Subscription Transfer Object
	/// </summary>
	[DataContract]
	public class SparkSubscriptionDTO
    {
		/// <summary>
		/// ID of the channel
		/// </summary>
		[DataMember]
		public Guid ChannelID { get; set; }

		/// <summary>
		/// Name of the release associated with the subscription
		/// </summary>
		[DataMember]
		public String ReleaseName { get; set; }
	}

	/// <summary>
	/// Spark Subscription Transfer Object Collection
	/// </summary>
	[CollectionDataContract]
	public class SparkSubscriptionDTOCollection : List<SparkSubscriptionDTO>
	{ }

	/// <summary>
	/// Spark Subscription Results Transfer Object
	/// </summary>
	[DataContract]
	public class SparkSubscribedReleaseDTO
    {
		/// <summary>
		/// Channel this belongs to
		/// </summary>
		[DataMember]
		public String ChannelName { get; set; }

		/// <summary>
		/// Release this belongs to
		/// </summary>
		[DataMember]
		public String ReleaseName { get; set; }

		/// <summary>
		/// Releases associated with the subscription
		/// </summary>
		[DataMember]
		public SparkReleaseDTOCollection Releases { get; set; } = new SparkReleaseDTOCollection();
	}

	/// <summary>
	/// Spark Subscription Results Transfer Object Collection
	/// </summary>
	[CollectionDataContract]
	public class SparkSubscribedReleaseDTOCollection : List<SparkSubscribedReleaseDTO>
	{ }

	/// <summary>
	/// Spark Subscription Release Transfer Object
	/// </summary>
	[DataContract]
	public class SparkReleaseDTO
    {
		/// <summary>
		/// ID for the Release Container
		/// </summary>
		[DataMember]
		public Guid ReleaseID { get; set; }

		/// <summary>
		/// Track type for the Release Container
		/// </summary>
		[DataMember]
		public SparkTrackType TrackType { get; set; }

		/// <summary>
		/// The version of app used by the Release Container
		/// </summary>
		[DataMember]
		public String ContainerVersion { get; set; }

		/// <summary>
		/// Release notes for the Release Container
		/// </summary>
		[DataMember]
		public String ReleaseNotes { get; set; }

		/// <summary>
		/// Date when Release Container was created
		/// </summary>
		[DataMember]
		public DateTime CreationDate { get; set; }
    }

	/// <summary>
	/// Spark Subscription Release Transfer Object Collection
	/// </summary>
	[CollectionDataContract]
	public class SparkReleaseDTOCollection : List<SparkReleaseDTO>
	{ }
}
