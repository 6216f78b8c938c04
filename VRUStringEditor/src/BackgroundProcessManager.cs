using System.ComponentModel;

namespace VRUStringEditor
{
    /// <summary>
    /// Runs the tool's background job, shows its progress on the main window's spinner and passes
    /// the object model's status to it.
    /// </summary>
    public static class BackgroundProcessManager
    {
        private static BackgroundWorker backgroundWork;

        public static void RunInBackground(BackgroundWorker worker, object argument)
        {
            var window = ClientService.Default?.RootWindow;
            if (window != null)
            {
                window.SpinnerVisible = true;
                window.SpinnerPercentage = 0;
                worker.ProgressChanged += (sender, e) => window.SpinnerPercentage = e.ProgressPercentage;
                worker.RunWorkerCompleted += (sender, e) => { window.SpinnerPercentage = 100; window.SpinnerVisible = false; };
            }

            backgroundWork = worker;
            worker.RunWorkerAsync(argument);
        }

        /// <summary>
        /// Reported only while the job runs; the worker's ProgressChanged handlers show it.
        /// </summary>
        public static void DisplayStatus(int percent, string message)
        {
            if (backgroundWork != null && backgroundWork.IsBusy)
                backgroundWork.ReportProgress(percent, message);
        }
    }
}
