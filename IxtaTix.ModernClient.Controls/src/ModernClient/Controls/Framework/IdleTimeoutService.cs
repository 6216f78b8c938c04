/*
 * Tracks user inactivity with two dispatcher timers and raises events for a warning phase and then
 * a final timeout. The service starts disabled, and setting IsEnabled to true starts the idle
 * timer. ResetIdleTimer restarts the idle interval and, during a warning, cancels the warning
 * first. When the idle interval elapses, the idle timer stops and a one-second countdown runs,
 * raising CountdownTick each second until IdleTimeoutReached. DismissWarning ends the countdown
 * early and restarts the idle timer.
 */
using System;
using System.Windows.Threading;

namespace IxtaTix.ModernClient.Controls.Framework
{
    public class IdleTimeoutService : IDisposable
    {
        private readonly DispatcherTimer idleTimer;
        private readonly DispatcherTimer countdownTimer;
        private readonly int idleTimeoutSeconds;
        private readonly int warningDurationSeconds;
        /// <summary>
        /// Counts down from warningDurationSeconds and is only meaningful while a warning is
        /// active.
        /// </summary>
        private int secondsRemaining;
        private bool isWarningActive;

        private bool isEnabled;

        public event EventHandler IdleWarningStarted;
        public event EventHandler<int> CountdownTick;
        public event EventHandler IdleTimeoutReached;
        public event EventHandler WarningDismissed;

        public int SecondsRemaining => secondsRemaining;
        public bool IsWarningActive => isWarningActive;

        public bool IsEnabled
        {
            get => isEnabled;
            set
            {
                // Only a real change acts, so assigning the current value again neither restarts
                // the interval nor stops the timers.
                if (isEnabled != value)
                {
                    isEnabled = value;
                    if (isEnabled)
                    {
                        ResetIdleTimer();
                    }
                    else
                    {
                        Stop();
                    }
                }
            }
        }

        /// <summary>
        /// Both timers are created stopped, so nothing runs until IsEnabled is set to true.
        /// </summary>
        public IdleTimeoutService(int idleTimeoutSeconds = 60, int warningDurationSeconds = 10)
        {
            this.idleTimeoutSeconds = idleTimeoutSeconds;
            this.warningDurationSeconds = warningDurationSeconds;

            idleTimer = new DispatcherTimer
            {
                Interval = TimeSpan.FromSeconds(idleTimeoutSeconds)
            };
            idleTimer.Tick += IdleTimer_Tick;

            countdownTimer = new DispatcherTimer
            {
                Interval = TimeSpan.FromSeconds(1)
            };
            countdownTimer.Tick += CountdownTimer_Tick;
        }

        public void ResetIdleTimer()
        {
            if (!isEnabled)
            {
                return;
            }

            // If warning is active, dismiss it first
            if (isWarningActive)
            {
                DismissWarning();
            }

            // Stopping before starting makes the full interval count again from now, instead of
            // keeping the earlier start time.
            idleTimer.Stop();
            idleTimer.Start();
        }

        public void DismissWarning()
        {
            if (!isWarningActive)
            {
                return;
            }

            isWarningActive = false;
            countdownTimer.Stop();

            WarningDismissed?.Invoke(this, EventArgs.Empty);

            // Restart idle timer
            if (isEnabled)
            {
                idleTimer.Start();
            }
        }

        /// <summary>
        /// Ends any warning without raising WarningDismissed, so listeners are not told the
        /// countdown ended.
        /// </summary>
        public void Stop()
        {
            idleTimer.Stop();
            countdownTimer.Stop();
            isWarningActive = false;
        }

        private void IdleTimer_Tick(object sender, EventArgs e)
        {
            // Idle timeout reached - show warning
            idleTimer.Stop();
            // The idle timer is stopped so it cannot fire again during the countdown. After a
            // timeout it stays stopped until ResetIdleTimer runs or the service is re-enabled.
            StartWarningCountdown();
        }

        private void StartWarningCountdown()
        {
            isWarningActive = true;
            secondsRemaining = warningDurationSeconds;
            IdleWarningStarted?.Invoke(this, EventArgs.Empty);
            countdownTimer.Start();
        }

        private void CountdownTimer_Tick(object sender, EventArgs e)
        {
            // The decrement comes before the event. With the default 10 seconds, listeners see 9
            // down to 0, and the timeout fires on the tenth tick. A duration of 0 or less times
            // out on the first tick.
            secondsRemaining--;
            CountdownTick?.Invoke(this, secondsRemaining);

            if (secondsRemaining <= 0)
            {
                countdownTimer.Stop();
                isWarningActive = false;
                IdleTimeoutReached?.Invoke(this, EventArgs.Empty);
            }
        }

        public void Dispose()
        {
            Stop();
            idleTimer.Tick -= IdleTimer_Tick;
            countdownTimer.Tick -= CountdownTimer_Tick;
        }
    }
}
