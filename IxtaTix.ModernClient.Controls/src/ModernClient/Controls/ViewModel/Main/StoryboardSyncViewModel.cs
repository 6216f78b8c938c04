/*
 * Declares a view model over a StoryboardSync model with a StoryboardData parent; it adds no
 * properties or commands, only a parameterless constructor.
 */
using IxtaTix.ObjectModel.Applications.ApplicationData;
using System.Windows;
using IxtaTix.ObjectModel.Framework;
using LanbeTro.Core;
using IxtaTix.ObjectModel.Applications.ApplicationData.Storyboard;

namespace IxtaTix.ModernClient.Controls.ViewModel.Main
{
    /// <summary>
    /// view model representing the storyboard event sync operations
    /// </summary>
    public class StoryboardSyncViewModel : ViewModelBase<StoryboardSync, StoryboardData>
    {

        /// <summary>
        /// Gives the base constructor null for both model and parent, and nothing in this class
        /// supplies either afterwards.
        /// </summary>
        public StoryboardSyncViewModel()
            : base(null, null)
        {

        }
    }
}
