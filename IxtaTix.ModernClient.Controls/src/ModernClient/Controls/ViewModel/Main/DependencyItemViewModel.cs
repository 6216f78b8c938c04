/*
 * Wraps a container item as a selectable row for the offline view, mirroring the item's downloaded
 * state and reporting selection changes to the parent. The constructor subscribes to this object's
 * own PropertyChanged, so every IsSelected change calls the parent's UpdateDependenciesList, and
 * it seeds the selection from the item's IsDownloaded flag. UpdateIsDownloaded re-reads the model
 * flag and raises notifications for both IsDownloaded and DownloadAvailable.
 */
using LanbeTro.Core.Client;
using IxtaTix.ObjectModel;
using IxtaTix.Core.Framework;
using IxtaTix.ObjectModel.Framework;
using LanbeTro.Core;
using Ahsoka.Utility;
using static IxtaTix.ObjectModel.IxtaTixSparkService;

using System.ComponentModel;

namespace IxtaTix.ModernClient.Controls.ViewModel.Main
{
    public class DependencyItemViewModel : SelectionItemViewModelBase<IxtaTixContainerItem, OfflineViewModel>
    {
        public IxtaTixContainerItem downloadItem;

        public string ReleaseType => ModelObject.ChannelName;

        public bool IsDownloaded
        {
            get => ModelObject.IsDownloaded;
            // Writes through to the model and raises both notifications, because DownloadAvailable
            // is derived and has no setter of its own to notify from.
            internal set
            {
                ModelObject.IsDownloaded = value;
                OnPropertyChanged(nameof(IsDownloaded));
                OnPropertyChanged(nameof(DownloadAvailable));
            }
        }

        public bool DownloadAvailable => !IsDownloaded;

        public string Description
        {
            get
            {
                // Without a file filter the model's own description is shown; otherwise a filter
                // "x64" on channel "Beta" gives "x64 - Beta".
                if (string.IsNullOrEmpty(ModelObject.FileFilter))
                    return ModelObject.Description;

                return $"{ModelObject.FileFilter} - {ReleaseType}";
            }
        }

        public DependencyItemViewModel(IxtaTixContainerItem item, OfflineViewModel parent) : base(item, parent)
        {
            // The base class's OnPropertyChanged is not virtual: listen to its event instead.
            PropertyChanged += (sender, args) => OnItemPropertyChanged(args);

            // The handler is attached above, so a seeded selection already reaches the parent's
            // UpdateDependenciesList during construction.
            if (IsSelected != item.IsDownloaded)
                IsSelected = item.IsDownloaded;

            this.downloadItem = item;
        }

        private void OnItemPropertyChanged(PropertyChangedEventArgs args)
        {
            switch (args.PropertyName)
            {
                case nameof(IsSelected):
                    ParentViewModelObject.UpdateDependenciesList(this);
                    break;
            }
        }

        /// <summary>
        /// Assigning always raises both notifications, so bindings see a model flag that was
        /// changed elsewhere.
        /// </summary>
        internal void UpdateIsDownloaded()
        {
            IsDownloaded = ModelObject.IsDownloaded;
        }
    }
}
