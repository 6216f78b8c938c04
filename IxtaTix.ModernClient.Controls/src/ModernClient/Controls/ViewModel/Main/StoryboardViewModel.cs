using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using IxtaTix.ObjectModel.Applications.ApplicationData.Storyboard;
using ConfigurationService = IxtaTix.ObjectModel.ConfigurationService;
using IxtaTix.ObjectModel.Framework;
using LanbeTro.Core;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ModernClient.Controls.ViewModel.Main
{
    /// <summary>
    /// View model for the storyboard application data of the current configuration: project and
    /// executable paths, startup arguments, and a two-step sync of prepare then execute, listed in
    /// SBSyncItemCollection.
    /// </summary>
    public class StoryboardViewModel : ViewModelBase<StoryboardData, StoryboardData>
    {
        #region Member Variables
        private bool uiEnabled;
        private ViewModelCollection<StoryboardSyncItemModel> sbSyncList;
        private StoryboardSync syncPrepResults;
        private Visibility syncVisibility;
        #endregion

        #region Properties

        /// <summary>
        /// gets or sets whether the ui is enabled according to whether a synchronization process is underway 
        /// </summary>
        public bool UIEnabled
        {
            get { return uiEnabled; }
            set
            {
                uiEnabled = value;
                OnPropertyChanged("UIEnabled");
            }
        }

        /// <summary>
        /// gets or sets the view model collection of synchronization items that can be still synchronized
        /// </summary>
        public ViewModelCollection<StoryboardSyncItemModel> SBSyncItemCollection
        {
            get { return sbSyncList; }
            set
            {
                sbSyncList = value;
                OnPropertyChanged("SBSyncItemCollection");
            }
        }

        /// <summary>
        /// gets or sets the storyboard project path
        /// </summary>
        public string SbProjectLocation
        {
            // The path and argument properties write straight through to the model and raise
            // change notifications for their bindings.
            get { return ModelObject.StoryboardProjectLocation; }
            set
            {
                ModelObject.StoryboardProjectLocation = value; 
                OnPropertyChanged("SbProjectLocation");                
            }
        }

        /// <summary>
        /// gets or sets the visibility state of the Storyboard panel log
        /// </summary>
        public Visibility SyncVisibility
        {
            get
            {
                return syncVisibility;
            }
            set
            {
                syncVisibility = value;
                OnPropertyChanged("SyncVisibility");
            }
        }

        /// <summary>
        /// gets or sets the Storyboard executable path
        /// </summary>        
        public string SbExeLocation
        {
            get { return ModelObject.StoryboardExeLocation; }
            set
            {
                ModelObject.StoryboardExeLocation = value; 
                OnPropertyChanged("SbExeLocation");                
            }
        }

        /// <summary>
        /// gets or sets the Storyboard Startup Arguments to append to the sb executable command
        /// </summary>        
        public string SbStartupArguments
        {
            get
            {
                return ModelObject.StoryboardStartupArguments;
            }
            set
            {
                ModelObject.StoryboardStartupArguments = value;
                OnPropertyChanged("SbStartupArguments");
            }
        }

        #endregion

        #region Constructors
        public StoryboardViewModel()
            : base(null, null)
        {
            this.uiEnabled = true;
            // The sync grid starts hidden and becomes visible only after a prepare run finds
            // items.
            this.syncVisibility = Visibility.Hidden;
            // Takes the first application whose name equals the Storyboard enum member's name.
            // Construction depends on that application existing and on its data being
            // StoryboardData.
            ModelObject = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Applications.Where(x => x.ApplicationName == ApplicationTypes.Storyboard.ToString()).FirstOrDefault().ApplicationDataEntity as StoryboardData;
            this.SBSyncItemCollection = new ViewModelCollection<StoryboardSyncItemModel>(this);
        }
        #endregion

        #region ICommand Interface Methods

        /// <summary>
        /// command to perform the necessary dry run of the synchronization of Events
        /// </summary>
        public ICommand PrepareSync
        {
            get
            {
                return new ViewModelDelegateCommand(() =>
                {
                    try
                    {
                        // A missing or unset project file stops the dry run before the model is
                        // touched.
                        if (!File.Exists(ModelObject.StoryboardProjectLocation))
                        {
                            MessageBox.Show("Please select a storyboard project before syncing Event Data.", "Storyboard Sync");
                            return;
                        }

                        var syncProcess = ModelObject.StartStoryboardSync();
                        // Only a run with at least one sync item updates the list and shows the
                        // grid. A null or empty result leaves the previous list as it was.
                        if (syncProcess != null && syncProcess.SyncItems.Count > 0)
                        {
                            RefreshResults(syncProcess);
                         
                            //enable the grid
                            this.SyncVisibility = Visibility.Visible;

                            // Validation errors are reported, but the grid stays visible so the
                            // items can still be inspected.
                            if (syncProcess.ValidationItems.Count > 0)
                            {
                                MessageBox.Show($"There are validation errors.  Fix those before sync.\n\nNote that if any duplicate events or fields have already been synced to storyboard, they may need to be removed and then resynced to make sure the correct version of the duplicate event is synced.", "Storyboard Sync");

                            }
                        }
                    }
                    catch (System.Exception ex)
                    {
                        MessageBox.Show($"Storyboard sync could not be prepared.\n\n{ex.Message}", "Storyboard Sync");
                    }
                });
            }
        }

        /// <summary>
        /// sets the view model based on the results of the specified sync process
        /// </summary>
        private void RefreshResults(StoryboardSync syncResults)
        {
            //populate the list of events to sync
            var syncItemCol = new ViewModelCollection<StoryboardSyncItemModel>(this);
            foreach (var syncItem in syncResults.SyncItems)
            {
                syncItemCol.Add(new StoryboardSyncItemModel(syncItem, this));
            }
            this.SBSyncItemCollection = syncItemCol;
            // Kept so ExecuteSync runs exactly these prepared results. The collection is replaced
            // rather than cleared, so the binding gets a single change notification.
            this.syncPrepResults = syncResults;
        }

        /// <summary>
        /// Executes synchronization of the selected Event Data
        /// </summary>
        public ICommand ExecuteSync
        {
            get
            {
                return new ViewModelDelegateCommand(() =>
                {
                    try
                    {
                        // Depends on a completed PrepareSync. If syncPrepResults is null, the
                        // command ends in the catch, which reports the error and resets the panel.
                        this.syncPrepResults.ExecuteSync();

                        // rerun the sync result to ensure no place for challenges in the first process
                        var results = ModelObject.StartStoryboardSync();
                        RefreshResults(results);


                        // Leftover sync or validation items keep the grid open for another pass.
                        // An empty result resets the panel to its hidden, empty state.
                        if (results.SyncItems.Count > 0 || results.ValidationItems.Count > 0)
                        {
                            string validationText = string.Empty;
                            if (results.ValidationItems.Count > 0)
                                validationText = "There were validation errors during sync.  You will need to fix these errors before these items can be synced.  \r\n\r\n";

                            MessageBox.Show($"Events have been synced and some items remain. If you wish to sync these items you may do so now or cancel to leave them un-synced.\r\n\r\n{validationText}To complete the sync process it may be necessary to restart Storyboard and reload your Storyboard project before building the Install Package.", "IxtaTix Sync Complete");
                        }
                        else
                        {
                            MessageBox.Show($"Events have been Synced in IxtaTix Successfully. To complete the sync process it may be necessary to restart Storyboard and reload your Storyboard project before building the Install Package.", "IxtaTix Sync Complete");

                            this.SyncVisibility = Visibility.Hidden;
                            this.SBSyncItemCollection = new ViewModelCollection<StoryboardSyncItemModel>(this);
                            this.syncPrepResults = null;
                        }

                    }
                    catch (System.Exception ex)
                    {
                        MessageBox.Show($"Storyboard sync did not complete.\n\n{ex.Message}", "Storyboard Sync");
                        // Discards the prepared results, as Cancel does.
                        this.CancelSync.Execute(null);
                    }
                    finally
                    {
                        // Re-enables the UI whether the sync completed or threw.
                        this.UIEnabled = true;
                    }
                });
            }
        }

        /// <summary>
        /// cancels the synchronizaion process
        /// </summary>
        public ICommand CancelSync
        {
            get
            {
                return new ViewModelDelegateCommand(() =>
                {
                    // Discards the prepared results without syncing anything.
                    this.SyncVisibility = Visibility.Hidden;
                    this.SBSyncItemCollection = new ViewModelCollection<StoryboardSyncItemModel>(this);
                    this.syncPrepResults = null;
                });
            }
        }

        /// <summary>
        /// executes the restore defauly startup arguments 
        /// </summary>
        public ICommand RestoreDefaultStartupArguments
        {
            get
            {
                return new ViewModelDelegateCommand(() =>
                {
                    try
                    {
                        ModelObject.RestoreDefaultStartupArguments();
                        // The model changes the arguments itself, so the binding is told to
                        // re-read them.
                        OnPropertyChanged("SbStartupArguments");
                    }
                    catch { }
                });
            }
        }

        #endregion


    }
}
