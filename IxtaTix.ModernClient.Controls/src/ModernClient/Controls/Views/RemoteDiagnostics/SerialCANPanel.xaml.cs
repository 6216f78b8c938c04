using IxtaTix.ModernClient.Controls.ViewModel.RemoteDiagnostics;
using IxtaTix.ObjectModel;
using IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter;
using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace IxtaTix.ModernClient.Controls.Views.RemoteDiagnostics
{
    /// <summary>
    /// Interaction logic for SerialCANPanel.xaml
    /// </summary>
    public partial class SerialCANPanel : UserControl
    {
        private SerialCANViewModel currentViewModel;
        public SerialCANPanel(SerialCANViewModel currentSerialCANView)
        {
            // The view model is stored before InitializeComponent so that handlers raised while
            // the XAML loads can already reach it.
            currentViewModel = currentSerialCANView;
            InitializeComponent();
            this.IsVisibleChanged += SerialCANPanel_IsVisibleChanged;
            ((INotifyCollectionChanged)(myList.Items)).CollectionChanged += myList_CollectionChanged;
            this.DataContext = currentViewModel;
            // Focus starts in the input box so typed keys go straight to the device.
            InputBlock.Focus();
        }

        /// <summary>
        /// Get the visual element, find the visual child box, preventing the need to copy paste visual child from
        /// framework source files.
        /// </summary>
        /// <param name="element">element to search</param>
        /// <param name="type">type to search for</param>
        /// <returns>element if it is of type or a type of its child node</returns>
        public static Visual GetDescendantByType(Visual element, Type type)
        {
            if (element is null)
                return null;
            // Matches the exact type only; a subclass of the searched type is not returned.
            if (element.GetType() == type)
                return element;
            Visual foundElement = null;
            if (element is FrameworkElement)
                (element as FrameworkElement).ApplyTemplate();
            int count = VisualTreeHelper.GetChildrenCount(element);
            for (int i = 0; i < count; i++)
            {
                Visual visual = VisualTreeHelper.GetChild(element, i) as Visual;
                // Depth-first search: the first match found in child order wins.
                foundElement = GetDescendantByType(visual, type);
                if (foundElement != null)
                    break;
            }
            return foundElement;
        }

        /// <summary>
        /// Updates the scroll bar to the end whenever our scroll bar is at the end and an element was 
        /// added into our collection.
        /// </summary>
        void myList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only additions trigger scrolling, so clearing or removing lines leaves the view
            // where it is.
            if (currentViewModel.IsScrollable && e.Action == NotifyCollectionChangedAction.Add)
            {
                // The ScrollViewer lives inside the ListBox template, so it has to be found in the
                // visual tree rather than by name.
                ScrollViewer scroller = GetDescendantByType(myList, typeof(ScrollViewer)) as ScrollViewer;
                scroller.ScrollToEnd();
            }
        }

        /// <summary>
        /// Handle non character keys as well as ctrl keys,
        /// This is because a textbox does not response to certain non character keys such as arrows..
        /// </summary>
        private void InputBlock_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            string senddata = string.Empty;
            if (e.Key == Key.Space)
            {
                senddata = " ";
            }
            else if (e.Key == Key.Back)
            {
                senddata = "\b";
            }
            else if (e.Key == Key.Tab)
            {
                senddata = "\t";
            }
            //VT100 applies keys until you receive \x1b[ (highest byte in CSI)
            else if (e.Key == Key.Up)
            {
                // Up and Down are sent as the ANSI escape sequences ESC [ A and ESC [ B.
                senddata = "\x1b[A";
            }
            else if (e.Key == Key.Down)
            {
                senddata = "\x1b[B";
            }
            else if (e.KeyboardDevice.IsKeyDown(Key.LeftCtrl) || e.KeyboardDevice.IsKeyDown(Key.RightCtrl))
            {
                if (e.Key == Key.C)
                {
                    // Ctrl+C sends the control code 0x03 and Ctrl+Z sends 0x1A.
                    senddata = "\x03";
                    currentViewModel.CancelReplace();
                }
                else if (e.Key == Key.Z)
                {
                    senddata = "\x1A";
                    currentViewModel.CancelReplace();
                }
            }

            // Only keys mapped above are marked handled; all others pass on and arrive as text
            // input.
            if (senddata.Length > 0)
            {
                currentViewModel.SendData(senddata);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Open port when this is visible, close port when this is invisible.
        /// </summary>
        private void SerialCANPanel_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The view model is told of every visibility change, so its own state follows whether
            // the panel is shown.
            currentViewModel.IsVisible = (bool)e.NewValue;
            if (currentViewModel.IsVisible)
            {
                InputBlock.Focus();
            }
        }

        /// <summary>
        /// Handles ctrl key commands and fixed quirks such as TextCompositionEventArgs(Space, Back, Enter, Tab...) do not work.
        /// </summary>
        private void InputBlock_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            string senddata = e.Text;
            if (senddata.Length > 0)
            {
                currentViewModel.SendData(senddata);
            }
            // Marked handled even when empty so the box never keeps typed text; characters go only
            // to the device.
            e.Handled = true;
        }

        /// <summary>
        /// Loads the setting view, and opens the view once done to process new settings.
        /// </summary>
        private void loadSetting(object sender, RoutedEventArgs e)
        {            
            // The CAN connection is closed while settings are edited and reopened afterwards so
            // the new settings take effect.
            currentViewModel.CloseCAN();
            ECOMCommunicationSettings.GetSerialNumbers();
            // The settings panel is opened for the window that holds this control.
            ClientService.Default.ShowDisplayPanel(ApplicationPanels.EditEcomConduitSetupConfigData, Window.GetWindow(this.Parent));
            currentViewModel.OpenCAN();            
        }

        private void clearBufferButton_Click(object sender, RoutedEventArgs e)
        {
            currentViewModel.ClearBuffer();
        }

        private void myList_MouseUp(object sender, MouseButtonEventArgs e)
        {
            InputBlock.Focus();
        }

        private void scrollingButton_Click(object sender, RoutedEventArgs e)
        {
            if (currentViewModel.IsScrollable)
            {                
                currentViewModel.IsScrollable = false;
                // The button caption shows the action a click will take, so it is the opposite of
                // the current state.
                scrollingButton.Content = "Enable Auto Scrolling";
            }
            else
            {                
                currentViewModel.IsScrollable = true;
                scrollingButton.Content = "Disable Auto Scrolling";
            }
        }

        private void copyBufferButton_Click(object sender, RoutedEventArgs e)
        {
            currentViewModel.CopyBuffer();
        }
    }
}
