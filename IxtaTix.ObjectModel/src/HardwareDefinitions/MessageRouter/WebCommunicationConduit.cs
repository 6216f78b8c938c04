/*
 * Before each hardware check it can rediscover a display and point at it through OverrideAddress,
 * then asks for hardware information in a normal message round trip. Messages and installs both
 * POST their body in 1 MiB chunks, read the whole reply into memory and deserialize a
 * MessageReceipt. syncRoot lets only one request run at a time. Cancellation is a flag checked
 * between chunks; for installs the live request is also kept so CancelMessage can abort it.
 */
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Utility;
using System;
using System.IO;
using System.Linq;
using System.Net;


namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter
{
	/// <summary>
	/// Conduit that posts entity messages serialized in the large device format to the device's
	/// ProcessMessage.htm page, and install packages as raw POST bodies. Each request reports
	/// upload progress and checks for cancellation.
	/// </summary>
	public class WebCommunicationConduit : CommunicationConduit, IDisposable
	{
		/// <summary>
		/// Held only during OnSendInstall so that CancelMessage can abort an install in progress.
		/// </summary>
		private HttpWebRequest webRequest;
		/// <summary>
		/// Set by CancelMessage and reset at the start of each send; the loops clear it again when
		/// they throw.
		/// </summary>
		private bool cancelMessage = false;

		/// <summary>
		/// Wraps the override or configured IP in the device's ProcessMessage.htm URL; without an
		/// override a current configuration is required.
		/// </summary>
		public override string DeviceAddress
		{
			get
			{
				if (!string.IsNullOrEmpty(this.OverrideAddress))
				{
					return "http://" + this.OverrideAddress + "/ProcessMessage.htm";
				}

				return "http://" + ConfigurationService.CurrentConfiguration.ConfigurationInformation.TcpipSetupData.ConfigIPAddress + "/ProcessMessage.htm";
			}
		}

		protected override void OnUpdateHardwareConnected()
		{

			try
			{
				// Discovery runs only when no address is overridden; an address it finds becomes
				// OverrideAddress for the request below.
				if (this.OverrideAddress == null && ConfigurationService.CurrentConfiguration != null)
				{
					FindDisplay(
						ConfigurationService.CurrentConfiguration.ConfigurationInformation.TcpipSetupData.ConfigUseAutoIPDiscoveryAddress
						, ConfigurationService.CurrentConfiguration.ConfigurationInformation.TcpipSetupData.ConfigUseDiscovery);
				}

				// Sent straight through OnSendMessage. If the receipt is another type, the as cast
				// gives null and the next line throws, which the last catch handles.
				GetHardwareInfoMessageReceipt entity = OnSendMessage(new GetHardwareInfoMessage()) as GetHardwareInfoMessageReceipt;

				this.ConnectedConfigurationInfo.DeviceName = entity.ConfigurationInfo.DeviceName;
				this.ConnectedConfigurationInfo.DeviceFamily = entity.ConfigurationInfo.DeviceFamily;
				this.ConnectedConfigurationInfo.LoaderVersion = entity.ConfigurationInfo.LoaderVersion;
				this.ConnectedConfigurationInfo.ConfigurationVersion = entity.ConfigurationInfo.ConfigurationVersion;
				this.ConnectedConfigurationInfo.AppVersion = entity.ConfigurationInfo.AppVersion;
				this.ConnectedConfigurationInfo.OSVersion = entity.ConfigurationInfo.OSVersion;
				this.ConnectedConfigurationInfo.ScreenInfoData = entity.ConfigurationInfo.ScreenInfoData;
				this.ConnectedConfigurationInfo.PartNumber = entity.ConfigurationInfo.PartNumber;
				this.ConnectedConfigurationInfo.SerialNumber = entity.ConfigurationInfo.SerialNumber;
				this.ConnectedConfigurationInfo.MacAddress = entity.ConfigurationInfo.MacAddress;

				this.HardwareConnected = true;
			}
			catch (WebException)
			{
				this.ConnectedConfigurationInfo.DeviceName = "Unable To Connect";
				this.ConnectedConfigurationInfo.DeviceFamily = string.Empty;
				this.ConnectedConfigurationInfo.ConfigurationVersion = "0.0";
				this.HardwareConnected = false;
				// Each failure path clears the override, so the next check rediscovers.
				this.OverrideAddress = null;
			}
			catch (TimeoutException)
			{
				this.ConnectedConfigurationInfo.DeviceName = "Connection Timeout";
				this.ConnectedConfigurationInfo.DeviceFamily = string.Empty;
				this.ConnectedConfigurationInfo.ConfigurationVersion = "0.0";
				this.HardwareConnected = false;
				this.OverrideAddress = null;
			}
			catch
			{
				// Any other failure, such as a reply that fails to deserialize, still counts as a
				// device having answered, so HardwareConnected is set to true.
				this.ConnectedConfigurationInfo.DeviceName = "Incompatible Document Format";
				this.ConnectedConfigurationInfo.DeviceFamily = string.Empty;
				this.ConnectedConfigurationInfo.ConfigurationVersion = "0.0";
				this.HardwareConnected = true; //parser error, it could be wrong doc
				this.OverrideAddress = null;
			}
		}

		/// <summary>
		/// Clears any override, then takes the first display that discovery returns. An empty
		/// result or any exception leaves OverrideAddress null and returns false.
		/// </summary>
		private bool FindDisplay(bool autoIP, bool discovery)
		{
			if (this.OverrideAddress != null) { this.OverrideAddress = null; }

			try
			{
				var address = IxtaTixDisplayQuery.FindLocalDisplaysWithDiscovery(autoIP, discovery, 1000).FirstOrDefault();

				this.OverrideAddress = address.Value;
				return this.OverrideAddress != null;
			}
			catch
			{
				this.OverrideAddress = null;
				return false;
			}
		}

		public override string ToString()
		{
			return "Use HTTP Conduit";
		}

		/// <summary>
		/// Serializes all message and install requests on this conduit.
		/// </summary>
		private object syncRoot = new object();

		internal WebCommunicationConduit():
			base(ConduitTypes.WebHttpConduit)
		{
			this.ConnectedConfigurationInfo = new IxtaTix.ObjectModel.Framework.ConfigurationInfo
			{
				DeviceName = "No Web Connection",
				ConfigurationVersion = "",
			};

			// Chained assignment turns on software install, remote view, remote diagnostics and
			// backup/restore.
			bool canInstall = this.SupportsSoftwareInstall = this.SupportsRemoteView = true;
			bool canDiag = this.SupportsRemoteDiagnostics = canInstall;
			this.SupportsBackupRestore = canInstall;
		}

		protected override MessageReceipt OnSendMessage(Message Message)
		{
			this.cancelMessage = false;
			var message = Message;
			if (message == null) { return null; }

			lock (syncRoot)
			{
				EntityDataSerializer serializer = new EntityDataSerializer(
					 SerializerFormats.LargeDeviceFormat, null);

				// Load messages are rejected here; packages go through OnSendInstall, which keeps
				// the request for abort and sets its own timeouts.
				if (message is LoadApplicationFileMessage ||
					message is LoadConfigurationFileMessage)
				{
					throw new InvalidOperationException("Load messages must use the Send Install method");
				}

				using (var stream = serializer.SerializeEntity(message))
				{
					stream.Seek(0, SeekOrigin.Begin);

					byte[] buffer = new byte[1024 * 1024];

					HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(new Uri(this.DeviceAddress));
					httpWebRequest.ContentLength = stream.Length;
					httpWebRequest.Method = "POST";
					httpWebRequest.KeepAlive = false;
					// Cancelable messages keep the default timeout and rely on the cancel flag;
					// the others time out after the message's own WaitTime.
					if (!message.CanCancel)
					{
						httpWebRequest.Timeout = message.WaitTime;
					}

					int percentCompleteRequest = 0;
					int totalBytesRead = 0;
					using (Stream myRequestStream = httpWebRequest.GetRequestStream())
					{
						while (totalBytesRead < stream.Length)
						{
							// Cancellation is checked only between chunks, so a chunk already
							// being written finishes first.
							if (message.CanCancel && this.cancelMessage)
							{
								this.cancelMessage = false;
								throw new IxtaTixException("User Cancelled Task");
							}

							int bytesRead = stream.Read(buffer, 0, buffer.Length);
							myRequestStream.Write(buffer, 0, bytesRead);
							totalBytesRead += bytesRead;

							// the message type for loading applications does the uploading AND the downloading so we 
							// need to differentiate between the uploading (first) and the downloading (second)
							// uploading first, id=Upload, messagetype=Upload, progress 0 to 100
							// not uploading, messagetype!=Upload, they know messagetype due to uploading so track > 99%

							if (message.MessageType == MessageType.Upload || message.MessageType == MessageType.Undefined)
							{
								// Ceiling rounds up: a 1.5 MiB body gives 67 after the first 1 MiB
								// chunk and 100 after the second. Status is shown only when the
								// whole percent changes.
								int percentComplete = (int)Math.Ceiling((float)totalBytesRead / stream.Length * 100);
								if (percentComplete != percentCompleteRequest)
								{
									ConfigurationService.DisplayStatus(percentComplete, message.Description);
								}
								percentCompleteRequest = percentComplete;
							}
						}
					}

					using (var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse())
					using (var responseStream = httpResponse.GetResponseStream())
					{
						if (responseStream != null && responseStream.CanRead)
						{
							using (var msIn = new MemoryStream())
							{
								int totalBytesReadResponse = 0;

								// Reads exactly ContentLength bytes into memory.
								// percentCompleteRequest carries over from the upload, so a reply
								// step landing on the same percent shows no repeated status.
								while (totalBytesReadResponse < httpResponse.ContentLength)
								{
									if (message.CanCancel && this.cancelMessage)
									{
										this.cancelMessage = false;
										throw new IxtaTixException("User Cancelled Task");
									}

									int bytesRead = responseStream.Read(buffer, 0, buffer.Length);
									msIn.Write(buffer, 0, bytesRead);
									totalBytesReadResponse += bytesRead;

									// the message type for loading applications does the uploading AND the downloading so we 
									// need to differentiate between the uploading (first) and the downloading (second)
									// uploading first, id=Upload, messagetype=Upload, progress 0 to 100
									// not uploading, messagetype!=Upload, they know messagetype due to uploading so track > 99%

									if (message.MessageType == MessageType.Upload || message.MessageType == MessageType.Undefined)
									{
										int percentComplete = (int)Math.Ceiling((float)totalBytesReadResponse / httpResponse.ContentLength * 100);
										if (percentComplete != percentCompleteRequest)
										{
											ConfigurationService.DisplayStatus(percentComplete, message.Description);
										}
										percentCompleteRequest = percentComplete;
									}
								}

								return serializer.DeserializeEntity<MessageReceipt>(msIn);
							}
						}

						// An unreadable reply stream is reported with the same exception as a user
						// cancel.
						throw new IxtaTixException("User Cancelled Task");
					}
				}
			}
		}


		protected override void OnSendInstall(Stream stream)
		{
			this.cancelMessage = false;

			if(stream == null)
				return;

			stream.Seek(0, SeekOrigin.Begin);

			lock (syncRoot)
			{
				byte[] buffer = new byte[1024 * 1024];

				this.webRequest = (HttpWebRequest)WebRequest.Create(new Uri(this.DeviceAddress));
				this.webRequest.ContentLength = stream.Length;
				this.webRequest.Method = "POST";
				// GetResponse may wait without a practical limit while the device installs, but
				// each stream read or write must make progress within 2000 ms.
				this.webRequest.Timeout = int.MaxValue;
				this.webRequest.ReadWriteTimeout = 2000;

				int percentCompleteRequest = 0;
				int totalBytesRead = 0;

				using (Stream myRequestStream = this.webRequest.GetRequestStream())
				{
					while (totalBytesRead < stream.Length)
					{
						if (this.cancelMessage)
						{
							this.cancelMessage = false;
							throw new IxtaTixException("User Cancelled Task");
						}

						int bytesRead = stream.Read(buffer, 0, buffer.Length);
						myRequestStream.Write(buffer, 0, bytesRead);
						totalBytesRead += bytesRead;

						// Unlike messages, progress is always shown here, under a fixed label.
						int percentComplete = (int)Math.Ceiling(((float)totalBytesRead / stream.Length) * 100);
						if (percentComplete != percentCompleteRequest)
						{
							ConfigurationService.DisplayStatus(percentComplete, "Uploading Package");
						}
						percentCompleteRequest = percentComplete;
					}
				}

				using (var httpResponse = (HttpWebResponse)this.webRequest.GetResponse())
				using (var responseStream = httpResponse.GetResponseStream())
				{
					var serializer = new EntityDataSerializer(SerializerFormats.LargeDeviceFormat, null);

					if (responseStream != null && responseStream.CanRead)
					{
						using (var msIn = new MemoryStream())
						{
							int totalBytesReadResponse = 0;

							while (totalBytesReadResponse < httpResponse.ContentLength)
							{
								if (this.cancelMessage)
								{
									this.cancelMessage = false;
									throw new IxtaTixException("User Cancelled Task");
								}

								int bytesRead = responseStream.Read(buffer, 0, buffer.Length);
								msIn.Write(buffer, 0, bytesRead);
								totalBytesReadResponse += bytesRead;
							}

							// The reply is only checked to deserialize to a non-null receipt; its
							// contents are not returned.
							if (serializer.DeserializeEntity<MessageReceipt>(msIn) == null)
							{
								throw new IxtaTixException("Error receiving the return message");
							}
						}
					}
					else
					{
						throw new IxtaTixException("User Cancelled Task");
					}
				}
			}
			// Cleared after a completed install so a later cancel has nothing to abort.
			this.webRequest = null;
		}

		/// <summary>
		/// Runs the base cancel first, then flags the loops and aborts any install request in
		/// flight. An abort makes that request's pending stream calls fail with a WebException;
		/// errors from Abort itself are ignored.
		/// </summary>
		public override void CancelMessage()
		{
			base.CancelMessage();

			this.cancelMessage = true;

			try
			{
				this.webRequest?.Abort();
			}
			catch
			{
			}
		}

		/// <summary>
		/// Only suppresses finalization.
		/// </summary>
		public void Dispose()
		{			
			GC.SuppressFinalize(this);
		}
	}
}
