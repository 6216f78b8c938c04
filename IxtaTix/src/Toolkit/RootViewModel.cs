/*
 * Serves as the single shared view model for the toolkit window, through a static instance that
 * opens a blank template configuration when created. It tracks the selected conduit, the
 * connection state and the list of found devices. Discovery and configuration loading run on
 * background workers from BackgroundProcessManager, which disable the UI and report progress
 * through StatusText. RefreshStatus keeps IsConnected, SelectedDeviceInfo, the device list and the
 * connected title and details in step. It is reached from the static RefreshInfo event and from
 * the SelectedDeviceInfo setter. Most members read ConfigurationService.CurrentConfiguration, so a
 * configuration must be open.
 */
using System;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Windows.Input;
using IxtaTix.ObjectModel;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using Microsoft.Win32;
using IxtaTix.Core.NextGenPackage;
using IxtaTix.ObjectModel.HardwareDefinitions;
using LanbeTro.Core;
using IxtaTix.ModernClient.Controls.ViewModel.RemoteDiagnostics;

using MessageBox = System.Windows.MessageBox;

namespace IxtaTix.Toolkit
{
    public class RootViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// The static initializer builds this instance on first use of the type, so the constructor
        /// below opens a configuration at that moment. DefaultRootViewModel hands out this same
        /// instance.
        /// </summary>
        private static RootViewModel viewModel = new RootViewModel();

        public event PropertyChangedEventHandler PropertyChanged;

        private DeviceInfoViewModel deviceInfoViewModel;
        private RemoteDiagnosticsViewModel remoteDiagnosticsViewModel;
        /// <summary>
        /// Holds the devices offered for selection. RunQueryProcess clears and refills it on the
        /// main thread, and RefreshStatus clears it when the connection drops.
        /// </summary>
        private ObservableCollection<DeviceInfoViewModel> availableDeviceInfo = new ObservableCollection<DeviceInfoViewModel>();

        public string StatusText
        {
            get
            {
                return statusText;
            }
            set
            {
                statusText = value;
                RaisePropertyChanged("StatusText");
            }
        }

        private bool uiEnabled = true;
        /// <summary>
        /// False while a background command runs. The setter also notifies StatusVisible because
        /// that value is computed from this flag.
        /// </summary>
        public bool UIEnabled
        {
            get
            {
                return uiEnabled;
            }
            set
            {
                uiEnabled = value;
                RaisePropertyChanged("UIEnabled");
                RaisePropertyChanged("StatusVisible");
            }
        }

        private string statusText = "";

        /// <summary>
        /// The inverse of UIEnabled, so the status area shows only while work is in progress.
        /// Collapsed removes it from layout when idle.
        /// </summary>
        public System.Windows.Visibility StatusVisible
        {
            get
            {
                if (uiEnabled)
                {
                    return Visibility.Collapsed;
                }
                else
                {
                    return Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Collapsed when the open configuration has no hardware definition. Within this class only
        /// HardwareChanged raises its change notification.
        /// </summary>
        public System.Windows.Visibility SupportsAdvanced
        {
            get
            {
                if (ConfigurationService.CurrentConfiguration.HardwareDefinition == null)
                {
                    return Visibility.Collapsed;
                }
                else
                {
                    return Visibility.Visible;
                }
            }
        }

        public RootViewModel()
        {
            // Registers the embedded StandardConfig resource in the shared ConfigFiles dictionary,
            // replacing any entry with the same name. It is then opened as a template so that
            // CurrentConfiguration exists before the properties below read it.
            HardwareBaseline defenition = new HardwareBaseline();
            defenition.DefinitionName = "Blank Configuration.zaldarenConfig";
            defenition.FileData = Properties.Resources.StandardConfig;
            HardwareDefinitionBase.ConfigFiles[defenition.DefinitionName] = defenition;
            
            var config = new ConfigurationItem
            {
                IsTemplateConfig = true,
                Path = defenition.DefinitionName
            };
            ConfigurationService.OpenConfiguration(config);

            remoteDiagnosticsViewModel = new RemoteDiagnosticsViewModel();
            // The screen view model is marked connected from the start. RefreshStatus later
            // rebuilds its capabilities from the selected device.
            remoteDiagnosticsViewModel.ScreenViewModel.IsConnected = true;
                

            // RefreshInfo is static, so this handler stays subscribed for the life of the process.
            // The null checks skip refreshes while no configuration or hardware definition is
            // loaded, because RefreshStatus dereferences both.
            CommunicationConduit.RefreshInfo += (object sender, EventArgs e) =>
            {
                if (ConfigurationService.CurrentConfiguration != null && ConfigurationService.CurrentConfiguration.HardwareDefinition != null)
                {
                    RefreshStatus();
                }
            };
        }

        internal void HardwareChanged()
        {
            // Restores the saved conduit by comparing each conduit's ToString with the
            // SelectedConduit setting. With no match the current selection stays, and with several
            // matches the last one wins. The notifications after the loop make bindings re-read
            // everything that depends on the hardware definition.
            foreach (CommunicationConduit conduit in ConfigurationService.CurrentConfiguration.HardwareDefinition.Conduits)
            {
                if (conduit.ToString()== Properties.Settings.Default.SelectedConduit)
                {
                    ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit = conduit;
                }
            }

            RaisePropertyChanged("SupportsAdvanced");
            RaisePropertyChanged("Conduits");
            RaisePropertyChanged("SelectedCommuncationConduit");

            // A saved IP address is copied together with its saved subnet into the TCP/IP setup
            // data. An empty address setting leaves both untouched, so the subnet is never applied
            // on its own.
            if (!String.IsNullOrEmpty(Properties.Settings.Default.ConfigIPAddress))
            {
                ConfigurationService.CurrentConfiguration.ConfigurationInformation.TcpipSetupData.ConfigIPAddress = Properties.Settings.Default.ConfigIPAddress;
                ConfigurationService.CurrentConfiguration.ConfigurationInformation.TcpipSetupData.ConfigSubnetMask = Properties.Settings.Default.ConfigSubnet;
            }
        }

        public ObservableCollection<DeviceInfoViewModel> AvailableDeviceInfo
        {
            get
            {
                return availableDeviceInfo;
            }
            set
            {
                availableDeviceInfo = value;
            }
        }

        public DeviceInfoViewModel SelectedDeviceInfo
        {
            get
            {
                return deviceInfoViewModel;
            }
            // Every assignment, including null, runs RefreshStatus, so assigning this inside
            // RefreshStatus re-enters that method. With the connection state unchanged, the nested
            // call finds the selection already set or cleared and only refreshes the titles.
            set
            {
                deviceInfoViewModel = value;
                RefreshStatus();
            }
        }

        public static RootViewModel DefaultRootViewModel
        {
            get
            {
                return viewModel;
            }
        }

        public RemoteDiagnosticsViewModel RemoteDiagnosticsViewModel
        {
            get
            {
                return remoteDiagnosticsViewModel;
            }
        }

        private void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public List<CommunicationConduit> Conduits
        {
            get
            {
                return ConfigurationService.CurrentConfiguration.HardwareDefinition.Conduits;
            }
        }

        public CommunicationConduit SelectedCommuncationConduit
        {
            get
            {
                return ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit;
            }
            set
            {
                // A null value leaves the conduit unchanged, but the notifications still fire, so
                // a binding that pushed null re-reads the current conduit.
                if (value != null)
                {
                    ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit = value;
                }
                RaisePropertyChanged("SelectedCommuncationConduit");
                RaisePropertyChanged(nameof(RebootToLoaderEnabled));
            }
        }

        private bool isConnected;
        public bool IsConnected 
        {
            get
            {
                return isConnected;
            }
            // Also notifies Connected and RebootToLoaderEnabled, which are computed on read rather
            // than stored.
            set
            {
                isConnected = value;
                RaisePropertyChanged("IsConnected");
                RaisePropertyChanged("Connected");
                RaisePropertyChanged(nameof(RebootToLoaderEnabled));
            }
        }
        
        internal void RefreshStatus()
        {
            // Requires a non-null selected conduit. It first re-reads HardwareConnected, then
            // reconciles the list. On connect with nothing selected, the conduit's connected
            // device is added with a null address and selected. On disconnect with a selection,
            // the list and the selection are cleared.
            IsConnected = ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit.HardwareConnected;

            if (IsConnected && SelectedDeviceInfo == null)
            {
                AvailableDeviceInfo.Add(new DeviceInfoViewModel(ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit.ConnectedConfigurationInfo, null));
                // Setting IsSelected next copies the entry's null address into the conduit's
                // OverrideAddress and assigns SelectedDeviceInfo again, which re-runs
                // RefreshStatus a second time.
                SelectedDeviceInfo = AvailableDeviceInfo[0];
                SelectedDeviceInfo.IsSelected = true;
            }
            
            if (!IsConnected && SelectedDeviceInfo != null)
            {
                AvailableDeviceInfo.Clear();
                SelectedDeviceInfo = null;
            }

            if (SelectedDeviceInfo != null)
            {
                // Reads the backing field, which holds the same object as SelectedDeviceInfo. The
                // screen capabilities follow whichever device is selected.
                DefaultRootViewModel.RemoteDiagnosticsViewModel.ScreenViewModel.RebuildScreenCapabilities(deviceInfoViewModel.ConfigurationInfo);

                ConnectedDetails = SelectedDeviceInfo.ConfigurationInfo.FullDescription;
                ConnectedTitle = "Selected: " + SelectedDeviceInfo.ConfigurationInfo.DeviceName;
            }
            else
            {
                ConnectedDetails = "Not Connected";
                ConnectedTitle = "Not Connected ";
            }
        }

        /// <summary>
        /// A new command is built on each read. It only shows a waiting message and asks
        /// BackgroundProcessManager to abort. The running command's completion handler clears the
        /// text and re-enables the UI.
        /// </summary>
        public ICommand CancelAction { get { return new ViewModelDelegateCommand(() => { StatusText = "Waiting for cancel to complete..."; BackgroundProcessManager.AbortProcess(); }); } }

        /// <summary>
        /// Queries the wired network for TCP/IP devices
        /// </summary>
        public ICommand QueryAction
        {
            get
            {
                return new ViewModelDelegateCommand(() =>
                {
                    // The UI is re-enabled only in RunWorkerCompleted, which BackgroundWorker
                    // raises whether or not DoWork threw. StatusVisible therefore shows the status
                    // area for the whole query.
                    UIEnabled = false;
                    BackgroundWorker worker = BackgroundProcessManager.CreateProcess();
                    worker.DoWork += (object sender, DoWorkEventArgs e) =>
                    {
                        worker.ReportProgress(0, "Searching for Devices ");
                        RunQueryProcess(worker);
                    };

                    worker.ProgressChanged += (object sender, ProgressChangedEventArgs e) =>
                    {
                        //Status and Progress (%)
                        if (e.UserState != null)
                        {
                            // The percent is appended only when it is positive. ReportProgress(-1,
                            // "Fetching info on 3 devices") shows "Fetching info on 3 devices "
                            // with no figure, while a progress of 40 would add "40%".
                            StatusText = e.UserState.ToString() + " " + (e.ProgressPercentage > 0 ? e.ProgressPercentage.ToString() + "%" : string.Empty);
                        }
                    };

                    worker.RunWorkerCompleted += (object sender, RunWorkerCompletedEventArgs e) =>
                    {
                        StatusText = "";
                        UIEnabled = true;
                        // An exception thrown in DoWork arrives here as e.Error instead of
                        // propagating. The list keeps whatever the main-thread update last set.
                        if (e.Error != null)
                        {
                            MessageBox.Show("An error occured trying to load this package. \r\n " + e.Error.Message, "Load Error");
                        }
                    };

                    BackgroundProcessManager.RunInBackground();
                });
            }
        }

        /// <summary>
        /// Runs on the worker thread. The two web conduit types discover displays and probe each
        /// one by pointing the shared conduit's OverrideAddress at it. Any other conduit skips
        /// discovery and yields at most the one device it is already connected to. The results
        /// replace AvailableDeviceInfo on the main thread. The entry whose address equals the
        /// conduit's final OverrideAddress is selected.
        /// </summary>
        private void RunQueryProcess(BackgroundWorker worker)
        {
            List<DeviceInfoViewModel> results = new List<DeviceInfoViewModel>();
            CommunicationConduit conduit = ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit;

            if (conduit is WebCommunicationConduit || conduit is WebProtoBufferConduit)
            {
                worker.ReportProgress(0, "Searching for Devices");
                //Build the IP Address list to check
                Dictionary<string, string> displaysFound = new Dictionary<string, string>();

                //If discovery is enabled, search the local network
                if (ConfigurationService.CurrentConfiguration.ConfigurationInformation.TcpipSetupData.ConfigUseDiscovery)
                {
                    worker.ReportProgress(-1, "Searching for Devices On Local Network");
                    // With discovery turned off the dictionary stays empty, and no web device is
                    // probed.
                    displaysFound =  IxtaTixDisplayQuery.FindLocalDisplaysWithDiscovery(false, true);
                }

                //If discovery found nothing, search the AutoIP network
                if (displaysFound.Count == 0 && ConfigurationService.CurrentConfiguration.ConfigurationInformation.TcpipSetupData.ConfigUseDiscovery)
                {
                    // Reached only when discovery is on and the local search found nothing. This
                    // result replaces the first dictionary rather than merging with it.
                    worker.ReportProgress(-1, "Searching for Devices On AutoIP Network");
                    displaysFound = IxtaTixDisplayQuery.FindLocalDisplaysWithDiscovery(true, false);
                }

                worker.ReportProgress(-1, "Fetching info on " + displaysFound.Count.ToString() + " devices");
                
                //Process list and  get entity data from ip addresses, 
                foreach (KeyValuePair<string, string> display in displaysFound)
                {
                    // Every probe reuses the one conduit in turn: override the address, refresh
                    // the connection, then read ConnectedConfigurationInfo. Each device's info
                    // therefore comes from the address set just before. The dictionary values
                    // serve as addresses, and the keys are not used.
                    conduit.OverrideAddress = display.Value;
                    conduit.UpdateHardwareConnected();
                    results.Add(new DeviceInfoViewModel(conduit.ConnectedConfigurationInfo, display.Value));
                }
            }

            try
            {
                if (results.Count > 0)
                {
                    // The loop leaves OverrideAddress on the last device probed, and this line
                    // resets it to the first. For example, if A, B and C are found, the override
                    // ends the loop on C, becomes A here, and A is the one selected below.
                    conduit.OverrideAddress = results[0].Address;
                }
                //Update UI with the Device info

                //If connected on non network comm link..  Fetch only once
                if (results.Count == 0 && conduit.HardwareConnected)
                {
                    // Also covers a web conduit with discovery off or nothing found, as long as it
                    // is already connected. The single entry has a null address.
                    results.Add(new DeviceInfoViewModel(conduit.ConnectedConfigurationInfo, null));
                }

                // The list is bound to the UI, so it is cleared and refilled through the
                // main-thread invoker. IsSelected is set before each Add, which already updates
                // SelectedDeviceInfo and the conduit address. A null Address matches only a null
                // override.
                ConfigurationService.CurrentRootInvoker.InvokeOnMainThread(() =>
                {
                    DefaultRootViewModel.AvailableDeviceInfo.Clear();
                    foreach (DeviceInfoViewModel result in results)
                    {
                        if (result.Address == conduit.OverrideAddress)
                        {
                            result.IsSelected = true;
                        }
                        DefaultRootViewModel.AvailableDeviceInfo.Add(result);
                    }
                });
            }
            catch { }
        }
        
        /// <summary>
        /// Browses for a configuration file and loads it into the configuration 
        /// on the connected device
        /// </summary>
        public ICommand LoadCommand
        {
            get
            {
                return new ViewModelDelegateCommand(() =>
                {
                    // Acts only when the UI is idle, a device is selected and the conduit is
                    // connected. Otherwise the command does nothing and shows nothing.
                    if (UIEnabled && SelectedDeviceInfo != null && IsConnected)
                    {
                        UIEnabled = false;

                        string overridePath = string.Empty;

                        OpenFileDialog dialog = new OpenFileDialog();
                        // The dialog opens on the file name last saved in SelectedPath.
                        dialog.FileName = System.IO.Path.GetFileName(Properties.Settings.Default.SelectedPath);
                        dialog.Multiselect = false;

                        // Device families containing "M2" get filters built from the GCFILE and
                        // MURFILE package types. GCFILE is listed first, so it is the default
                        // filter. Other families get fixed gciBin and tar.gz filters.
                        if (SelectedDeviceInfo.ConfigurationInfo.DeviceFamily.Contains("M2"))
                        {
                            string ZaldarenFileDesc = PackageTypeExtensions.GetFileDescription(PackageType.MURFILE);
                            string ZaldarenFileExt = PackageTypeExtensions.GetFileExtension(PackageType.MURFILE, true);
                            string GCFileDesc = PackageTypeExtensions.GetFileDescription(PackageType.GCFILE);
                            string GCFileExt = PackageTypeExtensions.GetFileExtension(PackageType.GCFILE, true);
                            dialog.DefaultExt = GCFileExt ?? string.Empty;
                            dialog.Filter = GCFileDesc + "|*" + GCFileExt + "|" + ZaldarenFileDesc + "|*" + ZaldarenFileExt;
                        }
                        else
                        {
                            dialog.DefaultExt = "gciBin";
                            dialog.Filter = "Zaldaren Configuration Files(*.gciBin)|*.gciBin";
                            dialog.Filter += "|Zaldaren Configuration TAR Files(*.tar.gz)|*.tar.gz";
                        }
                        // If the dialog is cancelled, overridePath stays empty. The empty path is
                        // still saved to settings, and a worker still runs that only re-enables
                        // the UI.
                        if (dialog.ShowDialog() == true)
                        {
                            if (File.Exists(dialog.FileName))
                            {
                                overridePath = dialog.FileName;                        
                            }
                            else
                            {
                                return;
                            }
                        }

                        Properties.Settings.Default.SelectedPath = overridePath;
                        Properties.Settings.Default.Save();

                        BackgroundWorker worker = BackgroundProcessManager.CreateProcess();
                        worker.DoWork += (object sender, DoWorkEventArgs e) =>
                        {
                            //If the User specified a particular file, load it into the install.
                            if (overridePath != string.Empty)
                            {
                                // The file is opened on the worker thread inside DoWork, and the
                                // using block closes it even if LoadInstall throws.
                                using (FileStream stream = new FileStream(overridePath, FileMode.Open))
                                {
                                    ConfigurationService.CurrentConfiguration.HardwareDefinition.LoadInstall(stream);
                                }
                            }
                        };
                        worker.ProgressChanged += (object sender, ProgressChangedEventArgs e) =>
                        {
                            if (e.UserState != null)
                            {
                                // Unlike the query's handler, this one always shows the percent,
                                // including "0%".
                                StatusText = e.UserState.ToString() + " " + e.ProgressPercentage.ToString() + "%";
                            }
                        };
                        worker.RunWorkerCompleted += (object sender, RunWorkerCompletedEventArgs e) =>
                        {
                            StatusText = "";
                            UIEnabled = true;
                            if (e.Error != null)
                            {
                                System.Windows.MessageBox.Show("An error occured trying to load this configuration to the target. \r\n " + e.Error.Message, "Load Package Error");
                            }
                        };
                        BackgroundProcessManager.RunInBackground();
                    }
                });
            }
        }

        /// <summary>
        /// Read through to the remote diagnostics view model. This class raises its change
        /// notification when the conduit or the connection state changes.
        /// </summary>
        public bool RebootToLoaderEnabled { get => RemoteDiagnosticsViewModel.RebootToLoaderEnabled; }

        public string ConnectedDetails
        {
            get
            {
                return connectedDetails;
            }
            set
            {
                connectedDetails = value;
                RaisePropertyChanged("ConnectedDetails");
            }
        }

        public string ConnectedTitle
        {
            get
            {
                return connectedTitle;
            }
            set
            {
                connectedTitle = value;
                RaisePropertyChanged("ConnectedTitle");
            }
        }

        public Visibility Connected
        {
            get
            {
                // Returns Hidden rather than Collapsed, so bound elements keep their layout space
                // while disconnected. It is notified from IsConnected's setter.
                if (!isConnected)
                {
                    return System.Windows.Visibility.Hidden;
                }
                else
                {
                    return System.Windows.Visibility.Visible;
                }
            }
        }

        private string connectedDetails;
        private string connectedTitle;

    }
}
