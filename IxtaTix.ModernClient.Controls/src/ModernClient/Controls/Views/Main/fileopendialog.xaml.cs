/*
 * Code-behind for a dialog that lets the user pick a configuration from one of three tabbed lists
 * (templates, all configurations, recent) or from a file on disk, then closes with a result. On
 * load, each list is bound to a filtered view over a ConfigurationService collection, and all
 * three views share one text filter handler. OK, double-click and browse all set SelectedItem and
 * go through OpenSelectedItem. For a template that still needs downloading, OpenSelectedItem shows
 * a status overlay, runs the download in the background, and closes only when that work completes.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using MahApps.Metro.Controls;
using IxtaTix.ObjectModel;

namespace IxtaTix.ModernClient.Controls.Views.Main
{
    public partial class FileOpenDialog : MetroWindow
    {
        CollectionViewSource templateNamesSource;
        CollectionViewSource recentSource;
        CollectionViewSource browseSource;

        /// <summary>
        /// Read by the caller after the dialog closes; null after Cancel, or when OK is pressed
        /// with nothing selected in the visible list.
        /// </summary>
        public ConfigurationItem SelectedItem { get; set; }
        bool uiEnabled = true;
        /// <summary>
        /// While false, the tabs and buttons are disabled and OnClosing refuses to close the
        /// window.
        /// </summary>
        public bool UIEnabled
        {
            get { return uiEnabled; }
            set
            {
                uiEnabled = value;
                AnimatedTabControl.IsEnabled = value;
                ButtonPanel.IsEnabled = value;
            }
        }

        public bool StatusOverlayVisible
        {
            get { return StatusOverlay.Visibility == Visibility.Visible; }
            // Showing the overlay also disables the UI, and hiding it re-enables the UI, so the
            // two always change together.
            set { StatusOverlay.Visibility = value ? Visibility.Visible : Visibility.Collapsed; UIEnabled = !value; }
        }

        public FileOpenDialog()
        {
            InitializeComponent();
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            Loaded += FileOpenDialog_Loaded;
        }

        /// <summary>
        /// Shared Filter handler for all three views. The text comes from whichever filter box is
        /// visible, which is the one on the active tab. Matching is a case-insensitive substring
        /// test, so "Pump" accepts an item named "main pump 2". An empty filter accepts every item,
        /// and anything that is not a ConfigurationItem is rejected.
        /// </summary>
        void Source_Filter(object sender, FilterEventArgs e)
        {
            e.Accepted = false;

            if (e.Item is ConfigurationItem item)
            {
                var filter = string.Empty;

                // determine the filter being used here
                if (TemplateFilter.IsVisible)
                    filter = TemplateFilter.Text;
                else if (BrowseFilter.IsVisible)
                    filter = BrowseFilter.Text;
                else if (RecentFilter.IsVisible)
                    filter = RecentFilter.Text;

                if (item.Name.ToLowerInvariant().Contains(filter.ToLowerInvariant()) || filter == string.Empty)
                {
                    e.Accepted = true;
                }
            }
        }

        /// <summary>
        /// Refreshes only the view whose filter box has keyboard focus, which is the box being
        /// typed into.
        /// </summary>
        void SouceFilter_TextChanged(object sender, TextChangedEventArgs e)
        {
            // determine the filter being used here
            if (TemplateFilter.IsFocused)
            {
                templateNamesSource.View.Refresh();
            }
            else if (BrowseFilter.IsFocused)
            {
                browseSource.View.Refresh();
            }
            else if (RecentFilter.IsFocused)
            {
                recentSource.View.Refresh();
            }
        }

        /// <summary>
        /// The views are built here rather than in the constructor, and all three use
        /// Source_Filter.
        /// </summary>
        private void FileOpenDialog_Loaded(object sender, RoutedEventArgs e)
        {
            templateNamesSource = new CollectionViewSource();
            templateNamesSource.Source = ConfigurationService.ConfigurationTemplateList;
            templateNamesSource.Filter += Source_Filter;
            this.TemplateList.ItemsSource = templateNamesSource.View;

            browseSource = new CollectionViewSource();
            browseSource.Source = ConfigurationService.ConfigurationList;
            browseSource.Filter += Source_Filter;
            this.BrowseList.ItemsSource = browseSource.View;

            recentSource = new CollectionViewSource();
            recentSource.Source = ConfigurationService.ConfigurationRecentList;
            recentSource.Filter += Source_Filter;
            this.RecentList.ItemsSource = recentSource.View;

            // Starts each list on its first entry so OK has something to open without a click;
            // with an empty list nothing is selected.
            this.TemplateList.SelectedIndex = 0;
            this.BrowseList.SelectedIndex = 0;
            this.RecentList.SelectedIndex = 0;

            // Restores the tab the user last confirmed with OK, saved in buttonOK_Click.
            this.AnimatedTabControl.SelectedIndex = Properties.Settings.Default.OpenConfigTabIndex;
        }

        /// <summary>
        /// Picks the selection from the list on the visible tab; returns null if that list has no
        /// selected item.
        /// </summary>
        ConfigurationItem GetSelectedConfiguration()
        {
            ConfigurationItem item = null;

            // figure out which list the item is in
            if (this.TemplateFilter.IsVisible && this.TemplateList.SelectedItem != null)
                item = this.TemplateList.SelectedItem as ConfigurationItem;
            else if (this.BrowseFilter.IsVisible && this.BrowseList.SelectedItem != null)
                item = this.BrowseList.SelectedItem as ConfigurationItem;
            else if (this.RecentFilter.IsVisible && this.RecentList.SelectedItem != null)
                item = this.RecentList.SelectedItem as ConfigurationItem;

            return item;
        }

        private void buttonOK_Click(object sender1, RoutedEventArgs e1)
        {
            // The tab index is saved before opening, so it is kept even when a later download
            // fails.
            Properties.Settings.Default.OpenConfigTabIndex = this.AnimatedTabControl.SelectedIndex;
            Properties.Settings.Default.Save();
            SelectedItem = GetSelectedConfiguration();

            // finish and close
            this.OpenSelectedItem();
        }

        /// <summary>
        /// Does nothing when SelectedItem is null, so the dialog stays open. Items that are not
        /// templates, or templates already downloaded, close at once with DialogResult true.
        /// </summary>
        void OpenSelectedItem()
        {
            if (SelectedItem == null)
            {
                return;
            }

            if (SelectedItem.IsTemplateConfig && IxtaTixSparkService.TemplateNeedsDownload(SelectedItem.Name))
            {
                this.StatusText.Content = "";
                this.StatusOverlayVisible = true;

                var bw = BackgroundProcessManager.CreateProcess();
                // Checks again whether a download is needed; if none is needed, the result stays
                // true.
                bw.DoWork += (sender, e) =>
                {
                    var success = true;
                    if (SelectedItem.IsTemplateConfig && IxtaTixSparkService.TemplateNeedsDownload(SelectedItem.Name))
                    {
                        // if this is a template config AND it needs a download, do so
                        success &= IxtaTixSparkService.DownloadTemplateConfig(SelectedItem);
                    }

                    e.Result = success;
                };

                bw.ProgressChanged += (sender, e) =>
                {
                    // Progress text is best-effort: any exception while updating the label is
                    // swallowed.
                    try
                    {
                        if (e.UserState != null)
                        {
                            this.StatusText.Content = e.UserState.ToString() + " " + e.ProgressPercentage.ToString() + "%";
                        }
                    }
                    catch
                    { }
                };

                bw.RunWorkerCompleted += (sender, e) =>
                {
                    // Hiding the overlay first re-enables the UI, which OnClosing needs before the
                    // Close calls below can succeed.
                    this.StatusOverlayVisible = false;
                    this.StatusText.Content = "";

                    // After a cancel the overlay is gone and the dialog stays open, so the user
                    // can choose again.
                    if (!e.Cancelled)
                    {
                        // Error is tested first, so Result is not read when the work threw.
                        if (e.Error != null || (bool)e.Result == false)
                        {
                            this.DialogResult = false;
                            this.Close();

                            MessageBox.Show("Download error", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                            return;
                        }
                        else
                        {
                            this.DialogResult = true;
                            this.Close();
                        }
                    }
                };

                // The handlers above are attached to the process from CreateProcess; the work is
                // then started through BackgroundProcessManager.
                BackgroundProcessManager.RunInBackground(null, false);
            }
            else
            {
                // no reason to do a download at this point
                // finish and close
                DialogResult = true;
                Close();
            }
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            SelectedItem = null;
            DialogResult = false;
            Close();
        }

        /// <summary>
        /// Removes the selected recent entry, then rebinds the list so it shows the updated recent
        /// collection.
        /// </summary>
        private void buttonItemClear_Click(object sender, RoutedEventArgs e)
        {
            var item = GetSelectedConfiguration();

            ConfigurationService.ClearRecentItem(item);
            recentSource.Source = ConfigurationService.ConfigurationRecentList;
            this.RecentList.ItemsSource = recentSource.View;
        }

        private void List_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // make sure it is really a ListBoxItem and not just some other control within the list
            System.Windows.DependencyObject obj = e.OriginalSource as System.Windows.DependencyObject;
            // Climbs the visual tree from the clicked element. A double-click on a scrollbar or on
            // empty space never reaches a ListBoxItem and does nothing.
            while (obj != null && obj.GetType() != typeof(System.Windows.Controls.ListBoxItem))
                obj = System.Windows.Media.VisualTreeHelper.GetParent(obj);

            if (obj != null)
                buttonOK_Click(sender, e);
        }

        private void buttonClear_Click(object sender, RoutedEventArgs e)
        {
            ConfigurationService.ClearRecentItems();
            recentSource.Source = ConfigurationService.ConfigurationRecentList;
            this.RecentList.ItemsSource = recentSource.View;
        }

        private void buttonBrowse_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
            openFileDialog.Multiselect = false;
            openFileDialog.DefaultExt = "pvproject";
            openFileDialog.Filter = "IxtaTix Files(*.pvproject, *.zaldarenConfig)|*.pvproject;*.zaldarenConfig|Projects(*.pvproject)|*.pvproject|Config Files(*.zaldarenConfig)|*.zaldarenConfig";

            var openResult = openFileDialog.ShowDialog();
            if (openResult == true)
            {
                // Builds an item from the chosen file, for example "plant.pvproject" gets the name
                // "plant". It is never a template, so OpenSelectedItem closes without a download.
                SelectedItem = new ConfigurationItem() { Name = System.IO.Path.GetFileNameWithoutExtension(openFileDialog.FileName), Path = openFileDialog.FileName, IsTemplateConfig = false };

                OpenSelectedItem();
            }
        }

        private void ListSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only the first newly selected item is used. Its details go to the info panel that
            // belongs to the list that raised the event.
            if (e.AddedItems.Count > 0)
            {
                var config = ConfigurationService.GetConfigurationInfo(e.AddedItems[0] as ConfigurationItem);
                if (TemplateList == sender)
                    this.TemplateInfo.Content = config;
                else if (BrowseList == sender)
                    this.BrowseInfo.Content = config;
                else if (RecentList == sender)
                    this.RecentInfo.Content = config;
            }

        }

        private void TabControlSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The clear buttons show only on the first tab. Hidden keeps their layout space when
            // they are not shown.
            ClearOneSelectionButton.Visibility = ClearSelectionButton.Visibility = this.AnimatedTabControl.SelectedIndex == 0 ? Visibility.Visible : Visibility.Hidden;
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);
            // Blocks every close, including the title-bar button, while the overlay is up.
            if (UIEnabled == false)
            {
                MessageBox.Show("Please wait for current process to complete", "Busy", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                e.Cancel = true;
                return;
            }
        }

        /// <summary>
        /// Aborts the background download; completion then reports Cancelled and the dialog stays
        /// open.
        /// </summary>
        private void buttonCancelProcess_Click(object sender, RoutedEventArgs e)
        {
            BackgroundProcessManager.AbortProcess();
        }
    }
}
