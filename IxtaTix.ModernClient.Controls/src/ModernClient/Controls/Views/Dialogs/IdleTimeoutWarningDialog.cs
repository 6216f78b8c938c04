/*
 * Shows the idle countdown from an IdleTimeoutService and closes itself when the service either
 * times out or dismisses the warning. Its handlers use Dispatcher.Invoke, so service events are
 * applied on the window's thread. StayConnectedClicked tells the caller, after closing, whether
 * the user chose to stay connected rather than letting the countdown run out.
 */
using MahApps.Metro.Controls;
using IxtaTix.ModernClient.Controls.Framework;

namespace IxtaTix.ModernClient.Controls.Views.Dialogs
{
    /// <summary>
    /// Cancellable countdown dialog that warns the user before an idle timeout
    /// disconnect executes.
    /// </summary>
    public partial class IdleTimeoutWarningDialog : MetroWindow
    {
        private readonly IdleTimeoutService idleTimeoutService;

        private bool stayConnectedClicked;
        public bool StayConnectedClicked => stayConnectedClicked;

        public IdleTimeoutWarningDialog(IdleTimeoutService service)
        {
            InitializeComponent();

            idleTimeoutService = service;
            // Shows the current count before subscribing, so the dialog is correct from its first
            // frame rather than after the first tick.
            UpdateCountdown(service.SecondsRemaining);

            service.CountdownTick += Service_CountdownTick;
            service.IdleTimeoutReached += Service_IdleTimeoutReached;
            service.WarningDismissed += Service_WarningDismissed;
        }

        private void Service_CountdownTick(object sender, int secondsRemaining)
        {
            UpdateCountdown(secondsRemaining);
        }

        private void UpdateCountdown(int seconds)
        {
            Dispatcher.Invoke(new System.Action(() =>
            {
                // Picks singular or plural, so 1 gives "Disconnecting in 1 second..." and 5 gives
                // "Disconnecting in 5 seconds...".
                CountdownText.Text = $"Disconnecting in {seconds} second{(seconds != 1 ? "s" : "")}...";
                CountdownProgress.Value = seconds;
            }));
        }

        private void Service_IdleTimeoutReached(object sender, System.EventArgs e)
        {
            Dispatcher.Invoke(new System.Action(() =>
            {
                // Unsubscribing before Close and again in OnClosed is harmless, because removing a
                // handler that is not attached does nothing.
                UnsubscribeEvents();
                Close();
            }));
        }

        private void Service_WarningDismissed(object sender, System.EventArgs e)
        {
            Dispatcher.Invoke(new System.Action(() =>
            {
                UnsubscribeEvents();
                Close();
            }));
        }

        private void StayConnectedButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The flag is set before DismissWarning because that call raises WarningDismissed,
            // which closes this window. If no warning is active, no event is raised and the window
            // stays open.
            stayConnectedClicked = true;
            idleTimeoutService.DismissWarning();
        }

        protected override void OnClosed(System.EventArgs e)
        {
            // Covers closing by any other route, such as the window's close button, so the service
            // keeps no reference to a closed dialog.
            UnsubscribeEvents();
            base.OnClosed(e);
        }

        private void UnsubscribeEvents()
        {
            idleTimeoutService.CountdownTick -= Service_CountdownTick;
            idleTimeoutService.IdleTimeoutReached -= Service_IdleTimeoutReached;
            idleTimeoutService.WarningDismissed -= Service_WarningDismissed;
        }
    }
}
