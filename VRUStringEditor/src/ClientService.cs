using System.Threading;
using IxtaTix.ObjectModel;
using IxtaTix.ObjectModel.Framework;

namespace VRUStringEditor
{
    /// <summary>
    /// The object model's client side for this tool (the configuration tool's full client lives in
    /// IxtaTix.ModernClient.Controls, which this tool does not use): status of the background work
    /// goes to the main window's spinner, messages to message boxes.
    /// </summary>
    public class ClientService : IClientService
    {
        public static ClientService Default { get; private set; }

        public IClientMainWindow RootWindow { get; private set; }

        public static void InitializeRootWindow(IClientMainWindow window)
        {
            Default = new ClientService { RootWindow = window };
            ConfigurationService.SetClientService(Default);
        }

        public void DisplayStatus(int percent, string message)
        {
            BackgroundProcessManager.DisplayStatus(percent, message);
        }

        public bool ShouldAbortWork()
        {
            return false;
        }

        public void ShowMessageBox(string description, string title = "", bool isError = false)
        {
            System.Windows.MessageBox.Show(description, title, System.Windows.MessageBoxButton.OK,
                isError ? System.Windows.MessageBoxImage.Error : System.Windows.MessageBoxImage.Information);
        }

        public bool ShowMessageBoxQuestion(string description, string title = "")
        {
            return System.Windows.MessageBox.Show(description, title, System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question) == System.Windows.MessageBoxResult.Yes;
        }

        public void RefreshUI()
        {
        }

        public void ShowValidationItems(ValidationItemCollection upgradeReportItems, bool showConsole)
        {
        }

        public bool ValidateConfig(CancellationTokenSource cancellationToken)
        {
            return true;
        }
    }
}
