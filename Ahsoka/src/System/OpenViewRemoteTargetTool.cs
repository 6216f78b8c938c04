/*
 * Adapts the Linux remote target tool for OpenView targets. Before preparation it restarts the
 * resize-helper service, and its network step hands installation to an Esp32Handler. Both
 * overrides return early once cancellation is requested on the inherited token source, so a
 * cancelled run skips them silently.
 */
using System;
using Ahsoka.Properties;
using Ahsoka.Services;
using Ahsoka.Services.Device.Handlers;
using Ahsoka.Spark;
using Ahsoka.System.Hardware;
using LanbeTro.Core;
using Renci.SshNet;

namespace Ahsoka.System;
/// <summary>
/// The class to actually interact with tools.
/// </summary>
internal class OpenViewRemoteTargetTool : LinuxRemoteTargetTool
{ 
    protected override void BeforePrep(SshClient sshClient)
    {
        if (tokenSource.IsCancellationRequested)
            return;
        RestartResizehelper(sshClient);
      
    }
    private void RestartResizehelper(SshClient sshClient)
    {
        progress.Report("Restarting Resize Helper");
        var command = $"systemctl restart resize-helper";
        var result = sshClient.RunCommand(command);
        // Any text on the command's error stream counts as failure. The thrown message carries the
        // command's standard output.
        if (result.Error != string.Empty)
            throw new Exception(result.Result);
    }

    protected override void InstallNetwork(HardwareInfo info, SshClient sshClient, ScpClient scpClient)
    {
        if (tokenSource.IsCancellationRequested)
            return;
     
        // CLASSD-1119 Communicate with network device (Only 537 Right Now)
        var platformNetworkHandler = new Esp32Handler();
        platformNetworkHandler.InstallRemote(info, sshClient, scpClient, progress);
    }
    
    
}
