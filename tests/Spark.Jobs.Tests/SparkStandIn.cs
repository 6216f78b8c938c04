using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Spark.Jobs.Tests
{
    /// <summary>
    /// Runs the built Spark stand-in (stubs/SparkServer) as its own process on a free port of 127.0.0.1 with the
    /// given accounts, over the certificate .ci/services.sh made and trusted; azurite must answer on 127.0.0.1:10000.
    /// </summary>
    sealed class SparkStandIn : IDisposable
    {
        /// <summary>
        /// IXTATIX_CI_DIR overrides the default folder that holds spark.crt and spark.key.
        /// </summary>
        static readonly string Dir = Environment.GetEnvironmentVariable("IXTATIX_CI_DIR") ?? "/tmp/ixtatix-ci";
        readonly Process process;
        readonly List<string> output = new List<string>();

        public string Host { get; }

        public SparkStandIn(string users, int accessSeconds = 3600)
        {
            // Single throws if the SparkServerDll metadata entry is missing or appears more than
            // once.
            var dll = typeof(SparkStandIn).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().Single(a => a.Key == "SparkServerDll").Value;
            Require(File.Exists(dll), $"the Spark stand-in is not built: {dll}");
            Require(File.Exists(Path.Combine(Dir, "spark.crt")) && File.Exists(Path.Combine(Dir, "spark.key")), $"no certificate in {Dir}");
            Require(Answers(10000), "azurite does not answer on 127.0.0.1:10000");

            // Uses DOTNET_HOST_PATH when it is set, otherwise dotnet from PATH. The dll path is
            // quoted so spaces survive.
            var start = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet", $"\"{dll}\"")
                { RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
            start.Environment["SPARK_USERS"] = users;
            start.Environment["SPARK_CERT"] = Path.Combine(Dir, "spark.crt");
            start.Environment["SPARK_CERTKEY"] = Path.Combine(Dir, "spark.key");
            start.Environment["SPARK_PORT"] = "0";
            start.Environment["SPARK_ACCESSSECONDS"] = accessSeconds.ToString();
            // Continuations run asynchronously, so a waiter is not resumed on the output-reading
            // thread.
            var listening = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
            process = new Process { StartInfo = start };
            DataReceivedEventHandler read = (s, e) =>
            {
                // A null line marks the end of a stream.
                if (e.Data == null) return;
                lock (output) output.Add(e.Data);
                if (e.Data.StartsWith("SPARK_LISTENING https://")) listening.TrySetResult(e.Data.Substring(24));
            };
            process.OutputDataReceived += read;
            process.ErrorDataReceived += read;
            // An early exit completes the wait with null, so the constructor fails at once instead
            // of after 60 seconds.
            process.Exited += (s, e) => listening.TrySetResult(null);
            // Without this, Exited is never raised.
            process.EnableRaisingEvents = true;
            process.Start();
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            // A timeout and an early exit both leave Host null.
            Host = listening.Task.Wait(TimeSpan.FromSeconds(60)) ? listening.Task.Result : null;
            if (Host == null)
            {
                Dispose();
                throw new InvalidOperationException("the Spark stand-in did not start:\n" + Log);
            }
        }

        public string Log { get { lock (output) return string.Join("\n", output); } }

        static void Require(bool ready, string missing)
        {
            if (!ready)
                throw new InvalidOperationException(missing + ": run `bash .ci/services.sh` (as root) and build stubs/SparkServer first");
        }

        static bool Answers(int port)
        {
            // Any accepted connection counts as an answer, and a refused one gives false; other
            // exceptions propagate.
            try { using var tcp = new TcpClient("127.0.0.1", port); return true; }
            catch (SocketException) { return false; }
        }

        public void Dispose()
        {
            // Kills the whole process tree, then waits up to 10 seconds for it to exit before
            // releasing the handle.
            if (!process.HasExited)
                process.Kill(true);
            process.WaitForExit(10000);
            process.Dispose();
        }
    }
}
