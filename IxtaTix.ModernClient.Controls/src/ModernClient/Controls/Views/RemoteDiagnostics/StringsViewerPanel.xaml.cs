/*
 * Code-behind for a panel bound to a StringsViewerViewModel. The constructor stores the view
 * model, builds the XAML tree, hooks visibility changes and sets the view model as DataContext so
 * that bindings resolve against it. The handlers pass the panel's visibility to the view model,
 * show or hide a filter box, and start an edit on double-click through the view model's EditItem
 * command.
 */
using IxtaTix.ModernClient.Controls.ViewModel.RemoteDiagnostics;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;

namespace IxtaTix.ModernClient.Controls.Views.RemoteDiagnostics
{
    /// <summary>
    /// Interaction logic for StringsViewerPanel.xaml
    /// </summary>
    public partial class StringsViewerPanel : UserControl
    {
        StringsViewerViewModel currentViewModel;
        public StringsViewerPanel(StringsViewerViewModel currentViewModel)
        {
            this.currentViewModel = currentViewModel;
            InitializeComponent();
            this.IsVisibleChanged += StringsViewerPanel_IsVisibleChanged;
            this.DataContext = this.currentViewModel;
        }

        /// <summary>
        /// Update viewmodel to reflect the current visibility of the remote view panel.
        /// </summary>
        private void StringsViewerPanel_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // IsVisibleChanged carries a bool in NewValue, so the direct cast holds.
            currentViewModel.IsVisible = (bool)e.NewValue;
        }

        /// <summary>
        /// Toggles the filter row.
        /// </summary>
        private void FilterRowButton_Click(object sender, RoutedEventArgs e)
        {
            if (FilterString.Visibility == Visibility.Visible)
            {
                FilterString.Visibility = Visibility.Collapsed;
                // Hiding the box also resets the filter to empty, so a filter the user can no
                // longer see is not left in place.
                currentViewModel.VariableNameFilter = string.Empty;
            }
            else
            {
                FilterString.Visibility = Visibility.Visible;
                // Focus moves to the box so the user can type a filter right away.
                FilterString.Focus();
            }
        }

        private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The panel itself is passed as the command parameter.
            currentViewModel.EditItem.Execute(this);
        }

        private void EditDialog_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Focusing and then selecting all text lets new typing replace the current string.
            StringEditor.Focus();
            StringEditor.SelectAll();
        }
    }
}
