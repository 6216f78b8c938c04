using System.Windows;
using IxtaTix.ObjectModel;
using IxtaTix.ThirdParty;

namespace VRUStringEditor
{
    /// <summary>
    /// Starts the object model, opens the VRU configuration shipped as the VRUPRO resource (as a
    /// template, so nothing is written beside it) and shows the editor.
    /// </summary>
    public partial class App : Application
    {
        public App()
        {
            AssemblyResolver.Initialize();
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // No device is connected by this tool, so the hardware information timer stays off.
            ConfigurationService.StartService(new ClientInvoker(), false);

            VRUConfiguration.Open();

            new MainWindow().Show();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            base.OnExit(e);
            ConfigurationService.ShutdownService();
        }
    }
}
