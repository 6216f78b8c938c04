/*
 * Lists the file names at one device location and keeps a name-filtered copy for display; it can
 * save a listed file to a local path or delete it on the device. allFiles holds the full sorted
 * list and Files only the names matching the filter, so ApplyFilter must run after every change to
 * either. The list is fetched again when the connection comes up, when the tab becomes visible
 * while connected, when Location changes while connected, and after each delete. Every request
 * sends a message handler through the parent's ProtoConduit and reads its receipt right after
 * SendProtoMessage returns.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using IxtaTix.Core.ProtoConduit;
using IxtaTix.ObjectModel;
using LanbeTro.Core;
using Microsoft.Win32;

namespace IxtaTix.ModernClient.Controls.ViewModel.RemoteDiagnostics
{
    /// <summary>
    /// The Files tab: the names of the files at one device location (GetFileList), filtered by name;
    /// DownloadFile saves the selected file (GetFile) to a chosen path, DeleteFile removes it (SetFile
    /// with DeleteFile) and lists the location again.
    /// </summary>
    public class FileViewerViewModel : ViewModelBase<ConfigurationRoot, RemoteDiagnosticsViewModel>
    {
        /// <summary>
        /// The full list from the last fetch, sorted with the default string comparer; Files is
        /// always rebuilt from it rather than edited directly.
        /// </summary>
        private readonly List<string> allFiles = new List<string>();
        /// <summary>
        /// Used by every request until Location is set, including any fetch the connection starts.
        /// </summary>
        private FileLocation location = FileLocation.eScriptFolder;
        /// <summary>
        /// Never null, because the setter turns null into an empty string; an empty filter matches
        /// every name.
        /// </summary>
        private string fileNameFilter = string.Empty;
        private bool visible;
        private bool isConnected;

        /// <summary>
        /// The base gets no model object; only the parent view model is used, for its ProtoConduit.
        /// </summary>
        public FileViewerViewModel(RemoteDiagnosticsViewModel remoteDiagnosticsViewModel)
            : base(null, remoteDiagnosticsViewModel)
        {
        }

        public ObservableCollection<string> Files { get; } = new ObservableCollection<string>();

        /// <summary>
        /// Both commands do nothing while this is null.
        /// </summary>
        public string SelectedFile { get; set; }

        public string Status { get; private set; } = string.Empty;

        public FileLocation Location
        {
            get { return location; }
            set
            {
                // The setter reloads even when the value is unchanged; while disconnected it only
                // stores the location for the next fetch.
                location = value;
                OnPropertyChanged("Location", false);
                if (isConnected)
                    LoadFiles();
            }
        }

        public string FileNameFilter
        {
            get { return fileNameFilter; }
            set
            {
                fileNameFilter = value ?? string.Empty;
                // Files is rebuilt before the change is raised, so the view already holds the
                // filtered list when it reacts.
                ApplyFilter();
                OnPropertyChanged("FileNameFilter", false);
            }
        }

        public bool IsVisible
        {
            get { return visible; }
            set
            {
                visible = value;
                // Showing the tab again while connected fetches a fresh list.
                if (visible && isConnected)
                    LoadFiles();
            }
        }

        public bool IsConnected
        {
            get { return isConnected; }
            set
            {
                // The guard keeps a repeated value from fetching again or clearing the list.
                if (isConnected != value)
                {
                    isConnected = value;
                    if (isConnected)
                    {
                        LoadFiles();
                    }
                    else
                    {
                        // On disconnect both lists are emptied so no names from the old connection
                        // stay on screen.
                        allFiles.Clear();
                        ApplyFilter();
                    }
                }
            }
        }

        public ICommand DownloadFile
        {
            get
            {
                // A new command object is built on each get.
                return new ViewModelDelegateCommand(() =>
                {
                    if (SelectedFile == null)
                        return;

                    // The dialog offers the device file name as the default local name.
                    var dialog = new SaveFileDialog { FileName = SelectedFile };
                    if (dialog.ShowDialog() == true)
                    {
                        // SaveFile's return value is not used here; the outcome is shown through
                        // Status.
                        SaveFile(SelectedFile, dialog.FileName);
                    }
                });
            }
        }

        public ICommand DeleteFile
        {
            get
            {
                return new ViewModelDelegateCommand(() =>
                {
                    if (SelectedFile == null)
                        return;

                    if (MessageBox.Show("Delete " + SelectedFile + " from the device?", "Delete File", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        Delete(SelectedFile);
                    }
                });
            }
        }

        /// <summary>Lists the files at <see cref="Location"/>.</summary>
        public void LoadFiles()
        {
            // Clearing first means a failed or missing reply leaves an empty list rather than the
            // previous one.
            allFiles.Clear();

            var handler = new GetFileListMessageHandler();
            handler.SendMessage.Location = location;
            // With no conduit the null-conditional skips the send.
            ParentViewModelObject.ProtoConduit?.SendProtoMessage(handler);

            if (handler.ReceiptMessage != null && handler.ReceiptMessage.Status == MessageStatus.Success)
            {
                allFiles.AddRange(handler.ReceiptMessage.FileNames.OrderBy(x => x));
            }

            ApplyFilter();
        }

        /// <summary>Fetches a device file into the given path; false when the device refuses it.</summary>
        public bool SaveFile(string name, string path)
        {
            var handler = new GetFileMessageHandler();
            handler.SendMessage.Name = name;
            handler.SendMessage.Location = location;
            // The handler writes the received bytes into this stream; the cast below relies on
            // FileData still being this MemoryStream.
            handler.FileData = new MemoryStream();
            ParentViewModelObject.ProtoConduit.SendProtoMessage(handler);

            bool ok = handler.ReceiptMessage != null && handler.ReceiptMessage.Status == MessageStatus.Success;
            if (ok)
            {
                // WriteAllBytes creates the file or overwrites an existing one at that path.
                File.WriteAllBytes(path, ((MemoryStream)handler.FileData).ToArray());
            }

            SetStatus(ok ? "Downloaded " + name : "Download of " + name + " failed");
            return ok;
        }

        /// <summary>Deletes a device file and lists the location again.</summary>
        public bool Delete(string name)
        {
            var handler = new SetFileMessageHandler();
            handler.SendMessage.Name = name;
            handler.SendMessage.Location = location;
            handler.SendMessage.MessageType = SetFileMessageType.DeleteFile;
            handler.FileData = new MemoryStream();
            ParentViewModelObject.ProtoConduit.SendProtoMessage(handler);

            bool ok = handler.ReceiptMessage != null && handler.ReceiptMessage.Status == MessageStatus.Success;
            SetStatus(ok ? "Deleted " + name : "Delete of " + name + " failed");
            // The list is fetched again even when the delete failed, so it shows what the device
            // now holds.
            LoadFiles();
            return ok;
        }

        private void SetStatus(string status)
        {
            Status = status;
            OnPropertyChanged("Status", false);
        }

        private void ApplyFilter()
        {
            Files.Clear();
            // The match is a case-insensitive substring test: filter "CFG" keeps "main.cfg" and
            // "cfg_old.txt".
            foreach (var name in allFiles.Where(x => x.ToLowerInvariant().Contains(fileNameFilter.ToLowerInvariant())))
            {
                Files.Add(name);
            }
        }
    }
}
