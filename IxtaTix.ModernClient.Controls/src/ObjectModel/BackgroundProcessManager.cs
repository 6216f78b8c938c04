/*
 * Keeps one shared background worker and shows its progress on the root window's spinner.
 * CreateProcess builds and wires the worker and returns it. Its own DoWork handler only sets the
 * thread culture. RunInBackground then shows the spinner and starts the worker. While it runs,
 * DisplayStatus sends progress, ContinueBackgroundWork tells loops whether cancellation was asked
 * for, and AbortProcess cancels and ends it. The static field is the only state. Completion,
 * disposal or abort set it back to null, and only then can CreateProcess run again.
 */
using IxtaTix.ModernClient.Controls;
using IxtaTix.ObjectModel.Framework;
using System;
using System.ComponentModel;

namespace IxtaTix.ObjectModel
    {
    public static class BackgroundProcessManager
        {

        /// <summary>
        /// The worker currently in flight; null means none. CreateProcess,
        /// BackgroundWorkInProgress, ContinueBackgroundWork and DisplayStatus all read it.
        /// </summary>
        private static AbortableBackgroundWorker backgroundWork = null;
        public static BackgroundWorker CreateProcess()
            {
            // Only one worker may exist at a time. The field is cleared by completion, disposal or
            // AbortProcess, so calling CreateProcess twice without one of these throws.
            if (backgroundWork != null)
                {
                throw new ApplicationException("Attempt to create worker without finishing previous work");
                }

            //Allow the worker to be aborted
            backgroundWork = new AbortableBackgroundWorker();

            //Setup event handlers
            backgroundWork.ProgressChanged += new ProgressChangedEventHandler(worker_ProgressChanged);
            // The completion and disposal handlers detach these three handlers from the sender, so
            // a finished worker no longer drives the spinner.
            backgroundWork.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_RunWorkerCompleted);
            backgroundWork.Disposed += new EventHandler(worker_Disposed);
            // This handler is added before any handler the caller adds to the returned worker, so
            // the culture is set first on the worker thread.
            backgroundWork.DoWork += BackgroundWork_DoWork;

            // BackgroundWorker throws InvalidOperationException from CancelAsync or ReportProgress
            // unless these flags are set.
            backgroundWork.WorkerSupportsCancellation = true;
            backgroundWork.WorkerReportsProgress = true;

            return backgroundWork;
            }

        /// <summary>
        /// Needs a prior CreateProcess, because it starts the worker held in the field. The spinner
        /// is reset to empty text and 0 percent before the work begins.
        /// </summary>
        public static void RunInBackground(object arg = null, bool showAbortButton = false)
            {
            if (ClientService.Default?.RootWindow != null)
                {
                ClientService.Default.RootWindow.SpinnerVisible = true;
                ClientService.Default.RootWindow.SpinnerText = string.Empty;
                ClientService.Default.RootWindow.SpinnerPercentage = 0;
                ClientService.Default.RootWindow.AbortButtonVisible = showAbortButton;
                }

            if (arg != null)
                backgroundWork.RunWorkerAsync(arg);
            else
                backgroundWork.RunWorkerAsync();
            }

        /// <summary>
        /// Gets a value indicating whether there is a background worker thread performing work.
        /// </summary>
        public static bool BackgroundWorkInProgress
            {
            // True from CreateProcess until the worker is cleared, including the time before
            // RunInBackground starts it.
            get { return backgroundWork != null; }
            }

        /// <summary>
        /// Matches the EventHandler signature so it can be hooked to a UI event. It ignores sender
        /// and e.
        /// </summary>
        public static void CancelProcess(object sender, EventArgs e)
            {
            AbortProcess();
            }

        public static bool ContinueBackgroundWork
            {
            get
                {
                // True when no worker exists, so code run outside a worker never stops. False only
                // after CancelAsync was called on the current worker.
                return backgroundWork == null || !backgroundWork.CancellationPending;
                }
            }

        /// <summary>
        /// Updates the download status values.  Useful if the method is running in a BackgroundWorker.
        /// </summary>
        /// <param name="percent">The percentage complete</param>
        /// <param name="message">The message to show</param>
        public static void DisplayStatus(int percent, string message)
            {
            // Progress reaches the spinner only while the worker runs. The console line is always
            // written. Example: DisplayStatus(40, "Reading") raises ProgressChanged, which sets
            // the text to "40% Complete - Reading".
            if (backgroundWork != null && backgroundWork.IsBusy)
                backgroundWork.ReportProgress(percent, message);

            Console.WriteLine(percent + " % complete:" + message);
            }

        public static void AbortProcess()
            {
            if (backgroundWork != null)
                {
                //Abort message router commands
                ConfigurationService.CurrentConfiguration?.HardwareDefinition.SelectedCommuncationConduit.CancelMessage();

                //First send a cancel command in case a worker is checking
                backgroundWork.CancelAsync();

                //Then force termination
                backgroundWork.Abort();

                // Nulling the field first lets a new process be created at once. If this worker
                // later raises RunWorkerCompleted while no newer worker exists, that handler still
                // sets the spinner to 100 and hides it.
                ClearAbortWorker();
                }
            }

        #region Helpers
        /// <summary>
        /// Detaches from whichever worker was disposed. The shared state is reset only when that
        /// worker is the current one or none is current. The spinner is hidden through the
        /// main-thread invoker because disposal may happen on any thread.
        /// </summary>
        private static void worker_Disposed(object sender, EventArgs e)
            {
            ((BackgroundWorker)sender).ProgressChanged -= worker_ProgressChanged;
            ((BackgroundWorker)sender).RunWorkerCompleted -= worker_RunWorkerCompleted;
            ((BackgroundWorker)sender).Disposed -= worker_Disposed;

            if (backgroundWork != null && sender != backgroundWork)
                return;

            ClearAbortWorker();

            ConfigurationService.CurrentRootInvoker.InvokeOnMainThread(() =>
            {
                if (ClientService.Default?.RootWindow != null)
                    ClientService.Default.RootWindow.SpinnerVisible = false;
            });
            }



        /// <summary>
        /// The same early return as in worker_Disposed, so a stale worker's completion cannot hide
        /// the spinner of a newer one.
        /// </summary>
        private static void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
            {
            ((BackgroundWorker)sender).ProgressChanged -= worker_ProgressChanged;
            ((BackgroundWorker)sender).RunWorkerCompleted -= worker_RunWorkerCompleted;
            ((BackgroundWorker)sender).Disposed -= worker_Disposed;

            // A worker that is no longer the current one leaves the shared state to its successor.
            if (backgroundWork != null && sender != backgroundWork)
                return;

            // This checks RootWindow with the null-conditional, so it is skipped if Init was never
            // called.
            if (e.Error != null && ClientService.Default?.RootWindow != null)
                {
                // A failed run shows its error message after a "100% Complete - " prefix, e.g.
                // "100% Complete - Timeout".
                ClientService.Default.RootWindow.SpinnerText = "100% Complete - " + e.Error.Message;
                }

            if (ClientService.Default?.RootWindow != null)
                {
                ClientService.Default.RootWindow.SpinnerPercentage = 100;
                }

            // Clearing before the spinner is hidden also hides the abort button. ClearAbortWorker
            // waits for the main thread to do that.
            ClearAbortWorker();

            if (ClientService.Default?.RootWindow != null)
                {
                ClientService.Default.RootWindow.SpinnerVisible = false;
                }
            }


        /// <summary>
        /// The percent prefix is added only above zero. Example: 0 with "Connecting" gives
        /// "Connecting", and 25 with "Reading" gives "25% Complete - Reading". A null UserState
        /// leaves the text as it is but still updates the percentage.
        /// </summary>
        private static void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
            {
            string percentageText = string.Empty;
            if (e.ProgressPercentage > 0)
                percentageText = e.ProgressPercentage + "% Complete - ";
            if (e.UserState != null)
                {
                if (ClientService.Default?.RootWindow != null)
                    {
                    ClientService.Default.RootWindow.SpinnerText = percentageText + e.UserState.ToString();
                    }
                }

            if (ClientService.Default?.RootWindow != null)
                {
                ClientService.Default.RootWindow.SpinnerPercentage = e.ProgressPercentage;
                }
            }
        private static void BackgroundWork_DoWork(object sender, DoWorkEventArgs e)
            {
            ConfigurationService.SetThreadCulture();
            }
        /// <summary>
        /// The field is nulled on the calling thread right away. Only the button change is sent to
        /// the main thread.
        /// </summary>
        private static void ClearAbortWorker()
            {
            backgroundWork = null;

            ConfigurationService.CurrentRootInvoker.InvokeOnMainThread(() =>
            {
                if (ClientService.Default?.RootWindow != null)
                    {
                    ClientService.Default.RootWindow.AbortButtonVisible = false;
                    }
            });
            }
        /// <summary>
        /// Dispose raises Disposed while the field still points here. worker_Disposed then detaches
        /// the handlers and clears the state before the field is nulled again.
        /// </summary>
        private static void CompleteProcess()
            {
            if (backgroundWork != null)
                {
                backgroundWork.Dispose();
                backgroundWork = null;
                }
            }
        #endregion

        }
    }
