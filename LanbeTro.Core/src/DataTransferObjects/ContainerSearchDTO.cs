using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using LanbeTro.Core.Client;

namespace LanbeTro.Core.DataTransferObjects
{
	/// <summary>
	/// Container Search Transfer Object
	/// </summary>
	[DataContract]
    public class ContainerSearchDTO : DataTransferObjectBase
    {
		/// <summary>
		/// Channel ID - required
		/// </summary>
		[DataMember]
		public Guid RelatedChannelID { get; set; }

		/// <summary>
		/// Release Name - required
		/// </summary>
		[DataMember]
		public String RelatedRelease { get; set; }

		/// <summary>
		/// Container file name. Only set if looking for one file. Used for searching
		/// </summary>
		[DataMember]
		public String ContainerName { get; set; }

		/// <summary>
		/// Container file version. Only set if looking for one file. Used for searching
		/// </summary>
		[DataMember]
		public String ContainerVersion { get; set; }

		/// <summary>
		/// Container track type. Only set if looking for one file. Used for searching
		/// </summary>
		[DataMember]
		public String TrackType { get; set; }
	}

	/// <summary>
	/// Container Search Result Transfer Object
	/// </summary>
	public class ContainerSearchResultsDTO : DataTransferObjectBase
	{
		/// <summary>
		/// Total number of results matching all results
		/// </summary>
		[DataMember]
		public int Count { get; set; }

		/// <summary>
		/// Page of results matching the results
		/// </summary>
		[DataMember]
		public ContainerDTOCollection Containers { get; set; } = new ContainerDTOCollection();
	}

	/// <summary>
	/// Container Transfer Object Collection
	/// </summary>
	[CollectionDataContract]
	public class ContainerDTOCollection : List<ContainerDTO>
	{ }

	/// <summary>
	/// Container Transfer Object
	/// </summary>
	[DataContract]
    public class ContainerDTO : DataTransferObjectBase
    {
		/// <summary>
		/// ID of the app container
		/// </summary>
		[DataMember]
		public Guid ContainerID { get; set; }

		/// <summary>
		/// The track type of the container
		/// </summary>
		[DataMember]
		public SparkTrackType TrackType { get; set; }

		/// <summary>
		/// Release notes of this container
		/// </summary>
		[DataMember]
		public String ReleaseNotes { get; set; }

		/// <summary>
		/// The container name
		/// </summary>
		[DataMember]
		public string ContainerName { get; set; }

		/// <summary>
		/// The container version
		/// </summary>
		[DataMember]
		public string ContainerVersion { get; set; }

		/// <summary>
		/// The expiration date of the container
		/// </summary>
		[DataMember]
		public DateTime? ExpirationDate { get; set; }

		/// <summary>
		/// The creation date of the container
		/// </summary>
		[DataMember]
		public DateTime? CreationDate { get; set; }

		/// <summary>
		/// Whether this is protected
		/// </summary>
		[DataMember]
		public bool Protected { get; set; }

		/// <summary>
		/// Indicates whether or not the container was uploaded, may be true, but finalization was skipped if the upload was cancelled
		/// </summary>
		[DataMember]
		public bool ContainerUploaded { get; set; }

		/// <summary>
		/// A token to finalize the upload of the container, only populated when this is a request
		/// </summary>
		[DataMember]
		public string ContainerUploadToken { get; set; }

		/// <summary>
		/// A collection of release numbers this is a part of
		/// </summary>
		[DataMember]
		public ReleaseDTOCollection ReleaseItems { get; set; }

		/// <summary>
		/// The type of container this is
		/// </summary>
		[DataMember]
		public SparkContainerType ContainerType { get; set; }

		/// <summary>
		/// The bytes for the configuration, if this is used for a new saved configuration
		/// </summary>
		[DataMember]
		public byte[] ConfigurationBytes { get; set; }

		/// <summary>
		/// Not a data member, so it is never serialized and is local to the process that set it.
		/// </summary>
		public string LocalPath { get; set; }

		/// <summary>
		/// Also not a data member; any value set on one side is lost once the object crosses the
		/// wire.
		/// </summary>
		public bool ContainsSparkLogConfiguration { get; set; }

		/// <summary>
		/// Local only; always starts as an empty dictionary rather than null, so callers can add
		/// keys without a null check.
		/// </summary>
		public Dictionary<string, List<int>> FileList { get; set; } = new Dictionary<string, List<int>>();
	}
}
