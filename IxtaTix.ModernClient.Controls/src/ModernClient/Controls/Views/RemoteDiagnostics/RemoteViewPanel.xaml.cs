/*
 * Code-behind for a panel showing the remote screen. It binds the screen view model and copies the
 * control's visibility into it. On the first layout pass it sets a zoom slider so the bezel plus a
 * margin fits inside the scroll area.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace IxtaTix.ModernClient.Controls.Views.RemoteDiagnostics
{
    /// <summary>
    /// Interaction logic for RemoteViewPanel.xaml
    /// </summary>
    public partial class RemoteViewPanel : UserControl
    {
        ViewModel.RemoteDiagnostics.ScreenViewModel currentScreenView;
        /// <summary>
        /// Cleared after the first arrange so the automatic fit happens only once and later layout
        /// passes keep the slider value.
        /// </summary>
        bool firstArrange = true;
        public RemoteViewPanel(ViewModel.RemoteDiagnostics.ScreenViewModel currentScreenView)
        {
            this.currentScreenView = currentScreenView;
            this.InitializeComponent();
            this.IsVisibleChanged += RemoteViewPanel_IsVisibleChanged;

            this.DataContext = this.currentScreenView;
        }

        void RemoteViewPanel_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            this.currentScreenView.IsVisible = (bool)e.NewValue;
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            var arrangeSize = base.ArrangeOverride(arrangeBounds);

            if (firstArrange)
            {
                // Runs after base.ArrangeOverride so that ScrollArea already has its ActualWidth
                // and ActualHeight.
                resizeLayout(this, new RoutedEventArgs());
                firstArrange = false;
            }

            return arrangeSize;
        }

        private void resizeLayout(object sender, RoutedEventArgs e)
        {
            var totalControlWidth = this.currentScreenView.BezelSize.Width + 55;
            var scaleX = this.ScrollArea.ActualWidth / totalControlWidth;

            var totalControlHeight = this.currentScreenView.BezelSize.Height + 50;
            var scaleY = this.ScrollArea.ActualHeight / totalControlHeight;

            // Takes the smaller scale, capped at 1. For example, an 800x600 bezel in a 571x650
            // area gives scaleX 571/855 ≈ 0.668 and scaleY 650/650 = 1, so the slider becomes
            // about 0.668 and never exceeds 1.
            this.slider1.Value = Math.Min(1, Math.Min(scaleY, scaleX));
        }
    }
}
