/*
 * Code-behind that ties the window's controls to the shared view models. The constructor mirrors
 * each view model's CurrentUIIndex into a tab control, and visibility events into the refresh
 * cover and the release notes panel. The click handlers copy SecureStrings out of the password
 * boxes and call view model methods. Release actions first check that a subscription has a
 * selected release, and download, install and share links also require that release to be online.
 */
using System;
using System.ComponentModel;
using System.Windows;
using LanbeTro.Windows.Spark.ViewModels;

namespace LanbeTro.Windows.Spark
{
    /// <summary>
    /// The one window: a tab per UIIndices screen, switched by SparkViewModel.CurrentUIIndex.
    /// The buttons call the view models; password boxes hand over their SecureStrings.
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Both properties read the shared instances each time, so the window works on the same
        /// objects as any other code using SharedViewModel.
        /// </summary>
        SparkViewModel ViewModel => SparkViewModel.SharedViewModel;

        ChannelManagerViewModel ChannelManager => ViewModel.ChannelManagerViewModel;

        public MainWindow()
        {
            InitializeComponent();
            DataContext = ViewModel;
            // Dispatcher.Invoke lets the change come from any thread. The enum value is cast
            // straight to a tab index, so the order of UIIndices must match the order of the tabs.
            ViewModel.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(SparkViewModel.CurrentUIIndex))
                    Dispatcher.Invoke(() => Screens.SelectedIndex = (int)ViewModel.CurrentUIIndex);
            };
            ChannelManager.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(ChannelManagerViewModel.CurrentUIIndex))
                    Dispatcher.Invoke(() => ChannelPages.SelectedIndex = (int)ChannelManager.CurrentUIIndex);
            };
            ChannelManager.RefreshVisibilityChanged += (s, e) => Dispatcher.Invoke(() => RefreshCover.Visibility = ChannelManager.RefreshVisiblity ? Visibility.Visible : Visibility.Collapsed);
            // This handler does not go through the dispatcher, so the event must be raised on the
            // UI thread.
            ChannelManager.ReleaseNotesVisibilityChanged += (s, e) => ReleaseNotes.Visibility = ChannelManager.ReleaseNotesVisible ? Visibility.Visible : Visibility.Collapsed;
            // Set once at start, because the handlers above react only to later changes.
            Screens.SelectedIndex = (int)ViewModel.CurrentUIIndex;
            ChannelPages.SelectedIndex = (int)ChannelManager.CurrentUIIndex;
        }

        private async void Login_Click(object sender, RoutedEventArgs e)
        {
            // A password box cannot be data-bound, so its SecureString is handed to the view model
            // here, just before the login.
            ViewModel.Password = LoginPassword.SecurePassword;
            await ViewModel.AttemptLogin();
        }

        private void Logout_Click(object sender, RoutedEventArgs e) => ViewModel.Logout();

        private void EditWatchList_Click(object sender, RoutedEventArgs e) => ChannelManager.ToggleEditWatchList();

        private void Account_Click(object sender, RoutedEventArgs e) => ViewModel.ShowUI(UIIndices.Account);

        private void Password_Click(object sender, RoutedEventArgs e)
        {
            // Clearing the boxes first keeps earlier entries from showing when the password screen
            // opens again.
            PasswordOld.Clear();
            PasswordNew.Clear();
            PasswordNewConfirmed.Clear();
            ViewModel.ShowUI(UIIndices.Password);
        }

        private void ShareLink_Click(object sender, RoutedEventArgs e)
        {
            if (ChannelManager.SelectedSubscription?.SelectedSubscriptionRelease?.IsAvailableOnline == true)
                ViewModel.ShowUI(UIIndices.ShareLink);
        }

        private void About_Click(object sender, RoutedEventArgs e) => ViewModel.ShowUI(UIIndices.About);

        private void Back_Click(object sender, RoutedEventArgs e) => ViewModel.ShowUI(UIIndices.ChannelManager);

        private async void SaveAccount_Click(object sender, RoutedEventArgs e)
        {
            // Validate sets HasErrors. If any field fails, nothing is sent; otherwise the text
            // returned by the update is shown in AccountResult.
            ViewModel.AccountViewModel.Validate();
            if (ViewModel.AccountViewModel.HasErrors)
                return;
            AccountResult.Text = await ViewModel.AccountViewModel.UpdateAccount();
        }

        private async void SavePassword_Click(object sender, RoutedEventArgs e)
        {
            PasswordViewModel passwordViewModel = ViewModel.PasswordViewModel;
            // All three boxes are read at click time, before Validate, so it checks the values
            // just set.
            passwordViewModel.PasswordOld = PasswordOld.SecurePassword;
            passwordViewModel.PasswordNew = PasswordNew.SecurePassword;
            passwordViewModel.PasswordNewConfirmed = PasswordNewConfirmed.SecurePassword;
            passwordViewModel.Validate();
            if (!passwordViewModel.HasErrors)
                await passwordViewModel.UpdatePassword();
        }

        /// <summary>
        /// False when no subscription or no release is selected, so the handlers below can reach
        /// both without further null checks.
        /// </summary>
        private bool HasSelectedRelease => ChannelManager.SelectedSubscription?.SelectedSubscriptionRelease != null;

        private async void Download_Click(object sender, RoutedEventArgs e)
        {
            // A new CancelEventArgs is made for each call, and its Cancel flag is not read back
            // here.
            if (HasSelectedRelease && ChannelManager.SelectedSubscription.SelectedSubscriptionRelease.IsAvailableOnline)
                await ChannelManager.DownloadRelease(new CancelEventArgs());
        }

        private async void Install_Click(object sender, RoutedEventArgs e)
        {
            if (HasSelectedRelease && ChannelManager.SelectedSubscription.SelectedSubscriptionRelease.IsAvailableOnline)
                await ChannelManager.InstallRelease(new CancelEventArgs());
        }

        private void Uninstall_Click(object sender, RoutedEventArgs e)
        {
            if (HasSelectedRelease)
                ChannelManager.UninstallIxtaTix(new CancelEventArgs());
        }

        private async void Delete_Click(object sender, RoutedEventArgs e)
        {
            if (HasSelectedRelease)
                await ChannelManager.DeleteRelease();
        }

        private void ReleaseNotes_Click(object sender, RoutedEventArgs e) => ChannelManager.ToggleReleaseNotes();

        private void Cancel_Click(object sender, RoutedEventArgs e) => ChannelManager.CancelDownload();

        private async void UpdateSpark_Click(object sender, RoutedEventArgs e) => await ChannelManager.UpdateSpark(new CancelEventArgs());

        private void Later_Click(object sender, RoutedEventArgs e) => ChannelManager.RefreshVisiblity = false;
    }
}
