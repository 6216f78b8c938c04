/*
 * Connection panel where the user picks a hardware platform and a conduit, selects one of the
 * discovered devices and edits the conduit connection settings, saving each choice to application
 * Settings. Changing platform or conduit first resets the shared root view model's connection
 * state, device list and device selection. A platform change then applies the first registered
 * hardware definition with default mappings taken from the current one.
 */
using IxtaTix.ObjectModel;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter;
using IxtaTix.Toolkit.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;


namespace IxtaTix.Toolkit.ToolPanels
{
    /// <summary>
    /// Interaction logic for ConduitPanel.xaml
    /// </summary>
    public partial class ConduitPanel : UserControl
    {
        /// <summary>
        /// Pairs each platform with the label shown in comboBoxHardware; selections are mapped back
        /// to platforms by label, so labels must stay unique.
        /// </summary>
        private List<KeyValuePair<SupportedPlatforms, string>> platforms;
        private SupportedPlatforms selectedPlatform;
        public ConduitPanel()
        {
            InitializeComponent();
            platforms = new List<KeyValuePair<SupportedPlatforms, string>>();
            platforms.Add(new KeyValuePair<SupportedPlatforms, string>(SupportedPlatforms.BDSMonochrome, "Color Displays"));
            foreach (var val in platforms)
            {
                comboBoxHardware.Items.Add(val.Value);
            }

            // The saved HardwareType is compared with enum names, and any other value falls back
            // to BDSMonochrome.
            if (Settings.Default.HardwareType == SupportedPlatforms.BDSMonochrome.ToString())
            {
                comboBoxHardware.SelectedItem = platforms.Where(p => p.Key == SupportedPlatforms.BDSMonochrome).Select(p => p.Value).FirstOrDefault();
            }
            else if (Settings.Default.HardwareType == SupportedPlatforms.BDSMonochrome10.ToString())
            {
                comboBoxHardware.SelectedItem = platforms.Where(p => p.Key == SupportedPlatforms.BDSMonochrome10).Select(p => p.Value).FirstOrDefault();
            }
            else
            {
                comboBoxHardware.SelectedItem = platforms.Where(p => p.Key == SupportedPlatforms.BDSMonochrome).Select(p => p.Value).FirstOrDefault();
            }


            this.DataContext = RootViewModel.DefaultRootViewModel;
        }

        private void HardwareTypeChanged(object sender, RoutedEventArgs e)
        {
            RootViewModel.DefaultRootViewModel.IsConnected = false;
            RootViewModel.DefaultRootViewModel.AvailableDeviceInfo.Clear();
            RootViewModel.DefaultRootViewModel.SelectedDeviceInfo = null;


            // An unmatched label yields default(SupportedPlatforms), the enum's zero value, and
            // anything other than BDSMonochrome throws below.
            selectedPlatform = platforms.Where(p => p.Value == (String)comboBoxHardware.SelectedItem).Select(p => p.Key).FirstOrDefault();
            if (selectedPlatform != SupportedPlatforms.BDSMonochrome)
            {
                throw new ArgumentException("The hardware type  you have passed is not supported");
            }
            // Takes whichever entry Definitions enumerates first; an empty collection gives null
            // and the exception below.
            HardwareDefinitionBase hardware = HardwareDefinitionBase.Definitions.Values.Select(n => n).FirstOrDefault();

            if (hardware == null)
            {
                throw new ArgumentException("The hardware type was not found.");
            }
            // Mappings are derived from the definition still in place, so they must be read before
            // ChangeDevice swaps in the new one; HardwareChanged then lets the view model react.
            var defaults = hardware.GetDefaultMappings(IxtaTix.ObjectModel.ConfigurationService.CurrentConfiguration.HardwareDefinition);
            IxtaTix.ObjectModel.ConfigurationService.CurrentConfiguration.ChangeDevice(hardware, defaults);
            RootViewModel.DefaultRootViewModel.HardwareChanged();
            Toolkit.Properties.Settings.Default.HardwareType = selectedPlatform.ToString();
            Toolkit.Properties.Settings.Default.Save();
        }

        private void ConduitChanged(object sender, RoutedEventArgs e)
        {
            // Only changes made while the combo box has focus or an open drop-down count as user
            // choices; others, such as from bindings, neither reset the connection nor overwrite
            // the saved conduit.
            if (comboBoxConduits.IsFocused || comboBoxConduits.IsDropDownOpen)
            {
                RootViewModel.DefaultRootViewModel.IsConnected = false;
                RootViewModel.DefaultRootViewModel.AvailableDeviceInfo.Clear();
                RootViewModel.DefaultRootViewModel.SelectedDeviceInfo = null;
                Toolkit.Properties.Settings.Default.SelectedConduit = comboBoxConduits.SelectedValue.ToString();
                Toolkit.Properties.Settings.Default.Save();
            }
        }

        private void deviceButton_Click(object sender, RoutedEventArgs e)
        {
            // Each device button's DataContext is its DeviceInfoViewModel; clearing every entry
            // before setting this one leaves one device selected, and clicking the selected device
            // changes nothing.
            var info = (sender as FrameworkElement).DataContext as DeviceInfoViewModel;
            if (!info.IsSelected)
            {
                foreach (var item in RootViewModel.DefaultRootViewModel.AvailableDeviceInfo)
                {
                    item.IsSelected = false;
                }
                info.IsSelected = true;
            }
        }



        private void ShowConnectionSettings(object sender, RoutedEventArgs e)
        {

            // The subnet is restored only when an IP address was saved.
            if (!string.IsNullOrEmpty(Settings.Default.ConfigIPAddress))
            {
                ConfigurationService.CurrentConfiguration.ConfigurationInformation.TcpipSetupData.ConfigIPAddress = Settings.Default.ConfigIPAddress;
                ConfigurationService.CurrentConfiguration.ConfigurationInformation.TcpipSetupData.ConfigSubnetMask = Settings.Default.ConfigSubnet;
            }
            var hardware = ConfigurationService.CurrentConfiguration.HardwareDefinition;
            if (hardware != null && hardware.SelectedCommuncationConduit != null)
            {

                ClientService.Default.DisplayConduitEditor(hardware.SelectedCommuncationConduit.ConduitType, Window.GetWindow(this));
            }


            // Whatever the TCP setup data holds after the editor returns is saved, also when no
            // editor was shown because no conduit is selected.
            Settings.Default.ConfigIPAddress = ConfigurationService.CurrentConfiguration.ConfigurationInformation.TcpipSetupData.ConfigIPAddress;
            Settings.Default.ConfigSubnet = ConfigurationService.CurrentConfiguration.ConfigurationInformation.TcpipSetupData.ConfigSubnetMask;
            Settings.Default.Save();
        }



    }


}
