using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using LanbeTro.Core.DataTransferObjects;
using Newtonsoft.Json;

namespace LanbeTro.Core.Client
{
    /// <summary>
    /// Sends one JSON request to a Spark service. Bodies and replies go through Json.NET, which
    /// honours [DataContract]/[DataMember] (private members included). The access token, when an
    /// authorization is given, travels as "Authorization: Bearer {Token}". An HTTP error status
    /// throws a WebException whose Response is the HttpWebResponse (the clients' 401 logic reads
    /// its StatusCode) and whose InnerException is a SparkException holding the reply text.
    /// A string result is the raw reply text; any other result is the reply parsed as JSON.
    /// </summary>
    public static class RestClient
    {
        public static T Get<T>(string url, AuthorizationDTO authorization) where T : class
        {
            return Execute<T>(RestRequestType.GET, url, authorization);
        }

        public static string Delete(string url, AuthorizationDTO authorization, object transmitObject)
        {
            return Execute<string>(RestRequestType.DELETE, url, authorization, transmitObject);
        }

        public static T Execute<T>(HttpMethod method, string url, AuthorizationDTO authorization, object transmitObject = null) where T : class
        {
            return Send<T>(method.Method, url, authorization, transmitObject);
        }

        public static T Execute<T>(RestRequestType requestType, string url, AuthorizationDTO authorization, object transmitObject = null) where T : class
        {
            return Send<T>(requestType.ToString(), url, authorization, transmitObject);
        }

        private static T Send<T>(string method, string url, AuthorizationDTO authorization, object transmitObject) where T : class
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = method;
            request.Accept = "application/json";

            if (!string.IsNullOrEmpty(authorization?.Token))
            {
                request.Headers[HttpRequestHeader.Authorization] = "Bearer " + authorization.Token;
            }

            if (transmitObject != null)
            {
                var body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(transmitObject));
                request.ContentType = "application/json; charset=utf-8";
                request.ContentLength = body.Length;
                using (var requestStream = request.GetRequestStream())
                {
                    requestStream.Write(body, 0, body.Length);
                }
            }
            else if (method != "GET")
            {
                request.ContentLength = 0;
            }

            string reply;
            try
            {
                using (var response = (HttpWebResponse)request.GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream()))
                {
                    reply = reader.ReadToEnd();
                }
            }
            catch (WebException webEx) when (webEx.Response is HttpWebResponse errorResponse)
            {
                string errorText;
                using (var reader = new StreamReader(errorResponse.GetResponseStream()))
                {
                    errorText = reader.ReadToEnd();
                }

                throw new WebException(webEx.Message, new SparkException(errorText, errorResponse.StatusCode), webEx.Status, errorResponse);
            }

            if (typeof(T) == typeof(string))
            {
                return reply as T;
            }

            return string.IsNullOrWhiteSpace(reply) ? null : JsonConvert.DeserializeObject<T>(reply);
        }
    }

    /// <summary>
    /// The error a Spark service returned: its reply text and HTTP status.
    /// </summary>
    public class SparkException : Exception
    {
        public HttpStatusCode StatusCode { get; }

        public SparkException(string message, HttpStatusCode statusCode)
            : base(string.IsNullOrEmpty(message) ? statusCode.ToString() : message)
        {
            StatusCode = statusCode;
        }
    }
}
