/*
 * Code-behind for a safety splash window: it fills in the title and the application version, opens
 * the warning hyperlink in the system's default handler, and closes when the button is clicked.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;
using IxtaTix.ObjectModel;

namespace IxtaTix.ModernClient.Controls.Views.Main
{
    /// <summary>
    /// Interaction logic for SafetySplash.xaml
    /// </summary>
    public partial class SafetySplash : MetroWindow
    {
        public SafetySplash()
        {
            InitializeComponent();
            titleText.Text = "IxtaTix 2.9";
            this.versionText.Text = "Version: " + (ConfigurationService.ApplicationVersion);
            this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
        }

        private void safetyWarning_Hyperlink(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            e.Handled = true;
            // Marking the event handled first stops the window from navigating itself;
            // Process.Start then hands the URI to the shell.
            System.Diagnostics.Process.Start(e.Uri.ToString());
        }

        private void safetyButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            e.Handled = true;
            this.Close();
        }
    }
}
