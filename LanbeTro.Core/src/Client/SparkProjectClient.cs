/*
 * Sends device-license provisioning requests to a team endpoint through the inherited client. The
 * protected constructor passes the Teams endpoint type to the base, and one shared instance is
 * created; provisioning PUTs the info with the current authorization and deserializes the returned
 * text.
 */
using LanbeTro.Core.DataTransferObjects;
using LanbeTro.Core.Framework;
using System;
using System.Net.Http;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace LanbeTro.Core.Client
{
	/// <summary>
	/// Defines a SparkProjectClient.
	/// </summary>
	[Obsolete("SparkProjectClient is deprecated, Use SparkAccountClient Instead.")]
	public class SparkProjectClient : SparkAccountClient
	{
		#region Constructors
		/// <summary>
		/// Being protected, only subclasses can construct this; other callers use
		/// SharedSparkClient.
		/// </summary>
		protected SparkProjectClient() : base(SparkEndPointType.Teams){ }

		#endregion
		#region Overriden Methods

		public override LanbeTro.Core.DataTransferObjects.ProvisioningResult ProvisionDeviceLicenses(string teamId, string deviceId, ProvisioningInfo provisioningInfo) 
		{
			var url = this.GetUrl($"/Teams/{teamId}/Devices/{deviceId}/Licenses");

            var body = RestClient.Execute<string>(System.Net.Http.HttpMethod.Put, url.ToString(), this.CurrentAuthorization, provisioningInfo);

            // A null body makes Deserialize throw ArgumentNullException; malformed JSON throws
            // JsonException.
            return JsonSerializer.Deserialize<ProvisioningResult>(body, new JsonSerializerOptions { Converters = { new ByteArrayConverter() } });
        }


		#endregion
		#region Shared Classes

		/// <summary>
		/// Singleton use only.
		/// </summary>
		public static SparkProjectClient SharedSparkClient { get; } = new SparkProjectClient();
        #endregion
    }
}
