using System;
using LanbeTro.Core.Client;
using System.Runtime.Serialization;

namespace LanbeTro.Core.DataTransferObjects
{
	/// <summary>
	/// An authorization request DTO
	/// </summary>
	[DataContract]
	public class AuthorizationRequestDTO : DataTransferObjectBase
	{
		/// <summary>
		/// Stored on the wire as the private string SecurityGroup; this property only converts
		/// between that string and the enum.
		/// </summary>
		public SecurityGroopType SecurityGroupType
		{
			get
			{
				// Enum.Parse throws if SecurityGroup is null or names no member of
				// SecurityGroopType, so reading it before a value was set fails.
				return (SecurityGroopType)System.Enum.Parse(typeof(SecurityGroopType), SecurityGroup);
			}
			set
			{
				// Writes the enum name, so renaming an enum member changes what is sent and what
				// older peers can parse.
				SecurityGroup = value.ToString();
			}
		}

		/// <summary>
		/// The security group to attempt to use
		/// </summary>
		[DataMember]
		private String SecurityGroup { get; set; }

		/// <summary>
		/// The username
		/// </summary>
		[DataMember]
		public string Identification { get; set; }

		/// <summary>
		/// The secret used to connect
		/// </summary>
		[DataMember]
		public string Secret { get; set; }

		/// <summary>
		/// The audience to validate
		/// </summary>
		[DataMember]
		public string Audience { get; set; }

		/// <summary>
		/// The client certificate identification from TLS connection, this is populated server side only
		/// </summary>
		[DataMember]
		public string Client { get; internal set; }
	}
}
