/*
 * Fetches downloadable firmware and template items from IxtaTixSparkService, wraps each one in a
 * DependencyItemViewModel, and keeps a separate sorted download list built from the items the user
 * has selected. The constructor fills the Firmware and Templates lists. UpdateDependenciesList
 * then adds a given item to Dependencies or removes it, and the commands act on that list.
 * Downloading runs off the UI thread and reports progress through StatusText. UIEnabled is false
 * while a download runs, which also shows the status area through StatusVisible. The refresh,
 * download and clear commands all end by rebuilding both lists and emptying Dependencies, so the
 * download list never points at item view models that have been replaced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LanbeTro.Core;

namespace IxtaTix.ModernClient.Controls.ViewModel.Main
{
	using LanbeTro.Core.Client;
	using LanbeTro.Core.Framework;
	using ObjectModel;
	using ObjectModel.Framework;
	using System.IO;
	using System.Windows;
	using System.Windows.Input;

	public class OfflineViewModel : ViewModelBase<object, object>
	{
		string statusText;
		ViewModelCollection<DependencyItemViewModel> dependencyItems;
		ViewModelCollection<DependencyItemViewModel> templates;
		ViewModelCollection<DependencyItemViewModel> firmware;

		public string StatusText
		{
			get { return this.statusText; }
			set
			{
				this.statusText = value;
				this.OnPropertyChanged("StatusText", true);
			}
		}

		/// <summary>
		/// Derived entirely from UIEnabled: the status area is collapsed while the UI is enabled
		/// and visible while an operation runs.
		/// </summary>
		public Visibility StatusVisible
		{
			get
			{
				if (UIEnabled)
					return Visibility.Collapsed;

				return Visibility.Visible;
			}
		}

		public bool UIEnabled
		{
			set
			{
				uiEnabled = value;
				this.OnPropertyChanged("UIEnabled", true);
				// StatusVisible has no setter of its own, so its change must be raised here;
				// otherwise the status area would not follow UIEnabled.
				this.OnPropertyChanged("StatusVisible", true);
			}
			get
			{
				return uiEnabled;
			}
		}

		public ViewModelCollection<DependencyItemViewModel> Templates
		{
			get
			{
				return this.templates;
			}
			set
			{
				this.templates = value;
				this.OnPropertyChanged("Templates", true);
			}
		}

		public ViewModelCollection<DependencyItemViewModel> Firmware
		{
			get
			{
				return this.firmware;
			}
			set
			{
				this.firmware = value;
				this.OnPropertyChanged("Firmware", true);
			}
		}

		public ViewModelCollection<DependencyItemViewModel> Dependencies
		{
			get
			{
				return this.dependencyItems;
			}
			set
			{
				this.dependencyItems = value;
				this.OnPropertyChanged("Dependencies", true);
			}
		}

		public OfflineViewModel()
			: base(null, null)
		{
			// The collections must exist before the loads below, because LoadFirmwareList and
			// LoadTemplateList call Clear on them.
			this.templates = new ViewModelCollection<DependencyItemViewModel>(this);
			this.dependencyItems = new ViewModelCollection<DependencyItemViewModel>(this);
			this.firmware = new ViewModelCollection<DependencyItemViewModel>(this);

			LoadFirmwareList();
			LoadTemplateList();
		}

		void LoadFirmwareList()
		{
			// Clearing first makes a repeated load replace the items rather than append
			// duplicates; every call creates new item view models from the service's current list.
			Firmware.Clear();

			var list = IxtaTixSparkService.GetFirmwareList();
			foreach (IxtaTixContainerItem item in list)
			{
				firmware.Add(new DependencyItemViewModel(item, this));
			}
		}

		void LoadTemplateList()
		{
			Templates.Clear();

			var list = IxtaTixSparkService.GetTemplateList();
			foreach (IxtaTixContainerItem item in list)
			{
				templates.Add(new DependencyItemViewModel(item, this));
			}
		}

		internal void UpdateDependenciesList(DependencyItemViewModel divm)
		{
			// Entries are matched on ChannelName and FileFilter rather than by reference, so a
			// rebuilt view model for the same item finds the entry that is already in the list.
			var item = Dependencies.FirstOrDefault(x => x.ModelObject.ChannelName == divm.ModelObject.ChannelName
			&& x.ModelObject.FileFilter == divm.ModelObject.FileFilter);

			// An item is kept in the download list only while it is selected and not yet
			// downloaded; matches use channel and file filter, so no pair appears twice.
			if (divm.IsSelected && !divm.IsDownloaded)
			{
				if (item == null)
					this.Dependencies.Add(divm);
			}
			else
			{
				if (item != null)
					this.Dependencies.Remove(item);
			}

			// Sort them
			var sortedList = Dependencies.OrderBy(x => x.ReleaseType).ThenBy(x => x.Description).ToList();
			Dependencies.Clear();
			foreach (DependencyItemViewModel dep in sortedList)
			{
				Dependencies.Add(dep);
			}
		}

		public ICommand RefreshList
		{
			get
			{
				// Each read of this property builds a new command object.
				return new ViewModelDelegateCommand(() =>
				{
					try
					{
						LoadFirmwareList();
						LoadTemplateList();
						// The download list is emptied because the reloads above replaced every
						// item view model it could refer to.
						this.Dependencies.Clear();
					}
					catch (Exception ex)
					{
						MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
					}
				});
			}
		}

		public ICommand DownloadAllCommand
		{
			get
			{
				return new ViewModelDelegateCommand(async () =>
				{
					try
					{
						// These early returns still pass through the finally block, which sets
						// UIEnabled to true; that is harmless because it was never set to false.
						if (Dependencies.Count == 0)
						{
							MessageBox.Show("Nothing selected to download. Select items and try again.",
							"Nothing Selected", MessageBoxButton.OK, MessageBoxImage.Warning);
							return;
						}

						if(MessageBox.Show("Download selected resources?", "Download", MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
						{
							return;
						}

						UIEnabled = false;

						StatusText = "Downloading...";
						// Progress<T> captures the synchronization context at construction, here
						// the UI thread, so progress reports raised during the background download
						// update StatusText on the UI thread.
						var progressInfo = new Progress<IxtaTix.Core.ProtoConduit.ProgressStatusInfo>(progress =>
						{
							StatusText = progress.Description;
						});

						// The download and the per-item state refresh run on the thread pool. The
						// await resumes on the UI context, so the collection changes that follow
						// happen there.
						await Task.Run(() =>
						{
							var success = IxtaTixSparkService.DownloadSelectedDependencies(
							Dependencies.Select(x => x.ModelObject).ToList(), progressInfo);

							foreach (var item in Dependencies)
							{
								// Each selected item re-reads its own downloaded state after the
								// service call.
								item.UpdateIsDownloaded();
							}

							return success;
						});

						this.Dependencies.Clear();

						UIEnabled = true;

						LoadFirmwareList();
						LoadTemplateList();
					}
					catch (Exception ex)
					{
						MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
					}
					finally
					{
						// Runs after success, error or early return, so the UI cannot stay
						// disabled if the download throws.
						UIEnabled = true;
					}
				});
			}
		}


		public ICommand ClearAllCommand
		{
			get
			{
				return new ViewModelDelegateCommand(() =>
				{
					try
					{
						// Answering No returns before the reloads. Both the deletion and the "not
						// found" case continue on to rebuild the lists.
						string binDir = IxtaTixSparkService.BinariesDirectory;
						if (Directory.Exists(binDir))
						{
							if (MessageBox.Show("Remove local dependencies?", "Questionable", MessageBoxButton.YesNo) != MessageBoxResult.Yes)
							{
								return;
							}

							// The whole binaries directory is deleted recursively, including any
							// subfolders.
							Directory.Delete(binDir, true);
							MessageBox.Show("Local dependencies cleared!", "All Gone", MessageBoxButton.OK);
						}
						else
						{
							MessageBox.Show("No local dependencies were found.", "Empty", MessageBoxButton.OK);
						}

						LoadFirmwareList();
						LoadTemplateList();
						this.Dependencies.Clear();
					}
					catch (Exception ex)
					{
						MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
					}
				});
			}
		}

		private bool uiEnabled = true;

		public ICommand CancelAction
		{
			get
			{
				return new ViewModelDelegateCommand(() =>
				{
					// The background process is aborted before the question is shown, whatever the
					// answer. Only Yes sets the service's CancelRequested flag.
					BackgroundProcessManager.AbortProcess();
					if(MessageBox.Show("Cancel downloads?", "Cancel", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
					{
						IxtaTixSparkService.CancelRequested = true;
					}					
				});
			}
		}

		public Action CloseAction { get; set; }
	}
}
