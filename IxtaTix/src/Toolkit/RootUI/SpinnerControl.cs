/*
 * Code-behind for a WPF user control that adds no behaviour beyond building its XAML-defined
 * content when constructed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;

using IxtaTix.Core;
using IxtaTix.Toolkit;

using ObjectModel = IxtaTix.ObjectModel;

namespace IxtaTix.Toolkit.RootUI {
  /// <summary>
  /// Interaction logic for SpinnerControl.xaml
  /// </summary>
  public partial class SpinnerControl : UserControl {
    #region Constructor ------------------------------------------------------
    public SpinnerControl() {
      // InitializeComponent loads the compiled XAML and connects named elements, so it must run
      // before any code touches them.
      InitializeComponent();
    }
    #endregion
  }
}
