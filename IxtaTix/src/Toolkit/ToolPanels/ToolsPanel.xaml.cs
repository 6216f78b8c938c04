/*
 * Code-behind for a WPF user control that loads its XAML layout and binds it to the default root
 * view model.
 */
using System.Windows;
using System.Windows.Controls;
namespace IxtaTix.Toolkit.ToolPanels;

/// <summary>
/// Interaction logic for ToolsPanel.xaml
/// </summary>
public partial class ToolsPanel : UserControl
{
    public ToolsPanel()
    {
        InitializeComponent();
        DataContext = RootViewModel.DefaultRootViewModel;
    }
}
