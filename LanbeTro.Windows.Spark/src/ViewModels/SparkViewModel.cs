using System;
using System.Security;
using System.Threading.Tasks;
using LanbeTro.Core;
using LanbeTro.Core.Client;

namespace LanbeTro.Windows.Spark.ViewModels
{
    /// <summary>
    /// The main window's view model: the login (server, login name, password), the screen shown,
    /// the status line, and the view models of the screens. One shared instance serves every view.
    /// </summary>
    public class SparkViewModel : ViewModelBase<object, object>
    {
        string loginName;
        string serverAddress;
        string loginDescription = "Not Logged In";
        string statusText = "Idle...";
        bool statusActive;
        UIIndices currentUIIndex = UIIndices.Login;
        AccountViewModel accountViewModel;
        PasswordViewModel passwordViewModel;
        ShareLinkViewModel shareLinkViewModel;

        public static SparkViewModel SharedViewModel { get; } = new SparkViewModel();

        public SparkViewModel() : base(null, null)
        {
            ChannelManagerViewModel = new ChannelManagerViewModel();
            try
            {
                serverAddress = Properties.Settings.Default.ServerAddress;
            }
            catch
            {
                // An unreadable settings file leaves the server for the user to type.
            }
        }

        public ChannelManagerViewModel ChannelManagerViewModel { get; }

        public string LoginName
        {
            get => loginName;
            set
            {
                loginName = value;
                OnPropertyChanged(nameof(LoginName), false);
            }
        }

        /// <summary>
        /// Set by the login form's password box, and swapped by PasswordViewModel to log in with
        /// the old and then the new password.
        /// </summary>
        public SecureString Password { get; set; }

        /// <summary>
        /// The Spark host, e.g. "127.0.0.1:8443".
        /// </summary>
        public string ServerAddress
        {
            get => serverAddress;
            set
            {
                serverAddress = value;
                OnPropertyChanged(nameof(ServerAddress), false);
            }
        }

        public string LoginDescription
        {
            get => loginDescription;
            set
            {
                loginDescription = value;
                OnPropertyChanged(nameof(LoginDescription), false);
            }
        }

        public string StatusText
        {
            get => statusText;
            set
            {
                statusText = value;
                OnPropertyChanged(nameof(StatusText), false);
            }
        }

        /// <summary>
        /// True while the status text reports work in progress or an error.
        /// </summary>
        public bool StatusActive
        {
            get => statusActive;
            set
            {
                statusActive = value;
                OnPropertyChanged(nameof(StatusActive), false);
            }
        }

        public UIIndices CurrentUIIndex
        {
            get => currentUIIndex;
            set
            {
                currentUIIndex = value;
                OnPropertyChanged(nameof(CurrentUIIndex), false);
            }
        }

        public AccountViewModel AccountViewModel
        {
            get => accountViewModel;
            private set
            {
                accountViewModel = value;
                OnPropertyChanged(nameof(AccountViewModel), false);
            }
        }

        public PasswordViewModel PasswordViewModel
        {
            get => passwordViewModel;
            private set
            {
                passwordViewModel = value;
                OnPropertyChanged(nameof(PasswordViewModel), false);
            }
        }

        public ShareLinkViewModel ShareLinkViewModel
        {
            get => shareLinkViewModel;
            private set
            {
                shareLinkViewModel = value;
                OnPropertyChanged(nameof(ShareLinkViewModel), false);
            }
        }

        public void SetStatusText(bool active, string text)
        {
            StatusActive = active;
            StatusText = text;
        }

        /// <summary>
        /// Shows a screen. The account, password and share-link screens get a new view model each
        /// time, so they start from the current account and the selected release.
        /// </summary>
        public void ShowUI(UIIndices index)
        {
            switch (index)
            {
                case UIIndices.Account:
                    AccountViewModel = new AccountViewModel();
                    break;
                case UIIndices.Password:
                    PasswordViewModel = new PasswordViewModel();
                    break;
                case UIIndices.ShareLink:
                    ShareLinkViewModel = new ShareLinkViewModel();
                    break;
            }
            CurrentUIIndex = index;
        }

        /// <summary>
        /// Logs the shared Spark client in with ServerAddress, LoginName and Password. Returns
        /// false when the server refuses or cannot be reached.
        /// </summary>
        public bool AttemptLoginInternal()
        {
            try
            {
                SparkAccountClient.SharedSparkClient.LoginToSpark(ServerAddress, SparkEndPointType.Spark, SecurityGroopType.Account, LoginName, Password, OnLogout);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The login button: logs in off the UI thread, then opens the channel manager with the
        /// subscriptions and looks for a newer Spark client.
        /// </summary>
        public async Task<bool> AttemptLogin()
        {
            SetStatusText(true, "Logging In...");
            bool loggedIn = await Task.Run(() => AttemptLoginInternal());
            if (!loggedIn)
            {
                SetStatusText(true, "Login Failed");
                return false;
            }

            try
            {
                Properties.Settings.Default.ServerAddress = ServerAddress;
                Properties.Settings.Default.Save();
            }
            catch
            {
                // The server is only remembered for the next start.
            }

            SetStatusText(false, "Idle...");
            ShowUI(UIIndices.ChannelManager);
            await ChannelManagerViewModel.RefreshSubscriptionList();
            ChannelManagerViewModel.UpgradeAvailable = await ChannelManagerViewModel.CheckForUpdates();
            return true;
        }

        public void Logout()
        {
            SparkAccountClient.SharedSparkClient.RequestLogout();
        }

        /// <summary>
        /// A requested logout (null) or a refused token refresh returns to the login screen.
        /// </summary>
        private void OnLogout(System.Net.WebException ex)
        {
            LoginDescription = "Not Logged In";
            SetStatusText(ex != null, ex == null ? "Idle..." : "Logged Out: " + ex.Message);
            CurrentUIIndex = UIIndices.Login;
        }
    }
}
