/*
 * Starts external programs with standard output and error redirected, in three ways: RunProcess
 * collects both streams line by line into string builders; RunProcessScript wraps a command line
 * in a shell and reads each stream whole through a private overload; RunProcessAsync forwards each
 * line to an IProgress as a CommandOutput. The public runners use CreateProcess for their start
 * settings, and none lets an exception escape: failures become a false result, or an exit code of
 * -1, with the message given as error text.
 */
using System.Diagnostics;

namespace Ahsoka.Utility;

/// <summary>One line a process wrote: Data, and whether it came on standard error.</summary>
public class CommandOutput
{
    public string Data { get; set; }
    public bool Error { get; set; }
}

/// <summary>Runs external programs and shell scripts.</summary>
public static class ProcessUtility
{
    /// <summary>
    /// Runs <paramref name="exe"/> and collects its output. Returns true when it exited with code 0
    /// within <paramref name="timeoutMs"/> (-1 waits without limit); a program that cannot be
    /// started gives false with the reason in standardError.
    /// </summary>
    public static bool RunProcess(string exe, string arguments, string workingDirectory, out string standardOutput, out string standardError, int timeoutMs = -1)
    {
        // Each builder is appended to under its own lock, since the line events of the two streams
        // can run on threads other than the calling one.
        var output = new global::System.Text.StringBuilder();
        var error = new global::System.Text.StringBuilder();
        try
        {
            using var process = CreateProcess(exe, arguments, workingDirectory);
            process.OutputDataReceived += (_, e) => { if (e.Data != null) lock (output) output.AppendLine(e.Data); };
            process.ErrorDataReceived += (_, e) => { if (e.Data != null) lock (error) error.AppendLine(e.Data); };
            process.Start();
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            // A timeout of -1 waits without limit. On timeout the whole process tree is killed,
            // with any failure to kill ignored, and the partial output is returned with a
            // timed-out note.
            if (!process.WaitForExit(timeoutMs))
            {
                try { process.Kill(true); } catch { }
                standardOutput = output.ToString();
                standardError = error.ToString() + $"{exe} timed out.";
                return false;
            }
            // After a timed wait succeeds, the parameterless WaitForExit also waits for the
            // redirected streams to reach their end, so the last lines are in the builders before
            // they are read.
            process.WaitForExit();
            standardOutput = output.ToString();
            standardError = error.ToString();
            return process.ExitCode == 0;
        }
        catch (Exception ex)
        {
            // A start failure, such as a missing program, lands here; output gathered so far is
            // kept, but the error text is only the exception message.
            standardOutput = output.ToString();
            standardError = ex.Message;
            return false;
        }
    }

    /// <summary>Runs a command line through /bin/sh -c (cmd /c on Windows).</summary>
    public static bool RunProcessScript(string script, string workingDirectory, out string standardOutput, out string standardError, int timeoutMs = -1)
    {
        // On Windows the script follows /c in one argument string; elsewhere it is a single
        // argument to sh -c, so the shell splits and quotes it.
        if (OperatingSystem.IsWindows())
            return RunProcess("cmd", "/c " + script, workingDirectory, out standardOutput, out standardError, timeoutMs);
        var start = new ProcessStartInfo("/bin/sh");
        start.ArgumentList.Add("-c");
        start.ArgumentList.Add(script);
        return RunProcess(start, workingDirectory, out standardOutput, out standardError, timeoutMs);
    }

    /// <summary>
    /// Runs <paramref name="exe"/> to its end, reporting each output line to
    /// <paramref name="progress"/>; the task's result is the exit code (-1 when it could not start).
    /// </summary>
    public static Task<int> RunProcessAsync(string exe, string arguments, string workingDirectory, IProgress<CommandOutput> progress, CancellationToken token)
    {
        // All the work runs on the calling thread, so the returned task is already complete.
        try
        {
            using var process = CreateProcess(exe, arguments, workingDirectory);
            process.OutputDataReceived += (_, e) => { if (e.Data != null) progress?.Report(new CommandOutput { Data = e.Data }); };
            process.ErrorDataReceived += (_, e) => { if (e.Data != null) progress?.Report(new CommandOutput { Data = e.Data, Error = true }); };
            process.Start();
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            // Cancelling the token kills the process tree, which ends the wait. The registration
            // is disposed once waiting is over, so a later cancel does nothing, and a killed
            // process's exit code is returned as is.
            using (token.Register(() => { try { process.Kill(true); } catch { } }))
                process.WaitForExit();
            return Task.FromResult(process.ExitCode);
        }
        catch (Exception ex)
        {
            // A start failure is reported as one error line, and -1 stands in for the exit code.
            progress?.Report(new CommandOutput { Data = ex.Message, Error = true });
            return Task.FromResult(-1);
        }
    }

    /// <summary>
    /// Used for the shell form, whose arguments are already in ArgumentList. Both streams are read
    /// to their end by tasks started before the wait, so a process that fills one pipe does not
    /// stall on it.
    /// </summary>
    private static bool RunProcess(ProcessStartInfo start, string workingDirectory, out string standardOutput, out string standardError, int timeoutMs)
    {
        start.WorkingDirectory = string.IsNullOrEmpty(workingDirectory) ? "" : workingDirectory;
        start.RedirectStandardOutput = start.RedirectStandardError = true;
        start.UseShellExecute = false;
        try
        {
            using var process = Process.Start(start);
            var output = process.StandardOutput.ReadToEndAsync();
            var error = process.StandardError.ReadToEndAsync();
            // On timeout the tree is killed and no note is added. HasExited is checked before
            // ExitCode, which would throw for a process still running.
            if (!process.WaitForExit(timeoutMs))
            {
                try { process.Kill(true); } catch { }
            }
            standardOutput = output.Result;
            standardError = error.Result;
            return process.HasExited && process.ExitCode == 0;
        }
        catch (Exception ex)
        {
            standardOutput = string.Empty;
            standardError = ex.Message;
            return false;
        }
    }

    /// <summary>
    /// A null or empty working directory becomes empty, meaning the current directory, and null
    /// arguments become an empty string.
    /// </summary>
    private static Process CreateProcess(string exe, string arguments, string workingDirectory)
    {
        return new Process
        {
            StartInfo = new ProcessStartInfo(exe, arguments ?? string.Empty)
            {
                WorkingDirectory = string.IsNullOrEmpty(workingDirectory) ? "" : workingDirectory,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
                CreateNoWindow = true,
            },
            EnableRaisingEvents = true,
        };
    }
}
