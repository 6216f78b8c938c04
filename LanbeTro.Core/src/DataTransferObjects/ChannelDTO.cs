using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace LanbeTro.Core.DataTransferObjects
{
	/// <summary>
	/// Channel Data Transfer Object Collection
	/// </summary>
	[CollectionDataContract]
	public class ChannelDTOCollection : List<ChannelDTO>
	{ }

	/// <summary>
	/// Channel Data Transfer Object
	/// </summary>
	[DataContract]
	public class ChannelDTO : DataTransferObjectBase
    {
		/// <summary>
		/// ID of the channel
		/// </summary>
		[DataMember]
		public Guid ChannelID { get; set; }

		/// <summary>
		/// The name of the channel
		/// </summary>
		[DataMember]
		public string Name { get; set; }
	}
}
