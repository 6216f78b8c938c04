using System.Runtime.Serialization;

namespace LanbeTro.Core.DataTransferObjects
{
	/// <summary>
	/// An authorization result DTO
	/// </summary>
	[DataContract]
	public class AuthorizationDTO : DataTransferObjectBase
	{
		/// <summary>
		/// The resulting token
		/// </summary>
		[DataMember]
		public string Token { get; set; }

		/// <summary>
		/// The resulting refresh token
		/// </summary>
		[DataMember]
		public string Refresh { get; set; }
	}
}
