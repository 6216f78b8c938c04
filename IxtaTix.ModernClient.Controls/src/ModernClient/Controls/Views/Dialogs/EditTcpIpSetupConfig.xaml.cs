/*
 * Dialog that binds directly to the current configuration's TcpipSetupData, so every edit changes
 * the shared configuration as it is typed. The constructor snapshots the IP address, subnet mask
 * and two discovery flags. OK only closes and keeps the edits. Cancel writes the snapshot back
 * before closing. A key handler limits an address text box to digits, ".", and editing or
 * navigation keys.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxtaTix.Core.ProtoConduit;
using IxtaTix.ObjectModel;

namespace IxtaTix.ModernClient.Controls.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for EditTcpIpSetupConfig.xaml
    /// </summary>
    public partial class EditTcpIpSetupConfig
    {
        public EditTcpIpSetupConfig()
        {
            this.InitializeComponent();
            // Edits land in the shared configuration at once through the bindings, so the snapshot
            // below must be read now to be able to undo them.
            DataContext = ConfigurationService.CurrentConfiguration.ConfigurationInformation.TcpipSetupData;

            ConfigIPAddress = ConfigurationService.CurrentConfiguration.ConfigurationInformation.TcpipSetupData.ConfigIPAddress;
            ConfigSubnetMask = ConfigurationService.CurrentConfiguration.ConfigurationInformation.TcpipSetupData.ConfigSubnetMask;
            ConfigUseDiscovery = ConfigurationService.CurrentConfiguration.ConfigurationInformation.TcpipSetupData.ConfigUseDiscovery;
            ConfigUseAutoIP = ConfigurationService.CurrentConfiguration.ConfigurationInformation.TcpipSetupData.ConfigUseAutoIPDiscoveryAddress;
        }

        /// <summary>
        /// Marking the key Handled stops it from reaching the text box. Key.A gives "A", which has
        /// no digit and is swallowed, while Key.D5 gives "D5" and passes. Any key whose name
        /// contains a digit passes too, for example F5.
        /// </summary>
        private void IpAddressTextBox_KeyPress(object sender, KeyEventArgs e)
        {
            {

                // The "." keys, Backspace and editing/navigation keys are let through before the digit test.
                if (e.Key == Key.Decimal || e.Key == Key.OemPeriod)   //numeric and main keyboard "." keys
                {  e.Handled = false;      }
                else if (e.Key == Key.Back || e.Key == Key.Delete || e.Key == Key.Tab || e.Key == Key.Left || e.Key == Key.Right || e.Key == Key.Up || e.Key == Key.Down || e.Key == Key.Home || e.Key == Key.End)    // allow backspace, delete and navigation
                {  e.Handled = false;     }
                   else
                   {            
                      // Key names for digits, such as D5 or NumPad5, contain a digit, so they
                      // pass; letters and other keys do not and are swallowed.
                      if (!System.Text.RegularExpressions.Regex.IsMatch(e.Key.ToString(), @"\d+"))
                      {
                       e.Handled = true;
                       }
                    }
            }
        }

        /// <summary>
        /// These snapshot fields hold the values read when the dialog opened; only Cancel uses
        /// them.
        /// </summary>
        String ConfigIPAddress;

        String ConfigSubnetMask;

        bool ConfigUseDiscovery;

        bool ConfigUseAutoIP;

        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
                     // The bound values are already in TcpipSetupData, so OK only closes.
                     this.Close();
        }

        private  void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            // Writing the snapshot back undoes whatever the bindings changed while the dialog was
            // open.
            ConfigurationService.CurrentConfiguration.ConfigurationInformation.TcpipSetupData.ConfigIPAddress = ConfigIPAddress;
            ConfigurationService.CurrentConfiguration.ConfigurationInformation.TcpipSetupData.ConfigSubnetMask = ConfigSubnetMask;
            ConfigurationService.CurrentConfiguration.ConfigurationInformation.TcpipSetupData.ConfigUseDiscovery = ConfigUseDiscovery;
            ConfigurationService.CurrentConfiguration.ConfigurationInformation.TcpipSetupData.ConfigUseAutoIPDiscoveryAddress = ConfigUseAutoIP;
            this.Close();
        }
    }
}
