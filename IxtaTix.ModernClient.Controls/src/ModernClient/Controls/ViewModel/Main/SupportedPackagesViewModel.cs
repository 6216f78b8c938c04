/*
 * Backs one package type's panel: it shows the working package file, its shortened path and
 * availability, and runs generate, load, save-as, open-folder and delete actions on it. Generate
 * and Load each create a BackgroundWorker through BackgroundProcessManager, attach work, progress
 * and completion handlers, and start it. Pressing the same command again while IsGenerating is
 * true cancels it instead. IsGenerating also disables the parent's UI. The file-derived properties
 * are recomputed on every read, so RefreshItems must be called after any file change to make
 * bindings see the new values. State is shared with ConfigurationService.CurrentConfiguration and
 * with the parent's StatusText, CanCancel and NotifyConduitOnCancel.
 */
using LanbeTro.Core;
using Ahsoka.Utility;
using IxtaTix.Core.Framework;
using IxtaTix.Core.NextGenPackage;
using IxtaTix.ModernClient.Controls;
using IxtaTix.ObjectModel;
using IxtaTix.ObjectModel.Framework;
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace IxtaTix.ModernClient.Controls.ViewModel.Main
{
    public class SupportedPackagesViewModel : LanbeTro.Core.ViewModelBase<IxtaTixPackageTypes, FirmwareGenerationViewModel>
    {
        /// <summary>
        /// The background worker to perform the operations.
        /// </summary>
        private BackgroundWorker worker;
        /// <summary>
        /// Backing value for IsGenerating; true while a generate or load run is in progress.
        /// </summary>
        private bool isRunning = false;
        public string TitleText
        {
            get
            {
                // The title is built from the package type's description, for example "Create " +
                // description + " Package".
                return "Create " + this.ModelObject.GetDescription() + " Package";
            }
        }
        public Visibility IsLoadAvailable
        {
            get
            {
                /// If this is a binary or unencrypted raw file, hide the load button.
                /// 
                if (this.ModelObject == IxtaTixPackageTypes.Binary || this.ModelObject == IxtaTixPackageTypes.BinaryUnencrypted || this.ModelObject == IxtaTixPackageTypes.BootLoader)
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }
        public Visibility IsDiffLoadAvailable
        {
            get
            {
                // The diff-load button is hidden for Binary and BootConfigUpdate packages.
                if (this.ModelObject == IxtaTixPackageTypes.Binary || this.ModelObject == IxtaTixPackageTypes.BootConfigUpdate)
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }
        public bool IsLoadEnabled
        {
            get
            {
                // Requires both an existing package file and a connected conduit. Bindings only
                // see this value change when RefreshItems raises its notification.
                return this.IsFileAvailable && ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit.HardwareConnected;
            }
        }
        public bool IsFileAvailable
        {
            get
            {
                // When PackagePath returns the "(No Package File Available)" text, no file by that
                // relative name is expected to exist, so this reads as false.
                return File.Exists(this.PackagePath);
            }
        }
        public bool IsGenerating
        {
            get
            {
                return this.isRunning;
            }
            set
            {
                // The parent's UI is disabled for the whole run and re-enabled when this is set
                // back to false.
                base.ParentViewModelObject.UIEnabled = !value;

                this.isRunning = value;
                this.OnPropertyChanged("IsGenerating", true);
            }
        }
        public string PackagePath
        {
            get
            {
                if (ConfigurationService.CurrentConfiguration == null)
                {
                    // With no current configuration, this fixed path is returned instead of asking
                    // the hardware definition.
                    return @"c:\test.pv1";
                }
                string fileName = ConfigurationService.CurrentConfiguration.HardwareDefinition.GetInstallWorkingFilePath(this.ModelObject);
                // A zero-length file is treated as missing, so an empty leftover file does not
                // enable load, save or delete.
                if (File.Exists(fileName) && new FileInfo(fileName).Length > 0)
                {
                    return fileName;
                }
                return "(No Package File Available)";
            }
        }
        public string PackageShortPath
        {
            get
            {
                if (ConfigurationService.CurrentConfiguration == null)
                {
                    return @"c:\test.pv1";
                }
                // Paths longer than 44 characters keep their first 22 and last 22 characters
                // around "..."; for example, a 60-character path becomes 22 + 3 + 22 = 47
                // characters.
                int maxLength = 44;
                if (this.PackagePath.Length > maxLength)
                {
                    return this.PackagePath.Substring(0, maxLength / 2) + "..." + this.PackagePath.Substring(this.PackagePath.Length - maxLength / 2, maxLength / 2);
                }
                return this.PackagePath;
            }
        }
        public SupportedPackagesViewModel(IxtaTixPackageTypes type, FirmwareGenerationViewModel parent)
            : base(type, parent)
        {
        }
        /// <summary>
        /// The properties notified here are computed from the file system on each read, so this is
        /// the only way bindings learn that they changed.
        /// </summary>
        public void RefreshItems()
        {
            this.OnPropertyChanged("IsFileAvailable", true);
            
            this.OnPropertyChanged("PackageShortPath", true);
            this.OnPropertyChanged("PackagePath", true);
            this.OnPropertyChanged("IsLoadEnabled", true);
        }

        public ICommand GenerateCommand
        {
            get
            {
                return new ViewModelDelegateCommand(() =>
                {
                    /// If the process is already running, use this method to cancel it.
                    /// 
                    if (IsGenerating == false)
                    {
                        this.IsGenerating = true;

                        // A new worker is created for every run, so the handlers below are
                        // attached to a fresh instance and never pile up from earlier runs.
                        this.worker = BackgroundProcessManager.CreateProcess();
                        this.ParentViewModelObject.CanCancel = Visibility.Visible;
                        this.worker.DoWork += (sender, e) =>
                        {
                            // Generation holds ConfigurationService.SyncRoot for its whole
                            // duration, serializing it with any other code that locks the same
                            // object.
                            lock (ConfigurationService.SyncRoot)
                            {
                                try
                                {
                                    // A null client service or a failed ValidateConfig stops the
                                    // run. In every failure path, a non-null e.Result carries the
                                    // message shown on completion.
                                    if (ConfigurationService.CurrentClientService != null && ConfigurationService.CurrentClientService.ValidateConfig(null))
                                    {
                                        /// Create the install files.
                                        /// 

                                        if (ConfigurationService.CurrentConfiguration.HardwareDefinition.PrepareInstallFiles(this.ModelObject))
                                        {
                                            /// Create the install package.
                                            /// 

                                            ConfigurationService.CurrentConfiguration.HardwareDefinition.CreateInstallPackage(this.ModelObject);
                                        }
                                        else
                                        {
                                            e.Result = "Install file preparation failed.";
                                        }
                                    }
                                    else
                                    {
                                        e.Result = "Generation Resulted in Validation Errors and can not continue.   View the console for details and correct any errors.";
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // An exception thrown while cancellation is pending leaves
                                    // e.Result unset, so a cancelled run produces no error text.
                                    if (!this.worker.CancellationPending)
                                    {
                                        // An exception with an empty message still gets a generic
                                        // failure text.
                                        e.Result = string.IsNullOrEmpty(ex.Message) ? "Firmware Generation Failed." : ex.Message;
                                    }
                                }
                            }
                        };
                        this.worker.ProgressChanged += (sender, e) =>
                        {
                            try
                            {
                                if (e.UserState != null)
                                {
                                    // The percentage is appended only when the text does not
                                    // already contain the number. For example, "Writing" at 40
                                    // becomes "Writing 40%", while "Writing 40%" is shown
                                    // unchanged. The check is textual, so "Block 140" at 40 also
                                    // counts as containing it.
                                    if (e.UserState.ToString().Contains(e.ProgressPercentage.ToString()))
                                    {
                                        this.ParentViewModelObject.StatusText = e.UserState.ToString();
                                    }
                                    else
                                    {
                                        this.ParentViewModelObject.StatusText = e.UserState.ToString() + " " + e.ProgressPercentage.ToString() + "%";
                                    }
                                }
                            }
                            catch { }
                        };
                        this.worker.RunWorkerCompleted += (sender, e) =>
                        {
                            try
                            {
                                this.ParentViewModelObject.StatusText = "";
                                // IsGenerating is cleared and the file properties are refreshed
                                // before any message box, so the panel reflects the new package
                                // file even on error.
                                this.IsGenerating = false;
                                this.RefreshItems();

                                // Messages are shown only for runs that were not cancelled. A
                                // failure text in e.Result and an exception in e.Error are
                                // reported by separate message boxes.
                                if (!e.Cancelled)
                                {
                                    if (e.Result != null)
                                    {
                                        MessageBox.Show(string.Format("An error occurred trying to generate this configuration.{0}{1}", Environment.NewLine, e.Result), "Generate Error");
                                    }
                                    if (e.Error != null)
                                    {
                                        MessageBox.Show("An error occurred trying to generate this configuration." + Environment.NewLine + e.Error.Message, "Generate Error");
                                    }
                                }
                            }
                            catch { }
                        };

                        // All three handlers are attached before this call, so they are in place
                        // when the work starts.
                        BackgroundProcessManager.RunInBackground();

                    }
                    else
                    {
                        /// If the process is already running, use this method to cancel it.
                        /// 

                        try
                        {
                            // The cancel branch clears the status and re-enables the parent UI
                            // right away, then asks the manager to abort the process.
                            this.ParentViewModelObject.StatusText = "";
                            this.IsGenerating = false;
                            BackgroundProcessManager.AbortProcess();
                        }
                        catch { }
                    }
                });
            }
        }

        public ICommand SaveAsCommand
        {
            get
            {
                return new ViewModelDelegateCommand(() =>
                {

                    /// Open the save file dialog window.
                    /// 

                    Microsoft.Win32.SaveFileDialog sfd = new Microsoft.Win32.SaveFileDialog();
                    sfd.FileName = "Document";
                    if (Directory.Exists(SettingsManager.SelectedPath))
                    {
                        sfd.InitialDirectory = SettingsManager.SelectedPath;
                    }
                    // The suggested name comes from the current package file, and its extension
                    // decides which branch below sets up the filters.
                    sfd.FileName = Path.GetFileName(this.PackagePath);
                    if (sfd.FileName.EndsWith(PackageType.Application.GetFileExtension()))
                    {
                        if (!string.IsNullOrEmpty(ConfigurationService.CurrentConfiguration.ConfigurationTitle))
                        {
                            // When the configuration has a title, it replaces the file name and
                            // keeps the application extension.
                            sfd.FileName = ConfigurationService.CurrentConfiguration.ConfigurationTitle + PackageType.Application.GetFileExtension();
                        }

                        sfd.DefaultExt = PackageType.Application.GetFileExtension(false);
                        sfd.Filter = "Dortabex Controls Package File|*" + PackageType.Application.GetFileExtension();

                        // Only when IsAllInstallation is set does the dialog offer the
                        // .sparkUpload export filter.
                        if (ConfigurationService.IsAllInstallation)
                        {
                            sfd.Filter += "|Spark Upload File|*.sparkUpload";
                        }

                    }
                    else if (sfd.FileName.EndsWith(PackageType.Binary.GetFileExtension()) || sfd.FileName.EndsWith(PackageType.BinaryUnencrypted.GetFileExtension()))
                    {
                        if (!string.IsNullOrEmpty(ConfigurationService.CurrentConfiguration.ConfigurationTitle))
                        {
                            sfd.FileName = ConfigurationService.CurrentConfiguration.ConfigurationTitle + PackageType.BinaryUnencrypted.GetFileExtension();
                        }
                        // The name is forced to the unencrypted extension even when the working
                        // file has the Binary extension; for example, a name ending in the Binary
                        // extension is renamed to the BinaryUnencrypted one.
                        sfd.FileName = Path.ChangeExtension(sfd.FileName, PackageType.BinaryUnencrypted.GetFileExtension());
						sfd.DefaultExt = PackageType.BinaryUnencrypted.GetFileExtension(false);
                        sfd.Filter = "Dortabex Controls Package File|*" + PackageType.BinaryUnencrypted.GetFileExtension();

                        if (ConfigurationService.IsAllInstallation)
                        {
                            sfd.Filter += "|Dortabex Controls Unencrypted File|*" + PackageType.Binary.GetFileExtension();
                            sfd.Filter += "|Spark Upload File|*.sparkUpload";
                        }
                    }
                    else
                    {
                        // Raw and bootloader files get no default extension and a filter that
                        // accepts any file.
                        sfd.DefaultExt = "";
                        sfd.Filter = "Dortabex Controls Raw and Bootloader Files|*.*";
                    }

                    bool? result = sfd.ShowDialog();
                    if (result == true)
                    {
                        /// Save the last used path.
                        /// 
                        SettingsManager.SelectedPath = Path.GetDirectoryName(sfd.FileName);

                        // The extension check is case-insensitive. An upload export needs a
                        // non-blank container name and version, otherwise the save is abandoned
                        // with a message.
                        if (sfd.FileName.ToLowerInvariant().EndsWith("sparkupload"))
                        {
                            if (string.IsNullOrEmpty(ConfigurationService.CurrentConfiguration.SparkContainerName?.ToLowerInvariant().Trim())
                                || string.IsNullOrEmpty(ConfigurationService.CurrentConfiguration.SparkContainerVersion?.ToLowerInvariant().Trim()))
                            {
                                MessageBox.Show("In order to export a Spark Upload Package, you must enter a Spark Channel and Version.", "Missing Information");
                                return;
                            }
                        }

                        /// Save the selected file to a user specified path.

                        ConfigurationService.CurrentConfiguration.HardwareDefinition.SavePackageFile(this.ModelObject, sfd.FileName, false);
                    }
                });
            }
        }
        public ICommand LoadCommand
        {
            get
            {
                return new ViewModelDelegateCommand(() =>
                {
                    /// If the process is already running, use this method to cancel it.
                    /// 
                    if (IsGenerating == false)
                    {
                        // Set only for load runs; both the completion handler and the cancel
                        // branch clear it again.
                        ParentViewModelObject.NotifyConduitOnCancel = true;
                        this.IsGenerating = true;

                        /// Check if the user holds the SHIFT key to load an alternative file.
                        /// 
                        string overridePath = string.Empty;
                        // Equality with ModifierKeys.Shift means only Shift on its own counts; for
                        // example, Ctrl+Shift loads the normal package.
                        if (Keyboard.Modifiers == ModifierKeys.Shift)
                        {
                            /// Bring up a file dialog.
                            /// 
                            Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog();
                            dialog.FileName = Path.GetFileName(this.PackagePath);
                            dialog.Multiselect = false;

                            /// Setup the dialog options based on the same package path.
                            /// 
                            
                            string appDescription = PackageType.Application.GetFileDescription();
                            string appExtension = PackageType.Application.GetFileExtension();
                            string binDescription = PackageType.BinaryUnencrypted.GetFileDescription();
                            string binExtension = PackageType.BinaryUnencrypted.GetFileExtension();

                            // A null extension becomes "", and EndsWith("") is true, so a null
                            // application extension always selects this branch.
                            if (dialog.FileName.EndsWith(appExtension ?? ""))
                            {
                                dialog.DefaultExt = appExtension ?? "";
                                dialog.Filter = appDescription + "|*" + appExtension ;
                            }
                            else if (dialog.FileName.EndsWith(binExtension ?? "") || dialog.FileName.EndsWith(PackageType.Binary.GetFileExtension() ?? ""))
                            {
                                // A name with the Binary extension is suggested with the
                                // unencrypted extension instead, matching the filter set on the
                                // next lines.
                                dialog.FileName = dialog.FileName.Replace(PackageType.Binary.GetFileExtension() ?? "", PackageType.BinaryUnencrypted.GetFileExtension() ?? "");
                                dialog.DefaultExt = binExtension ?? "";
                                dialog.Filter = binDescription + "|*" + binExtension;
                            }
                            else
                            {
                                dialog.DefaultExt = "";
                                dialog.Filter = "Dortabex Controls Raw and Bootloader Files|*.";
                            }

                            /// Set the result back into the override path for the loader to read in the BackgroundProcess.
                            /// 
                            var result = dialog.ShowDialog();
                            // overridePath is set only when the dialog returns OK for an existing
                            // file. Cancelling the dialog falls through to loading the normal
                            // package, and IsGenerating is already true at this point.
                            if (result == true && File.Exists(dialog.FileName))
                            {
                                overridePath = dialog.FileName;
                            }
                        }

                        this.worker = BackgroundProcessManager.CreateProcess();
                        this.ParentViewModelObject.CanCancel = Visibility.Visible;
                        this.worker.DoWork += (sender, e) =>
                        {
                            // An empty overridePath means the stored package for this type is
                            // loaded instead of the chosen file.
                            if (overridePath != string.Empty)
                            {
                                // The chosen file is opened with FileMode.Open and the stream is
                                // disposed as soon as LoadInstall returns.
                                using (FileStream fs = new FileStream(overridePath, FileMode.Open))
                                {
                                    ConfigurationService.CurrentConfiguration.HardwareDefinition.LoadInstall(fs);
                                }
                            }
                            else
                            {
                                ConfigurationService.CurrentConfiguration.HardwareDefinition.LoadInstallPackage(this.ModelObject);
                            }
                        };
                        this.worker.ProgressChanged += (sender, e) =>
                        {
                            if (e.UserState != null)
                            {
                                // Unlike generation, load progress always appends the percentage
                                // to the status text.
                                this.ParentViewModelObject.StatusText = e.UserState.ToString() + " " + e.ProgressPercentage.ToString() + "%";
                            }
                        };
                        this.worker.RunWorkerCompleted += (sender, e) =>
                        {
                            this.ParentViewModelObject.StatusText = "";
                            this.IsGenerating = false;
                            this.ParentViewModelObject.NotifyConduitOnCancel = false;

                            this.RefreshItems();

                            // Only exceptions from the load are reported; the load work never sets
                            // e.Result.
                            if (e.Error != null)
                            {
                                MessageBox.Show("An error occured trying to load this configuration to the target. \r\n " + e.Error.Message, "Load Package Error");
                            }
                        };

                        BackgroundProcessManager.RunInBackground();

                    }
                    else
                    {
                        /// If the process is already running, use this method to cancel it.
                        /// 

                        this.ParentViewModelObject.StatusText = "";
                        this.IsGenerating = false;
                        this.ParentViewModelObject.NotifyConduitOnCancel = false;
                        BackgroundProcessManager.AbortProcess();
                    }
                });
            }
        }
        public ICommand OpenLinkCommand
        {
            get
            {
                return new ViewModelDelegateCommand(() =>
                {
                    // Opens the folder that holds the package file through the shell.
                    System.Diagnostics.Process.Start(Path.GetDirectoryName(this.PackagePath));
                });
            }
        }
        public ICommand DeleteCommand
        {
            get
            {
                return new ViewModelDelegateCommand(() =>
                {
                    try
                    {
                        // RefreshItems below runs whether or not the delete succeeded, so the
                        // panel matches what is now on disk.
                        File.Delete(this.PackagePath);
                    }
                    catch (Exception)
                    {
                        MessageBox.Show("An error occured trying to delete this configuration", "Delete Error");
                    }
                    this.RefreshItems();
                });

            }
        }
    }
}
