/*
 * Writes log lines to the console, filtered by one global verbosity whose Performance flag is kept
 * apart from the level, and can run a background loop that logs GC heap and working-set sizes at a
 * fixed interval.
 */
using System.Text;

namespace Ahsoka.ServiceFramework
{
    public static class AhsokaLogging
    {
        /// <summary>
        /// Holds a level plus an optional Performance flag; the default is Medium without
        /// Performance.
        /// </summary>
        public static AhsokaVerbosity LoggingVerbosity { get; set; } = AhsokaVerbosity.Medium;

        public static void LogMessage(AhsokaVerbosity verbosity, string message)
        {
            // Performance is masked out first, so it never shifts the threshold; a message prints
            // when its own level is at or above the configured level.
            if (verbosity >= (LoggingVerbosity & ~AhsokaVerbosity.Performance))
            {
                Console.WriteLine(message);
            }
        }

        internal static void LogStopwatchMessage(string message)
        {
            // Depends only on the Performance flag, not on the level.
            if (LoggingVerbosity.HasFlag(AhsokaVerbosity.Performance))
            {
                Console.WriteLine(message);
            }
        }

        private static CancellationTokenSource memoryCancelToken;
        public static void StartMemoryLog(int intervalInMs, AhsokaVerbosity logVerbosity)
        {
            memoryCancelToken = new CancellationTokenSource();
            Task.Factory.StartNew(() =>
            {
                while (!memoryCancelToken.IsCancellationRequested)
                {
                    var process = global::System.Diagnostics.Process.GetCurrentProcess();
                    StringBuilder readout = new StringBuilder();
                    readout.AppendLine();
                    readout.AppendLine("---------Memory Usage Info----------");
                    // Dividing bytes by 1024 twice gives megabytes with two decimals, so 5,242,880
                    // bytes prints as 5.00 MB.
                    readout.AppendLine($"       GC Heap: {GC.GetGCMemoryInfo().HeapSizeBytes /1024.0 / 1024.0:F2} MB");
                    readout.AppendLine($"       Working Set: {process.WorkingSet64 /1024.0 / 1024.0:F2} MB");
                    readout.AppendLine($"------------------------------------");
                    readout.AppendLine();
                    LogMessage(logVerbosity, readout.ToString());
                    // The loop checks for cancellation only after this blocking wait, so
                    // StopMemoryLog can take up to one interval to take effect.
                    Task.Delay(intervalInMs).Wait();
                }
            }, memoryCancelToken.Token);
        }

        public static void StopMemoryLog()
        {
            // Calling this before StartMemoryLog does nothing, because of the null-conditional
            // call.
            memoryCancelToken?.Cancel();
        }
    }
}
