/*
 * Serializes a list of TeamDTO items as one collection contract.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace LanbeTro.Core.DataTransferObjects
{
	[CollectionDataContract]
	public class TeamDTOCollection: List<TeamDTO>
	{
	}
}
