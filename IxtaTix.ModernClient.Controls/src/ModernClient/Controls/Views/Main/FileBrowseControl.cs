/*
 * Builds a DockPanel holding a text box and a browse button that both edit the FilePath dependency
 * property. Typing in the box and choosing a file in the open dialog write to the same property.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;

namespace IxtaTix.ModernClient.Controls.Views.Main
{
    /// <summary>
    /// A file path box with a browse button (used by OfflineFileDialog): FilePath holds the chosen file.
    /// </summary>
    public class FileBrowseControl : DockPanel
    {
        /// <summary>
        /// Because of BindsTwoWayByDefault, an outside binding on FilePath writes back to its
        /// source without naming a mode.
        /// </summary>
        public static readonly DependencyProperty FilePathProperty = DependencyProperty.Register(
            "FilePath", typeof(string), typeof(FileBrowseControl), new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public FileBrowseControl()
        {
            var browse = new Button { Content = "...", Width = 30 };
            browse.Click += (s, e) =>
            {
                var dialog = new OpenFileDialog();

                if (dialog.ShowDialog() == true)
                {
                    // Cancelling the dialog leaves FilePath as it was.
                    FilePath = dialog.FileName;
                }
            };
            // The button is docked right and added first, so the text box added last fills the
            // remaining width.
            SetDock(browse, Dock.Right);
            Children.Add(browse);

            var text = new TextBox();
            // With Source set to this control, the text box reads and writes this control's own
            // FilePath.
            text.SetBinding(TextBox.TextProperty, new System.Windows.Data.Binding("FilePath") { Source = this, Mode = System.Windows.Data.BindingMode.TwoWay });
            Children.Add(text);
        }

        public string FilePath
        {
            get { return (string)GetValue(FilePathProperty); }
            set { SetValue(FilePathProperty, value); }
        }
    }
}
