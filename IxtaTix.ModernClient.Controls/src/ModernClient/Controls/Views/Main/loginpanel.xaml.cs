/*
 * Login screen control that uses the given StartupViewModel as its DataContext. It first hands the
 * view model its background element and password box, so the view model can work with those
 * controls directly. The two hyperlinks open their target in the system's default handler instead
 * of navigating inside the application.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Navigation;
using IxtaTix.ModernClient.Controls.ViewModel.Main;

namespace IxtaTix.ModernClient.Controls.Views.Main
{
    public partial class LoginPanel : UserControl
    {
        StartupViewModel viewModel;

        public LoginPanel(StartupViewModel viewModel)
        {
            InitializeComponent();

            viewModel.MainControl = this.LoginBackground;
            viewModel.PasswordControl = PasswordBox1;
            this.DataContext = this.viewModel = viewModel;
        }

        private void safetyWarning_Hyperlink(object sender, RequestNavigateEventArgs e)
        {
            // Marking the event handled stops in-app navigation. UseShellExecute lets the shell
            // open the link in the default browser.
            e.Handled = true;
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(e.Uri.ToString()) { UseShellExecute = true });
        }

        private void privacyPolicy_Hyperlink(object sender, RequestNavigateEventArgs e)
        {
            e.Handled = true;
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(e.Uri.ToString()) { UseShellExecute = true });
        }
    }
}
