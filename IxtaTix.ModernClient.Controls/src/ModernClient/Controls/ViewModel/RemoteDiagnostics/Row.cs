/*
 * Keeps one row of cell values, one slot per column, and reports any cell change as a change of
 * the whole Properties list.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace IxtaTix.ModernClient.Controls.ViewModel.RemoteDiagnostics
{
    public class Row : INotifyPropertyChanged
    {
        private readonly List<object> properties = new List<object>();

        public Row(int columnCount)
        {
            // Fills every slot with null so SetProperty can index any column below columnCount.
            for (int i = 0; i < columnCount; i++)
            {
                properties.Add(null);
            }
        }

        public List<object> Properties
        {
            get
            {
                return properties;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        internal void SetProperty(int columnIndex, object value)
        {
            // Object != compares references, so a newly boxed equal value, such as another boxed
            // 5, still counts as a change.
            if (properties[columnIndex] != value)
            {
                properties[columnIndex] = value;

                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Properties"));
            }
        }
    }
}
