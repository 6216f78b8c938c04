/*
 * Hosts the remote diagnostics panels and tracks whether the hardware is connected. The
 * constructor creates each child view model with itself as the parent. When a configuration is
 * loaded, it also refreshes screen data, rebuilds the screen capabilities and subscribes to the
 * conduit's RefreshInfo event. The refresh handler reads the connection flag, cancels queued work
 * on disconnect, raises change notifications and pushes the flag into six children. The reboot
 * commands share one builder that disables the UI, sends an event message on the shared work queue
 * and re-enables the UI when the work completes.
 */
namespace IxtaTix.ModernClient.Controls.ViewModel.RemoteDiagnostics
{
	using System;
	using System.CodeDom;
	using System.Dynamic;
	using System.Linq.Expressions;
	using System.Runtime.CompilerServices;
	using System.Security.Permissions;
	using System.Text;
	using System.Timers;
	using System.Windows;
	using System.Windows.Input;
	using IxtaTix.ObjectModel;
	using IxtaTix.ObjectModel.Framework;
	using LanbeTro.Core;
	using IxtaTix.ObjectModel.GaugeInformation;
	using IxtaTix.ObjectModel.GaugeInformation.PageViews;
	using IxtaTix.ObjectModel.HardwareDefinitions;
	using IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter;
	using IxtaTix.Core.ProtoConduit;

	/// <seealso cref="System.IDisposable" />
	public class RemoteDiagnosticsViewModel : ViewModelBase<object, object>, IDisposable
	{
		public ListViewerViewModel ListViewerViewModel { get; private set; }

		public StringsViewerViewModel StringsViewerViewModel { get; private set; }

		public ScreenViewModel ScreenViewModel { get; private set; }

		/// <summary>
		/// Re-evaluated on every read and null whenever the selected conduit is not a
		/// WebProtoBufferConduit; Connected, RebootToLoaderEnabled and the reboot fallback all
		/// depend on that.
		/// </summary>
		public WebProtoBufferConduit ProtoConduit => ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit as WebProtoBufferConduit;

		public SerialCANViewModel SerialCANViewModel { get; private set; }

		public VariableEditViewModel VariableEditViewModel { get; private set; }

		public EventViewerViewModel EventViewerViewModel { get; private set; }

		public FileViewerViewModel FileViewerViewModel { get; private set; }

		private bool uiEnabled = true;

		public bool UIEnabled
		{
			get
			{
				return this.uiEnabled;
			}

			set
			{
				uiEnabled = value;
				OnPropertyChanged("UIEnabled", true);
			}
		}

		private bool connected;

		public Visibility Connected
		{
			get
			{
				// Visible only when the hardware reports connected and the protobuf web conduit is
				// selected; a connected conduit of another type still collapses.
				if (!connected || ProtoConduit == null)
				{
					return Visibility.Collapsed;
				}
				else
				{
					return Visibility.Visible;
				}
			}
		}

		public bool ConnectedBool
		{
			get
			{
				return connected;
			}
		}

		/// <summary>
		/// Shared with the child view models, which queue their sends here, so CancelWork on
		/// disconnect also drops their pending messages.
		/// </summary>
		private BackgroundWorkQueue workQueue = new BackgroundWorkQueue();

		public bool RebootToLoaderEnabled => connected && ProtoConduit != null;

		public BackgroundWorkQueue WorkQueue
		{
			get
			{
				return workQueue;
			}

			set
			{
				workQueue = value;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="RemoteDiagnosticsViewModel" /> class.
		/// </summary>
		public RemoteDiagnosticsViewModel()
			: base(null, null)
		{
			ScreenViewModel = new ScreenViewModel(this);
			ListViewerViewModel = new ListViewerViewModel(this);
			StringsViewerViewModel = new StringsViewerViewModel(this);
			SerialCANViewModel = new SerialCANViewModel(this);
			VariableEditViewModel = new VariableEditViewModel(this);
			EventViewerViewModel = new EventViewerViewModel(this);
			FileViewerViewModel = new FileViewerViewModel(this);

			// With no current configuration nothing is subscribed and connected stays false, so
			// every connection-dependent property reports disconnected.
			if (ConfigurationService.CurrentConfiguration != null)
			{
				ConfigurationService.CurrentConfiguration.ConfigurationInformation.RefreshScreenData();

				ScreenViewModel.RebuildScreenCapabilities(ConfigurationService.CurrentConfiguration.ConfigurationInformation);
				
				// RefreshInfo is static, so the conduit type holds a reference to this instance
				// until Dispose detaches the handler.
				CommunicationConduit.RefreshInfo += CommunicationConduit_RefreshInfo;

				// Called once by hand so the connection state and child flags are correct before
				// the first event arrives.
				CommunicationConduit_RefreshInfo(this, EventArgs.Empty); // initialize
			}
		}

		private void CommunicationConduit_RefreshInfo(object sender, EventArgs e)
		{
			// Any exception, such as a missing configuration or conduit, ends the refresh
			// silently, so notifications and child flags can keep their previous values.
			try
			{
				this.connected = ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit.HardwareConnected;
				if (!this.connected)
				{
					workQueue.CancelWork();
				}

				OnPropertyChanged("Connected", true);
				OnPropertyChanged("ConnectedBool", true);
				OnPropertyChanged("RebootToLoaderEnabled", true);

				// The chained assignment gives all six children the same value; for
				// ScreenViewModel this also starts or stops screen polling.
				this.StringsViewerViewModel.IsConnected = this.VariableEditViewModel.IsConnected = this.ListViewerViewModel.IsConnected = this.ScreenViewModel.IsConnected = this.EventViewerViewModel.IsConnected = this.FileViewerViewModel.IsConnected = connected;
			}
			catch
			{
			}
		}

		public void Dispose()
		{
			CommunicationConduit.RefreshInfo -= CommunicationConduit_RefreshInfo;
		}

		public ICommand RebootCommand
		{
			get
			{
				// A new handler and command are created on every read of the property, so each
				// binding gets its own instance.
				SendEventMessageHandler handler = new SendEventMessageHandler();
				handler.SendMessage.MessageType = EventMessageTypes.MSG_ID_EVENT_REBOOT_VP;
				return this.CreateSendEventCommand(handler);
			}
		}

		public ICommand RebootToLoaderCommand
		{
			get
			{
				SendEventMessageHandler handler = new SendEventMessageHandler();
				handler.SendMessage.MessageType = EventMessageTypes.MSG_ID_EVENT_ENTER_LOADER;
				return this.CreateSendEventCommand(handler);
			}
		}

		private ICommand CreateSendEventCommand(SendEventMessageHandler handler)
		{
			return new ViewModelDelegateCommand(() =>
			{
				// UIEnabled is false while a send is in flight, so further clicks are ignored
				// until the completion callback runs.
				if (UIEnabled && ConnectedBool)
				{
					UIEnabled = false;

					WorkQueue.QueueWorker(null,
						(sender, eventarg) =>
						{
							// Through the protobuf conduit both event types are sent; otherwise
							// only the reboot event has a fallback, and enter-loader does nothing.
							if (ProtoConduit != null)
							{
								ProtoConduit.SendProtoMessage(handler);
							}
							else if (handler.SendMessage.MessageType == EventMessageTypes.MSG_ID_EVENT_REBOOT_VP)
							{
								try
								{
									LoadDataMessage msg = new LoadDataMessage();
									msg.DataMessageEnumeration = DataMessageEnumeration.RebootDisplay;
									msg.WaitTime = 4000;
									msg.CanCancel = false;
									msg.Data = BitConverter.GetBytes(0L);
									ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit.SendMessage(msg);
								}
								catch (Exception exp)
								{
									Console.WriteLine(exp.ToString());
								}
							}
						},
						(sender, completedArg) =>
						{
							// Runs after the work finishes, whether or not it failed, so the
							// commands become usable again.
							UIEnabled = true;
							if (completedArg.Error != null)
							{
								MessageBox.Show("An error occured trying to reboot. \r\n " + completedArg.Error.Message, "Load Error");
							}
						},
						null);
				}
			});
		}
	}
}
