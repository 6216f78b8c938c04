/*
 * Carries one artifact's team id, name, group, creator and token as a data contract for
 * System.Runtime.Serialization serializers.
 */
using System;
using System.Runtime.Serialization;

namespace LanbeTro.Core.DataTransferObjects
{
	[DataContract]
	public class ArtifactDTO : DataTransferObjectBase
    {
		/// <summary>
		/// Every property here is marked DataMember, so each one is part of the serialized form.
		/// </summary>
		[DataMember]
		public Guid TeamID {get; set;}
        
		[DataMember]
		public string ArtifactName {get; set;}

		[DataMember]
		public string ArtifactGroup {get; set;}
		
		[DataMember]
		public string ArtifactCreator {get; set;}

		[DataMember]
		public string ArtifactToken {get; set;}
	}

}
