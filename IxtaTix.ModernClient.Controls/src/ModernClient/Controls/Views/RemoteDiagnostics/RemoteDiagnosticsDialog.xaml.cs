/*
 * Window that hosts the remote diagnostics tools. If the configured communication conduit is not a
 * WebProtoBufferConduit, it warns the user, disables the reboot buttons and the tool panel, and
 * leaves DataContext unset. Otherwise it creates one RemoteDiagnosticsViewModel and gives each of
 * its child view models to a panel placed in its own tab. Both closing buttons dispose that view
 * model when it is present, then close the window.
 */
using System.Windows;
using MahApps.Metro.Controls;
using IxtaTix.ModernClient.Controls.ViewModel.RemoteDiagnostics;
using ConfigurationService = IxtaTix.ObjectModel.ConfigurationService;
using EventViewerViewModel = IxtaTix.ModernClient.Controls.ViewModel.RemoteDiagnostics.EventViewerViewModel;
using FileViewerViewModel = IxtaTix.ModernClient.Controls.ViewModel.RemoteDiagnostics.FileViewerViewModel;

namespace IxtaTix.ModernClient.Controls.Views.RemoteDiagnostics
{
    /// <summary>
    /// Interaction logic for RemoteDiagnosticsDialog.xaml.
    /// </summary>
    public partial class RemoteDiagnosticsDialog : MetroWindow
    {
        public RemoteDiagnosticsDialog()
        {
            this.InitializeComponent();

            // The check runs after InitializeComponent because the failure path writes to named
            // controls that exist only afterwards.
            if (!(ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit is ObjectModel.HardwareDefinitions.MessageRouter.WebProtoBufferConduit))
            {
                MessageBox.Show("Remote Tools only works with the TCP Conduit.  Please select 'Use TCP Conduit' from the selected conduit to use this feature");
                this.buttonReboot.IsEnabled = this.buttonRebootToLoader.IsEnabled = this.ToolsPanel.IsEnabled = false;
            }
            else
            {
                // One parent view model supplies every child view model; the panels take the
                // children, and the window disposes only the parent.
                var remoteDiagnosticsViewModel = new ViewModel.RemoteDiagnostics.RemoteDiagnosticsViewModel();

                var newRemoteView = new RemoteViewPanel(remoteDiagnosticsViewModel.ScreenViewModel);
                this.RemoteViewTab.Content = newRemoteView;

                var listViewerView = new ListViewerPanel(remoteDiagnosticsViewModel.ListViewerViewModel);
                this.ListViewerTab.Content = listViewerView;

                var stringsViewerView = new StringsViewerPanel(remoteDiagnosticsViewModel.StringsViewerViewModel);
                this.StringsViewerTab.Content = stringsViewerView;

                var serialCANView = new SerialCANPanel(remoteDiagnosticsViewModel.SerialCANViewModel);
                this.SerialCANTab.Content = serialCANView;

                var variableEditView = new VariableEditPanel(remoteDiagnosticsViewModel.VariableEditViewModel);
                this.VariableViewerTab.Content = variableEditView;

                var eventViewerView = new EventViewerPanel(remoteDiagnosticsViewModel.EventViewerViewModel);
                this.EventViewerTab.Content = eventViewerView;

                var fileViewerView = new FileViewerPanel(remoteDiagnosticsViewModel.FileViewerViewModel);
                this.FileViewerTab.Content = fileViewerView;

                // Setting DataContext only here is what lets the close buttons tell whether there
                // is a view model to dispose.
                this.DataContext = remoteDiagnosticsViewModel;
            }
        }
        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            // DataContext stays null when the conduit check failed, so there is nothing to dispose
            // in that case.
            if (this.DataContext != null)
            {
                ((RemoteDiagnosticsViewModel)this.DataContext).Dispose();
            }

            this.Close();
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            // Same cleanup as the OK button: dispose the view model if one was created, then
            // close.
            if (this.DataContext != null)
            {
                ((RemoteDiagnosticsViewModel)this.DataContext).Dispose();
            }

            this.Close();
        }
    }
}
