using System.Reflection;
using System.Windows.Controls;

namespace IxtaTix.Toolkit.ToolPanels
{
    /// <summary>
    /// The About tab: the toolkit's name and version.
    /// </summary>
    public partial class AboutIxtaTixPanel : UserControl
    {
        public AboutIxtaTixPanel()
        {
            InitializeComponent();
            AssemblyName name = Assembly.GetExecutingAssembly().GetName();
            productText.Text = name.Name;
            versionText.Text = "Version " + name.Version;
        }
    }
}
