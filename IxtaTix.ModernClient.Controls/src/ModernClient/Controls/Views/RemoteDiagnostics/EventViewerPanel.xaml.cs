/*
 * Code-behind for an event panel built around an injected view model. The view model becomes the
 * DataContext and receives the control's visibility through its IsVisible flag. One button shows
 * or hides the filter box, and another runs the view model's FireEvent command with the panel as
 * the parameter.
 */
using System.Windows;
using System.Windows.Controls;

namespace IxtaTix.ModernClient.Controls.Views.RemoteDiagnostics
{
    /// <summary>
    /// Interaction logic for EventViewerPanel.xaml
    /// </summary>
    public partial class EventViewerPanel : UserControl
    {
        private ViewModel.RemoteDiagnostics.EventViewerViewModel currentViewModel;

        public EventViewerPanel(ViewModel.RemoteDiagnostics.EventViewerViewModel currentViewModel)
        {
            this.currentViewModel = currentViewModel;

            InitializeComponent();
            this.IsVisibleChanged += EventViewerPanel_IsVisibleChanged;

            this.DataContext = this.currentViewModel;
        }

        void EventViewerPanel_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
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
                // Hiding the filter box also clears the filter, so no filter stays in effect while
                // its box is hidden.
                this.currentViewModel.EventNameFilter = string.Empty;
            }
        }

        private void EventFireButton_Click(object sender, RoutedEventArgs e)
        {
            System.Console.WriteLine("TestIt Lalalala");
            // The panel itself is passed as the command parameter.
            currentViewModel.FireEvent.Execute(this);
        }
    }        
}
