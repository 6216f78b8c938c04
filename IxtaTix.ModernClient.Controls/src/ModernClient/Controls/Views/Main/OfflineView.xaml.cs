/*
 * Window for listing offline resources and starting their download: template configurations whose
 * files are missing, hardware definitions, and a single fonts entry. UpdateDependencies rebuilds
 * three key-to-item dictionaries and binds them to the three list views. Each view's
 * SelectionChanged handler keeps a matching download list in step with the user's selection. The
 * download buttons ask for confirmation, build a background process whose completion handler
 * reports success or failure and closes the window, and then start background work. Clearing
 * deletes the local Binaries folder after confirmation and refreshes the lists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using MahApps.Metro.Controls;
using IxtaTix.ModernClient.Controls.ViewModel.Main;
using IxtaTix.ObjectModel;
using IxtaTix.ObjectModel.HardwareDefinitions;

namespace IxtaTix.ModernClient.Controls.Views.Main
{
    /// <summary>
    /// Interaction logic for OfflineView.xaml
    /// </summary>
    public partial class OfflineView : MetroWindow
    {
        public OfflineViewModel ovm;
        /// <summary>
        /// These dictionaries are bound as ItemsSource, so each list item is a KeyValuePair whose
        /// Value is the resource. The selection handlers depend on that shape.
        /// </summary>
        private  Dictionary<string,ConfigurationItem> configList;
        private Dictionary<string, HardwareDefinitionBase> hardwareList;
        private Dictionary<string, object> fontList;

        /// <summary>
        /// Hold the currently selected resources for each list. They start empty and are filled
        /// only by the SelectionChanged handlers.
        /// </summary>
        List<ConfigurationItem> _configDownloadList;
        List<HardwareDefinitionBase> _hardwareDownloadList;
        List<object> _fontDownloadList;


        public Action CloseAction { get; set; }

        public OfflineView()
        {
            this.InitializeComponent();
            // The dictionaries must exist before UpdateDependencies runs, because it calls Clear
            // on them.
            CreateDownloadLists();
            UpdateDependencies();
            this.InitializeComponent();


            // Lets a host supply its own close behaviour. When none is set, the window closes
            // itself after a download completes.
            if (CloseAction == null)
            {
                CloseAction = this.Close;
            }
        }

        private void CreateDownloadLists()
        {
            _configDownloadList=new List<ConfigurationItem>();
            _hardwareDownloadList=new List<HardwareDefinitionBase>();
            _fontDownloadList=new List<object>();

            configList=new Dictionary<string, ConfigurationItem>();
            hardwareList=new Dictionary<string, HardwareDefinitionBase>();
            fontList=new Dictionary<string, object>();
        }

        private void buttonClearDownloaded_Click(object sender, RoutedEventArgs e)
        {
            ClearDownloads();
            UpdateDependencies();
        }

        private void ClearDownloads()
        {
            // The path is relative to the process's current working directory, not the
            // executable's folder, so the location depends on how the application was started.
            var binariesDirectory = Path.Combine(Environment.CurrentDirectory, "Binaries");
            if (Directory.Exists(binariesDirectory))
            {
                if (MessageBox.Show("Remove local dependencies?", "Questionable", MessageBoxButton.YesNo) ==
                    MessageBoxResult.Yes)
                {
                    // The recursive delete removes every file and subfolder. An I/O exception here
                    // propagates out of the click handler.
                    Directory.Delete(binariesDirectory, true);
                    MessageBox.Show("Local dependencies cleared!", "All Gone", MessageBoxButton.OK);
                }
            }
            else
            {
                MessageBox.Show("No local dependencies were found.", "Empty", MessageBoxButton.OK);
            }
        }

        private void updateDependenciesList_Click(object sender, RoutedEventArgs e)
        {
            UpdateDependencies();
        }

        private void UpdateDependencies()
        {
            // The old dictionaries are emptied and then replaced by new ones. Re-assigning
            // ItemsSource below makes each list show the fresh contents.
            configList.Clear();
            hardwareList.Clear();
            fontList.Clear();


            configList = GetConfigList();
            hardwareList = GetHardwareList();
            fontList = GetFontList();

            ConfigListView.ItemsSource = configList;
            HardwareListView.ItemsSource = hardwareList;
            FontListView.ItemsSource = fontList;
        }

        private Dictionary<string, HardwareDefinitionBase> GetHardwareList()
        {
            var d = new Dictionary<string, HardwareDefinitionBase>();

            foreach (var kvp in HardwareDefinitionBase.Definitions)
            {
                // The key is the whole pair's ToString text, which KeyValuePair formats as "[key,
                // value]".
                d.Add(kvp.ToString(), kvp.Value);
            }

            return d;
        }

        private Dictionary<string, ConfigurationItem> GetConfigList()
        {
            var d = new Dictionary<string, ConfigurationItem>();
            foreach (var config in ConfigurationService.ConfigurationTemplateList)
            {
                // Only template configurations whose file is absent on disk are listed. A second
                // entry with the same Name would make Add throw ArgumentException.
                if (config.IsTemplateConfig && !File.Exists(config.FilePath))
                {
                    d.Add(config.Name, config);
                }
            }

            return d;
        }

        private Dictionary<string, object> GetFontList()
        {
            var d = new Dictionary<string, object>();
            // A single placeholder key with a null value. Selecting it puts that pair into
            // _fontDownloadList.
            d.Add("Fonts", null);

            return d;

        }

        private void buttonDownloadSelected_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show("Download selected resources?", "Download", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                // The handlers are attached here, before RunInBackground starts the work.
                var bg=BackgroundProcessManager.CreateProcess();
                bg.DoWork+= (sender2, e2) =>
                {
                };
                bg.ProgressChanged+= (sender2, e2) =>
                {

                };
                // The Error check runs before the Result is read, so a worker that faulted or set no
                // Result reaches the error branch.
                bg.RunWorkerCompleted += (sender2, e2) =>
                {
                    // A cancelled run leaves the window open and shows no message.
                    if (!e2.Cancelled)
                    {
                        if (e2.Error!=null || !(e2.Result is bool) || (bool)e2.Result == false)
                        {
                            // Setting DialogResult is only allowed on a window shown with
                            // ShowDialog, and it closes the window by itself. The error message
                            // box appears after the window has closed.
                            this.DialogResult = false;
                            this.Close();
                            MessageBox.Show("Download error", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                        else
                        {
                            try
                            {
                                MessageBox.Show("All resources downloaded successfully", "Success", MessageBoxButton.OK,
                                    MessageBoxImage.Information);
                                // CloseAction defaults to this.Close. Any exception it throws is
                                // caught below and reported the same way as a failed download.
                                CloseAction();
                            }
                            catch
                            {
                                this.DialogResult = false;
                                this.Close();
                                MessageBox.Show("Download error", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                            }
                        }
                    }
                };

                // The window stays open until the work completes; the completion handler closes it.
                BackgroundProcessManager.RunInBackground(null, false);
            }
        }

        /// <summary>
        /// Same flow as buttonDownloadSelected_Click, differing only in the confirmation text.
        /// </summary>
        private void buttonDownloadAll_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show("Download all missing resources?", "Download", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                var bg = BackgroundProcessManager.CreateProcess();
                bg.DoWork += (sender2, e2) =>
                {
                };
                bg.ProgressChanged += (sender2, e2) =>
                {

                };
                bg.RunWorkerCompleted += (sender2, e2) =>
                {
                    if (!e2.Cancelled)
                    {
                        if (e2.Error != null || !(e2.Result is bool) || (bool)e2.Result == false)
                        {
                            this.DialogResult = false;
                            this.Close();
                            MessageBox.Show("Download error", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                        else
                        {
                            try
                            {
                                MessageBox.Show("All resources downloaded successfully", "Success", MessageBoxButton.OK,
                                    MessageBoxImage.Information);
                                CloseAction();
                            }
                            catch
                            {
                                this.DialogResult = false;
                                this.Close();
                                MessageBox.Show("Download error", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                            }
                        }
                    }
                };

                BackgroundProcessManager.RunInBackground(null, false);
            }
        }

        private void ConfigListView_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Removal is by the resource value. List.Remove drops the first equal instance and
            // does nothing if none is present.
            foreach (KeyValuePair<string, ConfigurationItem> configuration in e.RemovedItems)
            {
                _configDownloadList.Remove(configuration.Value);
            }

            foreach (KeyValuePair<string,ConfigurationItem> configuration in e.AddedItems)
            {
                _configDownloadList.Add(configuration.Value);
            }
        }

        private void HardwareListView_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            foreach (KeyValuePair<string,HardwareDefinitionBase> hardware in e.RemovedItems)
            {
                _hardwareDownloadList.Remove(hardware.Value);
            }

            foreach (KeyValuePair<string,HardwareDefinitionBase> hardware in e.AddedItems)
            {
                _hardwareDownloadList.Add(hardware.Value);
            }
        }

        private void FontListView_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            foreach (KeyValuePair<string,object> font in e.RemovedItems)
            {
                // Unlike the other two handlers, this one stores the whole pair rather than its
                // Value. For the single Fonts entry, the Value is null.
                _fontDownloadList.Remove(font);
            }

            foreach (KeyValuePair<string,object> font in e.AddedItems)
            {
                _fontDownloadList.Add(font);
            }
        }
    }
}
