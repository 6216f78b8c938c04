/*
 * Dialog that edits an ECOMCommunicationSettings object bound as its DataContext, so edits go
 * straight into that object. The constructor snapshots four of its values. OK saves and closes,
 * while Cancel writes the snapshot back without saving, undoing what the bindings changed.
 */
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;
using IxtaTix.Core.ProtoConduit;
using IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter;


namespace IxtaTix.ModernClient.Controls.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for EditEcomSetupConfig.xaml
    /// </summary>
    public partial class EditEcomSetupConfig : MetroWindow
    {
        ECOMCommunicationSettings settings = new ECOMCommunicationSettings();

        public EditEcomSetupConfig()
        {
            this.InitializeComponent();
            DataContext = this.settings;

            // The snapshot is taken before the user can edit anything, so it holds the values as
            // loaded.
            BusBitRate = settings.Budrate;
            EcomSerialNumber = settings.SerialNumber;
            CANAddressOfTarget = settings.CANAddress;
            StationAddress = settings.StationAddress;
        }

        private string BusBitRate;

        private string EcomSerialNumber;

        private string CANAddressOfTarget;

        private string StationAddress;

        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            settings.Save();
            this.Close();
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            // Restoring the snapshot is what undoes the edits, since the bindings already changed
            // the object.
            settings.Budrate = BusBitRate;
            settings.SerialNumber = EcomSerialNumber;
            settings.CANAddress = CANAddressOfTarget;
            settings.StationAddress = StationAddress;
            this.Close();
        }
    }
}
