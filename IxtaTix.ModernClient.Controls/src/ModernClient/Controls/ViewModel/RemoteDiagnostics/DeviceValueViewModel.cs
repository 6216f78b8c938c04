using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using IxtaTix.ObjectModel;
using LanbeTro.Core;

namespace IxtaTix.ModernClient.Controls.ViewModel.RemoteDiagnostics
{
    /// <summary>
    /// Shared logic of the Strings and Variables tabs: the device's named values (keys from the device
    /// info maps), read in one request, filtered by name, and edited one at a time (EditItem opens the
    /// editor on the selected row, a second EditItem writes EditValue to the device and reads it back).
    /// </summary>
    public abstract class DeviceValueViewModel : ViewModelBase<ConfigurationRoot, RemoteDiagnosticsViewModel>
    {
        private readonly List<DeviceValueItem> allItems = new List<DeviceValueItem>();
        private bool visible;
        private bool isConnected;
        private string nameFilter = string.Empty;
        private DeviceValueItem editing;
        private string editValue = string.Empty;

        protected DeviceValueViewModel(RemoteDiagnosticsViewModel remoteDiagnosticsViewModel)
            : base(null, remoteDiagnosticsViewModel)
        {
        }

        /// <summary>The rows whose name matches <see cref="VariableNameFilter"/>, sorted by name.</summary>
        public ObservableCollection<DeviceValueItem> Items { get; } = new ObservableCollection<DeviceValueItem>();

        public DeviceValueItem SelectedItem { get; set; }

        public bool IsVisible
        {
            get { return visible; }
            set
            {
                visible = value;
                if (visible && isConnected)
                {
                    Load();
                }
            }
        }

        public bool IsConnected
        {
            get { return isConnected; }
            set
            {
                if (isConnected != value)
                {
                    isConnected = value;
                    if (isConnected)
                    {
                        Load();
                    }
                    else
                    {
                        allItems.Clear();
                        ApplyFilter();
                    }
                }
            }
        }

        public string VariableNameFilter
        {
            get { return nameFilter; }
            set
            {
                nameFilter = value ?? string.Empty;
                ApplyFilter();
                OnPropertyChanged("VariableNameFilter", false);
            }
        }

        public Visibility EditVisibility => editing == null ? Visibility.Collapsed : Visibility.Visible;

        public string EditValue
        {
            get { return editValue; }
            set
            {
                editValue = value;
                OnPropertyChanged("EditValue", false);
            }
        }

        public ICommand EditItem
        {
            get
            {
                return new ViewModelDelegateCommand(() =>
                {
                    if (editing == null)
                    {
                        if (SelectedItem == null)
                            return;
                        editing = SelectedItem;
                        EditValue = editing.Value;
                    }
                    else
                    {
                        var item = editing;
                        editing = null;
                        Write(item, EditValue);
                    }

                    OnPropertyChanged("EditVisibility", false);
                });
            }
        }

        /// <summary>The device's keys and names of this kind (from the connected device's info).</summary>
        protected abstract IEnumerable<KeyValuePair<int, string>> GetInfos();

        /// <summary>Reads the values of the keys; null when the device does not answer with success.</summary>
        protected abstract List<string> ReadValues(List<int> keys);

        /// <summary>Writes one value; false when the device refuses it or the text is not a value.</summary>
        protected abstract bool WriteValue(int key, string value);

        /// <summary>Rebuilds the rows from the device info and reads their values.</summary>
        public void Load()
        {
            allItems.Clear();
            allItems.AddRange(from x in GetInfos() orderby x.Value select new DeviceValueItem(x.Key, x.Value));
            Refresh(allItems);
            ApplyFilter();
        }

        private void Refresh(List<DeviceValueItem> items)
        {
            if (items.Count == 0)
                return;

            var values = ReadValues(items.Select(x => x.Key).ToList());
            for (int i = 0; i < items.Count; i++)
            {
                items[i].Value = values != null && i < values.Count ? values[i] : string.Empty;
            }
        }

        private void Write(DeviceValueItem item, string value)
        {
            item.Status = WriteValue(item.Key, value) ? "Success" : "Failed";
            Refresh(new List<DeviceValueItem> { item });
        }

        private void ApplyFilter()
        {
            Items.Clear();
            foreach (var item in allItems.Where(x => x.Name.ToLowerInvariant().Contains(nameFilter.ToLowerInvariant())))
            {
                Items.Add(item);
            }
        }
    }

    /// <summary>One named device value (a string or a variable) as text.</summary>
    public class DeviceValueItem : INotifyPropertyChanged
    {
        private string value = string.Empty;
        private string status = string.Empty;

        public DeviceValueItem(int key, string name)
        {
            Key = key;
            Name = name ?? string.Empty;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public int Key { get; }

        public string Name { get; }

        public string Value
        {
            get { return value; }
            set
            {
                this.value = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Value"));
            }
        }

        public string Status
        {
            get { return status; }
            set
            {
                status = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Status"));
            }
        }
    }
}
