/*
 * Carries a team's id and name, a member's email with an ownership flag, and device group ids for
 * development, beta and release.
 */
using System;
using System.Runtime.Serialization;

namespace LanbeTro.Core.DataTransferObjects
{
	[DataContract]
	public class TeamDTO : DataTransferObjectBase
    {
		[DataMember]
		public Guid TeamID {get; set;}
        
		[DataMember]
		public string TeamName {get; set;}

		[DataMember]
		public bool IsOwner {get; set;}
		
		[DataMember]
		public string MemberEmailAddress {get; set;}

		/// <summary>
		/// These Guid fields are not nullable, so an unset group reads as Guid.Empty.
		/// </summary>
		[DataMember]
		public Guid DevelopmentDeviceGroup {get; set;}
        
        [DataMember]
        public Guid BetaDeviceGroup {get; set;}
        
        [DataMember]
        public Guid ReleaseDeviceGroup {get; set;}
	}

}
