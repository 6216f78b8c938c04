/*
 * User control for the storyboard settings: it makes a StoryboardViewModel its DataContext and
 * lets the user browse for or clear two paths, a .gde project file and a Storyboard executable.
 * Each path is written into SbProjectLocation or SbExeLocation on that view model. The
 * IWPFViewComponentUI members are fixed: the label is constant, SetEntityObject ignores its
 * argument and ShowErrorItem always returns false.
 */
using System.IO;
using System.Windows.Controls;
using Microsoft.Win32;
using IxtaTix.ModernClient.Controls.ViewModel.Main;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.WindowsClient.Framework;
using ValidationError = IxtaTix.ObjectModel.Framework.ValidationError;

namespace IxtaTix.ModernClient.Controls.Views.Applications
{
    /// <summary>
    /// Interaction logic for StoryboardAppEditor.xaml
    /// </summary>
    public partial class StoryboardAppEditor : UserControl, IWPFViewComponentUI
    {
        public StoryboardAppEditor()
        {
            this.InitializeComponent();
            // One view model is created and kept in a field, so the click handlers write to the
            // same object the bindings read.
            this.DataContext = this.storyboardViewModel = new StoryboardViewModel();
        }

        StoryboardViewModel storyboardViewModel;

        #region- Implementation of IWPFViewComponentUI -

        public string Label
        {
            get { return "Storyboard Setup"; }
            set { }
        }

        public void SetEntityObject(EntityBase entityObject)
        {
            return;
        }

        public bool ShowErrorItem(ValidationError errorItem)
        {
            return false;
        }

        #endregion

        #region - UI events -

        private void buttonBrowseSbProject_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var dlg = new OpenFileDialog
            {
                Multiselect = false,
                DefaultExt = "gde",
                Filter = "Storyboard Files(*.gde)|*.gde;"
            };
            
            // ShowDialog returns a nullable bool, and only an explicit true stores the path;
            // cancel or close keeps the previous value.
            bool? result = dlg.ShowDialog();

            if (result == true)
            {
                storyboardViewModel.SbProjectLocation = dlg.FileName;
            }
        }

        private void buttonClearSbProject_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Clearing stores an empty string, not null.
            storyboardViewModel.SbProjectLocation = string.Empty;
        }

        private void buttonBrowseSbExe_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var dlg = new OpenFileDialog
            {
                Multiselect = false,
                DefaultExt = "gde",
                Filter = "Storyboard Executable(*.exe)|*.exe;"
            };

            // The browse starts in the Storyboard Designer folder under Program Files when that
            // folder exists; otherwise the dialog chooses its own starting folder.
            var crankSbDir = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFiles), "Crank_Software", "Storyboard_Designer");

            if (Directory.Exists(crankSbDir))
            {
                dlg.InitialDirectory = crankSbDir;
            }
            
            bool? result = dlg.ShowDialog();

            if (result == true)
            {
                storyboardViewModel.SbExeLocation = dlg.FileName;
            }
        }

        private void buttonClearSbExe_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            storyboardViewModel.SbExeLocation = string.Empty;
        }

        #endregion
    }
}
