/*
 * Hosts the offline view model in a Metro-styled window and refuses to close while that model
 * reports its UI as disabled, showing a wait message instead. base.OnClosing runs first, so
 * Closing subscribers see the event before the cancel decision. The check assumes DataContext
 * still holds the OfflineViewModel set in the constructor.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;
using IxtaTix.ModernClient.Controls.ViewModel.Main;

namespace IxtaTix.ModernClient.Controls.Views.Main
{
    /// <summary>
    /// Interaction logic for OfflineFileDialog.xaml
    /// </summary>
    public partial class OfflineFileDialog : MetroWindow
    {
        public OfflineFileDialog()
        {
            this.InitializeComponent();
            DataContext = new OfflineViewModel();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);

            if (!(DataContext as OfflineViewModel).UIEnabled)
            {
                MessageBox.Show("Please wait for current process to complete");
                e.Cancel = true;
            }
        }
        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {

        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {

        }
    }
}
