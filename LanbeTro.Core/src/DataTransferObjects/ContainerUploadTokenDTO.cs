using System.Runtime.Serialization;

namespace LanbeTro.Core.DataTransferObjects
{
	/// <summary>
	/// A container upload data transfer object
	/// </summary>
	[DataContract]
	public class ContainerUploadTokenDTO : DataTransferObjectBase
	{
		/// <summary>
		/// The token used to upload the file content
		/// </summary>
		[DataMember]
		public string ContainerUploadToken { get; set; }

		/// <summary>
		/// The token to connect to queue, this will be null in a finalize request
		/// </summary>
		[DataMember]
		public string QueuePostToken { get; set; }

		/// <summary>
		/// The file name
		/// </summary>
		[DataMember]
		public string FileName { get; set; }

		/// <summary>
		/// The file path
		/// </summary>
		[DataMember]
		public string FilePath { get; set; }
	}
}
