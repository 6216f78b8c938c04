/*
 * A view model for a settings dialog. It tracks whether the hardware conduit is connected, saves
 * account names, a URL and encrypted passwords to the application's user settings, and runs login
 * tests and device provisioning on background threads. The connection flag follows a static
 * conduit event that the config constructor subscribes to, so Dispose must be called to
 * unsubscribe it. A single uiEnabled flag drives the busy-state properties, and CancelAction reads
 * notifyConduitOnCancel to pick what to cancel.
 */
using System;
using System.Security;
using System.Windows;
using System.Windows.Input;
using LanbeTro.Core.Client;
using IxtaTix.API;
using IxtaTix.ModernClient.Controls.Properties;
using IxtaTix.ObjectModel;
using IxtaTix.ObjectModel.Framework;
using LanbeTro.Core;
using IxtaTix.ObjectModel.HardwareDefinitions;

namespace IxtaTix.ModernClient.Controls.ViewModel.Main
{
    public class SparkViewModel : ViewModelBase<ConfigurationRoot, ConfigurationRoot>, IDisposable
    {
        public Visibility StatusVisible
        {
            // Derived from IsGenerating, and so in the end from uiEnabled; its change is raised by
            // the UIEnabled setter.
            get { return IsGenerating ? Visibility.Visible : Visibility.Collapsed; }
        }

        public bool IsGenerating
        {
            get
            {
                // Always the inverse of UIEnabled, so the setter has nothing to store.
                return !uiEnabled;
            }
            set
            {
            }
        }
        public bool UIEnabled
        {
            get { return uiEnabled; }
            set
            {
                uiEnabled = value;
                // IsGenerating and StatusVisible are computed from uiEnabled, so a binding only
                // refreshes them if their names are raised here as well.
                OnPropertyChanged("UIEnabled", true);
                OnPropertyChanged("IsGenerating", true);
                OnPropertyChanged("StatusVisible", true);
            }
        }
        /// <summary>
        /// Starts true, so a new model reports not generating and the status is collapsed.
        /// </summary>
        bool uiEnabled = true;


        // conduit will be told to cancel when this is true.

        bool notifyConduitOnCancel = false;

        public bool NotifyConduitOnCancel
        {
            get { return notifyConduitOnCancel; }
            // Raises no change notification, because only the CancelAction delegate reads the
            // field, at the moment it runs.
            set
            {
                notifyConduitOnCancel = value;
            }
        }

        /// <summary>
        /// get/set a string to display to the user under the progress bar
        /// </summary>
        public string StatusText
        {
            get { return statusText; }
            set
            {
                statusText = value;
                OnPropertyChanged("StatusText", true);
            }
        }

        Visibility canCancel = Visibility.Collapsed;

        public Visibility CanCancel
        {
            get { return canCancel; }
            set
            {
                canCancel = value;
                OnPropertyChanged("CanCancel", true);
            }
        }
        string statusText = "";

        bool connected;
        /// <summary>
        /// Visibility form of the cached connected flag, for direct binding to the Visibility of an
        /// element.
        /// </summary>
        public Visibility Connected
        {
            get
            {
                if (connected)
                    return Visibility.Visible;
                return Visibility.Collapsed;
            }
        }

        public bool ConnectedBool
        {
            get
            {
                return this.connected;
            }
        }

        /// <summary>
        /// Does not subscribe to RefreshInfo or read the hardware, so connected stays false for
        /// this instance.
        /// </summary>
        public SparkViewModel()
            : base(null, null)
        {
        }

        /// <summary>
        /// The config argument goes only to the base class; the connection state is read from
        /// ConfigurationService.CurrentConfiguration, not from config.
        /// </summary>
        public SparkViewModel(ConfigurationRoot config)
            : base(config, null)
        {
            // Subscribes to a static event, which then holds a reference to this instance until
            // Dispose removes the handler.
            IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter.CommunicationConduit.RefreshInfo += new EventHandler(CommunicationConduit_RefreshInfo);
            connected = ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit.HardwareConnected;

            OnPropertyChanged("Connected", true);
            OnPropertyChanged("ConnectedBool", true);
        }
        #region ConnectionRefresh

        /// <summary>
        /// When no configuration is loaded, the previous value of connected is kept, but both
        /// notifications are still raised so bindings re-read it.
        /// </summary>
        void CommunicationConduit_RefreshInfo(object sender, EventArgs e)
        {
            if (ConfigurationService.CurrentConfiguration != null)
            {
                connected = ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit.HardwareConnected;
            }
            OnPropertyChanged("Connected", true);
            OnPropertyChanged("ConnectedBool", true);
        }

        public void Dispose()
        {
            // A newly created delegate for the same instance method and target equals the
            // subscribed one, so this removes the handler added in the constructor.
            IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter.CommunicationConduit.RefreshInfo -= new EventHandler(CommunicationConduit_RefreshInfo);
        }
        #endregion

        public String SparkName
        {
            get
            {
                return Settings.Default.SparkName;
            }
            set
            {
                Settings.Default.SparkName = value;
                // Each setter here saves the settings at once, so a change persists even if the
                // dialog is closed without OK.
                Settings.Default.Save();
                OnPropertyChanged("SparkName", true);
            }
        }

        public SecureString SparkPassword
        {
            get
            {
                // An empty stored value returns null, whereas OnlinePassword returns an empty
                // SecureString in the same case.
                if (String.IsNullOrEmpty(Settings.Default.SparkPassword))
                    return null;
                return LanbeTro.Core.Security.SecureLocalStrings.DecryptString(Settings.Default.SparkPassword);
            }
            set
            {
                Settings.Default.SparkPassword = LanbeTro.Core.Security.SecureLocalStrings.EncryptString(value);
                Settings.Default.Save();
                OnPropertyChanged("SparkPassword", true);
            }
        }

        public String OnlineName
        {
            get
            {
                return Settings.Default.OnlineName;
            }
            set
            {
                Settings.Default.OnlineName = value;
                Settings.Default.Save();
                OnPropertyChanged("OnlineName", true);
            }
        }

        public String OnlineURL
        {
            get
            {
                return Settings.Default.OnlineURL;
            }
            set
            {
                Settings.Default.OnlineURL = value;
                Settings.Default.Save();
                OnPropertyChanged("OnlineURL", true);
            }
        }

        public SecureString OnlinePassword
        {
            get
            {
                // Returns an empty SecureString rather than null, so callers can read Length
                // without a null check.
                if (String.IsNullOrEmpty(Settings.Default.OnlinePassword))
                    return new SecureString();
                return LanbeTro.Core.Security.SecureLocalStrings.DecryptString(Settings.Default.OnlinePassword);
            }
            set
            {
                Settings.Default.OnlinePassword = LanbeTro.Core.Security.SecureLocalStrings.EncryptString(value);
                Settings.Default.Save();
                OnPropertyChanged("OnlinePassword", true);
            }
        }
        #region Actions

        /// <summary>
        /// Provisions the device and asks for a fresh key (createNewKey = true); UpdateSparkKey
        /// passes false.
        /// </summary>
        internal async System.Threading.Tasks.Task<String> NewSparkKey()
        {
            return await GetSparkKey(true);
        }

        internal async System.Threading.Tasks.Task<String> UpdateSparkKey()
        {
            return await GetSparkKey(false);
        }

        private async System.Threading.Tasks.Task<String> GetSparkKey(bool createNewKey)
        {
            // The provisioning call runs on a thread-pool thread, and every outcome becomes a
            // message string, so the caller only has to display it.
            return await System.Threading.Tasks.Task.Run(() =>
            {
                try
                {
                    IxtaTixAPICore.ProvisionConnectedDeviceInSpark(OnlineURL,
                        OnlineName, OnlinePassword, null, null, createNewKey);
                }
                catch (Exception ex)
                {
                    // Any exception is caught and its Message returned in the text, so the task
                    // never faults.
                    return "An error occured: " + ex.Message;
                }
                return "Connected Device Added to with a new device key.";
            });
        }

        internal async System.Threading.Tasks.Task<bool> TestSparkLogin()
        {
            return await System.Threading.Tasks.Task.Run(() =>
            {
                try
                {
                    // Waits two seconds on the background thread before attempting the login.
                    System.Threading.Thread.Sleep(2000);
                    // Uses the SparkURL setting with a two-way device login; any exception,
                    // whatever its cause, yields false.
                    SparkAccountClient.SharedSparkClient.LoginToSpark(Settings.Default.SparkURL, SparkEndPointType.TwoWay, SecurityGroopType.Device, SparkName, SparkPassword);
                    return true;
                }
                catch
                {
                    return false;
                }
            });
        }

        internal async System.Threading.Tasks.Task<bool> TestOnlineLogin()
        {
            return await System.Threading.Tasks.Task.Run(() =>
            {
                try
                {
                    System.Threading.Thread.Sleep(2000);
                    // Differs from TestSparkLogin in URL (OnlineURL), endpoint type (UpdateOnly)
                    // and security group (Management).
                    SparkManagementClient.SharedSparkClient.LoginToSpark(OnlineURL, SparkEndPointType.UpdateOnly, SecurityGroopType.Management, OnlineName, OnlinePassword);
                    return true;
                }
                catch
                {
                    return false;
                }
            });
        }
        #endregion

        /// <summary>
        /// return a command bound to the view model for cancel()
        /// </summary>
        public ICommand CancelAction
        {
            get
            {
                // A new command object is built on each read of the property.
                return new ViewModelDelegateCommand(() =>
                                                        {
                                                            // If true, the selected conduit is asked to cancel
                                                            // its message; otherwise the background process is
                                                            // aborted.
                                                            if (notifyConduitOnCancel)
                                                                ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit.CancelMessage();
                                                            else
                                                                BackgroundProcessManager.AbortProcess();
                                                        });
            }
        }
    }
}
