/*
 * Hosts the profiler view model and forwards the control's visibility to it, so the view model
 * only polls while this panel is shown.
 */
using IxtaTix.ModernClient.Controls.ViewModel.RemoteDiagnostics;
using System.Windows;
using System.Windows.Controls;

namespace IxtaTix.ModernClient.Controls.Views.RemoteDiagnostics
{
    /// <summary>
    /// Interaction logic for ProfilerViewerPanel.xaml
    /// </summary>
    public partial class ProfilerViewerPanel : UserControl
    {
        private ProfilerViewerViewModel currentViewModel;
        public ProfilerViewerPanel(ProfilerViewerViewModel currentViewModel)
        {
            this.currentViewModel = currentViewModel;

            InitializeComponent();

            IsVisibleChanged += ProfilerViewerPanel_IsVisibleChanged;

            DataContext = this.currentViewModel;
        }

        private void ProfilerViewerPanel_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            currentViewModel.IsVisible = (bool)e.NewValue;
        }

        private void FilterRowButton_Click(object sender, RoutedEventArgs e)
        {
            // Toggles the filter box. Hiding it also clears the filter, so the list returns to
            // showing every process instead of keeping a filter the user can no longer see.
            FilterString.Visibility = (FilterString.Visibility == Visibility.Visible) ? Visibility.Collapsed : Visibility.Visible;
            if (FilterString.Visibility == Visibility.Visible)
            {
                FilterString.Focus();
            }
            else
            {
                currentViewModel.ProcessNameFilter = string.Empty;
            }
        }
    }
}
