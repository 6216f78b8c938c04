// Stand-in for the MahApps.Metro control library (not served here): only the types the project's windows use,
// as plain WPF controls without the Metro look. See README.md.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/controls", "MahApps.Metro.Controls")]
[assembly: XmlnsPrefix("http://metro.mahapps.com/winfx/xaml/controls", "mah")]

namespace MahApps.Metro.Controls
{
    /// <summary>A top-level window (the Metro chrome is not reproduced).</summary>
    public class MetroWindow : Window { }

    /// <summary>A tab control showing its tabs in one row.</summary>
    public class MetroAnimatedSingleRowTabControl : TabControl { }

    /// <summary>A tab of a <see cref="MetroAnimatedSingleRowTabControl"/>.</summary>
    public class MetroTabItem : TabItem { }

    /// <summary>A busy indicator, shown while its Visibility is Visible.</summary>
    public class ProgressRing : Control { }

    /// <summary>A progress bar.</summary>
    public class MetroProgressBar : ProgressBar { }
}
