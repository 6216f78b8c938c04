/*
 * View models for a firmware and production-programming screen and for its online provisioning
 * panel. FirmwareGenerationViewModel exposes OTP values (part, serial, MAC bytes, model) and lists
 * of package types and install components. Its main command reads a PTSW archive, stamps those
 * values into it and runs production preparation on a BackgroundWorker while UIEnabled is false.
 * It creates a DisplayProvisioningViewModel as DeviceModel, which holds the upload credentials and
 * uploads a built install package, reporting progress and busy state through the parent's
 * StatusText and UIEnabled. Both subscribe to the static CommunicationConduit.RefreshInfo event to
 * track the connection, so each must be disposed to unsubscribe.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using IxtaTix.ObjectModel;
using IxtaTix.ObjectModel.Framework;
using LanbeTro.Core;
using System.IO;
using IxtaTix.Core.NextGenPackage;
using System.Windows.Threading;

using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ObjectModel.Applications;
using IxtaTix.Core.HardwareDefinitionProto;
using System.ComponentModel;

namespace IxtaTix.ModernClient.Controls.ViewModel.Main
{

    /// <summary>
    /// Busy state is modelled by uiEnabled alone. IsGenerating and StatusVisible are derived from
    /// it, and the UIEnabled setter raises change notifications for all three. Both this class's
    /// commands and the child DeviceModel's upload command toggle it.
    /// </summary>
    public class FirmwareGenerationViewModel : ViewModelBase<ObjectModel.ConfigurationRoot, IxtaTix.ObjectModel.ConfigurationRoot>, IDisposable
    {
        private ViewModelCollection<SupportedPackagesViewModel> packageTypes;
        private ViewModelCollection<SupportedComponentsViewModel> productionInstallComponents;

        private bool connected = false;
        private bool uiEnabled = true;
        /// <summary>
        /// Chooses what CancelAction does. When true, it asks the conduit to cancel its current
        /// message. When false, it aborts the background process. UploadCommand sets it to false
        /// before starting.
        /// </summary>
        private bool notifyConduitOnCancel = false;

        private Visibility canCancel = Visibility.Collapsed;
        private string statusText = "";
        private DisplayProvisioningViewModel deviceModel;


        /// <summary>
        /// Hidden only when a hardware definition is present and lists no M2 firmware target. With
        /// no hardware definition the advanced section stays visible.
        /// </summary>
        public Visibility SupportsAdvanced
        {
            get
            {
                if (this.ModelObject.HardwareDefinition != null)
                {
                    if(this.ModelObject.HardwareDefinition.TargetPackageTypes.Contains(IxtaTixPackageTypes.IxtaTixM2Firmware) == false)
                        return Visibility.Hidden;

                    return Visibility.Visible;
                }

                return Visibility.Visible;
            }
        }

        /// <summary>
        /// Same test as SupportsAdvanced, exposed under a separate name so each can be bound on its
        /// own.
        /// </summary>
        public Visibility SupportsAdvancedM2
        {
            get
            {
                if (this.ModelObject.HardwareDefinition != null)
                {
                    if (this.ModelObject.HardwareDefinition.TargetPackageTypes.Contains(IxtaTixPackageTypes.IxtaTixM2Firmware) == false)
                        return Visibility.Hidden;
                    return Visibility.Visible;
                }

                return Visibility.Visible;
            }
        }

        public Visibility StatusVisible
        {
            get
            {
                if(this.IsGenerating == true)
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }            
        }


        /// <summary>
        /// Always the inverse of uiEnabled. The setter stores nothing, so assigning IsGenerating
        /// has no effect; set UIEnabled instead.
        /// </summary>
        public bool IsGenerating
        {
            get
            {
                return !uiEnabled;                
            }
            set
            {
                
            }
        }

        public bool UIEnabled
        {
            get { return uiEnabled; }
            set
            {
                uiEnabled = value;
                OnPropertyChanged("UIEnabled");
                OnPropertyChanged("IsGenerating");
                OnPropertyChanged("StatusVisible");
            }
        }

        public bool NotifyConduitOnCancel
        {
            get { return notifyConduitOnCancel; }
            set { notifyConduitOnCancel = value; }
        }

        public string StatusText
        {
            get { return statusText; }
            set
            {
                statusText = value;
                OnPropertyChanged("StatusText");
            }
        }

        public Visibility CanCancel
        {
            get { return canCancel; }
            set
            {
                canCancel = value;
                OnPropertyChanged("CanCancel");
            }
        }

        /// <summary>
        /// Backed by the application settings rather than a field. Each set saves the settings at
        /// once, so the value persists across sessions. The same holds for OTPPartNumber and the
        /// six MAC byte properties.
        /// </summary>
        public int OTPSerialNumber
        {
            get
            {
                return IxtaTix.ModernClient.Controls.Properties.Settings.Default.SerialNumber;
            }

            set
            {
                IxtaTix.ModernClient.Controls.Properties.Settings.Default.SerialNumber = value;
                IxtaTix.ModernClient.Controls.Properties.Settings.Default.Save();
                OnPropertyChanged("OTPSerialNumber");
            }
        }

        public int OTPPartNumber
        {
            get
            {
                return IxtaTix.ModernClient.Controls.Properties.Settings.Default.PartNumber;
            }

            set
            {
                IxtaTix.ModernClient.Controls.Properties.Settings.Default.PartNumber = value;
                IxtaTix.ModernClient.Controls.Properties.Settings.Default.Save();
                OnPropertyChanged("OTPPartNumber");
            }
        }


        /// <summary>
        /// Reads and writes the model identifier of the current configuration, not of ModelObject.
        /// The setter also notifies OTPModelNumberHash, so bindings re-read the hash from
        /// OtpSettings.
        /// </summary>
        public string OTPModelNumber
        {
            get
            {
                return ObjectModel.ConfigurationService.CurrentConfiguration.ConfigurationInformation.ModelIdentifier;
            }

            set
            {
                ObjectModel.ConfigurationService.CurrentConfiguration.ConfigurationInformation.ModelIdentifier = value;
                OnPropertyChanged("OTPModelNumber");
                OnPropertyChanged("OTPModelNumberHash");
            }
        }


        public UInt32 OTPModelNumberHash
        {
            get
            {
                return IxtaTix.ObjectModel.HardwareDefinitions.OtpSettings.OtpModelIdentifierHash;
            }
        }

        /// <summary>
        /// Concatenates the six hex strings with byte 6 first, so byte 6 becomes the most
        /// significant. Example: bytes 6..1 of "00","11","22","33","44","55" give "001122334455",
        /// which parses to 0x001122334455. Each field is expected to hold two hex digits; a longer
        /// or shorter entry shifts every later byte. Non-hex text makes Convert throw.
        /// </summary>
        public UInt64 OTPMacBytes
        {
            get
            {
                string macBytes = OTPMacByte6 + OTPMacByte5 + OTPMacByte4 + OTPMacByte3 + OTPMacByte2 + OTPMacByte1;

                return Convert.ToUInt64(macBytes, 16);
            }
        }


        public string OTPMacByte1
        {
            get
            {
                return IxtaTix.ModernClient.Controls.Properties.Settings.Default.MacByte1;
            }

            set
            {
                IxtaTix.ModernClient.Controls.Properties.Settings.Default.MacByte1 = value;
                IxtaTix.ModernClient.Controls.Properties.Settings.Default.Save();
                OnPropertyChanged("OTPMacByte1");
            }
        }

        public string OTPMacByte2
        {
            get
            {
                return IxtaTix.ModernClient.Controls.Properties.Settings.Default.MacByte2;
            }

            set
            {
                IxtaTix.ModernClient.Controls.Properties.Settings.Default.MacByte2 = value;
                IxtaTix.ModernClient.Controls.Properties.Settings.Default.Save();
                OnPropertyChanged("OTPMacByte2");
            }
        }


        public string OTPMacByte3
        {
            get
            {
                return IxtaTix.ModernClient.Controls.Properties.Settings.Default.MacByte3;
            }

            set
            {
                IxtaTix.ModernClient.Controls.Properties.Settings.Default.MacByte3 = value;
                IxtaTix.ModernClient.Controls.Properties.Settings.Default.Save();
                OnPropertyChanged("OTPMacByte3");
            }
        }

        public string OTPMacByte4
        {
            get
            {
                return IxtaTix.ModernClient.Controls.Properties.Settings.Default.MacByte4;
            }

            set
            {
                IxtaTix.ModernClient.Controls.Properties.Settings.Default.MacByte4 = value;
                IxtaTix.ModernClient.Controls.Properties.Settings.Default.Save();
                OnPropertyChanged("OTPMacByte4");
            }
        }

        public string OTPMacByte5
        {
            get
            {
                return IxtaTix.ModernClient.Controls.Properties.Settings.Default.MacByte5;
            }

            set
            {
                IxtaTix.ModernClient.Controls.Properties.Settings.Default.MacByte5 = value;
                IxtaTix.ModernClient.Controls.Properties.Settings.Default.Save();
                OnPropertyChanged("OTPMacByte5");
            }
        }


        public string OTPMacByte6
        {
            get
            {
                return IxtaTix.ModernClient.Controls.Properties.Settings.Default.MacByte6;
            }

            set
            {
                IxtaTix.ModernClient.Controls.Properties.Settings.Default.MacByte6 = value;
                IxtaTix.ModernClient.Controls.Properties.Settings.Default.Save();
                OnPropertyChanged("OTPMacByte6");
            }
        }

        public string OTPText
        {
            get
            {
                return this.ModelObject.HardwareDefinition.OTP.GetOTPDescription();
            }
        }


        /// <summary>
        /// Maps the cached connected flag to Collapsed or Visible. The flag only changes in the
        /// constructor and in the RefreshInfo handler.
        /// </summary>
        public Visibility Connected
        {
            get
            {
                if (connected == false)
                    return Visibility.Collapsed;
                return Visibility.Visible;
            }
        }

        public bool ConnectedBool
        {
            get
            {
                return this.connected;
            }
        }


        public ViewModelCollection<SupportedPackagesViewModel> SupportedPackagesTypes
        {
            get
            {
                return this.packageTypes;
            }
            set
            {
                this.packageTypes = value;
                this.OnPropertyChanged("SupportedPackagesTypes");
            }
        }


        public ViewModelCollection<SupportedComponentsViewModel> ProductionComponents
        {
            get
            {
                return this.productionInstallComponents;
            }
            set
            {
                this.productionInstallComponents = value;
                this.OnPropertyChanged("ProductionComponents");
            }
        }


        public DisplayProvisioningViewModel DeviceModel
        {
            get { return deviceModel; }
            set
            {
                deviceModel = value;
                this.OnPropertyChanged("DeviceModel");

            }
        }


        /// <summary>
        /// Builds a fixed list of three package types and seven production components that share
        /// one fresh SystemData. It has no configuration: it does not subscribe to RefreshInfo and
        /// leaves DeviceModel null.
        /// </summary>
        public FirmwareGenerationViewModel() : base(null, null)
        {
            this.packageTypes = new ViewModelCollection<SupportedPackagesViewModel>(this);
            this.SupportedPackagesTypes.Add(new SupportedPackagesViewModel(IxtaTixPackageTypes.IxtaTixHFRDFirmware, this));
            this.SupportedPackagesTypes.Add(new SupportedPackagesViewModel(IxtaTixPackageTypes.IxtaTixTechScannerFirmware, this));
            this.SupportedPackagesTypes.Add(new SupportedPackagesViewModel(IxtaTixPackageTypes.IxtaTixFirmware, this));

            SystemData system = new SystemData();

            productionInstallComponents = new ViewModelCollection<SupportedComponentsViewModel>(this);
            productionInstallComponents.Add(new SupportedComponentsViewModel(system, ComponentType.CT_SMC));
            productionInstallComponents.Add(new SupportedComponentsViewModel(system, ComponentType.CT_PicoZynq));
            productionInstallComponents.Add(new SupportedComponentsViewModel(system, ComponentType.CT_IRModule));
            productionInstallComponents.Add(new SupportedComponentsViewModel(system, ComponentType.CT_HFRDModule));
            productionInstallComponents.Add(new SupportedComponentsViewModel(system, ComponentType.CT_PowerBoardPrimary));
            productionInstallComponents.Add(new SupportedComponentsViewModel(system, ComponentType.CT_ImageSensorAndCollector));
            productionInstallComponents.Add(new SupportedComponentsViewModel(system, ComponentType.CT_Logo));            

        }


        /// <summary>
        /// Initial connection state comes from ConfigurationService.CurrentConfiguration rather
        /// than the config argument. Package types come from config's hardware definition.
        /// </summary>
        public FirmwareGenerationViewModel(IxtaTix.ObjectModel.ConfigurationRoot config) : base(config, null)
        {
            // The event is static, so it keeps this instance reachable until Dispose removes the
            // handler.
            IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter.CommunicationConduit.RefreshInfo += CommunicationConduit_RefreshInfo;
            this.connected = ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit.HardwareConnected;
            OnPropertyChanged("Connected");
            OnPropertyChanged("ConnectedBool");

            // The child receives this instance as its parent. Its upload command writes UIEnabled,
            // StatusText, CanCancel and NotifyConduitOnCancel back here.
            DeviceModel = new DisplayProvisioningViewModel(config, this);
            packageTypes = new LanbeTro.Core.ViewModelCollection<SupportedPackagesViewModel>(this);

            foreach (IxtaTixPackageTypes pType in config.HardwareDefinition.TargetPackageTypes)
            {
                this.SupportedPackagesTypes.Add(new SupportedPackagesViewModel(pType, this));
            }


            ProductionComponents = new ViewModelCollection<SupportedComponentsViewModel>(this);
            // Production components are listed only for M2 hardware definitions; for any other
            // hardware the collection stays empty.
            M2HardwareDefinitionBase m2HardwareDefinition = config.HardwareDefinition as M2HardwareDefinitionBase;
            if(m2HardwareDefinition != null)
            {
                // First throws InvalidOperationException if the programming configuration holds no
                // SystemData entity. Every listed component then shares that one instance.
                SystemData system = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.GatherEntities<SystemData>().First();

                foreach (InstallComponentInfo pItem in m2HardwareDefinition.CustomComponentTypes)
                {
                    ProductionComponents.Add(new SupportedComponentsViewModel(system, pItem.ComponentType, pItem.Required));
                }
            }
        }

        /// <summary>
        /// Refreshes each package view model, then re-reads the connection state.
        /// </summary>
        private void CommunicationConduit_RefreshInfo(object sender, EventArgs e)
        {
            foreach (SupportedPackagesViewModel pItem in this.SupportedPackagesTypes)
            {
                pItem.RefreshItems();
            }

            // Without braces this null check guards only the assignment. The two notifications
            // below are raised even when there is no current configuration, in which case they
            // report the previous value.
            if (ObjectModel.ConfigurationService.CurrentConfiguration != null)

                this.connected = ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit.HardwareConnected;
            OnPropertyChanged("Connected");
            OnPropertyChanged("ConnectedBool");

        }

        public void Dispose()
        {
            IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter.CommunicationConduit.RefreshInfo -= CommunicationConduit_RefreshInfo;
        }

#region Commands



        /// <summary>
        /// Copies the connected device's part and serial numbers into the persisted OTP settings.
        /// Any parse failure is swallowed. Because the part number is written first, a bad serial
        /// number leaves the new part number saved and the old serial in place.
        /// </summary>
        public System.Windows.Input.ICommand UpdatePartNumber
        {
            get
            {
                return new ViewModelDelegateCommand(() =>
                {
                    try
                    {
                        OTPPartNumber = Int32.Parse(IxtaTix.ObjectModel.ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit.ConnectedConfigurationInfo.PartNumber);
                        OTPSerialNumber = Int32.Parse(IxtaTix.ObjectModel.ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit.ConnectedConfigurationInfo.SerialNumber);
                    }
                    catch
                    {

                    }
                });
            }
        }


        /// <summary>
        /// Production-programs the connected M2 device from a PTSW archive. A background process is
        /// created before any checks, so every early exit below must call AbortProcess and restore
        /// UIEnabled. If the command runs while already busy, the else branch clears the status,
        /// re-enables the UI and aborts the running process.
        /// </summary>
        public System.Windows.Input.ICommand UpdateOTPCommand
        {
            get
            {
                return new ViewModelDelegateCommand(() =>
                {

                    BackgroundWorker bgWorker = BackgroundProcessManager.CreateProcess();
                    CanCancel = Visibility.Collapsed;

                    if (UIEnabled == true)
                    {
                        UIEnabled = false;

                        // Captured before any message box, so holding only Shift when the command
                        // fires selects the file-picker path later. Shift combined with another
                        // modifier does not match.
                        ModifierKeys modifierKeys = System.Windows.Input.Keyboard.Modifiers;

                        M2HardwareDefinitionBase myhardware = IxtaTix.ObjectModel.ConfigurationService.CurrentConfiguration.HardwareDefinition as M2HardwareDefinitionBase;
                        if (myhardware == null)
                        {
                            System.Windows.MessageBox.Show("Production Programming is not supported for this hardware definition.", "Production Programming");
                            UIEnabled = true;
                            BackgroundProcessManager.AbortProcess();
                            return;
                        }




                        // Any selected conduit that is not a WebProtoBufferConduit is rejected
                        // before the destructive step.
                        if (IxtaTix.ObjectModel.ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit is IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter.WebProtoBufferConduit == false)
                        {
                            System.Windows.MessageBox.Show("The Production Programming process is not currently compatible with the HTTP Conduit.  Please switch to TCP Conduit", "Wrong Conduit");
                            UIEnabled = true;
                            BackgroundProcessManager.AbortProcess();
                            return;
                        }

                        bool updateNOR = false;

                        // The default answer is No. Any answer other than Yes aborts, so updateNOR
                        // is always true past this point.
                        if (System.Windows.MessageBox.Show("Programming NOR...This is a destructive operation. DO NOT POWER CYCLE DURING THIS OPERATION! This process may take a minute or two.  Are you sure you wish to proceed?", "Program NOR", MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.No) == MessageBoxResult.Yes)
                        {
                            updateNOR = true;
                        }
                        else
                        {
                            UIEnabled = true;
                            BackgroundProcessManager.AbortProcess();
                            return;
                        }



                        // The default archive comes from the hardware definition. With Shift held,
                        // the user may pick another file, which replaces it only when the dialog
                        // returns true and the file exists.
                        string ptswArchivePath = myhardware.GetProductionInstallPath();


                        if (modifierKeys == ModifierKeys.Shift)
                        {
                            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();

                            dlg.FileName = Path.GetFileName(ptswArchivePath);

                            dlg.Multiselect = false;
                            bool? result = dlg.ShowDialog();

                            if (result == true && File.Exists(dlg.FileName))
                            {
                                ptswArchivePath = dlg.FileName;
                            }
                        }


                        // Checked on the UI thread, so a missing archive is reported before any
                        // background work starts.
                        if (File.Exists(ptswArchivePath) == false)
                        {
                            MessageBox.Show("Please Generate a PTSW Package First.", "Create Prep/PTSW");
                            UIEnabled = true;
                            BackgroundProcessManager.AbortProcess();
                            return;
                        }


                        

                        // Runs on the worker thread. The OTP values are read from settings at this
                        // moment, not when the command was clicked. An exception here surfaces as
                        // e.Error in RunWorkerCompleted.
                        bgWorker.DoWork += delegate (object sender, DoWorkEventArgs e)
                        {
                            IxtaTix.API.IxtaTixAPICore hardwareManager = new IxtaTix.API.IxtaTixAPICore();
                            using (FileStream ptswStream = new FileStream(ptswArchivePath, FileMode.Open))
                            {
                                var sw = System.Diagnostics.Stopwatch.StartNew();

                                PtswPackage package = hardwareManager.CreatePTSWFromZip(ptswStream);

                                package.PartNumber = this.OTPPartNumber;
                                package.SerialNumber = this.OTPSerialNumber;
                                package.MacAddress = this.OTPMacBytes;
                                package.ManufactureDate = UInt32.Parse(DateTime.Today.ToString("yyyyMMdd"));


                                // Sends the stamped package to the device. The stream stays open
                                // until this call returns, because the using block closes it
                                // afterwards.
                                hardwareManager.PrepareForProduction2(package, updateNOR);

                            }
                        };

                        // Reports that carry no UserState are ignored, so StatusText keeps its
                        // last message.
                        bgWorker.ProgressChanged += delegate (object sender, ProgressChangedEventArgs e)
                        {
                            if (e.UserState != null)
                            {
                                this.StatusText = e.UserState.ToString()  + " " + e.ProgressPercentage.ToString() + "%";
                            }
                        };

                        // Runs whether the work succeeded or failed. It clears the status and
                        // re-enables the UI before any error is shown.
                        bgWorker.RunWorkerCompleted += delegate (object sender, RunWorkerCompletedEventArgs e)
                        {
                            StatusText = "";                            
                            UIEnabled = true;

                            if (e.Error != null)
                            {
                                System.Windows.MessageBox.Show("An error occured trying to load this package. \r\n " + e.Error.Message, "Load Error");

                            }                            
                        };

                        
                        BackgroundProcessManager.RunInBackground();
                    }
                    else
                    {
                        StatusText = "";                        
                        UIEnabled = true;
                        BackgroundProcessManager.AbortProcess();
                    }
                });
            }
        }


        /// <summary>
        /// Routes cancellation either to the conduit or to the background process, depending on
        /// NotifyConduitOnCancel. It does not change UIEnabled; the running operation's completion
        /// path restores it.
        /// </summary>
        public System.Windows.Input.ICommand CancelAction
        {
            get
            {
                return new ViewModelDelegateCommand(() =>
                {
                    if (notifyConduitOnCancel)
                    {
                        ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit.CancelMessage();
                    }
                    else
                    {
                        BackgroundProcessManager.AbortProcess();
                    }
                });
            }
        }

       

#endregion
    }


    




    /// <summary>
    /// Child of FirmwareGenerationViewModel that handles online provisioning and upload. It keeps
    /// its own connected flag through the same static RefreshInfo subscription, so it needs its own
    /// Dispose.
    /// </summary>
    public class DisplayProvisioningViewModel : ViewModelBase<object, FirmwareGenerationViewModel>, IDisposable
    {
        private bool connected = false;
        private Visibility canCancel = Visibility.Collapsed;



        /// <summary>
        /// Recomputed on every access with a file-system check. It returns null when the working
        /// install file for the tech scanner firmware type does not exist.
        /// </summary>
        private string InstallPackagePath
        {
            get
            {
                string installPackagePath = IxtaTix.ObjectModel.ConfigurationService.CurrentConfiguration.HardwareDefinition.GetInstallWorkingFilePath(IxtaTixPackageTypes.IxtaTixTechScannerFirmware);
                if (File.Exists(installPackagePath))
                    return installPackagePath;

                return null;
            }
        }


        #region Properties

        public Visibility CanCancel
        {
            get { return canCancel; }
            set
            {
                canCancel = value;
                OnPropertyChanged("CanCancel");
            }
        }

        #region Connection Info

        public Visibility Connected
        {
            get
            {
                if (connected == false)
                    return Visibility.Collapsed;
                return Visibility.Visible;
            }
        }

        public bool ConnectedBool
        {
            get
            {
                return this.connected;
            }
        }

        #endregion

        #region OnlineKeys

        /// <summary>
        /// Stored in SettingsManager. A null value is saved as an empty string, which the
        /// GetSparkKey validation then treats as missing. OnlineURL behaves the same way.
        /// </summary>
        public string OnlineName
        {
            get
            {
                return SettingsManager.SparkUploadUserName;

            }

            set
            {
                SettingsManager.SparkUploadUserName = value ?? string.Empty;
                OnPropertyChanged("OnlineName");
            }
        }

        public string OnlineURL
        {
            get
            {
                return SettingsManager.SparkUploadServer;

            }

            set
            {
                SettingsManager.SparkUploadServer = value ?? string.Empty;
                OnPropertyChanged("OnlineURL");
            }
        }


        /// <summary>
        /// Holds the password only in its encrypted string form. It is never written to settings,
        /// so it lasts only for the life of this instance.
        /// </summary>
        string password = string.Empty;

        /// <summary>
        /// Each get decrypts into a new SecureString, and an empty field yields an empty one.
        /// Setting null clears the stored value.
        /// </summary>
        public System.Security.SecureString OnlinePassword
        {
            get
            {
                if (string.IsNullOrEmpty(password))
                    return new System.Security.SecureString();

                return LanbeTro.Core.Security.SecureLocalStrings.DecryptString(password);
            }

            set
            {
                if (value == null)
                    password = string.Empty;
                else
                    password = LanbeTro.Core.Security.SecureLocalStrings.EncryptString(value);

                OnPropertyChanged("OnlinePassword");
            }
        }

        /// <summary>
        /// Reads and writes the current configuration, not this view model's model object. Null is
        /// stored as an empty string, as it is for SparkContainerVersion.
        /// </summary>
        public string SparkContainerName
        {
            get
            {
                return ObjectModel.ConfigurationService.CurrentConfiguration.SparkContainerName;
            }
            set
            {
                ObjectModel.ConfigurationService.CurrentConfiguration.SparkContainerName = value ?? string.Empty;
                OnPropertyChanged("SparkContainerName");
            }
        }

        public string SparkContainerVersion
        {
            get
            {
                return ObjectModel.ConfigurationService.CurrentConfiguration.SparkContainerVersion;

            }
            set
            {
                ObjectModel.ConfigurationService.CurrentConfiguration.SparkContainerVersion = value ?? string.Empty;
                OnPropertyChanged("SparkContainerVersion");
            }
        }

        #endregion

        #endregion


        #region Constructor / Destructor


        public DisplayProvisioningViewModel(ObjectModel.ConfigurationRoot config, FirmwareGenerationViewModel parent) : base(config, parent)
        {
            IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter.CommunicationConduit.RefreshInfo += CommunicationConduit_RefreshInfo;
            this.connected = ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit.HardwareConnected;
            OnPropertyChanged("Connected");
            OnPropertyChanged("ConnectedBool");
        }



        private void CommunicationConduit_RefreshInfo(object sender, EventArgs e)
        {


            if (ObjectModel.ConfigurationService.CurrentConfiguration != null)
                this.connected = ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit.HardwareConnected;
            OnPropertyChanged("Connected");
            OnPropertyChanged("ConnectedBool");
        }


        public void Dispose()
        {
            IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter.CommunicationConduit.RefreshInfo -= CommunicationConduit_RefreshInfo;
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns a message suitable for display rather than throwing. Validation failures, API
        /// errors and success each come back as text.
        /// </summary>
        internal async System.Threading.Tasks.Task<string> UpdateSparkKey()
        {
            return await GetSparkKey();
        }


        private async System.Threading.Tasks.Task<string> GetSparkKey()
        {
            // Validation returns a message without starting any background work. Here
            // OnlinePassword decrypts a fresh copy just to read its length.
            if (OnlineName == string.Empty
                || OnlinePassword.Length == 0
                || OnlineURL == string.Empty)
            {
                return ("URL, Username and Password must not be empty.");
            }

            // The provisioning call runs on a thread-pool thread. Any exception is turned into the
            // returned message.
            return await System.Threading.Tasks.Task.Run(() =>
            {
                try
                {
                    IxtaTix.API.IxtaTixAPICore.ProvisionConnectedDeviceInSpark(OnlineURL, OnlineName, OnlinePassword, null, null, false);
                }
                catch (Exception ex)
                {
                    return "An error occured: " + ex.Message;
                }

                return "Connected Device: Added display with a new device key.";
            });
        }

        /// <summary>
        /// Returns true if the login call completes and false if it throws for any reason. The
        /// fixed two-second sleep runs on the pool thread before the login, so every result takes
        /// at least that long.
        /// </summary>
        internal async System.Threading.Tasks.Task<bool> TestOnlineLogin()
        {
            return await System.Threading.Tasks.Task.Run(() =>
            {
                try
                {
                    System.Threading.Thread.Sleep(2000);
                    LanbeTro.Core.Client.SparkProvisioningClient.SharedSparkClient.LoginToSpark(OnlineURL, LanbeTro.Core.Client.SparkEndPointType.SparkProvisioning, LanbeTro.Core.Client.SecurityGroopType.SparkProvisioning, OnlineName, OnlinePassword);
                }
                catch
                {
                    return false;
                }
                return true;
            });
        }


        #endregion

        #region Commands
       


        /// <summary>
        /// Builds release metadata for the install package and uploads its folder. Busy state is
        /// reported through the parent. If the parent is already generating, the command returns
        /// without doing anything.
        /// </summary>
        public ICommand UploadCommand
        {
            get
            {
                return new ViewModelDelegateCommand(async () =>
                {

                    if (this.ParentViewModelObject.IsGenerating == true)
                        return;


                    string rootFolder = string.Empty;

                    #region Pre checks

                    
                    // Both pre-checks run before UIEnabled changes, so their early returns need no
                    // cleanup. The single-bar | evaluates both name and version before testing.
                    if (InstallPackagePath == null)
                    {
                        MessageBox.Show("Generate an Application Install on the Firmware tab first.", "Generate Firmware", MessageBoxButton.OK, MessageBoxImage.Hand);
                        return;
                    }

                    if (String.IsNullOrEmpty(this.SparkContainerName) | String.IsNullOrEmpty(this.SparkContainerVersion))
                    {
                        MessageBox.Show("The Channel Name and Version are required.", "Generate Firmware", MessageBoxButton.OK, MessageBoxImage.Hand);
                        return;
                    }
                    #endregion

                    var progress = new Progress<LanbeTro.Core.Framework.ProgressStatusInfo>(progressInfo =>
                    {
                        ParentViewModelObject.StatusText = progressInfo.Description;
                    });

                    #region Upload
                    try
                    {
                        // A cancel during upload takes the AbortProcess branch of CancelAction,
                        // and the cancel button is hidden for this operation.
                        this.ParentViewModelObject.NotifyConduitOnCancel = false;
                        this.ParentViewModelObject.UIEnabled = false;
                        this.ParentViewModelObject.StatusText = "";
                        this.ParentViewModelObject.CanCancel = Visibility.Hidden;

                        // Credentials are read through the parent's DeviceModel, which the parent
                        // constructor set to the instance it created. The directory of the install
                        // package is what gets uploaded.
                        await System.Threading.Tasks.Task.Run(() =>
                        {
                            rootFolder = System.IO.Path.GetDirectoryName(InstallPackagePath);
                            HardwareDefinitionBase.BuildReleaseJSON(InstallPackagePath);

                            ObjectModel.IxtaTixSparkService.UploadSparkPackage(ParentViewModelObject.DeviceModel.OnlineURL, ParentViewModelObject.DeviceModel.OnlineName, ParentViewModelObject.DeviceModel.OnlinePassword, rootFolder);

                        }).ContinueWith((t) =>
                        {
                            if (t.IsFaulted)
                            {
                                throw t.Exception.InnerException;
                            }

                        }, System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());


                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message ?? "", "Upload Failed", MessageBoxButton.OK, MessageBoxImage.Hand);
                    }
                    finally
                    {
                        // Restores the parent's UI on success and on failure. StatusText is not
                        // cleared here.
                        this.ParentViewModelObject.UIEnabled = true;
                    }
                    #endregion

                });
            }

        }

        #endregion
    }

}
