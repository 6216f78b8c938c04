/*
 * Main toolkit window that restores its saved geometry, fills its tabs with the conduit panel,
 * remote diagnostics panels and about panel, and binds to the shared
 * RootViewModel.DefaultRootViewModel. A RefreshInfo handler brings the connection tab forward on
 * disconnect and enables the data tabs only for a WebProtoBufferConduit. Closing is refused while
 * the UI is disabled; otherwise the geometry is saved back to Settings.
 */
using MahApps.Metro.Controls;
using IxtaTix.ObjectModel;
using MessageRouter = IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter;
using IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter;
using IxtaTix.Toolkit.Properties;
using IxtaTix.Toolkit.ToolPanels;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace IxtaTix.Toolkit.RootUI
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : MetroWindow
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            ClientService.Init(null);
            // Geometry is applied before WindowState, so a window saved as maximised still gets
            // these values as the bounds it returns to when restored.
            this.Top = Settings.Default.WindowTop;
            this.Left = Settings.Default.WindowLeft;
            this.Height = Settings.Default.WindowHeight;
            this.Width = Settings.Default.WindowWidth;
            if (Settings.Default.WindowMaximised)
            {
                WindowState = WindowState.Maximized;
            }

			ConfigurationService.CheckHardware = true;
            ConnectionTab.Content = new ConduitPanel();
            // Each remote diagnostics panel gets its own sub view model from the
            // RemoteDiagnosticsViewModel on the shared root view model, so these panels and the
            // window DataContext read the same state.
            RemoteView.Content = new ModernClient.Controls.Views.RemoteDiagnostics.RemoteViewPanel(RootViewModel.DefaultRootViewModel.RemoteDiagnosticsViewModel.ScreenViewModel);
            ListViewerTab.Content = new ModernClient.Controls.Views.RemoteDiagnostics.ListViewerPanel(RootViewModel.DefaultRootViewModel.RemoteDiagnosticsViewModel.ListViewerViewModel);
            StringViewerTab.Content = new ModernClient.Controls.Views.RemoteDiagnostics.StringsViewerPanel(RootViewModel.DefaultRootViewModel.RemoteDiagnosticsViewModel.StringsViewerViewModel);

            VariableView.Content = new ModernClient.Controls.Views.RemoteDiagnostics.VariableEditPanel(RootViewModel.DefaultRootViewModel.RemoteDiagnosticsViewModel.VariableEditViewModel);
            EventViewerTab.Content = new ModernClient.Controls.Views.RemoteDiagnostics.EventViewerPanel(RootViewModel.DefaultRootViewModel.RemoteDiagnosticsViewModel.EventViewerViewModel);
            FileViewerTab.Content = new ModernClient.Controls.Views.RemoteDiagnostics.FileViewerPanel(RootViewModel.DefaultRootViewModel.RemoteDiagnosticsViewModel.FileViewerViewModel);


            AboutTab.Content = new AboutIxtaTixPanel();
            // RefreshInfo is a static event on CommunicationConduit, and nothing in this class
            // removes the handler; it does nothing until a configuration with a hardware
            // definition exists.
            MessageRouter.CommunicationConduit.RefreshInfo += (object sender, System.EventArgs e) =>
            {
                if (ConfigurationService.CurrentConfiguration != null && ConfigurationService.CurrentConfiguration.HardwareDefinition != null)
                {
                    if (!ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit.HardwareConnected)
                    {
                        ConnectionTab.IsSelected = true;
                    }

                    //Now configure the UI for the available hardware
                    if (ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit is WebProtoBufferConduit)
                    {
                        // The chained assignment switches the list, string, variable, event and
                        // file tabs together; RemoteView and the other tabs keep their state.
                        ListViewerTab.IsEnabled = StringViewerTab.IsEnabled = VariableView.IsEnabled = EventViewerTab.IsEnabled = FileViewerTab.IsEnabled = true;
                    }
                    else
                    {
                        ListViewerTab.IsEnabled = StringViewerTab.IsEnabled = VariableView.IsEnabled = EventViewerTab.IsEnabled = FileViewerTab.IsEnabled = false;
                    }

                }

            };
            this.DataContext = RootViewModel.DefaultRootViewModel;
     
        }


        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            // The base call runs first, so other Closing handlers see the event before Cancel is
            // set; a cancelled close also skips saving the geometry.
            if (!RootViewModel.DefaultRootViewModel.UIEnabled)
            {
                MessageBox.Show("Please wait for all processes to complete before closing");
                e.Cancel = true;
                return;
            }
            // While maximised, Top, Left, Width and Height describe the maximised window, so
            // RestoreBounds is saved; with WindowMaximised true the next launch maximises again
            // and restores to these normal bounds.
            if (WindowState == WindowState.Maximized)
            {
                Settings.Default.WindowTop = RestoreBounds.Top;
                Settings.Default.WindowLeft = RestoreBounds.Left;
                Settings.Default.WindowHeight = RestoreBounds.Height;
                Settings.Default.WindowWidth = RestoreBounds.Width;
                Settings.Default.WindowMaximised = true;
            }
            else
            {
                Settings.Default.WindowTop = Top;
                Settings.Default.WindowLeft = Left;
                Settings.Default.WindowHeight = Height;
                Settings.Default.WindowWidth = Width;
                Settings.Default.WindowMaximised = false;
            }
            Settings.Default.Save();
        }

        /// <summary>
        /// Tabs are matched by header text: any header whose ToString contains "Diagnostics" counts
        /// as a diagnostics tab, and a non-TabItem selection or null header is ignored.
        /// </summary>
        private void ToolkitTabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var tabItem = ToolkitTabControl.SelectedItem as TabItem;
            if(tabItem != null)
            {
                if(tabItem.Header != null)
                {
                    if (tabItem.Header.ToString().Contains("Diagnostics"))
                    {
                        if (!(ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit is WebProtoBufferConduit))
                        {

                            MessageBox.Show("Remote Tools only works with the TCP Conduit.  Please select 'Use TCP Conduit' from the selected conduit to use this feature");
                        }
                    }
                    else
                    {
                        // Choosing any tab without "Diagnostics" in its header marks RemoteView as
                        // selected.
                        RemoteView.IsSelected = true;
                    }
                }
            }
        }

    } //End of MainWindow
}
