/*
 * Wraps one release from the server's watch list for display, reading its channel and release
 * fields from the DTO. Its IsSubscribed flag is kept here and forwarded to the parent
 * ChannelManagerViewModel whenever it changes.
 */
using System;
using LanbeTro.Core;
using LanbeTro.Core.DataTransferObjects;

namespace LanbeTro.Windows.Spark.ViewModels
{
    /// <summary>
    /// One channel release of the watch list. Ticking or clearing IsSubscribed adds or removes the
    /// account's subscription to it through the channel manager.
    /// </summary>
    public class SparkChannelViewModel : SelectionItemViewModelBase<SparkReleaseInfoDTO, ChannelManagerViewModel>
    {
        bool isSubscribed;

        public SparkChannelViewModel(SparkReleaseInfoDTO releaseInfo, bool isSubscribed, ChannelManagerViewModel parent) : base(releaseInfo, parent)
        {
            // The starting state is stored straight into the field, so building the list does not
            // call AddSubscription or RemoveSubscription.
            this.isSubscribed = isSubscribed;
        }

        public Guid ChannelID => ModelObject.ChannelID;

        public string ChannelName => ModelObject.ChannelName;

        public string ReleaseName => ModelObject.ReleaseName;

        public string LatestVersion => ModelObject.LatestVersion;

        public bool IsSubscribed
        {
            get => isSubscribed;
            set
            {
                // Setting the same value again returns here, so the parent never gets a second add
                // or remove for one state.
                if (isSubscribed == value)
                    return;
                isSubscribed = value;
                // The change is announced before the parent is told, so the bound check box
                // already shows the new state while AddSubscription or RemoveSubscription runs.
                OnPropertyChanged(nameof(IsSubscribed), false);
                if (isSubscribed)
                    ParentViewModelObject.AddSubscription(this);
                else
                    ParentViewModelObject.RemoveSubscription(this);
            }
        }
    }
}
