/*
 * Declares the callbacks through which object-model code reaches the user interface. They cover
 * refreshing, reporting progress and validation items, message boxes and yes/no questions, and
 * checking whether work should stop.
 */
using System.Threading;

using IxtaTix.ObjectModel.Applications.ApplicationData.Storyboard;
using IxtaTix.ObjectModel.DeviceInformation;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel
{
    public interface IClientService
    {
        void RefreshUI();
        void ShowValidationItems(ValidationItemCollection upgradeReportItems, bool showConsole);
        bool ValidateConfig(CancellationTokenSource cancellationToken);
        void DisplayStatus(int percent, string message);
        bool ShouldAbortWork();
        /// <summary>
        /// When omitted, title defaults to an empty string and isError to false.
        /// </summary>
        void ShowMessageBox(string description, string title = "", bool isError = false);
        bool ShowMessageBoxQuestion(string description, string title = "");
    }
}
