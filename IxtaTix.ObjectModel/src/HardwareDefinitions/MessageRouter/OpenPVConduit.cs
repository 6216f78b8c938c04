/*
 * Talks to an OpenPV device through an Ahsoka SystemService client. It connects by the overridden
 * or configured address, reads hardware information into ConnectedConfigurationInfo, and installs
 * application packages after forcing the device into its installer. The client and its connected
 * flag are static, so every instance shares one connection; Connect creates or reconfigures it and
 * Disconnect drops it. Callers take ConfigurationService.SyncRoot before connectLock.
 * OnSendInstall uses the shared client without connecting, so a hardware check or message send
 * must have connected it first.
 */
using Ahsoka.Services.System;

using Ahsoka.ServiceFramework;
using Ahsoka.System;
using Ahsoka.System.Hardware;
using Ahsoka.Utility;

using IxtaTix.Core.ProtoConduit;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter
{
	public class OpenPVConduit : CommunicationConduit, IDisposable
	{
		private bool cancelInProgress = false;
		/// <summary>
		/// Address the client was last configured for; when DeviceAddress no longer matches it, the
		/// next hardware check disconnects first.
		/// </summary>
		private string connectedIP;
		/// <summary>
		/// Shared by all instances; null after Disconnect until Connect builds a new client.
		/// </summary>
		private static SystemServiceClient opvClient = null;
		/// <summary>
		/// Set by Connect and cleared by Disconnect; the hardware check reads it to decide whether
		/// to connect.
		/// </summary>
		private static bool isConnected = false;

		/// <summary>
		/// Last hardware reply, refreshed by the hardware check, the install and the installer
		/// polling loop.
		/// </summary>
		private GetHardwareInformationReply latestHardwareInfo = null;

		/// <summary>
		/// Override address when set, else the configured IP; null when there is no current
		/// configuration.
		/// </summary>
		public override string DeviceAddress
		{
			get
			{
				if(!string.IsNullOrEmpty(this.OverrideAddress))
				{
					return this.OverrideAddress;
				}

				return ConfigurationService.CurrentConfiguration?.ConfigurationInformation.TcpipSetupData.ConfigIPAddress;
			}
		}

		public object ApplicationName { get; internal set; }

		/// <summary>
		/// Runs the check on a background worker but blocks on the event until the worker's finally
		/// signals it, so the call returns only after HardwareConnected is settled. Without a
		/// configuration it reports disconnected at once.
		/// </summary>
		protected override void OnUpdateHardwareConnected()
		{
			if(ConfigurationService.CurrentConfiguration == null)
			{
				this.HardwareConnected = false;
				return;
			}

			AutoResetEvent wait = new AutoResetEvent(false);
			BackgroundWorker worker = new IxtaTix.ObjectModel.Framework.AbortableBackgroundWorker();
			worker.WorkerSupportsCancellation = true;

			worker.DoWork += delegate (object sender, DoWorkEventArgs e)
			{
				try
				{
					lock(ConfigurationService.SyncRoot)
					{
						Console.WriteLine("Starting SetIsHardwareConnected");

						// The address changed since the last connect, so the old client is dropped
						// and Connect below builds one for the new address.
						if(this.connectedIP != null && this.connectedIP != this.DeviceAddress)
						{
							this.Disconnect();
						}

						try
						{
							if(!isConnected)
							{
								this.Connect();
							}

							Stopwatch sw = new Stopwatch();
							sw.Start();

							var info = latestHardwareInfo = opvClient.GetHardwareInformation(1000);

							sw.Stop();

							if(info != null)
							{
								this.ConnectedConfigurationInfo.DeviceName = info.PlatformQualifier + " (" + info.ApplicationName + ")";
								this.ConnectedConfigurationInfo.DeviceFamily = info.PlatformFamily.ToString();

								this.ConnectedConfigurationInfo.PartNumber = info.PartNumber;
								this.ConnectedConfigurationInfo.SerialNumber = info.SerialNumber;

								this.ConnectedConfigurationInfo.OSVersion =    info.VersionInfoes["BSPVersion"];
								this.ConnectedConfigurationInfo.AppVersion =    info.VersionInfoes["ApplicationVersion"];
								this.ConnectedConfigurationInfo.ConfigurationVersion = info.VersionInfoes["SDKVersion"];

								this.HardwareConnected = true;
								return;
							}
							else
							{
								// A null reply also falls through to the reset below, which clears
								// part, serial and family but leaves DeviceName as it was.
								this.HardwareConnected = false;
								Disconnect();
							}
						}
						catch(SocketException)
						{
							this.ConnectedConfigurationInfo.DeviceName = "Unable To Connect";
						}
						catch(TimeoutException)
						{
							this.ConnectedConfigurationInfo.DeviceName = "Connection Timeout";
						}
						catch(IOException)
						{
							this.ConnectedConfigurationInfo.DeviceName = "Connection Closed";
						}
						catch(Exception)
						{
							this.ConnectedConfigurationInfo.DeviceName = "Connection Error";
						}

						// Every failed path reaches here: the identifying fields are cleared and
						// the override is dropped, so the next check uses the configured address.
						this.ConnectedConfigurationInfo.PartNumber = string.Empty;
						this.ConnectedConfigurationInfo.SerialNumber = string.Empty;
						this.ConnectedConfigurationInfo.DeviceFamily = string.Empty;
						this.ConnectedConfigurationInfo.ConfigurationVersion = "0.0";
						this.HardwareConnected = false;
						this.OverrideAddress = null;
					}
				}
				catch(Exception ex)
				{
					// Errors outside the inner handlers, such as from Disconnect, are kept as the
					// worker result instead of escaping; the finally still releases the waiting
					// caller.
					e.Result = ex.Message;
				}
				finally
				{
					wait.Set();
				}
			};

			worker.RunWorkerAsync();
			wait.WaitOne();
		}

		public override string ToString()
		{
			return "Use OpenPV Conduit";
		}

		private object connectLock = new object ();

		internal OpenPVConduit():
			base(ConduitTypes.OpenPVConduit)
		{
			this.ConnectedConfigurationInfo = new IxtaTix.ObjectModel.Framework.ConfigurationInfo
			{
				DeviceName = "No TCP Connection",
				ConfigurationVersion = "",
			};

			// Chained assignment: remote view and software install both become true, and
			// canInstall carries that same true into backup/restore.
			var canInstall = this.SupportsSoftwareInstall = this.SupportsRemoteView = true;
			this.SupportsBackupRestore = canInstall;
		}

		/// <summary>
		/// Rewinds the data and copies it unchanged into the upload stream; no header or transform
		/// is added.
		/// </summary>
		public override void CreateUploadFile(Stream uploadFileStream, Stream dataStream, string overrideString)
		{
			dataStream.Seek(0, SeekOrigin.Begin);
			dataStream.CopyTo(uploadFileStream);
		}

		/// <summary>
		/// Returns quietly when no hardware is connected, except for device-info queries. Otherwise
		/// it connects under SyncRoot; on a failure it marks the hardware disconnected, drops the
		/// shared client and rethrows.
		/// </summary>
		public void SendProtoMessage(IProtobufferMessageHandler messageHandler)
		{
			this.cancelInProgress = false;

			if(!this.HardwareConnected && !(messageHandler.SendMessageObject is GetDeviceInfoMessage))
			{
				return; // gets here all the time on a query for device info when nothing is attached.
			}

			lock(ConfigurationService.SyncRoot)
			{
				try
				{
					Connect();
				}
				catch
				{
					this.HardwareConnected = false;
					this.Disconnect();
					throw;
				}
			}
		}

		/// <summary>
		/// Forces the installer, confirms the device reports IsInstaller, then blocks until the
		/// async upload finishes, showing its percent through ConfigurationService. All of this
		/// holds SyncRoot, so hardware checks wait for the whole install.
		/// </summary>
		protected override void OnSendInstall(Stream stream)
		{
			this.cancelInProgress = false;

			lock (ConfigurationService.SyncRoot)
			{
				var progress =   new Progress<FileTransmitProgressInfo>(info => 
								{
									ConfigurationService.DisplayStatus(info.PercentComplete, "Uploading OpenPV Application");
								});

				EnsureInstaller();

				this.latestHardwareInfo = opvClient.GetHardwareInformation(1000);

				// If the polling in EnsureInstaller ran out without reaching the installer, the
				// install stops here.
				if(!latestHardwareInfo.IsInstaller)
					throw new ApplicationException("Could not reach installer");

				opvClient.LoadApplicationAsync(stream, true, progress).Wait();

				ConfigurationService.DisplayStatus(100, "Upload Completed");
			}
		}

		/// <summary>
		/// When the device is running an application, the platform's remote tools are asked to
		/// return it to the installer, logging in as root at DeviceAddress. It then polls until a
		/// reply reports IsInstaller.
		/// </summary>
		private void EnsureInstaller()
		{
			// Force the device to the installer.
			this.latestHardwareInfo = opvClient.GetHardwareInformation(1000);

			if(this.latestHardwareInfo != null && !this.latestHardwareInfo.IsInstaller)
			{
				ConfigurationService.DisplayStatus(0, "The target is currently running an application...Rebooting to Installer.");

				CancellationTokenSource cancelTokenSource = new CancellationTokenSource();
				IProgress<string> progress = new Progress<string>(st => Console.WriteLine(st));
				var connectionInfo = new TargetConnectionInfo()
				{
					PlatformFamily = this.latestHardwareInfo.PlatformFamily,
					PlatformQualifier = this.latestHardwareInfo.PlatformQualifier,
					HostName = this.DeviceAddress,
					UserName = "root",
				};

				RemoteTargetToolFactory.GetToolsForPlatform(this.latestHardwareInfo.PlatformFamily).ReturnToInstaller(connectionInfo, opvClient, cancelTokenSource, progress);
			}

			// Wait for the last command to finish...ie give up to 60 seconds for the, possible, result of the command
			// We see the reboot but the connection is still open (in limbo) so we will wait until we have an actual disconnect or 
			// other error that tells us something is wrong.

			int waitTime = 0;
			// waitTime counts seconds: each pass adds 2 and sleeps 2000 ms, so there are at most
			// 30 polls, about 60 seconds plus request time. Errors while the device reboots are
			// swallowed and polling goes on; an installer already running skips the loop.
			while((this.latestHardwareInfo == null || !this.latestHardwareInfo.IsInstaller)
				&& waitTime < 60)
			{
				waitTime += 2;

				try
				{
					this.latestHardwareInfo = opvClient.GetHardwareInformation(1000);
				}
				catch(Exception)
				{
				}
				Task.Delay(2000).Wait();
			}
		}

		private class ConnectionInfo : IConnectionInfo
		{
			public string HostName { get; set; }
			int IConnectionInfo.Port { get; set; }
			public string PrivateKeyFile { get; set; }
			public string UserName { get; set; }
		}

		/// <summary>
		/// A null message gives a null receipt. Otherwise the message becomes its protobuf handler,
		/// goes through SendProtoMessage, and the handler's result is turned back into an entity
		/// receipt.
		/// </summary>
		protected override MessageReceipt OnSendMessage(Message message)
		{
			if(message == null)
				return null;

			var protoMessage = message.GetProtoMessageHandler();
			this.SendProtoMessage(protoMessage);

			return message.ConvertToEntityMessageReceipt(protoMessage);
		}


		/// <summary>
		/// Builds SystemService settings for DeviceAddress on data channel 5001. It then creates
		/// and starts the shared client if none exists, or pushes the new settings into the
		/// existing one. The address is recorded in connectedIP for the change check.
		/// </summary>
		private bool Connect()
		{
		  lock(connectLock) {
				this.ProgressInfo?.Report(new ProgressStatusInfo() {Description = "Checking Connection to device address " + this.DeviceAddress.ToString(), Percent = 0});
				Console.WriteLine("Checking Connection to device address " + this.DeviceAddress?.ToString());

				var deviceIpAddress = this.DeviceAddress;


				// Try to connect.
				ServiceConfiguration serviceConfig = new ServiceConfiguration
				{
					ServiceName = "SystemService",
					TcpConnectionAddress = deviceIpAddress,
					DataChannel = 5001
				};
				this.connectedIP = deviceIpAddress;
				if(opvClient == null)
				{
					opvClient = new SystemServiceClient(serviceConfig);
					AhsokaRuntime.Default.StartEndPoints(opvClient);
				}
				else
				{
					opvClient.UpdateConfiguration(serviceConfig);
				}

				if(opvClient != null)
				{
					isConnected = true;
					return true;
				}
			}
			return false;
		}


		/// <summary>
		/// Clears the shared flag and client under connectLock; the finally drops the client
		/// reference even if the log write throws, so the next Connect builds a fresh one.
		/// </summary>
		private void Disconnect()
		{
		  lock(connectLock) {
				try
				{
					Console.WriteLine("Disconnect OPV Conduit");
					isConnected = false;
				}
				finally
				{
					opvClient = null;
				}
			}
		}

		/// <summary>
		/// Drops the shared connection before the base cancel, so any later send must reconnect.
		/// </summary>
		public override void CancelMessage()
		{
			this.cancelInProgress = true;
			this.Disconnect();
			base.CancelMessage();
		}

		/// <summary>
		/// Only suppresses finalization; the shared client is not released here.
		/// </summary>
		public void Dispose()
		{
			GC.SuppressFinalize(this);
		}
	}
}
