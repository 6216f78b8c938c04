using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Ahsoka.System;

namespace Ahsoka.Tests;

/// <summary>
/// The desktop target the tests share: the Ubuntu64 platform data that ships beside the binaries, whose root path
/// (%HOME%/Ahsoka) lands in a temp dir, for this process and for the command lines it starts; the command line run as
/// its own process; the hosts .ci/services-ahsoka.sh started.
/// </summary>
static class Target
{
    public static readonly string Root = Path.Combine(Path.GetTempPath(), "ahsoka-tests-" + Guid.NewGuid().ToString("N"));

    /// <summary>The target's root path, in a temp home set before any test reads the platform data.</summary>
    public static readonly string AhsokaRoot = Path.Combine(Root, "Ahsoka");

    [global::System.Runtime.CompilerServices.ModuleInitializer]
    internal static void SetHome() => Environment.SetEnvironmentVariable("HOME", Directory.CreateDirectory(Root).FullName);

    public static string Folder(string name) => Directory.CreateDirectory(Path.Combine(Root, name)).FullName;

    /// <summary>Starts the command line (as <paramref name="exe"/>, a copy of its apphost, when given).</summary>
    public static Process Start(string exe, params string[] args) => Start(exe, null, args);

    static Process Start(string exe, string home, string[] args)
    {
        var start = new ProcessStartInfo(exe == null ? "dotnet" : exe) { RedirectStandardOutput = true, RedirectStandardError = true };
        if (home != null)
            start.Environment["HOME"] = home;
        if (exe == null)
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Ahsoka.CommandLine.dll"));
        args.ToList().ForEach(start.ArgumentList.Add);
        var process = new Process { StartInfo = start };
        var output = new global::System.Text.StringBuilder();
        process.OutputDataReceived += (_, e) => { lock (output) output.AppendLine(e.Data); };
        process.ErrorDataReceived += (_, e) => { lock (output) output.AppendLine(e.Data); };
        process.Start();
        process.BeginOutputReadLine();
        process.BeginErrorReadLine();
        outputs[process] = output;
        return process;
    }

    // tests of several classes start processes at once
    static readonly global::System.Collections.Concurrent.ConcurrentDictionary<Process, global::System.Text.StringBuilder> outputs = new();

    /// <summary>Waits for the process to end (killing it after the timeout) and returns its exit code and output.</summary>
    public static (int Code, string Output) Finish(Process process, int seconds = 120)
    {
        if (!process.WaitForExit(seconds * 1000))
            process.Kill(true);
        process.WaitForExit();
        return (process.ExitCode, Output(process));
    }

    public static string Output(Process process)
    {
        lock (outputs[process])
            return outputs[process].ToString();
    }

    public static (int Code, string Output) Run(params string[] args) => Finish(Start(null, args));

    /// <summary>
    /// Runs the command line with the SSH target user's home for its own, so that the target's root path the platform
    /// data names (%HOME%/Ahsoka) is that user's: the target is this machine, reached as that user.
    /// </summary>
    public static (int Code, string Output) RunForSshTarget(params string[] args) => Finish(Start(null, Setting("AHSOKA_SSH_HOME"), args));

    public static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    /// <summary>A setting .ci/services-ahsoka.sh wrote for the tests.</summary>
    public static string Setting(string name)
    {
        var file = Path.Combine(Environment.GetEnvironmentVariable("IXTATIX_CI_DIR") ?? "/tmp/ixtatix-ci", "ahsoka.env");
        var line = File.Exists(file) ? File.ReadAllLines(file).FirstOrDefault(x => x.StartsWith(name + "=")) : null;
        Assert.True(line != null, $"{name} is not set in {file}: run .ci/services-ahsoka.sh (as root) before these tests");
        return line[(name.Length + 1)..];
    }

    /// <summary>A connection file for the SSH target, the way the tools write one.</summary>
    public static string ConnectionFile(string folder) => Write(folder, "target.json", $$"""
        { "hostName": "127.0.0.1", "userName": "{{Setting("AHSOKA_SSH_USER")}}", "privateKeyFile": "{{Setting("AHSOKA_SSH_KEY")}}",
          "port": {{Setting("AHSOKA_SSH_PORT")}}, "platformFamily": "Ubuntu64", "platformQualifier": "Desktop" }
        """);

    public static string Write(string folder, string name, string text)
    {
        var path = Path.Combine(folder, name);
        File.WriteAllText(path, text);
        return path;
    }

    /// <summary>The client side of a service the tests started: no AutoStart, so the client never hosts one itself.</summary>
    public static ServiceConfiguration Client(string serviceName, int port) => new()
    {
        ServiceName = serviceName, DataChannel = port, TcpListenAddress = "127.0.0.1", TcpConnectionAddress = "127.0.0.1",
        Behaviors = EndPointBehaviors.NoBehavior
    };
}
