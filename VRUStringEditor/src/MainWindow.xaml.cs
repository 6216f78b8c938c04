/*
 * Edits the text stored in the first action of the DTCs that belong to eight SPN text boxes, then
 * regenerates and saves the firmware configuration. The constructor fills each box from
 * VRUConfiguration.DTCs using the box's Tag. GenerateButton_Click writes the boxes back and runs
 * VRUConfiguration.Generate on a background worker. The progress and completion handlers update
 * StatusText, and a successful run prompts for a folder to save to. The window also serves as the
 * IClientMainWindow handed to ClientService, where only the spinner and status members do any
 * work.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;
using System.IO.Ports;
using IxtaTix.ObjectModel;
using System.IO;
using IxtaTix.ObjectModel.DeviceInformation;
using System.ComponentModel;

namespace VRUStringEditor
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window, IClientMainWindow, System.Windows.Forms.IWin32Window
    {
        List<TextBox> textItems = new List<TextBox>();
       
        public MainWindow()
        {
            InitializeComponent();
            
            // Registers this window with ClientService, which can then reach the spinner and
            // status members below.
            ClientService.InitializeRootWindow(this);

            string version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();

            VRUVersionValue.Text = "Rev L";

            if (version != null)
                Title = Title + " " + version;

            // This list is built again in GenerateButton_Click, and the two must stay in the same
            // order and membership.
            List<TextBox> tbs = new List<TextBox>()
                {
                  SPN1,
                 SPN2,
                 SPN3,
                 SPN4,
                 SPN5,
                  SPN6,
                 SPN7,
                  SPN8
                };
            foreach (TextBox text in tbs)
            {
                // A box is enabled only if its Tag yields at least one DTC, so boxes without any
                // DTC keep their state from the XAML. When several DTCs match, the last one's
                // value is the one shown.
                foreach (DTC dtc in VRUConfiguration.DTCs(text.Tag))
                {
                    // Only entry 0 of DTCActionMulti is displayed, and it is the only entry
                    // written back later.
                    text.Text = dtc.DTCActionMulti[0].Value;
                    text.IsEnabled = true;
                }
            }
        }

        private void GenerateButton_Click(object sender, RoutedEventArgs e)
        {
            List<TextBox> tbs = new List<TextBox>()
                {
                SPN1,
                 SPN2,
                 SPN3,
                 SPN4,
                 SPN5,
                  SPN6,
                 SPN7,
                  SPN8
                 };

                 
                foreach (TextBox text in tbs)
                {
                    // Every DTC that matches the tag receives the same text, so DTCs that shared a
                    // box end up with identical values.
                    foreach (DTC dtc in VRUConfiguration.DTCs(text.Tag))
                    {
                        dtc.DTCActionMulti[0].Value = text.Text;
                    }
                }

                // The button stays disabled while the worker runs, which blocks a second Generate.
                // Both branches of worker_RunWorkerCompleted turn it back on.
                GenerateButton.IsEnabled = false;

                BackgroundWorker worker = ConfigurationService.CreateProcess();

                // The handlers are attached before RunInBackground starts the worker.
                // WorkerReportsProgress must be true for Generate to raise ProgressChanged.
                worker.DoWork += new DoWorkEventHandler(VRUConfiguration.Generate);
                worker.WorkerReportsProgress = true;
                worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_RunWorkerCompleted);
                worker.ProgressChanged += new ProgressChangedEventHandler(worker_ProgressChanged);

                BackgroundProcessManager.RunInBackground(worker, string.Empty);
        }

        void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Shows the message Generate sends as the progress user state and ignores the
            // percentage.
            StatusText.Text = e.UserState.ToString();
        }

        void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                // On failure only the error message is shown, and nothing is saved.
                StatusText.Text = e.Error.Message;
                GenerateButton.IsEnabled = true;
            }
            else
            {
                StatusText.Text = "Generate Complete";
                GenerateButton.IsEnabled = true;
                System.Windows.Forms.FolderBrowserDialog folderDialog = new System.Windows.Forms.FolderBrowserDialog();

                // GetDefaultFileName(true) is used both in the prompt and in the save path, so the
                // name the user is shown matches the file that gets written.
                folderDialog.Description =
                    string.Format(
                    "Select a folder to save your updated firmware.  \r\nThe updated file will be saved as {0}",
                      ConfigurationService.GetDefaultFileName(true));

                System.Windows.Forms.DialogResult result = folderDialog.ShowDialog();

                // If the user cancels, the generated result is not written to disk.
                if (result == System.Windows.Forms.DialogResult.OK)
                        ConfigurationService.SaveConfigurationToDisk(System.IO.Path.Combine(folderDialog.SelectedPath, ConfigurationService.GetDefaultFileName(true)), true, false);
            }
        }

               #region IClientMainWindow Members

        /// <summary>
        /// The abort button is reported as hidden at all times, and any value set is ignored.
        /// </summary>
        public bool AbortButtonVisible
        {
            get { return false; }
            set {  }
        }

        /// <summary>
        /// Like most members of this region, it throws NotImplementedException, so any caller that
        /// uses IClientMainWindow must avoid it.
        /// </summary>
        public void AddConsoleMessage(IxtaTix.ObjectModel.Framework.ValidationError errorItem)
        {
            throw new NotImplementedException();
        }

        public void ClearConsoleMessages()
        {
            throw new NotImplementedException();
        }

        public void CloseConfiguration()
        {
            throw new NotImplementedException();
        }

        public void CloseDialogPanel()
        {
            throw new NotImplementedException();
        }

        public bool ConsoleShown
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public void FindAllReferences(IxtaTix.ObjectModel.Framework.EntityBase searchItem, bool doClear = true)
        {
            throw new NotImplementedException();
        }

        public void FindAllReferences(List<IxtaTix.ObjectModel.Framework.EntityBase> searchItems, bool doClear = true)
        {
            throw new NotImplementedException();
        }

        public bool LoadEnabled
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public void OpenTextEditor(IxtaTix.ObjectModel.Framework.StringInstanceSet value)
        {
            throw new NotImplementedException();
        }

        public void RefreshUI()
        {
            throw new NotImplementedException();
        }

        public void RequestResumeBinding()
        {
            throw new NotImplementedException();
        }

        public void RequestSuspendBinding()
        {
            throw new NotImplementedException();
        }

        public bool SaveConfiguration()
        {
            throw new NotImplementedException();
        }

        public void ShowDialogPanel(System.Windows.Forms.Control newControl)
        {
            throw new NotImplementedException();
        }

        public int SpinnerPercentage
        {
            get
            {
                // The cast truncates the progress bar value, e.g. 42.7 becomes 42.
                return (int)SpinnerProgress.Value;
            }
            set
            {
                SpinnerProgress.Value = value;
            }
        }

        /// <summary>
        /// Shares StatusText with the progress and completion handlers, so whichever writes last is
        /// what appears.
        /// </summary>
        public string SpinnerText
        {
            get
            {
                return StatusText.Text;
            }
            set
            {
                StatusText.Text = value;
            }
        }

        public bool SpinnerVisible
        {
            get
            {
                // Always reports true, whatever the actual Visibility is.
                return true;
            }
            set
            {
                if (value)
                    SpinnerProgress.Visibility = System.Windows.Visibility.Visible;
                else
                    SpinnerProgress.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        public bool ValidateConfig()
        {
            throw new NotImplementedException();
        }

        #endregion

        #region IWin32Window Members

        public IntPtr Handle
        {
            // Creates a new WindowInteropHelper on each call. It gives IntPtr.Zero until the
            // window's Win32 handle exists.
            get { return new System.Windows.Interop.WindowInteropHelper(this).Handle; }
        }
        #endregion
    }
}
