/*
 * Hosts the firmware generation view model for the current configuration. It also handles the
 * window-side parts: hex-only input for the MAC byte boxes, the provisioning key update, and a
 * test login that decides whether firmware upload is allowed. Closing is blocked while the view
 * model reports the UI as busy; otherwise the view model is disposed when the window closes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using IxtaTix.ModernClient.Controls.ViewModel.Main;
using LanbeTro.Core.Security;
using IxtaTix.ObjectModel.Framework;
using System.Windows.Input;
using System.Globalization;
using IxtaTix.ObjectModel;

namespace IxtaTix.ModernClient.Controls.Views.Main
{
    public partial class FirmwareGenerationDialog : MahApps.Metro.Controls.MetroWindow
    {
        FirmwareGenerationViewModel firmwareGenerationViewModel;

        public FirmwareGenerationDialog()
        {
            // The view model is built from ConfigurationService.CurrentConfiguration before the
            // XAML loads, and then becomes the DataContext.
            firmwareGenerationViewModel = new FirmwareGenerationViewModel(ConfigurationService.CurrentConfiguration);
            InitializeComponent();
            this.DataContext = firmwareGenerationViewModel;
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);

            var viewmodel = this.DataContext as FirmwareGenerationViewModel;
            // The close is refused while work is running. The view model is disposed only when the
            // window really closes.
            if (viewmodel.UIEnabled == false)
            {
                MessageBox.Show("Please wait for current process to complete");
                e.Cancel = true;
                return;
            }
            viewmodel.Dispose();
        }
        /// <summary>
        /// OK and Cancel both just close the window, without setting DialogResult.
        /// </summary>
        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void macByte_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Marks input as handled, which blocks it, unless it parses as hex. For example "A"
            // gets through and "G" is dropped.
            e.Handled = !Int32.TryParse(e.Text, NumberStyles.HexNumber, CultureInfo.CurrentCulture, out _);
        }

        private async void UpdateSparkKey_Click(object sender, RoutedEventArgs e)
        {
            // The spinner stays visible while the key update is awaited; the result string is then
            // shown.
            SendSpinner.Visibility = Visibility.Visible;

            MessageBox.Show("Device Provisioning: " + await firmwareGenerationViewModel.DeviceModel.UpdateSparkKey(), "Device Provisioning");

            SendSpinner.Visibility = Visibility.Hidden;
        }

        private async void TestOnline_Click(object sender, RoutedEventArgs e)
        {
            // The panel is disabled during the test so the login cannot be started twice.
            this.OnlinePanel.IsEnabled = false;

            OnlineSpinner.Visibility = Visibility.Visible;
            // get password
            firmwareGenerationViewModel.DeviceModel.OnlineName = SettingsManager.SparkUploadUserName;
            // The password box text is converted to a SecureString; the user name and server come
            // from SettingsManager.
            firmwareGenerationViewModel.DeviceModel.OnlinePassword = SecureLocalStrings.ToSecureString(OnlinePassword.Password);
            firmwareGenerationViewModel.DeviceModel.OnlineURL = SettingsManager.SparkUploadServer;

            // test it out
            if (await firmwareGenerationViewModel.DeviceModel.TestOnlineLogin())
            {
                MessageBox.Show("Login to Spark Online Services was Successful.", "Login Completed");

                // Upload is enabled only after a successful login test, and a failed test disables
                // it again.
                UploadFirmware.IsEnabled = true;
            }
            else
            {
                MessageBox.Show("Login to Spark Online Services Failed.", "Login Error");

                UploadFirmware.IsEnabled = false;
            }
            
            this.OnlinePanel.IsEnabled = true;
            OnlineSpinner.Visibility = Visibility.Hidden;
        }
    }
}
