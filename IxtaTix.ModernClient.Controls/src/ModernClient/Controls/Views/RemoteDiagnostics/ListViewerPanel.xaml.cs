/*
 * Code-behind for a panel that shows the rows of a remote list in a DataGrid and builds a matching
 * edit form. It listens to the view model's PropertyChanged, and each change of CurrentListInfo
 * rebuilds the grid columns and the form fields from ColumnData. Each column is bound by position
 * to Properties[i] of a row, and each form field to EditValue.Properties[i]. A null
 * CurrentListInfo leaves only a placeholder column. Double-clicking the grid runs the view model's
 * EditItem command.
 */
using IxtaTix.Core.ProtoConduit;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace IxtaTix.ModernClient.Controls.Views.RemoteDiagnostics
{
    /// <summary>
    /// Interaction logic for ListViewerPanel.xaml
    /// </summary>
    public partial class ListViewerPanel : UserControl
    {
        private ViewModel.RemoteDiagnostics.ListViewerViewModel currentViewModel;

        public ListViewerPanel(ViewModel.RemoteDiagnostics.ListViewerViewModel currentViewModel)
        {
            this.currentViewModel = currentViewModel;
            InitializeComponent();
            // Subscribing here makes the columns follow every later change of CurrentListInfo.
            this.currentViewModel.PropertyChanged += ViewPropertyChanged;
            this.IsVisibleChanged += ListViewerPanel_IsVisibleChanged;

            this.DataContext = this.currentViewModel;

            // The grid shows the placeholder column until a list is chosen.
            CreateDefaultColumn();
        }
        private void ViewPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CurrentListInfo")
            {
                // A null list means nothing is selected, so the grid falls back to the single
                // placeholder column.
                if (currentViewModel.CurrentListInfo == null)
                {
                    CreateDefaultColumn();
                    return;
                }
                // Both the grid columns and the edit form are cleared before rebuilding, so
                // switching between two non-null lists leaves no fields from the previous one.
                DataGrid.Columns.Clear();
                StackArea.Children.Clear();
                // Styles are looked up by resource key; FindResource throws if a key is missing,
                // and the as-cast yields null if the resource is not a Style.
                Style CenterStyle = this.FindResource("CenterStyle") as Style;
                Style RightAlignedStyle = this.FindResource("RightStyle") as Style;
                Style LeftAlignedStyle = this.FindResource("LeftStyle") as Style;

                for (int loop = 0; loop < currentViewModel.CurrentListInfo.ColumnData.Count; loop++)
                {
                    ColumnInfo currentColumn = currentViewModel.CurrentListInfo.ColumnData[loop];
                    // Binding is by index: column 2 shows Properties[2] of each row, so the order
                    // of ColumnData must match the order of values in each row's Properties.
                    DataGridTextColumn newColumn = new DataGridTextColumn()
                    {
                        Header = currentColumn.ColumnName,
                        Binding = new Binding(string.Format("Properties[{0}]", loop))
                    };

                    #region Set Styling and String Formatting Based On Column Data Type
                    // Booleans and integers are centred, strings left aligned, and every other
                    // type right aligned with one to six decimals; for example 2 shows as 2.0, 3.5
                    // as 3.5 and 1.23456789 as 1.234568.
                    if ((currentColumn.DataType == ListDataType.Bool) ||     // If it is a Boolean
                       (currentColumn.DataType == ListDataType.Integer8)    ||      // If it is an int8
                       (currentColumn.DataType == ListDataType.Integer16)   ||      // If it is an int16
                       (currentColumn.DataType == ListDataType.Integer32))          // If it is an int32
                    {
                        newColumn.ElementStyle = CenterStyle;
                    }
                    else if ((currentColumn.DataType == ListDataType.CharArray))  // If string
                    {
                        newColumn.ElementStyle = LeftAlignedStyle;
                    }
                    else                                                        // Float and Double
                    {
                        newColumn.ElementStyle = RightAlignedStyle;
                        newColumn.Binding.StringFormat = "0.0#####";
                    }
                    #endregion
                    DataGrid.Columns.Add(newColumn);

                    // Add to the edit dialog
                    Grid valueGrid = new Grid();
                    valueGrid.Margin = new Thickness(3);

                    Label valueLabel = new Label();
                    valueLabel.HorizontalAlignment = HorizontalAlignment.Left;
                    valueLabel.Content = currentColumn.ColumnName + ":";
                    valueLabel.Foreground = new SolidColorBrush(Colors.White);
                    valueGrid.Children.Add(valueLabel);

                    // Field i of the form binds to EditValue.Properties[i], the same index its
                    // grid column uses.
                    Binding valueBinding = new Binding(string.Format("EditValue.Properties[{0}]", loop));

                    if (currentColumn.DataType == ListDataType.Bool)              // If it is a Boolean
                    {
                        ComboBox valueBox = new ComboBox();
                        // Only true and false are offered and the value binds through
                        // SelectedItem, so a stored value shows as selected only when it equals
                        // one of these boxed bools.
                        valueBox.Items.Add(true);
                        valueBox.Items.Add(false);
                        valueBox.Width = 150;
                        BindingOperations.SetBinding(valueBox, System.Windows.Controls.Primitives.Selector.SelectedItemProperty, valueBinding);
                        valueBox.HorizontalAlignment = HorizontalAlignment.Right;
                        valueGrid.Children.Add(valueBox);
                    }
                    else
                    {
                        TextBox valueBox = new TextBox();
                        valueBox.Width = 150;
                        #region Set Alignment and String Formatting
                        if ((currentColumn.DataType == ListDataType.Integer8)    ||      // If it is an int8
                           (currentColumn.DataType == ListDataType.Integer16)   ||      // If it is an int16
                           (currentColumn.DataType == ListDataType.Integer32))          // If it is an int32
                        {
                            // Integers are shown with no decimal places.
                            valueBinding.StringFormat = "0";
                            valueBox.HorizontalContentAlignment = HorizontalAlignment.Center;
                        }
                        else if (currentColumn.DataType == ListDataType.CharArray)  // If string
                        {
                            // The input is limited to one less than the column width; for example,
                            // a ColumnWidth of 16 allows 15 characters.
                            valueBox.MaxLength = currentColumn.ColumnWidth - 1;
                            valueBox.HorizontalContentAlignment = HorizontalAlignment.Left;
                        }
                        else                                                        // Its a float or double
                        {
                            valueBinding.StringFormat = "0.0#####";
                            valueBox.HorizontalContentAlignment = HorizontalAlignment.Right;
                        }
                        #endregion
                        BindingOperations.SetBinding(valueBox, TextBox.TextProperty, valueBinding);
                        valueBox.HorizontalAlignment = HorizontalAlignment.Right;
                        valueGrid.Children.Add(valueBox);
                    }

                    // StackArea collects one label-and-input row per column, in column order.
                    StackArea.Children.Add(valueGrid);

                }
            }
        }

        /// <summary>
        /// Replaces all columns with one unbound column whose header prompts for a list, 250 units
        /// wide at least.
        /// </summary>
        private void CreateDefaultColumn()
        {
            DataGrid.Columns.Clear();
            DataGridTextColumn newColumn = new DataGridTextColumn()
            {
                Header = "(Select a list to view)",
                MinWidth = 250
            };
            DataGrid.Columns.Add(newColumn);
        }

        void ListViewerPanel_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            this.currentViewModel.IsVisible = (bool)e.NewValue;
        }

        private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The panel itself is passed as the command parameter.
            currentViewModel.EditItem.Execute(this);
        }

        private void EditDialog_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Moves keyboard focus into the edit form each time the dialog's visibility changes,
            // whether it is shown or hidden.
            StackArea.Focus();
        }
    }
}
