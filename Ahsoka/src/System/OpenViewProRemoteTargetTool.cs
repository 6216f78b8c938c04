/*
 * Provisions an OpenView Pro Linux target over SSH and SCP by overriding steps of the inherited
 * Linux remote target tool. The firmware check accepts any firmware. The dependency step uploads a
 * shell profile, turns off a set of systemd units, and uploads a weston.ini and an early init
 * script. The service steps call the base implementation first and then add the LayerManager
 * binary, its systemd unit and a start script. Steps that check their command output throw when
 * the output is not empty.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text;
using Ahsoka.Properties;
using Ahsoka.Spark;
using Ahsoka.System.Hardware;
using LanbeTro.Core;
using Renci.SshNet;

namespace Ahsoka.System;

/// <summary>
/// Updated for CLASSF-453
/// </summary>
internal class OpenViewProRemoteTargetTool : LinuxRemoteTargetTool
{
    /// <summary>
    /// Accepts every firmware, whatever the hardware info holds, and always reports it as not an
    /// exact match.
    /// </summary>
    protected override bool IsCompatibleFirmware(HardwareInfo info, SshClient client,
        out bool isExactMatch, IProgress<string> progress)
    {
        isExactMatch = false;
        return true;
    }

    [ExcludeFromCodeCoverage]
    protected override SshCommand InstallDependencies(HardwareInfo info, SshClient sshClient, ScpClient scpClient)
    {
        string s = Encoding.UTF8.GetString(Resources.LinuxAppProfile); // Doing this to support testability
        Stream targetStream = new MemoryStream(Encoding.UTF8.GetBytes(s));
        // Scripts in /etc/profile.d are sourced by login shells on the target, so this profile
        // applies to later shell sessions.
        scpClient.Upload(targetStream, "/etc/profile.d/app_profile.sh");

        SshCommand? result;

        // None of these disable results are checked, so a unit that is absent or already disabled
        // does not stop the install.
        progress.Report("Remove Unused Services");
        sshClient.RunCommand("systemctl disable containerd");
        sshClient.RunCommand("systemctl disable docker.socket");
        sshClient.RunCommand("systemctl disable demo");
        sshClient.RunCommand("systemctl disable snmpd");
        sshClient.RunCommand("systemctl disable gplv3-notice");
        sshClient.RunCommand("systemctl disable systemd-bootchart.service");
        // Masking links the unit to /dev/null, so systemd cannot start it, even when another unit
        // pulls it in as a dependency.
        sshClient.RunCommand("systemctl mask systemd-udev-settle");
        // Disable the boot splash so weston can use the frame buffer.
        sshClient.RunCommand("systemctl disable psplash-start.service");
        // Disable supplicant as we enable it on demand now.  This also prevents Weston not from finding eth0.
        result = sshClient.RunCommand( "systemctl disable tee-supplicant");
        
        // mkdir -p creates missing parents and succeeds if the folder already exists, so repeated
        // runs are harmless and the weston.ini upload below has a directory to land in.
        result = sshClient.RunCommand( "mkdir -p /usr/local/Ahsoka/factory/weston");
        var westonPath =  "/usr/local/Ahsoka/factory/weston/weston.ini";
        using (Stream westonIniStream = new MemoryStream())
        {
            using (Stream tempStream = new MemoryStream(Encoding.UTF8.GetBytes(Resources.weston_ini)))
            {
                scpClient.Upload(tempStream, westonPath);
            }
        }
        var earlyScript = Resources.hlio_early;
        Stream earlyStream = new MemoryStream(Encoding.UTF8.GetBytes(earlyScript));
        
        scpClient.Upload(earlyStream, "/usr/sbin/hlio-init.sh");

        // Returns no command, so callers get no SshCommand from this step.
        return null!;
    }

    protected override SshCommand EnableServices(HardwareInfo info, SshClient sshClient)
    {
        // The base services are enabled first. The LayerManager unit is then enabled, and any
        // standard output from systemctl is thrown as an exception.
        SshCommand? result = base.EnableServices(info, sshClient);
        progress.Report("Enable Layer Manager Service");
        result = sshClient.RunCommand("systemctl enable Ahsoka.LayerManager.service");
        if (result.Result != String.Empty)
            throw new Exception(result.Result);
        return result;
    }
    

    protected override SshCommand AddServices(HardwareInfo info, SshClient sshClient, ScpClient scpClient)
    {
        SshCommand result = base.AddServices(info, sshClient, scpClient);
        progress.Report("Install Ahsoka LayerManager Application");
        // The binary is read from the host's per-family apps folder. File.ReadAllBytes throws if
        // it is missing, before anything LayerManager-related reaches the target.
        var platformAppsPath = PlatformSupportPathInfo.GetPlatformAppsPath(info.PlatformFamily);
        var sourcepath = Path.Combine(platformAppsPath, "Ahsoka.LayerManager");
        string layerManagerPlatformPath = "/usr/local/Ahsoka/factory/weston/Ahsoka.LayerManager";
        using (var stream = new MemoryStream(File.ReadAllBytes(sourcepath)))
        {
            scpClient.Upload(stream, layerManagerPlatformPath);
        }
        progress.Report($@"Adding Ahsoka LayerManager Service");
        var layerManagerServicePath = "/etc/systemd/system/Ahsoka.LayerManager.service";
        using (Stream layerManagerServiceStream = new MemoryStream(Encoding.ASCII.GetBytes(Resources.Ahsoka_LayerManager)))
        {
            scpClient.Upload(layerManagerServiceStream, layerManagerServicePath);
        }
        progress.Report("Setting Permissions on LayerManager");
        // Mode 644 gives the owner read and write access and everyone else read access, so systemd
        // can read the unit file. Any output from chmod is treated as failure.
        result = sshClient.RunCommand($@"chmod 644 {layerManagerServicePath}");
        if (result.Result != String.Empty)
            throw new Exception(result.Result);

        progress.Report("");
        progress.Report("Adding Layer Start Script Script");
        
        //Start Script
        var layer_manager_start_script_path = "/usr/local/Ahsoka/factory/weston/layer_manager_start.sh";
        var layer_manager_start_Script = Resources.Ahsoka_LayerManagerStart;
        using (Stream layerManagerStartScriptStream = new MemoryStream(Encoding.ASCII.GetBytes(layer_manager_start_Script)))
        {
            scpClient.Upload(layerManagerStartScriptStream, layer_manager_start_script_path);
        }
        progress.Report("Granting Execute to Install Script");
        // The start script is uploaded without execute permission, so chmod +x is needed before it
        // can be run directly.
        result = sshClient.RunCommand($@"chmod +x {layer_manager_start_script_path}");
        if (result.Result != String.Empty)
            throw new Exception(result.Result);
        
        // Returns the result of the final chmod, not the result of the base AddServices.
        return result;
    }
}
