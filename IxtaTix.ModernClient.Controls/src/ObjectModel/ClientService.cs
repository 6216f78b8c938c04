/*
 * Connects the object model to the client's main window. Init must be called first: it creates the
 * singleton Default, registers it with ConfigurationService and copies the CheckHardware setting.
 * Most members forward to Default.RootWindow. Status and cancellation checks go through
 * BackgroundProcessManager, validation items are added on the main thread, and panels open as WPF
 * windows or WinForms forms owned by the root window. The panel lists are built fresh on every
 * read.
 */
using IxtaTix.ModernClient.Controls;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Interop;

namespace IxtaTix.ObjectModel
    {
    public class ClientService : IClientService
        {
        public static ClientService Default { get; private set; }
        /// <summary>
        /// Each call replaces Default, and the new instance is registered with
        /// ConfigurationService.
        /// </summary>
        public static void Init(IClientMainWindow window)
            {
            Default = new ClientService(window);

            ConfigurationService.SetClientService(Default);

            ConfigurationService.CheckHardware = SettingsManager.CheckHardware;
            }
        public IClientMainWindow RootWindow { get; private set; }

        /// <summary>
        /// A null window is allowed. Members that check RootWindow then do nothing, and the spinner
        /// starts hidden otherwise.
        /// </summary>
        private ClientService(IClientMainWindow window)
            {
            RootWindow = window;
            if (RootWindow != null)
                RootWindow.SpinnerVisible = false;
            }
        #region IClientService Members

        /// <summary>
        /// Goes through Default rather than this instance and needs a root window. The token
        /// argument is not used.
        /// </summary>
        public bool ValidateConfig(CancellationTokenSource cancellationToken = null)
            {
            return Default.RootWindow.ValidateConfig();
            }

        public void FindAllReferences(EntityBase entity)
            {
            Default.RootWindow.FindAllReferences(entity, true);
            }

        public void RefreshUI()
            {
            if (RootWindow != null)
                RootWindow.RefreshUI();
            }

        public void DisplayStatus(int percent, string message)
            {
            BackgroundProcessManager.DisplayStatus(percent, message);
            }

        /// <summary>
        /// With no root window the items are dropped. Otherwise they are added on the main thread,
        /// and the caller waits until that is done.
        /// </summary>
        public void ShowValidationItems(ValidationItemCollection upgradeReportItems, bool showConsole)
            {
            if (RootWindow != null)
                ConfigurationService.CurrentRootInvoker.InvokeOnMainThread(() =>
                {
                    foreach (var item in upgradeReportItems)
                        Default.RootWindow.AddConsoleMessage(item);

                    // With showConsole set, the console shows only when there is at least one
                    // item. With it clear, the console's visibility is left as it was.
                    if (showConsole)
                        Default.RootWindow.ConsoleShown = upgradeReportItems.Count > 0;
                });
            }
        /// <summary>
        /// A WPF type wins over a WinForms type. The owner is parentWindow if given, else the root
        /// window's handle, else none. Setting it through WindowInteropHelper lets CenterOwner
        /// place the window over that owner.
        /// </summary>
        public void ShowDisplayPanel(DisplayPanelData panel, System.Windows.Window parentWindow = null)
            {
            if (panel.WPFFormsType != null)
                {
                var window = Activator.CreateInstance(panel.WPFFormsType) as System.Windows.Window;
                var interopHelper = new WindowInteropHelper(window);
                if (parentWindow != null)
                    {
                    var helper = new WindowInteropHelper(parentWindow);
                    interopHelper.Owner = helper.Handle;
                    }
                else if (Default.RootWindow != null)
                    {
                    interopHelper.Owner = Default.RootWindow.Handle;
                    }
                window.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
                // Any other InitType creates the window but never shows it.
                switch (panel.InitType)
                    {
                    case IxtaTix.ObjectModel.HardwareDefinitions.InitType.ShowDialog:
                        window.ShowDialog();
                        break;
                    case IxtaTix.ObjectModel.HardwareDefinitions.InitType.Show:
                        window.Show();
                        break;
                    default:
                        break;
                    }
                return;
                }

            // The WinForms path: a modal form is disposed after it closes, while a modeless form
            // stays open and is brought to the front. Both use the root window as owner.
            var frm = Activator.CreateInstance(panel.WinFormsType) as System.Windows.Forms.Form;

            switch (panel.InitType)
                {
                case IxtaTix.ObjectModel.HardwareDefinitions.InitType.ShowDialog:
                    using (frm)
                        frm.ShowDialog(Default.RootWindow);
                    break;
                case IxtaTix.ObjectModel.HardwareDefinitions.InitType.Show:
                    frm.Show(Default.RootWindow);
                    frm.BringToFront();
                    break;
                }
            }

        public void DisplayConduitEditor(ConduitTypes type, System.Windows.Window parentWindow = null)
            {
            // The wait cursor covers panel creation. For dialogs it is reset only after ShowDialog
            // returns.
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            switch (type)
                {
                case ConduitTypes.WebProtoConduit:
                    ShowDisplayPanel(ApplicationPanels.EditProtoBufConduitSetupConfigData, parentWindow);
                    break;
                case ConduitTypes.WebHttpConduit:
                    ShowDisplayPanel(ApplicationPanels.EditHttpTcpIpConduitSetupConfigData, parentWindow);
                    break;
                case ConduitTypes.USBHidConduit:
                    ShowDisplayPanel(ApplicationPanels.EditUSBHidConduitSetupConfigData, parentWindow);
                    break;
                case ConduitTypes.EComConduit:
                    // The ECOM case loads serial numbers before its panel opens. A conduit type
                    // with no case shows nothing.
                    ECOMCommunicationSettings.GetSerialNumbers();
                    ShowDisplayPanel(ApplicationPanels.EditEcomConduitSetupConfigData, parentWindow);
                    break;
                case ConduitTypes.KvaserConduit:
                    ShowDisplayPanel(ApplicationPanels.EditKvaserConduitSetupConfigData, parentWindow);
                    break;
                case ConduitTypes.RP1210Conduit:
                    ShowDisplayPanel(ApplicationPanels.EditRP1210ConduitSetupConfigData, parentWindow);
                    break;

                default:
                    break;
                }
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            }

        public void ShowMessageBox(string description, string caption = "", bool isError = false)
            {
            System.Windows.MessageBox.Show(description, caption, System.Windows.MessageBoxButton.OK,
                        isError ? System.Windows.MessageBoxImage.Error : System.Windows.MessageBoxImage.Information);
            }

        /// <summary>
        /// True only when the user picks Yes. Closing the box counts as No.
        /// </summary>
        public bool ShowMessageBoxQuestion(string description, string title = "")
            {
            return System.Windows.MessageBox.Show(description, title, System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question) == System.Windows.MessageBoxResult.Yes;
            }

        /// <summary>
        /// True only while cancellation is pending on the current background worker.
        /// </summary>
        public bool ShouldAbortWork()
            {
            return !BackgroundProcessManager.ContinueBackgroundWork;
            }

        /// <summary>
        /// A new list on each get, so callers may change it without side effects. The order given
        /// here is the order returned.
        /// </summary>
        public List<DisplayPanelData> UserInterfacePanels
            {
            get
                {
                return new List<DisplayPanelData>()
                {
                    ApplicationPanels.ConfigurationInfoPanelData,ApplicationPanels.ConnectionsSetupPanelData
                    ,ApplicationPanels.ApplicationSetupPanelData, ApplicationPanels.PageDesignerSetupPanelData
                    , ApplicationPanels.LibrarySetupPanelData, ApplicationPanels.ProgrammingSetupPanelData
                };
                }
            }
        public List<DisplayPanelData> ToolPanels
            {
            get
                {
                return new List<DisplayPanelData>()
                {
                     ApplicationPanels.ValidationPanelData, ApplicationPanels.ExportComponentsPanelData,ApplicationPanels.ImportComponentsPanelData
                    ,ApplicationPanels.TextExportImportPanelData,ApplicationPanels.GlobalStringEditPanelData,ApplicationPanels.RecordedParametersPanelData, ApplicationPanels.SearchByNamePanelData,
                    ApplicationPanels.DebugPanelData, ApplicationPanels.UnusedItemsConfigurationData
                };
                }
            }

        #endregion
        }
    }
