/*
 * Serializes a list of ArtifactDTO items as one collection contract.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace LanbeTro.Core.DataTransferObjects
{
	[CollectionDataContract]
	public class ArtifactDTOCollection: List<ArtifactDTO>
	{
	}
}
