/*
 * Plain data holders for token details, with TokenValidationResults adding a TokenResult outcome
 * to the inherited fields.
 */
using System;
using LanbeTro.Core.Client;

namespace LanbeTro.Core.DataTransferObjects
{
	public class TokenValidationInfo
	{
		public string Name { get; set; }
		public Guid NameIdentifier { get; set; }
		public SecurityGroopType SecurityGroup { get; set; }
		public string Audience { get; set; }
		public int AuthorizedRole { get; set; }
		public DateTime LicenseExpires { get; set; }
		/// <summary>
		/// Defaults to an access token unless set.
		/// </summary>
		public TokenType TokenType { get; set; } = TokenType.AccessToken;
		/// <summary>
		/// Starts as an empty string rather than null.
		/// </summary>
		public string Features { get; set; } = string.Empty;
	}

	public class TokenValidationResults
		: TokenValidationInfo
	{
		public TokenResult TokenResult { get; set; }
	}
}
