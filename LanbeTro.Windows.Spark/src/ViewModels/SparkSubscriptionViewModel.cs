/*
 * Builds the version list of one subscription once, in the constructor. First each version the
 * server offers, in the server's order, marked downloaded if its installer file exists. Then each
 * extra version folder on disk, newest first.
 */
using System.IO;
using System.Linq;
using LanbeTro.Core;
using LanbeTro.Core.Client;
using LanbeTro.Core.DataTransferObjects;

namespace LanbeTro.Windows.Spark.ViewModels
{
    /// <summary>
    /// One subscribed channel release and its versions: those the server offers, then those only
    /// left in the downloads folder (DownloadsFolder\ChannelName\Version).
    /// </summary>
    public class SparkSubscriptionViewModel : SelectionItemViewModelBase<SparkSubscribedReleaseDTO, ChannelManagerViewModel>
    {
        SparkReleaseViewModel selectedSubscriptionRelease;

        public SparkSubscriptionViewModel(SparkSubscribedReleaseDTO subscribedRelease, ChannelManagerViewModel parent) : base(subscribedRelease, parent)
        {
            SubscriptionReleases = new ViewModelCollection<SparkReleaseViewModel>(this);
            // A null ChannelName leaves the downloads folder itself as the channel folder.
            string channelFolder = Path.Combine(parent.DownloadsFolder, ChannelName ?? string.Empty);

            // A null Releases list is treated as empty, so only the folder scan below fills the
            // list.
            foreach (SparkReleaseDTO release in subscribedRelease.Releases ?? new SparkReleaseDTOCollection())
            {
                // Downloaded means the installer file exists, e.g.
                // DownloadsFolder\ChannelName\3.10\ReleaseName.msi. A version folder without that
                // file leaves an online version not downloaded.
                SubscriptionReleases.Add(new SparkReleaseViewModel(release, this, true)
                {
                    IsDownloaded = File.Exists(Path.Combine(channelFolder, release.ContainerVersion ?? string.Empty, ReleaseName + ".msi"))
                });
            }

            if (Directory.Exists(channelFolder))
            {
                // GetDirectories returns full paths; GetFileName keeps the last folder name as the
                // version. Sorting descending with the natural comparer gives "3.10", "3.9",
                // "3.2".
                foreach (string version in Directory.GetDirectories(channelFolder).Select(Path.GetFileName).OrderByDescending(x => x, new NaturalStringComparer()))
                {
                    // Match is by exact, case-sensitive string equality, so a folder named like an
                    // online version adds nothing. Folders added here count as downloaded because
                    // the folder exists; no installer file is checked.
                    if (!SubscriptionReleases.Any(x => x.ContainerVersion == version))
                        SubscriptionReleases.Add(new SparkReleaseViewModel(new SparkReleaseDTO { ContainerVersion = version }, this, false) { IsDownloaded = true });
                }
            }
        }

        public string ChannelName => ModelObject.ChannelName;

        public string ReleaseName => ModelObject.ReleaseName;

        /// <summary>
        /// The folder releases install under, one folder per release: "{ReleaseName} ({ChannelName})".
        /// </summary>
        public string RootFolder => SparkService.SparkRootFolder;

        public ViewModelCollection<SparkReleaseViewModel> SubscriptionReleases { get; }

        public SparkReleaseViewModel SelectedSubscriptionRelease
        {
            get => selectedSubscriptionRelease;
            set
            {
                selectedSubscriptionRelease = value;
                OnPropertyChanged(nameof(SelectedSubscriptionRelease), false);
            }
        }
    }
}
