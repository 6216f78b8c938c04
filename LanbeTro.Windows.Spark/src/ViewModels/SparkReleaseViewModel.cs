/*
 * Wraps one version of a subscribed release. Its name comes from the parent subscription, its
 * version, notes and date from the DTO. Versions found only in the downloads folder are built from
 * a DTO holding just ContainerVersion, so their notes are empty and their date is the default.
 */
using System;
using LanbeTro.Core;
using LanbeTro.Core.DataTransferObjects;

namespace LanbeTro.Windows.Spark.ViewModels
{
    /// <summary>
    /// One version of a subscribed release, online (offered by the server) or only downloaded.
    /// </summary>
    public class SparkReleaseViewModel : SelectionItemViewModelBase<SparkReleaseDTO, SparkSubscriptionViewModel>
    {
        bool isDownloaded;
        /// <summary>
        /// The text the filter button starts with. The setter replaces it and raises a change
        /// notice.
        /// </summary>
        string filterButtonText = "Show Filters...";

        public SparkReleaseViewModel(SparkReleaseDTO release, SparkSubscriptionViewModel parent, bool isAvailableOnline) : base(release, parent)
        {
            // Fixed at construction: true for versions from the server's list, false for folders
            // found only on disk.
            IsAvailableOnline = isAvailableOnline;
        }

        public string ReleaseName => ParentViewModelObject.ReleaseName;

        public string ContainerVersion => ModelObject.ContainerVersion;

        public string ReleaseNotes => ModelObject.ReleaseNotes;

        public DateTime CreationDate => ModelObject.CreationDate;

        public bool IsAvailableOnline { get; }

        public bool IsDownloaded
        {
            get => isDownloaded;
            set
            {
                // No equality check here, so each assignment raises a change notice, even with the
                // same value.
                isDownloaded = value;
                OnPropertyChanged(nameof(IsDownloaded), false);
            }
        }

        public string FilterButtonText
        {
            get => filterButtonText;
            set
            {
                filterButtonText = value;
                OnPropertyChanged(nameof(FilterButtonText), false);
            }
        }
    }
}
