/*
 * Three dialog windows edit the settings of the currently selected communication conduit: USB HID,
 * RP1210 or Kvaser. Each constructor casts the configuration's selected conduit to its own type,
 * makes that conduit's Settings object the window's DataContext, and copies a few setting values
 * into private fields. OK closes the window, after calling Settings.Save in the USB and RP1210
 * dialogs. Cancel writes the copied values back onto the same Settings object before closing.
 */
namespace IxtaTix.ModernClient.Controls.Views.Dialogs {
    using MahApps.Metro.Controls;
    using IxtaTix.ObjectModel;
    using IxtaTix.ObjectModel.HardwareDefinitions;
    using IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter;
    using System.Windows;

    /// <summary>
    /// EditUSBSetupConfig.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class EditUSBSetupConfig : MetroWindow {
        /// <summary>
        /// Snapshot of the IDs taken when the window opens, written back by Cancel.
        /// </summary>
        private string VendorId;
        private string ProductId;
        private USBHidCommunicationConduit conduit;

        public EditUSBSetupConfig() {
            InitializeComponent();

            // The window needs the selected conduit to be a USB HID conduit; otherwise `as` yields
            // null and reading Settings throws.
            this.conduit = ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit as USBHidCommunicationConduit;

            this.DataContext = conduit.Settings;
            this.VendorId = conduit.Settings.VendorId;
            this.ProductId = conduit.Settings.ProductId;

        }

        private void buttonOK_Click(object sender, RoutedEventArgs e) {
            this.conduit.Settings.Save();
            Close();
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e) {
            conduit.Settings.VendorId = VendorId;
            conduit.Settings.ProductId = ProductId;
            Close();
        }

        /// <summary>
        /// Resets the settings in place without saving. A later Cancel restores only the vendor and
        /// product IDs from the snapshot.
        /// </summary>
        private void buttonDefault_Click(object sender, RoutedEventArgs e) {
            conduit.Settings.SetToDefault();
        }

    }




    /// <summary>
    /// EditRP1210SetupConfig.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class EditRP1210SetupConfig : MetroWindow {
        /// <summary>
        /// Values at open time, restored by Cancel. CANAddressOfTarget holds Settings.CANAddress.
        /// </summary>
        private string Driver;
        private string DeviceId;
        private string CANAddressOfTarget;
        private string StationAddress;
        private RP1210CommunicationConduit conduit;

        public EditRP1210SetupConfig() {
            InitializeComponent();

            this.conduit = ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit as RP1210CommunicationConduit;

            this.DataContext = conduit.Settings;
            this.Driver = conduit.Settings.Driver;
            this.DeviceId = conduit.Settings.DeviceId;
            this.CANAddressOfTarget = conduit.Settings.CANAddress;
            this.StationAddress = conduit.Settings.StationAddress;

            // Preselects the adapter whose driver name and Int16 device ID match the stored
            // settings. FindIndex returns -1 when none match, which leaves nothing selected.
            if (!string.IsNullOrEmpty(Driver)) {
                adapter.SelectedIndex = conduit.Settings.AdapterList.FindIndex(n => n.DriverName == this.Driver && n.DeviceId == conduit.Settings.DeviceIdInt16);
            }
        }


        private void buttonOK_Click(object sender, RoutedEventArgs e) {
            // With no adapter selected, the driver and device ID are left as they are and only
            // Save runs.
            if (adapter.SelectedIndex >= 0) {
                var adapterInfo = conduit.Settings.AdapterList[adapter.SelectedIndex];
                Driver = adapterInfo.DriverName;
                conduit.Settings.Driver = adapterInfo.DriverName;
                // The adapter's numeric device ID is stored as its string form.
                conduit.Settings.DeviceId = adapterInfo.DeviceId.ToString();
            }
            conduit.Settings.Save();
            Close();
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e) {
            conduit.Settings.Driver = Driver;
            conduit.Settings.DeviceId = DeviceId;
            conduit.Settings.CANAddress = CANAddressOfTarget;
            conduit.Settings.StationAddress = StationAddress;

            Close();
        }
    }

    /// <summary>
    /// EditKvaserSetupConfig.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class EditKvaserSetupConfig : MetroWindow {
        private string ChannelNumber;
        private KvaserCommunicationConduit conduit;

        public EditKvaserSetupConfig() {
            InitializeComponent();

            this.conduit = ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit as KvaserCommunicationConduit;

            this.DataContext = conduit.Settings;

            // A non-empty message replaces the channel controls with the error text.
            string theErrorMessage = conduit.Settings.ErrorMessage; /// empty string is ok value
            if (theErrorMessage != string.Empty) {
                this.errorMessage.Content = theErrorMessage;
                this.errorMessage.Visibility = Visibility.Visible;
                this.channelNumber.Visibility = Visibility.Collapsed;
                this.channelNumberLabel.Visibility = Visibility.Collapsed;
            }
            this.ChannelNumber = conduit.Settings.ChannelNumber;

        }


        /// <summary>
        /// OK does not call Save. Channel edits stay only on the in-memory settings object.
        /// </summary>
        private void buttonOK_Click(object sender, RoutedEventArgs e) {
            Close();
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e) {
            // Restores the channel number read when the window opened.
            this.conduit.Settings.ChannelNumber = this.ChannelNumber;
            Close();
        }
    }
}
