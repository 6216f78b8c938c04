/*
 * Runs data simulation from one static timer. While the simulation is started, each tick advances
 * every programming variable and then raises TimerStatusChanged on the main thread, about every
 * 100 ms. Stopping resets each variable's simulation and halts the timer. timerLock guards the
 * enabled flag together with the restart step, so a tick already in progress cannot undo a stop.
 */
using System;
using System.Threading;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.GaugeInformation
{
    /// <summary>
    /// Data Simulator trigger events that will cause other parts of the product (Gauges and Zones) to refresh.
    /// </summary>
    public static class DataSimulator
    {
        public static event EventHandler TimerStatusChanged;

        static Timer timer;
        static bool timerEnabled;
        static readonly object timerLock = new object();

        static DataSimulator()
        {
            // The timer is created stopped, matching timerEnabled; it is started when
            // SimulationStarted is set to true.
            timer = new Timer(new TimerCallback(timer_Elapsed), null, Timeout.Infinite, Timeout.Infinite); // 100ms interval when started
            timerEnabled = false;
        }

        static void timer_Elapsed(object state)
        {
            // The timer is halted before the work begins, so a slow tick cannot overlap the next
            // callback on another thread-pool thread.
            timer.Change(Timeout.Infinite, Timeout.Infinite);

            var config = ConfigurationService.CurrentConfiguration;
            if (config != null)
            {
                foreach (var variable in config.ProgrammingConfiguration.Variables)
                {
                    variable.SimulationTick();
                }
            }

            // Listeners are notified on the main thread only after all variables have ticked, so
            // they see every variable already advanced for this step.
            ConfigurationService.CurrentRootInvoker.InvokeOnMainThread(() =>
            {
                TimerStatusChanged?.Invoke(null, EventArgs.Empty);
            }, true);

            // Restarts only while the simulation is still started.
            lock (timerLock)
            {
                if (timerEnabled)
                    timer.Change(100, 100);
            }
        }

        public static bool SimulationStarted
        {
            get
            {
                return timerEnabled; 
            }
            set
            {
                lock (timerLock)
                {
                    timerEnabled = value;
                }
                // On stop, variables are reset only when a configuration and its programming
                // configuration both exist; the timer is halted either way. Starting schedules the
                // first tick after 100 ms.
                if (value == false)
                {
                    if (ConfigurationService.CurrentConfiguration != null && ConfigurationService.CurrentConfiguration.ProgrammingConfiguration != null)
                    {
                        foreach (var variable in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables)
                        {
                            variable.SimulationReset();
                        }
                    }

                    timer.Change(Timeout.Infinite, Timeout.Infinite);
                }
                else
                {
                    timer.Change(100, 100);
                }
            }
        }
    }
}
