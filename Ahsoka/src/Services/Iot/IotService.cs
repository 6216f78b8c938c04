/*
 * Bridges service requests to MQTT broker connections through MQTTnet. A CreateClient request
 * builds and connects one MQTT client, keyed by the caller's header id, and stores it in the
 * clients dictionary. The subscribe, unsubscribe, publish and destroy handlers look clients up
 * there by ClientId. Each handler blocks on the MQTTnet call and then replies. The topic and
 * publish handlers turn exceptions into Error results with the exception text. Messages received
 * on subscribed topics are sent out as TopicReceivedNotification. TLS is always enabled, and with
 * a custom certificate the broker certificate must chain to the supplied CA.
 */
using Ahsoka.ServiceFramework;
using Ahsoka.System;
using Ahsoka.Utility;
using MQTTnet;
using MQTTnet.Protocol;
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using static Ahsoka.Services.Iot.IotService;
using static Ahsoka.Services.Iot.IotServiceMessages;

namespace Ahsoka.Services.Iot
{
    [AhsokaService(Name)]
    public class IotService : AhsokaServiceBase<IotMessageTypes.Ids>
    {
        internal const string Name = "IotService";

        public IotService() : this(ConfigurationLoader.GetServiceConfig(Name))
        {}

        /// <summary>
        /// Keyed by the string form of the caller's header GUID. The same string is used as the
        /// MQTT client id, so received-message ClientIds match these keys.
        /// </summary>
        private readonly Dictionary<string, InternalClient> clients = new Dictionary<string, InternalClient>();
        public IotService(ServiceConfiguration config) : base(config, new IotServiceMessages())
        {            
        }

        protected override void OnHandleServiceRequest(AhsokaServiceRequest request)
        {
            switch (request.TransportId)
            {
                case IotMessageTypes.Ids.CreateClient:
                    HandleCreateClient(request, request.Message as ClientInfo);
                    break;
                case IotMessageTypes.Ids.DestroyClient:
                    HandleDestroyClient(request, request.Message as ClientMessage);
                    break;
                case IotMessageTypes.Ids.SubscribeTopic:
                    HandleTopic(request, request.Message as TopicSubscription, true);
                    break;
                case IotMessageTypes.Ids.UnsubscribeTopic:
                    HandleTopic(request, request.Message as TopicSubscription, false);
                    break;
                case IotMessageTypes.Ids.PublishTopic:
                    HandlePublishTopic(request, request.Message as TopicMessage);
                    break;
            }
        }

        /// <summary>
        /// An unknown ClientId gives a null client. The resulting NullReferenceException is thrown
        /// inside the try and is returned as an Error result. Unlike subscribe, publish does not
        /// check the client's State first.
        /// </summary>
        private void HandlePublishTopic(AhsokaServiceRequest messageHeader, TopicMessage topicMessage)
        {
            TopicResult result = null;
            var client = GetClient(topicMessage.ClientId);
            try
            {
                var message = client.NativeClient.PublishBinaryAsync(topicMessage.TopicName, topicMessage.Payload).GetAwaiter().GetResult();
                result = new TopicResult { ClientId = topicMessage.ClientId, Status = TopicResultStatus.Success};
            }
            catch (Exception ex)
            {
                result = new TopicResult { ClientId = topicMessage.ClientId, Status = TopicResultStatus.Error, ResultText = ex.Message };
            }
            SendResponse(messageHeader, result);


        }

        /// <summary>
        /// Only clients whose State is Connected may subscribe or unsubscribe. Clients whose last
        /// connection result was an error get "Not Connected". An unknown ClientId ends up in the
        /// catch instead.
        /// </summary>
        private void HandleTopic(AhsokaServiceRequest messageHeader, TopicSubscription topicSubscription, bool subscribe)
        {
            TopicResult result = null;
            var client = GetClient(topicSubscription.ClientId);
            try
            {
                if (client.State == ClientState.Connected)
                {
                    if (subscribe)
                    {
                        // QualityOfService is cast straight to the MQTTnet enum, so its numeric
                        // values must line up with levels 0, 1 and 2.
                        client.NativeClient.SubscribeAsync(topicSubscription.TopicName, (MqttQualityOfServiceLevel)topicSubscription.QualityOfService).GetAwaiter().GetResult();
                    }
                    else
                    {
                        client.NativeClient.UnsubscribeAsync(topicSubscription.TopicName);
                    }
                    result = new TopicResult
                    {
                        ClientId = topicSubscription.ClientId,
                        Status = TopicResultStatus.Success,
                        ResultText = "Success"
                    };
                }
                else
                {
                    result = new TopicResult
                    {
                        ClientId = topicSubscription.ClientId,
                        Status = TopicResultStatus.Error,
                        ResultText = "Not Connected"
                    };
                }
            }
            catch (Exception ex)
            {
                result = new TopicResult
                {
                    ClientId = topicSubscription.ClientId,
                    Status = TopicResultStatus.Error,
                    ResultText = ex.Message
                };
            }
            SendResponse(messageHeader, result);
        }

        /// <summary>
        /// Registers the tracker, builds the connection options (with or without a custom
        /// certificate), hooks the message handler, then connects synchronously. It answers with a
        /// ClientConnectionInfo in every path.
        /// </summary>
        private void HandleCreateClient(AhsokaServiceRequest messageHeader, ClientInfo clientInfo)
        {
            // The tracker is stored before connecting. Connect failures remove it again, and every
            // path's reply overwrites its State.
            var client = CreateClientTracker(messageHeader, clientInfo);
            client.NativeClient = new MqttClientFactory().CreateMqttClient();
            // A clean session means the broker keeps no earlier subscriptions for this id. The
            // five-second timeout bounds how long the blocking connect can wait.
            var optionsBuilder = new MqttClientOptionsBuilder().
            WithClientId(client.ClientId).
            WithCleanSession(true).
            WithCredentials(client.ClientInfo.DeviceUserName, client.ClientInfo.DevicePassword).
            WithTcpServer(client.ClientInfo.BrokerAddress, client.ClientInfo.BrokerPort).
            WithTimeout(TimeSpan.FromSeconds(5));

            MqttClientOptions mqttClientOptions;
            // The custom certificate path is taken only when all three files exist. Otherwise an
            // error reply is sent and no connection is attempted.
            if (clientInfo.UseCustomTlsCert)
            {
                if (global::System.IO.File.Exists(clientInfo.CustomTlsRootCAPath) &&
                    global::System.IO.File.Exists(clientInfo.CustomTlsPublicKeyPath) &&
                    global::System.IO.File.Exists(clientInfo.CustomTlsCertPrivateKeyPath))
                {

                    var caCert = new X509Certificate2(client.ClientInfo.CustomTlsRootCAPath);
                    var deviceCert = new X509Certificate2(client.ClientInfo.CustomTlsPublicKeyPath);
                    var deviceKey = global::System.Security.Cryptography.RSA.Create();
                    var keyBuffer = global::System.IO.File.ReadAllBytes(client.ClientInfo.CustomTlsCertPrivateKeyPath);
                    // ImportPkcs8PrivateKey reads the file bytes as DER-encoded PKCS#8, and the
                    // key is imported into an RSA instance.
                    deviceKey.ImportPkcs8PrivateKey(keyBuffer, out _);
                    var x509 = deviceCert.CopyWithPrivateKey(deviceKey);
                    // The certificate is round-tripped through PFX bytes so the resulting
                    // certificate carries the private key in a form the TLS stack can load.
                    var certEx = new X509Certificate2(x509.Export(X509ContentType.Pfx));

                    var tlsOptionsBuilder = new MqttClientTlsOptions
                    {
                        UseTls = true,
                        SslProtocol = global::System.Security.Authentication.SslProtocols.Tls12,
                        ClientCertificatesProvider = new DefaultMqttCertificatesProvider(new List<X509Certificate>() { certEx, caCert }),
                        CertificateValidationHandler = certContext =>
                        {
                            // The broker certificate is accepted only if it matches the broker host
                            // name and chains to the supplied CA; revocation is not checked and the
                            // zero retrieval timeout keeps the check from fetching anything over the network.
                            if ((certContext.SslPolicyErrors & (SslPolicyErrors.RemoteCertificateNameMismatch | SslPolicyErrors.RemoteCertificateNotAvailable)) != 0)
                                return false;
                            var chain = new X509Chain();
                            chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
                            chain.ChainPolicy.RevocationFlag = X509RevocationFlag.ExcludeRoot;
                            chain.ChainPolicy.VerificationFlags = X509VerificationFlags.NoFlag;
                            chain.ChainPolicy.VerificationTime = DateTime.Now;
                            chain.ChainPolicy.UrlRetrievalTimeout = new TimeSpan(0, 0, 0);
                            chain.ChainPolicy.CustomTrustStore.Add(caCert);
                            // With CustomRootTrust, only caCert serves as a trust anchor, and the
                            // system root store is not consulted.
                            chain.ChainPolicy.TrustMode = X509ChainTrustMode.CustomRootTrust;
                            var customCert = new X509Certificate2(certContext.Certificate);
                            var isValid = chain.Build(customCert);
                            return isValid;
                        }
                    };
                    optionsBuilder = optionsBuilder.WithTlsOptions(tlsOptionsBuilder);
                }
                else
                {
                    // Sets the tracker State to ConnectionError and returns before any connect
                    // attempt.
                    SendConnectionResult(messageHeader, ClientState.ConnectionError, client, "Missing Certificate Files, Please pass CAFile (.pem), CertPublic(.pem) and CertPrivateKey(.pvcks8");
                    return;
                   
                }
            }
            else
            {
                // Without a custom certificate, TLS is still enabled, using MQTTnet's default TLS
                // options.
                optionsBuilder = optionsBuilder.WithTlsOptions(o => o.UseTls());
            }

            mqttClientOptions = optionsBuilder.Build();

            // The handler is attached before connecting, so it is in place for every message after
            // subscription. e.ClientId is the MQTT client id set above, which equals the tracker
            // key.
            client.NativeClient.ApplicationMessageReceivedAsync += e =>
            {
                var msg = new TopicMessage
                {
                    ClientId = e.ClientId,
                    TopicName = e.ApplicationMessage.Topic,
                    Payload = e.ApplicationMessage.Payload.ToArray()
                };
                SendNotification(IotMessageTypes.Ids.TopicReceivedNotification, msg);
                return Task.CompletedTask;
            };

            try
            {
                // Blocks the request handler until the connect completes, fails, or hits the
                // five-second timeout.
                var token = client.NativeClient.ConnectAsync(mqttClientOptions, default);
                var clientToken = token.GetAwaiter().GetResult();

                if(clientToken.ResultCode == MqttClientConnectResultCode.Success)
                {
                    SendConnectionResult(messageHeader, ClientState.Connected, client);
                }
                else
                {
                    // A non-success result code sends the broker's reason text. Removing the
                    // tracker makes later requests for this ClientId see no client.
                    SendConnectionResult(messageHeader, ClientState.ConnectionError, client, clientToken.ReasonString.ToString());
                    clients.Remove(client.ClientId);
                }        
            }
            catch (Exception ex)
            {
                SendConnectionResult(messageHeader, ClientState.ConnectionError, client, ex.Message);
                clients.Remove(client.ClientId);
            }
        }

        /// <summary>
        /// The disconnect is started but not waited on, and any exception it throws synchronously
        /// is ignored. The entry is then removed and Disconnected is reported. An unknown ClientId
        /// gets a null response.
        /// </summary>
        private void HandleDestroyClient(AhsokaServiceRequest messageHeader, ClientMessage clientMessage)
        {
            var client = GetClient(clientMessage.ClientId);
            if(client != null)
            {
                try
                {
                    var discToken = client.NativeClient.DisconnectAsync();
                }
                catch { }
                clients.Remove(client.ClientId);
                SendConnectionResult(messageHeader, ClientState.Disconnected, client);
            }
            else
            {
                SendResponse(messageHeader, null);
            }
        }

        /// <summary>
        /// Storing the state on the tracker lets HandleTopic later refuse clients that are not
        /// Connected.
        /// </summary>
        private void SendConnectionResult(AhsokaServiceRequest header, ClientState state, InternalClient client, string resultText = null)
        {
            client.State = state;
            var result = new ClientConnectionInfo
            {
                ClientId = client.ClientId,
                ClientState = state,
                BrokerAddress = client.ClientInfo.BrokerAddress,
                BrokerPort = client.ClientInfo.BrokerPort,
                ResultText = resultText
            };
            SendResponse(header, result);
        }

        internal class InternalClient
        {
            public string ClientId { get; set; }
            public ClientState State { get; set; }
            public ClientInfo ClientInfo { get; set; }
            public IMqttClient NativeClient { get; set; }
        }

        private InternalClient GetClient(string clientId)
        {
            return clients.GetValueOrDefault(clientId);
        }

        /// <summary>
        /// The key comes from the caller's header id. A second CreateClient from the same caller
        /// replaces the earlier entry, and the earlier native client stays attached to nothing in
        /// this dictionary.
        /// </summary>
        private InternalClient CreateClientTracker(AhsokaServiceRequest header, ClientInfo clientInfo)
        {
            var client = new InternalClient()
            {
                ClientId = new Guid(header.Header.ClientId).ToString(),
                ClientInfo = clientInfo,
                NativeClient = null,
                State = ClientState.Connected,
            };
            clients[client.ClientId] = client;
            return client;
        }
    }

}
