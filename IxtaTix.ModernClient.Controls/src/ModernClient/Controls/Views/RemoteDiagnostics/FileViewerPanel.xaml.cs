/*
 * Code-behind for a file panel that binds an injected view model and copies the control's
 * visibility into it. It fills the location combo box from a fixed list of two location/label
 * pairs, in the same order as the combo items. Picking an item maps its index back to a
 * FileLocation on the view model. The filter toggle and the download and delete buttons pass
 * through to the view model's filter and commands.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using IxtaTix.Core.ProtoConduit;

namespace IxtaTix.ModernClient.Controls.Views.RemoteDiagnostics
{
    /// <summary>
    /// Interaction logic for FileViewerPanel.xaml
    /// </summary>
    public partial class FileViewerPanel : UserControl
    {
        private ViewModel.RemoteDiagnostics.FileViewerViewModel currentViewModel;
        /// <summary>
        /// Pairs each FileLocation with its combo label, and list index equals combo index, which
        /// LocationChanged relies on.
        /// </summary>
        private List<KeyValuePair<FileLocation, string>> locations;

        public FileViewerPanel(ViewModel.RemoteDiagnostics.FileViewerViewModel currentViewModel)
        {
            this.currentViewModel = currentViewModel;
            InitializeComponent();
            this.IsVisibleChanged += FileViewerPanel_IsVisibleChanged;

            this.DataContext = this.currentViewModel;

            // After filling the combo, the constructor selects the label of the view model's
            // current Location. If no pair matches, FirstOrDefault yields a default pair whose
            // label is null, and nothing is selected.
            locations = new List<KeyValuePair<FileLocation, string>>();
            locations.Add(new KeyValuePair<FileLocation, string>(FileLocation.eScriptFolder, "Script Folder"));
            locations.Add(new KeyValuePair<FileLocation, string>(FileLocation.eUsbStick, "USB Stick"));

            foreach (KeyValuePair<FileLocation, string> keyValue in locations)
            {
                comboBoxLocation.Items.Add(keyValue.Value);
            }

            // Select the current based on the view model
            comboBoxLocation.SelectedItem = locations.FirstOrDefault(x => x.Key == currentViewModel.Location).Value;
        }

        void FileViewerPanel_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            this.currentViewModel.IsVisible = (bool)e.NewValue;
        }

        private void FilterRowButton_Click(object sender, RoutedEventArgs e)
        {
            this.FilterString.Visibility = this.FilterString.Visibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
            if (this.FilterString.Visibility == Visibility.Visible)
            {
                this.FilterString.Focus();
            }
            else
            {
                // Hiding the box clears the filter so no filter stays in effect while its input is
                // hidden.
                this.currentViewModel.FileNameFilter = string.Empty;
            }
        }

        private void DownloadFileButton_Click(object sender, RoutedEventArgs e)
        {
            currentViewModel.DownloadFile.Execute(this);
        }

        private void DeleteFileButton_Click(object sender, RoutedEventArgs e)
        {
            currentViewModel.DeleteFile.Execute(this);
        }

        private void LocationChanged(object sender, RoutedEventArgs e)
        {
            // Looks the pair up by combo index, so the order of entries in locations and in the
            // combo box must stay the same.
            currentViewModel.Location = locations[comboBoxLocation.SelectedIndex].Key;
        }
    }
}
