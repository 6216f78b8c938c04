using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using IxtaTix.ObjectModel.Applications.ApplicationData.Storyboard;
using static IxtaTix.ObjectModel.ConfigurationService;
using IxtaTix.ObjectModel.Framework;
using LanbeTro.Core;
using IIsSelectable = LanbeTro.Core.IIsSelectable;
using IxtaTix.ObjectModel.Framework.Utility;
using IxtaTix.ObjectModel.Programming;
using IxtaTix.ObjectModel.Programming.ActivityProgramming;

namespace IxtaTix.ModernClient.Controls.ViewModel.Main
{
    /// <summary>
    /// View model representing a Storyboard Sync Item
    /// </summary>
    public class StoryboardSyncItemModel : ViewModelBase<StoryboardSyncItem, StoryboardViewModel>, IIsSelectable
    {
        #region Member Variables
        private bool isSelected;
        #endregion

        #region Properties

        /// <summary>
        /// gets the available sync actions
        /// </summary>
        public List<StoryboardSyncActions> AvailableActions
        {
            get
            {
                List<StoryboardSyncActions> actionOptions = new List<StoryboardSyncActions>();
                // Offers only the enum members whose bits are all set in ValidSyncActions. HasFlag
                // is true for any zero-valued member. For example, with a valid value of 3,
                // members worth 1, 2 and 3 are offered and 4 is not.
                foreach (var myAction in Enum.GetValues(typeof(StoryboardSyncActions)))
                {
                    if (ModelObject.ValidSyncActions.HasFlag((StoryboardSyncActions)myAction))
                        actionOptions.Add((StoryboardSyncActions)myAction);
                }
                return actionOptions;
            }
        }


        /// <summary>
        /// gets or sets the selected action
        /// </summary>
        public StoryboardSyncActions SelectedSyncAction
        {
            get
            {
                return ModelObject.SyncActionAction;
            }
            set
            {
                // No change notification is raised here; the value goes straight to the model.
                ModelObject.SyncActionAction = value;
            }

        }
        /// <summary>
        /// Gets or sets whether or not the field display is selected in the UI
        /// </summary>
        public bool IsSelected
        {
            get { return this.isSelected; }
            set
            {
                this.isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// gets the event name from the storyboard event
        /// </summary>
        public string SBEventName
        {
            get
            {
                // Null when there is no storyboard event or the element has no name attribute.
                return ModelObject.StoryboardEvent?.Attribute("name")?.Value;
            }
        }

        /// <summary>
        /// gets the event name from the IxtaTix event
        /// </summary>
        public string PVEventName
        {
            get
            {
                // Null when this item has no IxtaTix event.
                return ModelObject.IxtaTixEvent?.Name;
            }
        }
        #endregion

        #region Constructors

        public StoryboardSyncItemModel(StoryboardSyncItem syncItem, StoryboardViewModel parent) : base(syncItem, parent)
        {
        }
        #endregion
    }
}
