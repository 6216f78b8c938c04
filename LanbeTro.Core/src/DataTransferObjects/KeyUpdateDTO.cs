using System.Runtime.Serialization;

namespace LanbeTro.Core.DataTransferObjects
{
	/// <summary>
	/// Key Data Transfer Object
	/// </summary>
	[DataContract]
	public class KeyUpdateDTO : DataTransferObjectBase
    {
		/// <summary>
		/// The public key
		/// </summary>
		[DataMember]
		public string Key { get; set; }
	}
}
