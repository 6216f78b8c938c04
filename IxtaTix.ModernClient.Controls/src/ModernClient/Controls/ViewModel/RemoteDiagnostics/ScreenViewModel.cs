/*
 * Mirrors a device screen and forwards touch and key input to it. A threading timer drives
 * GetScreenShot, which requests a capture file over the protobuf conduit and swaps in a new bitmap
 * on the main thread when the reply status is MSGS_UNCHANGED. Polling runs only while IsVisible
 * and IsConnected are both true. Touch commands map mouse positions over the image to device
 * coordinates with a flipped Y axis and queue touch messages on the parent's work queue.
 * RebuildScreenCapabilities parses a 128-byte screen definition into bezel and screen geometry and
 * a key list, whose entries send press and release messages.
 */
namespace IxtaTix.ModernClient.Controls.ViewModel.RemoteDiagnostics
{
	using System;
	using System.Collections.Generic;
	using System.Threading;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;
	using System.Windows.Media.Imaging;
	using Microsoft.Win32;

	using IxtaTix.ObjectModel;
	using IxtaTix.ObjectModel.GaugeInformation.PageViews;
	using IxtaTix.ObjectModel.HardwareDefinitions;
	using IxtaTix.ObjectModel.Framework;
	using LanbeTro.Core;
	using IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter;
	using IxtaTix.Core.ProtoConduit;

	public class ScreenViewModel : ViewModelBase<ConfigurationRoot, RemoteDiagnosticsViewModel>
	{
		/// <summary>
		/// RebuildScreenCapabilities needs exactly this length; any other length leaves the
		/// geometry and keys untouched.
		/// </summary>
		private const int SIZEOF_SCREEN_DEFINITION = 128;

		/// <summary>
		/// Used only as the loop margin: six-byte key records start at offset 12 and are read while
		/// the offset is below 116, so at most 18 keys (offsets 12 through 114) are parsed.
		/// </summary>
		private const int SIZEOF_KEY = 12;

		public BitmapImage ScreenImage { get; set; }

		/// <summary>
		/// The setter discards its value; readers get the live list that RebuildScreenCapabilities
		/// clears and refills.
		/// </summary>
		public IEnumerable<KeyDefinitionViewModel> CurrentKeys { get { return this.keyList; } set { } }

		private List<KeyDefinitionViewModel> keyList = new List<KeyDefinitionViewModel>();
		/// <summary>
		/// Time of the last touch send, which TouchContinue uses to throttle moves.
		/// </summary>
		private DateTime touchTime;



		bool polling = false;

		bool screenShotInProgress = false;

		public bool PollForScreens
		{
			get
			{
				return polling;
			}
			set
			{
				// Only a real change starts or stops the timer, so repeated assignments from
				// IsVisible and IsConnected do not restart it.
				if (polling != value)
				{
					polling = value;

					if (polling)
					{
						// Fires immediately; GetScreenShot then cancels the timer on entry and
						// re-arms it 500 ms after each request, so requests are spaced from the
						// end of one to the start of the next.
						StartTimer(0);
					}
					else
					{
						CancelTimer();
					}
				}
			}
		}

		private Timer timer;

		private void CancelTimer()
		{
			// Infinite due time and period disable the timer without disposing it.
			this.timer.Change(Timeout.Infinite, Timeout.Infinite);
		}

		private void StartTimer(int startDelay)
		{
			this.timer.Change(startDelay, 500);
		}

		bool visible;

		public bool IsVisible
		{
			get
			{
				return this.visible;
			}
			set
			{
				this.visible = value;
				// Recomputed whenever either input changes, so polling follows both visibility and
				// connection.
				this.PollForScreens = this.IsVisible && this.IsConnected;
			}
		}

		private bool isConnected;

		public bool IsConnected
		{
			get
			{
				return this.isConnected;
			}
			set
			{
				this.isConnected = value;
				this.PollForScreens = this.IsVisible && this.IsConnected;
			}
		}


		public Size BezelSize { get; set; }
		public Size ScreenSize { get; set; }

		public Point ScreenLocationOnBezel { get; set; }

		public Point ScreenLocationOnBezelWithBorder
		{
			get
			{
				// One unit up and left of the screen: a screen at (128,128) gives (127,127),
				// matching ScreenSizeWithBorder, which turns 256x256 into 257x257.
				return new Point(this.ScreenLocationOnBezel.X - 1, this.ScreenLocationOnBezel.Y - 1);
			}
			set
			{
			}
		}

		public Size ScreenSizeWithBorder
		{
			get { return new Size(this.ScreenSize.Width + 1, this.ScreenSize.Height + 1); }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ScreenViewModel" /> class.
		/// </summary>
		public ScreenViewModel(RemoteDiagnosticsViewModel remoteDiagnosticsViewModel)
			: base(null, remoteDiagnosticsViewModel)
		{
			// Created with no due time, so it stays idle until StartTimer is called.
			this.timer = new Timer(new TimerCallback(this.GetScreenShot));
		}

		public void GetScreenShot(Object stateInfo)
		{
			// Stopped first so a slow request does not cause further callbacks to pile up.
			CancelTimer();

			// Skips the request entirely if one is still running.
			if (!screenShotInProgress)
			{
				try
				{
					screenShotInProgress = true;

					GetFileMessageHandler messageRequest = new GetFileMessageHandler();
					messageRequest.ConnectionTimeout = 500;
					messageRequest.ReceiptTimeout = 1000;
					messageRequest.SendMessage.Location = IxtaTix.Core.ProtoConduit.FileLocation.eScriptFolder;
					messageRequest.SendMessage.Name = "ScreenCapture.png";
					// If ProtoConduit is null this call throws; the exception is caught below and
					// logged, and polling continues.
					this.ParentViewModelObject.ProtoConduit.SendProtoMessage(messageRequest);

					// Any other status leaves the previous image on screen.
					if (messageRequest.ReceiptMessage.Status == MessageStatus.MSGS_UNCHANGED)
					{
						// Timer callbacks run on a thread-pool thread, so the bitmap is built and
						// swapped through the main-thread invoker.
						ConfigurationService.CurrentRootInvoker.InvokeOnMainThread(new Action(() =>
						{
							if (this.ScreenImage != null)
							{
								// Safe to close because OnLoad caching reads the whole previous
								// stream during its EndInit.
								this.ScreenImage.StreamSource.Close();
								this.ScreenImage.StreamSource.Dispose();
							}

							this.ScreenImage = new BitmapImage();
							this.ScreenImage.BeginInit();
							this.ScreenImage.StreamSource = messageRequest.FileData;
							// OnLoad decodes the full stream at EndInit, so the image does not
							// depend on the stream afterwards.
							this.ScreenImage.CacheOption = BitmapCacheOption.OnLoad;
							this.ScreenImage.EndInit();

							OnPropertyChanged("ScreenImage", true);
						}), true);
					}

					Console.WriteLine("Screenshot Requested");
				}
				catch (Exception e)
				{
					Console.WriteLine(e.Message);
				}
				finally
				{
					// Cleared in finally so a failed request does not block later ones.
					screenShotInProgress = false;
				}

				// Re-armed only while polling; if polling was switched off during the request, the
				// timer stays stopped.
				if (this.polling)
				{
					this.StartTimer(500);
				}
			}
		}

		public ICommand CopyScreenCommand
		{
			get
			{
				return new ViewModelDelegateCommand(() =>
				{
					if (this.ScreenImage != null)
					{
						Clipboard.SetImage(this.ScreenImage);
					}
				});
			}
		}


		public ICommand TouchStart
		{
			get
			{
				return new ViewModelDelegateCommand<Image>((param) =>
				{
					// The position is read relative to the image when the command runs, and the
					// closure captures it for the queued work.
					Point pos = Mouse.GetPosition(param);

					touchTime = DateTime.Now;

					ParentViewModelObject.WorkQueue.QueueWorker(null,
						(sender, eventarg) =>
						{
							TouchEventMessage message = new TouchEventMessage();
							message.TouchX = (short)pos.X;
							// The Y axis is flipped: with a screen height of 256, a mouse Y of 56
							// is sent as 200; X is sent unchanged, truncated to a short.
							message.TouchY = (short)(this.ScreenSize.Height - pos.Y);
							message.TouchType = TouchActionType.Start;
							ParentViewModelObject.ProtoConduit.SendMessage(message);
						},
				null,
				null);
				});
			}

		}

		public ICommand TouchStop
		{
			get
			{
				return new ViewModelDelegateCommand<Image>((param) =>
				{
					Point pos = Mouse.GetPosition(param);

					touchTime = DateTime.Now;

					ParentViewModelObject.WorkQueue.QueueWorker(null,
					(sender, eventarg) =>
					{
						TouchEventMessage message = new TouchEventMessage();
						message.TouchX = (short)pos.X;
						message.TouchY = (short)(this.ScreenSize.Height - pos.Y);
						message.TouchType = TouchActionType.Release;
						ParentViewModelObject.ProtoConduit.SendMessage(message);
					},
			null,
			null);
				});
			}
		}

		public ICommand TouchContinue
		{
			get
			{
				return new ViewModelDelegateCommand<Image>((param) =>
				{
					if (Mouse.LeftButton == MouseButtonState.Pressed)
					{
						// While the left button is held, moves are sent at most once every 100 ms.
						if ((DateTime.Now - this.touchTime).TotalMilliseconds > 100)
						{
							touchTime = DateTime.Now;

							Point pos = Mouse.GetPosition(param);

							ParentViewModelObject.WorkQueue.QueueWorker(null,
							(sender, eventarg) =>
							{
								TouchEventMessage message = new TouchEventMessage();
								message.TouchX = (short)pos.X;
								message.TouchY = (short)(this.ScreenSize.Height - pos.Y);
								message.TouchType = TouchActionType.Continue;
								ParentViewModelObject.ProtoConduit.SendMessage(message);
							},
					null,
					null);
						}
					}
				});
			}
		}

		public void RebuildScreenCapabilities(ConfigurationInfo selectedDeviceInfo)
		{
			// If any check fails, nothing changes and no notifications are raised.
			if (selectedDeviceInfo != null && selectedDeviceInfo.ScreenInfoData != null && selectedDeviceInfo.ScreenInfoData.Length == SIZEOF_SCREEN_DEFINITION)
			{
				this.keyList.Clear();
				var dataBlock = selectedDeviceInfo.ScreenInfoData;

				// offset indices.
				int location = 0;
				// Every field is a 16-bit integer read in the host's byte order.
				int size = 2;

				// bezel

				int tempWidth = BitConverter.ToInt16(dataBlock, location);
				location += size;
				int tempHeight = BitConverter.ToInt16(dataBlock, location);
				location += size;

				// Non-positive values fall back to defaults (512 for the bezel, 128 for the
				// location, 256 for the screen size), always applied to both values together.
				if (tempWidth <= 0 || tempHeight <= 0)
				{
					tempWidth = 512;
					tempHeight = 512;
				}

				this.BezelSize = new Size(tempWidth, tempHeight);

				// screen location on bezel
				tempWidth = BitConverter.ToInt16(dataBlock, location);
				location += size;
				tempHeight = BitConverter.ToInt16(dataBlock, location);
				location += size;

				if (tempWidth <= 0 || tempHeight <= 0)
				{
					tempWidth = 128;
					tempHeight = 128;
				}

				this.ScreenLocationOnBezel = new Point(tempWidth, tempHeight);

				// screen size.
				tempWidth = BitConverter.ToInt16(dataBlock, location);
				location += size;
				tempHeight = BitConverter.ToInt16(dataBlock, location);
				location += size;

				if (tempWidth <= 0 || tempHeight <= 0)
				{
					tempWidth = 256;
					tempHeight = 256;
				}

				this.ScreenSize = new Size(tempWidth, tempHeight);

				int keyIndex = 0;
				// keys

				while (location < SIZEOF_SCREEN_DEFINITION - SIZEOF_KEY)
				{
					// Incremented before the record is read, so the first key is named "1".
					keyIndex++;
					tempWidth = BitConverter.ToInt16(dataBlock, location);
					location += size;
					tempHeight = BitConverter.ToInt16(dataBlock, location);
					location += size;
					int tempKeyCode = (int)BitConverter.ToInt16(dataBlock, location);
					location += size;

					// A zero key code ends the list, and any later records are ignored.
					if (tempKeyCode == 0)
					{
						break;
					}

					KeyDefinition def = new KeyDefinition(keyIndex.ToString(), tempKeyCode, tempWidth, tempHeight, KeyPressTypes.Hold | KeyPressTypes.Press | KeyPressTypes.Up);
					this.keyList.Add(new KeyDefinitionViewModel(def, this));
				}

				// Notifications are raised only after every field has been updated, including the
				// derived border properties.
				OnPropertyChanged("BezelSize", true);
				OnPropertyChanged("ScreenSize", true);
				OnPropertyChanged("ScreenLocationOnBezel", true);

				OnPropertyChanged("ScreenSizeWithBorder", true);
				OnPropertyChanged("ScreenLocationOnBezelWithBorder", true);

				OnPropertyChanged("CurrentKeys", true);
			}
		}
	}

	public class KeyDefinitionViewModel : ViewModelBase<KeyDefinition, ScreenViewModel>
	{
		public KeyDefinition KeyDefinition { get; set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="KeyDefinitionViewModel" /> class.
		/// </summary>
		/// <param name="definition">The definition.</param>
		/// <param name="screenVM">The screen vm.</param>
		public KeyDefinitionViewModel(KeyDefinition definition, ScreenViewModel screenVM)
			: base(definition, screenVM)
		{
			this.KeyDefinition = definition;
		}

		public ICommand KeyPressedAction
		{
			get
			{
				return new ViewModelDelegateCommand(() =>
				{
					// Queued on the RemoteDiagnosticsViewModel's shared queue, two levels up, so a
					// disconnect cancels pending key presses.
					this.ParentViewModelObject.ParentViewModelObject.WorkQueue.QueueWorker(null,
						(sender, eventarg) =>
						{
							KeyPressMessage messag = new KeyPressMessage();
							messag.KeyCode = this.KeyDefinition.KeyCode;
							messag.KeyPressType = KeyPressTypes.Press;
							// Sent through the selected conduit of whatever type, not only the
							// protobuf conduit.
							ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit.SendMessage(messag);
						},
				null,
				null);
				});
			}
		}

		public ICommand KeyReleasedAction
		{
			get
			{
				return new ViewModelDelegateCommand(() =>
				{
					this.ParentViewModelObject.ParentViewModelObject.WorkQueue.QueueWorker(null,
						(sender, eventarg) =>
						{
							KeyPressMessage messag = new KeyPressMessage();
							messag.KeyCode = this.KeyDefinition.KeyCode;
							// Up marks the release that pairs with the Press sent by
							// KeyPressedAction for the same key code.
							messag.KeyPressType = KeyPressTypes.Up;
							ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit.SendMessage(messag);
						},
				null,
				null);
				});
			}
		}
	}
}
