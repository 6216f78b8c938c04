/*
 * Code-behind for the Spark setup dialog. It builds a SparkViewModel on the current configuration
 * and copies PasswordBox changes into it as SecureStrings, since those boxes do not bind. Its test
 * and provisioning buttons disable their panel and show a spinner while the model's task runs.
 * Closing is refused while the model reports the UI disabled; otherwise the model is disposed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;
using IxtaTix.ModernClient.Controls.ViewModel.Main;
using IxtaTix.ObjectModel;

namespace IxtaTix.ModernClient.Controls.Views.Main
{
    /// <summary>
    /// Interaction logic for SparkSetupDialog.xaml
    /// </summary>
    public partial class SparkSetupDialog : MetroWindow
    {
        private SparkViewModel model;
        /// <summary>
        /// Five random characters put in a PasswordBox to show that a password is stored, without
        /// loading the real secret into the control.
        /// </summary>
        private string placeholderPassword;

        public SparkSetupDialog()
        {
            placeholderPassword = Guid.NewGuid().ToString().Substring(0, 5);

            InitializeComponent();
            SparkViewModel m = new SparkViewModel(ConfigurationService.CurrentConfiguration);
            // Setting Password here fires PasswordChanged, but model is still null at this point,
            // so the handlers skip it and the placeholder is not saved over the stored password.
            if (m.SparkPassword != null && m.SparkPassword.Length > 0)
                SparkPassword.Password = placeholderPassword;
            if (m.OnlinePassword != null && m.OnlinePassword.Length > 0)
                OnlinePassword.Password = placeholderPassword;
            this.model = m;
            DataContext = m;
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);
            // While a process is running, the close is cancelled; otherwise the model is disposed
            // so the static RefreshInfo subscription is released.
            if (!model.UIEnabled)
            {
                MessageBox.Show("Please wait for current process to complete");
                e.Cancel = true;
            }
            else
            {
                model.Dispose();
                // Clearing model makes any later PasswordChanged events do nothing.
                model = null;
            }
        }

        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void SparkPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (model != null)
            {
                // Each keystroke encrypts and saves the new password through the model's setter.
                model.SparkPassword = SparkPassword.SecurePassword;
            }
        }

        private void OnlinePassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (model != null)
            {
                model.OnlinePassword = OnlinePassword.SecurePassword;
            }
        }

        private async void TestOnline_Click(object sender, RoutedEventArgs e)
        {
            OnlinePanel.IsEnabled = false;
            this.OnlineSpinner.Visibility = Visibility.Visible;
            // The awaited login runs off the UI thread, so the dialog stays responsive; the panel
            // is re-enabled only once the result is shown.
            if (await this.model.TestOnlineLogin())
                MessageBox.Show("Login to Spark Online Services was Successful.", "Login Completed");
            else
                MessageBox.Show("Login to Spark Online Services Failed.", "Login Error");
            OnlinePanel.IsEnabled = true;
            this.OnlineSpinner.Visibility = Visibility.Hidden;
        }


        private async void TestSpark_Click(object sender, RoutedEventArgs e)
        {
            SparkPanel.IsEnabled = false;
            this.SparkSpinner.Visibility = Visibility.Visible;
            if (await this.model.TestSparkLogin())
                MessageBox.Show("Login to IxtaTix Spark was Successful.", "Login Completed");
            else
                MessageBox.Show("Login to IxtaTix Spark Failed.", "Login Error");
            SparkPanel.IsEnabled = true;
            this.SparkSpinner.Visibility = Visibility.Hidden;
        }

        private async void UpdateSparkKey_Click(object sender, RoutedEventArgs e)
        {
            ProvisioningPanel.IsEnabled = false;
            this.SendSpinner.Visibility = Visibility.Visible;
            // The model returns either a success text or the exception message, and either one is
            // shown as it stands.
            MessageBox.Show(await this.model.UpdateSparkKey(), "Device Provisioning");
            ProvisioningPanel.IsEnabled = true;
            this.SendSpinner.Visibility = Visibility.Hidden;
        }

        private async void CreateNewSparkKey_Click(object sender, RoutedEventArgs e)
        {
            ProvisioningPanel.IsEnabled = false;
            this.NewSpinner.Visibility = Visibility.Visible;
            MessageBox.Show(await this.model.NewSparkKey(), "Device Provisioning");
            ProvisioningPanel.IsEnabled = true;
            this.NewSpinner.Visibility = Visibility.Hidden;
        }
    }
}
