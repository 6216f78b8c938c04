/*
 * Wraps one device's ConfigurationInfo and network address as bindable properties, and each setter
 * raises PropertyChanged with its own name. The constructor copies the device name and formatted
 * versions once, so later changes inside the ConfigurationInfo do not update these strings.
 * Setting IsSelected to true links this entry to the shared RootViewModel. It pushes the entry's
 * address to the current conduit and makes the entry the root's SelectedDeviceInfo.
 */
using System.ComponentModel;
using IxtaTix.ObjectModel;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.Toolkit
{
    public class DeviceInfoViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private string deviceName;
        private string address;
        private string appVersion;
        private string configVersion;
        private string loaderVersion;
        private string osVersion;
        private ConfigurationInfo configurationInfo;
        private bool selected;

        public string DeviceName
        {
            get
            {
                return deviceName;
            }
            set
            {
                deviceName = value;
                RaisePropertyChanged("DeviceName");
            }
        }

        public string Address
        {
            get
            {
                return address;
            }
            set
            {
                address = value;
                RaisePropertyChanged("Address");
            }
        }

        public string AppVersion
        {
            get
            {
                return appVersion;
            }
            set
            {
                appVersion = value;
                RaisePropertyChanged("AppVersion");
            }
        }

        public string ConfigVersion
        {
            get
            {
                return configVersion;
            }
            set
            {
                // A null, empty or NUL-led value is stored as string.Empty. A version field such
                // as "\0\0\0" therefore shows blank instead of control characters.
                if (string.IsNullOrEmpty(value) || value[0] == 0)
                {
                    configVersion = string.Empty;
                }
                else
                {
                    configVersion = value;
                }
                RaisePropertyChanged("ConfigVersion");
            }
        }

        public string LoaderVersion
        {
            get
            {
                return loaderVersion;
            }
            set
            {
                loaderVersion = value;
                RaisePropertyChanged("LoaderVersion");
            }
        }

        public string OSVersion
        {
            get
            {
                return osVersion;
            }
            set
            {
                osVersion = value;
                RaisePropertyChanged("OSVersion");
            }
        }

        public ConfigurationInfo ConfigurationInfo
        {
            get
            {
                return configurationInfo;
            }
            set
            {
                configurationInfo = value;
                RaisePropertyChanged("ConfigurationInfo");
            }
        }

        public bool IsSelected
        {
            get
            {
                return selected;
            }
            set
            {
                selected = value;

                // Only true has side effects, and it needs CurrentConfiguration and its hardware
                // definition to be loaded. The address becomes the selected conduit's
                // OverrideAddress; for a device found without discovery that address is null.
                // Assigning SelectedDeviceInfo makes RootViewModel run RefreshStatus. Setting
                // false clears the flag but leaves the root's selection and the conduit address as
                // they were.
                if (value == true)
                {
                    ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit.OverrideAddress = Address;
                    RootViewModel.DefaultRootViewModel.SelectedDeviceInfo = this;
                }

                RaisePropertyChanged("IsSelected");
            }
        }

        private void RaisePropertyChanged(string propertyName)
        {
            // The constructor's setters fire before any handler can be attached. This subscriber
            // check is what lets those setters run.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// configurationInfo must be non-null because its members are read directly. The formatted
        /// strings are read once here. Address is set last and may be null.
        /// </summary>
        public DeviceInfoViewModel(ConfigurationInfo configurationInfo, string ipAddress)
        {
            ConfigurationInfo = configurationInfo;

            DeviceName = configurationInfo.DeviceName;
            AppVersion = configurationInfo.AppVersionFormatted;
            ConfigVersion = configurationInfo.ConfigurationVersionFormatted;
            LoaderVersion = configurationInfo.LoaderVersionFormatted;
            OSVersion = configurationInfo.OSVersionFormatted;
            Address = ipAddress;

        }
    }
}
