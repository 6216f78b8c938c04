using LanbeTro.Core.Client;
using IxtaTix.Core.Framework;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.IxtaTixSparkService;
using IxtaTix.ObjectModel.Serializer;

using System.ComponentModel;

namespace IxtaTix.ModernClient.Controls.ViewModel.Main
{
    /// <summary>
    /// Selectable row for one download item. Its selection is kept in step with whether the item is
    /// already downloaded.
    /// </summary>
    public class DependencyItemViewModel : SelectionItemViewModelBase<DownloadItem, OfflineViewModel>
    {
        public DownloadItem downloadItem;

        public SparkDependencyReleaseType ReleaseType => ModelObject.ReleaseType;

        public bool IsDownloaded
        {
            get => ModelObject.IsDownloaded;
            internal set
            {
                ModelObject.IsDownloaded = value;
                OnPropertyChanged(nameof(IsDownloaded));
                // DownloadAvailable is derived from IsDownloaded, so bindings need both
                // notifications.
                OnPropertyChanged(nameof(DownloadAvailable));
            }
        }

        public bool DownloadAvailable => !IsDownloaded;

        public string Description
        {
            get
            {
                if (string.IsNullOrEmpty(ModelObject.Filter))
                    return ReleaseType.GetDescription();

                return $"{ModelObject.Filter} - {ReleaseType.GetDescription()}";
            }
        }

        public DependencyItemViewModel(DownloadItem item, OfflineViewModel parent) : base(item, parent)
        {
            // Assigned only on a mismatch, so building a row raises no selection change, and no
            // parent list update, when the two already agree.
            if (IsSelected != item.IsDownloaded)
                IsSelected = item.IsDownloaded;

            this.downloadItem = item;
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs args, bool causeChanges = true)
        {
            base.OnPropertyChanged(args, causeChanges);
            switch (args.PropertyName)
            {
                case nameof(IsSelected):
                    ParentViewModelObject.UpdateDependenciesList(this);
                    break;
            }
        }

        internal void UpdateIsDownloaded()
        {
            // Writes back the model's own value so that change notifications fire after the model
            // was updated elsewhere.
            IsDownloaded = ModelObject.IsDownloaded;
        }
    }
}
