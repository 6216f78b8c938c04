using System;
using System.Diagnostics;
using System.Threading;
using System.Linq;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.IO;
using System.Net;
using Microsoft.Win32;

using Newtonsoft.Json;

using LanbeTro.Core;
using LanbeTro.Core.Client;
using LanbeTro.Core.DataTransferObjects;
using LanbeTro.Core.Framework;


namespace LanbeTro.Windows.Spark.ViewModels
{
	/// <summary>
	/// This is the primary view model supporting the Channel Manager UI.
	/// </summary>
    public class ChannelManagerViewModel : ViewModelBase<object, SparkViewModel>
    {
		#region " Events "

		public event EventHandler RefreshVisibilityChanged;
        public event EventHandler ReleaseNotesVisibilityChanged;

		#endregion


		#region " Field Decls "
        
        SparkAccountDTO editAccountDTO;
        ViewModelCollection<SparkChannelViewModel> releases;
        ViewModelCollection<SparkSubscriptionViewModel> subscriptions;
        SparkChannelViewModel selectedRelease;
        SparkSubscriptionViewModel selectedSubscription;
        Visibility filterVisible = Visibility.Collapsed;
        Visibility watchListHelpVisible = Visibility.Collapsed;
        bool refreshVisibility;
        bool upgradeAvailable;
        bool releaseNotesVisible;
        string refreshCoverText;
        UIIndices currentUIIndex;
        int percentComplete;
        CancellationTokenSource cancellationSource;
        object syncRoot = new object();
        string requestedVersionFilter = String.Empty;

		#endregion

		#region " Properties "

        public int RefreshPercentComplete
        {
            get => percentComplete;
			set
			{
				percentComplete = value;
				OnPropertyChanged(nameof(RefreshPercentComplete), true);
			}
		}

		public string DownloadsFolder => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Programs", "DortabexControls", "Downloads");

		/// <summary>
		/// Determines if there is an application upgrade available.
		/// </summary>
		public bool UpgradeAvailable
		{
			get => upgradeAvailable;
			set
			{
				upgradeAvailable = value;
				// The refresh cover carries the upgrade prompt, so it is shown or hidden with it.
				refreshVisibility = value;
				OnPropertyChanged(nameof(UpgradeAvailable), true);
				RefreshVisibilityChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Used to show/hide the refresh cover.
		/// </summary>
		public bool RefreshVisiblity
		{
			get => refreshVisibility;
			set
			{
				refreshVisibility = value;
				OnPropertyChanged(nameof(RefreshVisiblity), true);
				RefreshVisibilityChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Used to show the user if there is a new Spark Client Release.
		/// </summary>
		public SparkReleaseDTO LatestSparkClientVersion { get; set; }

		/// <summary>
		/// Refresh Text Description.
		/// </summary>
		public string RefreshCoverText
		{
			get => refreshCoverText;
			set
			{
				refreshCoverText = value;
				OnPropertyChanged(nameof(RefreshCoverText), true);
			}
		}

		/// <summary>
		/// User Interface Index
		/// </summary>
		public UIIndices CurrentUIIndex
		{
			get => currentUIIndex;
			set
			{
				currentUIIndex = value;
				OnPropertyChanged(nameof(CurrentUIIndex), true);
				OnPropertyChanged(nameof(EditWatchListText), true);
			}
		}

		/// <summary>
		/// Gets the right text for the Edit WatchList Button.
		/// </summary>
		public string EditWatchListText
		{
			get
			{
				switch (CurrentUIIndex)
				{
					default:
						return "Edit WatchList";
					case UIIndices.ChannelManager:
						return "Done";
				}
			}
		}

		/// <summary>
		/// Collection of available channel releases.
		/// </summary>
		public ViewModelCollection<SparkChannelViewModel> Releases
		{
			get => releases;
			set
			{
				releases = value;
				OnPropertyChanged(nameof(Releases), true);
			}
		}

		/// <summary>
		/// Collection of Spark Subscription Objects
		/// </summary>
		public ViewModelCollection<SparkSubscriptionViewModel> Subscriptions
		{
			get => subscriptions;
			set
			{
				subscriptions = value;
				OnPropertyChanged(nameof(Subscriptions), true);
			}
		}

		/// <summary>
		/// The currently selected channel release.
		/// </summary>
		public SparkChannelViewModel SelectedRelease
		{
			get => selectedRelease;
			set
			{
				selectedRelease = value;
				OnPropertyChanged(nameof(SelectedRelease), true);
			}
		}

		/// <summary>
		/// The currently selected Subscription.
		/// </summary>
		public SparkSubscriptionViewModel SelectedSubscription
		{
			get => selectedSubscription;
			set
			{
				selectedSubscription = value;
				OnPropertyChanged(nameof(SelectedSubscription), true);
			}
		}

		/// <summary>
		/// Account DTO Object which is being edited.
		/// </summary>
		public SparkAccountDTO EditAccountDTO
		{
			get => editAccountDTO;
			set
			{
				editAccountDTO = value;
				OnPropertyChanged(nameof(EditAccountDTO), true);
			}
		}

		/// <summary>
		/// Determines if there is a valid cancel token available.
		/// </summary>
		public Visibility IsCancelTokenValid
		{
			get => (CancellationSource == null ? Visibility.Collapsed : Visibility.Visible);
		}

		/// <summary>
		/// Determines if there is no valid cancel token available.
		/// </summary>
		public Visibility IsCancelTokenInValid
		{
			get => (CancellationSource != null ? Visibility.Collapsed : Visibility.Visible);
		}


		/// <summary>
		/// Cancellation token used to stop the current download.
		/// </summary>
		public CancellationTokenSource CancellationSource
		{
			get => cancellationSource;
			set
			{
				cancellationSource = value;
				OnPropertyChanged(nameof(IsCancelTokenValid), true);
				OnPropertyChanged(nameof(IsCancelTokenInValid), true);
			}
		}

		/// <summary>
		/// Determines of the Release Notes for the current release are visible.
		/// </summary>
		public bool ReleaseNotesVisible
		{
			get => releaseNotesVisible;
			set
			{
				releaseNotesVisible = value;
				ReleaseNotesVisibilityChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Determines if the Filters are visible.
		/// </summary>
		public Visibility FilterVisible
		{
			get => filterVisible;
			set
			{
				filterVisible = value;
				OnPropertyChanged(nameof(FilterVisible), true);
				if (filterVisible == Visibility.Collapsed)
					SelectedSubscription.SelectedSubscriptionRelease.FilterButtonText = "Show Filters...";
				else
					SelectedSubscription.SelectedSubscriptionRelease.FilterButtonText = "Hide Filters...";
			}
		}

		public Visibility WatchlistHelpVisible
		{
			get => watchListHelpVisible;
			set
			{
				watchListHelpVisible = value;
				OnPropertyChanged(nameof(WatchlistHelpVisible), true);
			}
		}

		public bool ShowWatchListWarning { get; set; }

		#endregion

		public ChannelManagerViewModel() : base(null, null)
		{
			// Create a new collection of releases.
			Releases = new ViewModelCollection<SparkChannelViewModel>(this);
			Subscriptions = new ViewModelCollection<SparkSubscriptionViewModel>(this);
		}

		public ChannelManagerViewModel ViewModel => this;

		/// <summary>
		/// Cancels the current download, if there is one.
		/// </summary>
		public void CancelDownload()
		{
			CancellationSource?.Cancel();
		}

        /// <summary>
        /// Method used to refresh all available releases from the platform.
        /// </summary>
		internal async void RefreshWatchList()
		{
			RefreshCoverText = "Refreshing Watchlist...";
			RefreshVisiblity = true;

			// Fetch all releases (even the ones we might not have subscriptions for).
			SparkReleaseInfoDTOCollection availableCollection = await Task.Run(() =>
				{
					lock (syncRoot)
					{
						try
						{
							SparkViewModel.SharedViewModel.SetStatusText(true, "Fetching Available Subscriptions...");
							SparkReleaseInfoDTOCollection localCollection = SparkAccountClient.SharedSparkClient.GetAvailableReleases();
							EditAccountDTO = SparkAccountClient.SharedSparkClient.GetAccount();
							SparkViewModel.SharedViewModel.SetStatusText(false, "Idle...");
							return localCollection;
						}
						catch
						{
							SparkViewModel.SharedViewModel.SetStatusText(false, "Idle...");
							return new SparkReleaseInfoDTOCollection();
						}
					}
				});

            // Redo the collection of channel values...
            this.Releases.Clear();
			foreach (SparkReleaseInfoDTO releaseItem in availableCollection)
			{
				this.releases.Add(new SparkChannelViewModel(releaseItem, EditAccountDTO.Subscriptions.Any(x => x.ChannelID == releaseItem.ChannelID && x.ReleaseName == releaseItem.ReleaseName), this));
			}
			this.SelectedRelease = this.Releases.FirstOrDefault();
			this.RefreshVisiblity = false;
		}

        /// <summary>
        /// Refreshes the list of subscriptions.
        /// </summary>
		internal async Task<bool> RefreshSubscriptionList()
		{
			// Lets show the cover.
			RefreshCoverText = "Refreshing Watchlist...";
			RefreshVisiblity = true;

			// First we get all the subscription releases this account has.
			SparkSubscribedReleaseDTOCollection subscribedReleases = await Task.Run(() =>
				{
					lock (syncRoot)
					{
						try
						{
							SparkViewModel.SharedViewModel.SetStatusText(true, "Fetching Subscriptions...");
							SparkSubscribedReleaseDTOCollection collection = SparkAccountClient.SharedSparkClient.GetSubscribedReleases();
							EditAccountDTO = SparkAccountClient.SharedSparkClient.GetAccount();
							SparkViewModel.SharedViewModel.SetStatusText(false, "Idle...");
							SparkViewModel.SharedViewModel.LoginDescription = $"Logged In: {EditAccountDTO.FirstName} {EditAccountDTO.LastName} ({SparkViewModel.SharedViewModel.ServerAddress})";
							return collection;
						}
						catch
						{
							SparkViewModel.SharedViewModel.SetStatusText(false, "Idle...");
							SparkViewModel.SharedViewModel.LoginDescription = $"Logged In: {EditAccountDTO?.FirstName} {EditAccountDTO?.LastName} ({SparkViewModel.SharedViewModel.ServerAddress})";
							return new SparkSubscribedReleaseDTOCollection();
						}
					}
				});

			// Remember what the user was using to be more friendly.
			SparkSubscriptionViewModel selectedSubscription = this.SelectedSubscription;
			SparkReleaseViewModel selectedRelease = this.SelectedSubscription?.SelectedSubscriptionRelease;

			// Recreate the collection.
			Subscriptions.Clear();
			foreach (SparkSubscribedReleaseDTO item in subscribedReleases)
			{
				Subscriptions.Add(new SparkSubscriptionViewModel(item, this));
			}

			// Reinstate user selections wether they try or not.
			if (selectedSubscription == null)
			{
				SparkSubscriptionViewModel subscriptionVm = Subscriptions.FirstOrDefault();
				if (subscriptionVm != null)
				{
					this.SelectedSubscription = subscriptionVm;
					this.SelectedSubscription.SelectedSubscriptionRelease = this.SelectedSubscription.SubscriptionReleases.FirstOrDefault();
				}
			}
			else
			{
				SparkSubscriptionViewModel subscriptionVm = Subscriptions.FirstOrDefault(x => x.ChannelName == selectedSubscription.ChannelName);
				this.SelectedSubscription = subscriptionVm ?? Subscriptions.FirstOrDefault();

				if (selectedRelease == null && this.SelectedSubscription != null)
					this.SelectedSubscription.SelectedSubscriptionRelease = this.SelectedSubscription.SubscriptionReleases.FirstOrDefault();
				else
				{
					SparkReleaseViewModel releaseVm = this.SelectedSubscription?.SubscriptionReleases?.FirstOrDefault(x => x.ContainerVersion == selectedRelease.ContainerVersion);
					if (releaseVm != null)
						this.SelectedSubscription.SelectedSubscriptionRelease = releaseVm;
					else
					{
						SparkReleaseViewModel releaseVm2 = this.SelectedSubscription?.SubscriptionReleases?.FirstOrDefault();
						if (releaseVm2 != null)
							this.SelectedSubscription.SelectedSubscriptionRelease = releaseVm2;
					}
				}
			}

			// Hide all the visual elements.
			RefreshVisiblity = false;
            this.WatchlistHelpVisible = subscribedReleases.Count == 0 ? Visibility.Visible : Visibility.Collapsed;

            return true;
		}

        /// <summary>
        /// Checks for updated to the Spark Client and user notification if there is one.
        /// </summary>
		internal async Task<bool> CheckForUpdates()
		{
			// Lets show the cover.
			RefreshCoverText = "Checking for Updates...";
			RefreshVisiblity = true;

			// Fetch the Spark Client releases.
			await Task.Run(() =>
				{
					lock (syncRoot)
					{
						try
						{
							SparkViewModel.SharedViewModel.SetStatusText(true, "Fetching Spark Client Releases...");
							SparkSubscribedReleaseDTOCollection collection = SparkAccountClient.SharedSparkClient.GetSparkClientReleases();
							SparkReleaseDTOCollection rdCollection = collection.FirstOrDefault()?.Releases;

							if (NaturalStringComparer.StrCmpLogicalW(rdCollection?.FirstOrDefault().ContainerVersion, SparkStrings.VersionNumber) > 0)
								LatestSparkClientVersion = rdCollection.FirstOrDefault();

							return collection;
						}
						catch
						{
							return new SparkSubscribedReleaseDTOCollection();
						}
					}
				});

			return LatestSparkClientVersion != null;
		}


        /// <summary>
        /// Adds a Spark Channel (subscription) for a given account.
        /// </summary>
		internal void AddSubscription(SparkChannelViewModel sparkChannelViewModel)
		{
			// Create a copy of account DTO.
			SparkAccountDTO newAccount = JsonConvert.DeserializeObject<SparkAccountDTO>(JsonConvert.SerializeObject(this.EditAccountDTO, Formatting.Indented));

			// Punch it...
			if (newAccount.Subscriptions.FirstOrDefault(x => x.ChannelID == sparkChannelViewModel.ChannelID && x.ReleaseName == sparkChannelViewModel.ReleaseName) == null)
				newAccount.Subscriptions.Add(new SparkSubscriptionDTO() { ChannelID = sparkChannelViewModel.ChannelID, ReleaseName = sparkChannelViewModel.ReleaseName });

			// Run the update in the background.
			UpdateSubscriptions(newAccount);
		}

        /// <summary>
        /// Removes a Spark Channel (subscription) for a given account.
        /// </summary>
		internal void RemoveSubscription(SparkChannelViewModel sparkChannelViewModel)
		{
			// Create a copy of account DTO.
			SparkAccountDTO newAccount = JsonConvert.DeserializeObject<SparkAccountDTO>(JsonConvert.SerializeObject(this.EditAccountDTO, Formatting.Indented));

			// Punch it...
			SparkSubscriptionDTO subscriptionDTO = newAccount.Subscriptions.FirstOrDefault(x => x.ChannelID == sparkChannelViewModel.ChannelID && x.ReleaseName == sparkChannelViewModel.ReleaseName);
			if (subscriptionDTO != null)
				newAccount.Subscriptions.Remove(subscriptionDTO);

			// Run the update in the background.
			UpdateSubscriptions(newAccount);
		}

        /// <summary>
        /// Handles the task of updating all account subscriptions.
        /// </summary>
		private async void UpdateSubscriptions(SparkAccountDTO account)
		{
			// Hit it off.
			await Task.Run(() =>
			{
				lock (syncRoot)
				{
					SparkViewModel.SharedViewModel.SetStatusText(true, "Updating Subscriptions...");
					Console.WriteLine("Started Update");

					// Update the Account.
					try
					{
						SparkAccountClient.SharedSparkClient.UpdateAccount(account);
					}
					catch
					{
						SparkViewModel.SharedViewModel.SetStatusText(false, "Idle");
						return false;
					}
					EditAccountDTO = account;
					Console.WriteLine("Finished Update");
					SparkViewModel.SharedViewModel.SetStatusText(false, "Idle");

					return true;
				}
			});
		}

		/// <summary>
		/// Toggles editing the watchlist.
		/// </summary>
		internal void ToggleEditWatchList()
		{
			// We're Done.
			if (CurrentUIIndex == UIIndices.ChannelManager)
			{
				CurrentUIIndex = UIIndices.Login;

				RefreshSubscriptionList();
			}
			else // We wanna Edit the WatchList.
			{
				CurrentUIIndex = UIIndices.ChannelManager;
				RefreshWatchList();
			}
		}

        /// <summary>
        /// Backend implementation that handles installing a release locally on a User's desktop.
        /// </summary>
		internal async Task<bool> InstallRelease(CancelEventArgs args)
		{
			SparkReleaseViewModel release = SelectedSubscription.SelectedSubscriptionRelease;
			// Check if the release is already installed.
			string pathToPreviouslyInstalled = Path.Combine(SelectedSubscription.RootFolder, release.ReleaseName + " (" + SelectedSubscription.ChannelName + ")");
			
            if (Directory.Exists(pathToPreviouslyInstalled))
				UninstallPreviousIxtaTix(pathToPreviouslyInstalled);

            // Regardless of what happened to the install directory, lets download things.
            string installerFilePath = Path.Combine(DownloadsFolder, SelectedSubscription.ChannelName, release.ContainerVersion, release.ReleaseName + ".msi");

			RefreshCoverText = "Installing Release...";
			RefreshVisiblity = true;

			// We need just a couple of checks to make sure the installer runs correctly.
			bool releaseDownloaded = false;
			bool installSuccess = false;

			// First lets download the thing.
			ReleaseDTO downloadTokenDTO = await DownloadRelease(installerFilePath);
			releaseDownloaded = downloadTokenDTO != null;

			// Now we execute the installer.
			CancellationSource = null;
			string pathToExecutable = String.Empty;
			if (releaseDownloaded)
			{
				// Now we do an install...  This waits for the install to finish (or cancel)
				try { pathToExecutable = await ExecuteInstall(installerFilePath); }
				catch
				{
					if (Directory.Exists(Path.GetDirectoryName(installerFilePath)))
						// Clean up
						Directory.Delete(Path.GetDirectoryName(installerFilePath), true);
				}

				await RefreshSubscriptionList();
			}

			// All done.
			RefreshVisiblity = false;

			// Tell the button if we cancelled...
			args.Cancel = releaseDownloaded;

			// Start IxtaTix after all dependencies are downloaded
			if (!String.IsNullOrEmpty(pathToExecutable))
				installSuccess = StartIxtaTix(pathToExecutable);

			SelectedSubscription.SelectedSubscriptionRelease = SelectedSubscription.SubscriptionReleases.FirstOrDefault(x => x.ContainerVersion == release.ContainerVersion);

			return installSuccess;
		}

        /// <summary>
        /// Called to remove a previously installed release.
        /// </summary>
		private void UninstallPreviousIxtaTix(string pathToPrevious)
		{
			if (Directory.GetFiles(pathToPrevious, "*.exe", SearchOption.TopDirectoryOnly).FirstOrDefault() != null)
			{   // Grab the previous version release.json.
				ReleaseDTO releaseDto = JsonConvert.DeserializeObject<ReleaseDTO>(File.ReadAllText(Path.Combine(pathToPrevious, SelectedSubscription.ChannelName + ".release.json")));

				// Check the appdata folder for the msi.
				if (Directory.Exists(Path.Combine(DownloadsFolder, SelectedSubscription.ChannelName, releaseDto.ContainerVersion)))
				{
					// Run the Uninstaller if one still exists in the directory.
					string pathToUninstaller = Directory.GetFiles(Path.Combine(DownloadsFolder, SelectedSubscription.ChannelName, releaseDto.ContainerVersion), "*.msi", SearchOption.TopDirectoryOnly).FirstOrDefault();
					if (pathToUninstaller != null)
					{
						ProcessStartInfo processInfo = new ProcessStartInfo()
						{
							UseShellExecute = false,
							FileName = "msiexec",
							Arguments = $"/x \"{pathToUninstaller}\" /qb"
						};
						try { Process.Start(processInfo).WaitForExit(); }
						catch (Win32Exception) { throw; }
					}

					// Remove the previous install folder.
					if (Directory.Exists(pathToPrevious))
						Directory.Delete(pathToPrevious, true);
				}
			}
		}

        /// <summary>
        /// Called to completely remove an installed IxtaTix Application from a User's Windows Desktop
        /// </summary>
		public void UninstallIxtaTix(CancelEventArgs args)
		{
			// Version information.
			string containerVersion = SelectedSubscription.SelectedSubscriptionRelease.ContainerVersion;

			// Resolveables
			string displayName = null;
			string installLocation = null;

			// Figure out all the display names and install locations.
			Version version = Version.Parse(containerVersion);
			if (this.SelectedSubscription.ChannelName == "Toolkit")
			{
				if (version.Major == 2 && version.Minor == 9)
					displayName = $"IxtaTix Toolkit 2.9";
				else if (version >= new Version("3.53"))
					displayName = $"IxtaTix Toolkit {version.Major}.x ";
				else
					displayName = $"IxtaTix Toolkit {version} ";

				installLocation = Path.Combine(this.SelectedSubscription.RootFolder, "IxtaTix Latest (Toolkit)");
			}
			else if (SelectedSubscription.ChannelName == "Mono.Internal")
			{
				if (version.Major == 2 && version.Minor == 9)
					displayName = $"IxtaTix 2.9 for Mono Displays (Internal)";
				else if (version >= new Version("3.53"))
					displayName = $"IxtaTix 3.x for Mono Displays (Internal)";
				else
					displayName = $"IxtaTix {version} for Mono Displays (Internal)";

				installLocation = Path.Combine(SelectedSubscription.RootFolder, "IxtaTix Latest (Mono.Internal)");

			}
			else if (SelectedSubscription.ChannelName == "Mono.Public")
			{
				if (version.Major == 2 && version.Minor == 9)
					displayName = $"IxtaTix 2.9 for Mono Displays (Public Release)";
				else if (version >= new Version("3.53"))
					displayName = $"IxtaTix 3.x for Mono Displays (Public Release)";
				else
					displayName = $"IxtaTix {version} for Mono Displays (Public Release)";

				installLocation = Path.Combine(SelectedSubscription.RootFolder, "IxtaTix Latest (Mono.Public))");

			}
			else if (SelectedSubscription.ChannelName == "Controllers")
			{
				if (version.Major == 2 && version.Minor == 9)
					displayName = $"IxtaTix for Controllers 2.9";
				else
					displayName = $"IxtaTix 3.x for Controllers";

				installLocation = Path.Combine(SelectedSubscription.RootFolder, "IxtaTix Latest (Controllers)");

			}
			else if (SelectedSubscription.ChannelName == "Color.Internal")
            {
				string pathToDir = Path.Combine(SelectedSubscription.RootFolder, "IxtaTix Latest (Color.Internal)");
				string pathToDirOld = Path.Combine(SelectedSubscription.RootFolder, "IxtaTix " + containerVersion + " (Internal)");
				
				if(Directory.Exists(pathToDir))
					installLocation = pathToDir;
				else if (Directory.Exists(pathToDirOld))
					installLocation = pathToDirOld;


				if (version.Major == 2 && version.Minor == 9)
					displayName = $"IxtaTix 2.9 for Color Displays (Internal)";
				else if (version >= new Version("5.84"))
					displayName = $"IxtaTix {containerVersion} (Internal)";
				else
					displayName = $"IxtaTix {version.Major}.x for Color Displays (Internal)";

			}
			else if (SelectedSubscription.ChannelName == "Color.Public")
			{
				string pathToDir = Path.Combine(SelectedSubscription.RootFolder, "IxtaTix Latest (Color.Public)");
				string pathToDirOld = Path.Combine(SelectedSubscription.RootFolder, "IxtaTix " + containerVersion);

				if (Directory.Exists(pathToDir))
					installLocation = pathToDir;
				else if (Directory.Exists(pathToDirOld))
					installLocation = pathToDirOld;

				if (version.Major == 2 && version.Minor == 9)
					displayName = $"IxtaTix 2.9 for Color Displays (Public Release)";
				else if (version >= new Version("5.84"))
					displayName = $"IxtaTix {containerVersion}";
				else
					displayName = $"IxtaTix {version.Major}.x for Color Displays (Public Release)";
			}

			// Nothing?
			if (displayName == null || installLocation == null)
			{
				return;
			}

			// Find the product code.
			string productCode = null;
			string registryLoc = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
			using (RegistryKey key = Registry.LocalMachine.OpenSubKey(registryLoc))
			{
				foreach (string subkeyName in key.GetSubKeyNames())
				{
					using (RegistryKey subkey = key.OpenSubKey(subkeyName))
					{
						try
						{
							if (displayName == subkey.GetValue("DisplayName")?.ToString())
							{
								productCode = Path.GetFileName(subkey.Name);
								break;
							}
						}
						catch { continue; }
					}
				}
			}

			if (!String.IsNullOrEmpty(productCode))
			{
				ProcessStartInfo processInfo = new ProcessStartInfo()
				{
					UseShellExecute = false,
					FileName = "msiexec",
					Arguments = $"/x \"{productCode}\" /qb"
				};
				try
				{
					Process.Start(processInfo).WaitForExit();
					if (Directory.Exists(installLocation))
						Directory.Delete(installLocation, true);
				}
				catch (Win32Exception) { throw; }

				RefreshSubscriptionList();
			}
		}

        /// <summary>
        /// Begins the installed IxtaTix Application
        /// </summary>
		private bool StartIxtaTix(string pathToIxtaTixExe)
		{
			if(Directory.Exists(pathToIxtaTixExe))
			{
				string pathToExe = Directory.GetFiles(pathToIxtaTixExe, "IxtaTix*.exe").FirstOrDefault();
				if (MessageBox.Show("The requested release is ready to run. Do you wish to start IxtaTix now?", "Run IxtaTix", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes) == MessageBoxResult.Yes)
				{
					ProcessStartInfo processInfo = new ProcessStartInfo()
					{
						UseShellExecute = false,
						FileName = pathToExe
					};
					try { Process.Start(processInfo); }
					catch (Exception) { throw; }
				}
			}

            return true;
		}

        /// <summary>
        /// Triggers the download of our release.
        /// </summary>
        public async Task<bool> DownloadRelease(CancelEventArgs args)
        {
            // Sweet.
            RefreshCoverText = "Fetching Download Information...";
            RefreshVisiblity = true;

            // Download the Release.
            SparkReleaseViewModel selectedRelease = SelectedSubscription.SelectedSubscriptionRelease;
            string releaseFilename = selectedRelease.ReleaseName + ".msi";
            ReleaseDTO release = await DownloadRelease(Path.Combine(DownloadsFolder, SelectedSubscription.ChannelName, selectedRelease.ContainerVersion, releaseFilename));
            bool fetchSuccess = release != null;
            selectedRelease.IsDownloaded = fetchSuccess;

            CancellationSource = null;
            RefreshVisiblity = false;
            
            args.Cancel = fetchSuccess;
            return fetchSuccess;
        }

		/// <summary>
		/// Returns the Release Notes URL.
		/// </summary>
		public string GetReleaseNotesURL(string fileName)
		{
			string token = String.Empty;
			using (WebClient wc = new WebClient())
			{
				try
				{
					SparkAccountClient sparkAccountClient = SparkAccountClient.SharedSparkClient;
					Guid releaseID = this.SelectedSubscription.SelectedSubscriptionRelease.ModelObject.ReleaseID;
					DateTime expiration = DateTime.Now;
					ReleaseDTO releaseDTO = sparkAccountClient.GetDownloadToken(releaseID, expiration.AddMinutes(15));
					foreach (ReleaseFileDTO releaseFileDTO in releaseDTO.Contents)
					{
						if (releaseFileDTO.Path.Contains(fileName))
						{
							token = releaseFileDTO.DownloadToken;
							break;
						}
					}
				}
				catch
				{

				}
			}
			return token;
		}

        /// <summary>
        /// Called to trigger the download of releases
        /// </summary>
		private async Task<ReleaseDTO> DownloadRelease(string installerFilePath)
		{
			ReleaseDTO release = null;
            bool result = false;
			using (WebClient client = new WebClient())
			{
				using (CancellationSource = new CancellationTokenSource())
				{
					CancellationSource.Token.Register(() =>
					{
						client.CancelAsync();
					});

					IProgress<ProgressStatusInfo> progress = new Progress<ProgressStatusInfo>((ProgressStatusInfo progressInfo) =>
					{
						RefreshPercentComplete = progressInfo.Percent;
						RefreshCoverText = progressInfo.TitleText;						
					});

				    result = await Task<Boolean>.Run(() =>
				    {
				        lock (syncRoot)
				        {
				            try
				            {
				                release = SparkAccountClient.SharedSparkClient.GetDownloadToken(SelectedSubscription.SelectedSubscriptionRelease.ModelObject.ReleaseID, DateTime.Now.AddMinutes(15));
				                string downloadToken = release.Contents[0].DownloadToken;

				                Stream istream = client.OpenRead(downloadToken);
				                
                                // Make sure we have a valid folder.
				                Directory.CreateDirectory(Path.GetDirectoryName(installerFilePath));

				                using (istream)
				                using (FileStream ostream = new FileStream(installerFilePath, FileMode.Create))
				                {
				                    int numBytes = 0;
				                    int totalDownloaded = 0;
				                    byte[] buffer = new byte[65536];

				                    float progressPercent = 0;
				                    while ((numBytes = istream.Read(buffer, 0, buffer.Length)) > 0)
				                    {
				                        ostream.Write(buffer, 0, numBytes);
				                        totalDownloaded += numBytes;
				                        progressPercent = ((float)totalDownloaded / release.OriginalFileSizeInBytes) * 100;
				                        progress?.Report(new ProgressStatusInfo { TitleText = "Fetching \"" + release.ReleaseName + " " + release.ContainerVersion + "\"", Percent = (int)progressPercent});
				                        CancellationSource.Token.ThrowIfCancellationRequested();
				                    }
				                }
				            }
				            catch
				            {
				                return false;
                            }

				            return true;
                        }
					}, CancellationSource.Token);
				}
			}

			if (result == false && Directory.Exists(Path.GetDirectoryName(installerFilePath)))
				// Clean up
				Directory.Delete(Path.GetDirectoryName(installerFilePath), true);

			return result ? release : null;
		}

        /// <summary>
        /// Called to trigger the installation of a release.
        /// </summary>
		private async Task<string> ExecuteInstall(string installerPath)
		{
			bool installSuccess = false;
			string pathResults = String.Empty;

			// Check the file and prompt the user to install
			if (File.Exists(installerPath) && MessageBox.Show("The requested release is ready to install. Do you wish to install now?", "Install", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes) == MessageBoxResult.Yes)
			{
				ProcessStartInfo processInfo = new ProcessStartInfo()
				{
					UseShellExecute = false,
					FileName = "msiexec",
					Arguments = $"/i \"{installerPath}\" /passive UPDATING_AUTOMATICALLY=0"
				};
				try
				{
					Process.Start(processInfo).WaitForExit();
					installSuccess = true;
				}
				catch (Win32Exception exception)
				{
					if (exception.NativeErrorCode == 1223)
						MessageBox.Show("This installer requires Administrative rights to execute.");
					else
						throw;
				}

				if (installSuccess)
				{
					// Figure out what to return (not the library, hopefully)
					string expectedMSIFolder = Path.Combine(SelectedSubscription.RootFolder, SelectedSubscription.SelectedSubscriptionRelease.ReleaseName + " (" + SelectedSubscription.ChannelName + ")");

					// Sometimes the directory name is a bit different for public release builds.
					if (SelectedSubscription.ChannelName.Contains("Mono.Public"))
						expectedMSIFolder += ")";

					// Only use the expected folder if it holds an executable.
					if (Directory.Exists(expectedMSIFolder) && Directory.GetFiles(expectedMSIFolder, "IxtaTix*.exe").Any())
						pathResults = expectedMSIFolder;
					else
					{
						string internalExtension = SelectedSubscription.ChannelName.Contains("Internal") ? " (Internal)" : String.Empty;
						string pathVersion = SelectedSubscription.SelectedSubscriptionRelease.ReleaseName.Replace("Latest", "") + SelectedSubscription.SelectedSubscriptionRelease.ContainerVersion + internalExtension;
						pathResults = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Programs", "DortabexControls", pathVersion);
					}


					if (Directory.Exists(pathResults))
					{
						// Now we can load our dependencies.
						SparkDependencyServiceClient.LoadDependenciesLookup(SelectedSubscription.SelectedSubscriptionRelease.ModelObject.ReleaseID, pathResults);

						// Fire off the dependency download.
						RefreshVisiblity = true;
						RefreshCoverText = "Downloading...";
						IProgress<ProgressStatusInfo> progressInfo = new Progress<ProgressStatusInfo>((ProgressStatusInfo progress) =>
						{
							RefreshCoverText = progress.Description;
						});

						await Task.Run(() =>
						{
							return SparkDependencyServiceClient.DownloadSelectedDependencies(pathResults, SparkDependencyServiceClient.DownloadList, progressInfo);
						});
					}
				}
			}

			// .. And done.
			return pathResults;
		}

        /// <summary>
        /// Handles upgrade scenarios that occurs during startup.
        /// </summary>
		internal async Task<bool> UpdateSpark(CancelEventArgs args)
		{
			bool fetchSuccess = false;
			string pathToTemp = Path.GetTempFileName() + ".msi";

			RefreshCoverText = "Fetching Spark Client Update...";
			RefreshVisiblity = true;

			// Update DTO.
			ReleaseDTO downloadDTO = null;

			using (WebClient client = new WebClient())
			{
				using (CancellationSource = new CancellationTokenSource())
				{
					CancellationSource.Token.Register(() =>
					{
						client.CancelAsync();
					});

					IProgress<ProgressStatusInfo> progress = new Progress<ProgressStatusInfo>((ProgressStatusInfo progressInfo) =>
					{
						RefreshPercentComplete = progressInfo.Percent;
						RefreshCoverText = progressInfo.TitleText;
					});

				    fetchSuccess = await Task.Run(() =>
				    {
				        lock (syncRoot)
				        {
				            try
				            {
				                downloadDTO = SparkAccountClient.SharedSparkClient.GetDownloadToken(LatestSparkClientVersion.ReleaseID, DateTime.Now.AddMinutes(15));
				                string downloadToken = downloadDTO.Contents[0].DownloadToken;

				                Stream istream = client.OpenRead(downloadToken);
				                using (istream)
				                using (FileStream ostream = new FileStream(pathToTemp, FileMode.CreateNew))
				                {
				                    int numBytes = 0;
				                    int totalDownloaded = 0;
				                    byte[] buffer = new byte[65536];
				                    
				                    float progressPercent = 0;
				                    while ((numBytes = istream.Read(buffer, 0, buffer.Length)) > 0)
				                    {
				                        ostream.Write(buffer, 0, numBytes);
				                        totalDownloaded += numBytes;
				                        progressPercent = ((float)totalDownloaded / downloadDTO.OriginalFileSizeInBytes) * 100;
				                        progress?.Report(new ProgressStatusInfo { TitleText = "Fetching \"" + downloadDTO.ContainerName + " " + downloadDTO.ContainerVersion + "\"", Percent = (int)progressPercent });
				                        CancellationSource.Token.ThrowIfCancellationRequested();
				                    }
				                }
				            }
				            catch
				            {
				                return false;
                            }

				            return true;
                        }
					}, CancellationSource.Token);
				}
			}
			CancellationSource = null;

			if (fetchSuccess)
			{
				ExecuteVersionUpgrade(pathToTemp);
				return false;
			}
			else
			{
				// All done.
				RefreshVisiblity = false;

				// Tell the button if we cancelled...
				args.Cancel = fetchSuccess;
                return true;
			}
		}

        /// <summary>
        /// Executes an upgrade to the installed Spark Client Application.
        /// </summary>
		private void ExecuteVersionUpgrade(string pathToUpgrade)
		{
			if (File.Exists(pathToUpgrade))
			{
				Properties.Settings.Default.LastUpgradePath = pathToUpgrade;
				Properties.Settings.Default.Save();
				if (MessageBox.Show("An updated version of Dortabex Spark has been downloaded and is ready to install.  Do you wish to install now?", "Upgrade Ready to Install", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes) == MessageBoxResult.Yes)
				{
					ProcessStartInfo processInfo = new ProcessStartInfo()
					{
						UseShellExecute = true,
						FileName = "msiexec",
						Arguments = $"/i \"{pathToUpgrade}\" /passive UPDATING_AUTOMATICALLY=1"
					};
					try
					{
						Process.Start(processInfo);
					}
					catch (Win32Exception exception)
					{
						if (exception.NativeErrorCode == 1223)
							MessageBox.Show("This installer requires Administrative rights to execute.");
						else
							throw;
					}
					Application.Current.Shutdown();
				}
			}
		}

        /// <summary>
        /// User Interface trigger for release notes.
        /// </summary>
		internal void ToggleReleaseNotes()
		{
			this.ReleaseNotesVisible = !this.ReleaseNotesVisible;
		}

		/// <summary>
		/// Toggles showing/hiding the Filters.
		/// </summary>
		internal void ToggleFilters()
		{
			this.FilterVisible = this.FilterVisible == Visibility.Collapsed ? Visibility.Visible : Visibility.Collapsed;
		}

        /// <summary>
        /// Called when a User removes a locally stored release.
        /// </summary>
		internal async Task<bool> DeleteRelease()
		{
			// Clean up from the AppData Directory.
			string pathToRemove = Path.Combine(this.DownloadsFolder, this.SelectedSubscription.ChannelName, this.SelectedSubscription.SelectedSubscriptionRelease.ContainerVersion);
			if (Directory.Exists(pathToRemove))
				Directory.Delete(pathToRemove, true);

			// Online releases should remain in the collection, just clear the downloaded button.
			if(this.SelectedSubscription.SelectedSubscriptionRelease.IsAvailableOnline)
			{
				this.SelectedSubscription.SelectedSubscriptionRelease.IsDownloaded = false;
			}
			else // Local releases should be removed from the collection.
			{
				this.SelectedSubscription.SubscriptionReleases.Remove(this.SelectedSubscription.SelectedSubscriptionRelease);
			}

			return true;
		}

	}
}
