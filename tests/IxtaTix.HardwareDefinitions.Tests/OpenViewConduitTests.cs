using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using Ahsoka.System;
using Ahsoka.System.Hardware;
using IxtaTix.ObjectModel;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ObjectModel.Tests;
using IxtaTix.Tests;

namespace IxtaTix.HardwareDefinitions.Tests
{
    /// <summary>
    /// An OpenView display as the tool reaches it: the definition the product registers (ConfigurationService.StartService
    /// runs LoadDefinitions), selected by opening a configuration made for it, its firmware from the OpenView firmware
    /// channel; the display is Ahsoka's services started from the command line under the installer's name (the name the
    /// display's installer runs under), SystemService on 127.0.0.1:5001, the port the OpenPV conduit uses.
    /// </summary>
    public class OpenViewConduitTests : IDisposable
    {
        sealed class Invoker : IRootInvoker
        {
            public void InvokeOnMainThread(Action callback, bool waitForComplete = true) => callback();
        }

        static readonly string home = Directory.CreateTempSubdirectory("openview-tests-").FullName;
        Process target;

        static OpenViewConduitTests()
        {
            // Ahsoka's shipped desktop target keeps its root under HOME, for this process and the command line it starts.
            foreach (var folder in new[] { ".local/share", ".config" })
                Directory.CreateDirectory(Path.Combine(home, folder));
            Environment.SetEnvironmentVariable("HOME", home);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(home, ".local/share"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(home, ".config"));
            GC.KeepAlive(typeof(OpenViewHardwareDefinitionsFactory));
            ConfigurationService.CloseConfiguration();
            ConfigurationService.StartService(new Invoker(), false);
        }

        public void Dispose()
        {
            ConfigurationService.CloseConfiguration();
            if (target is { HasExited: false })
                target.Kill(true);
        }

        [Fact]
        public void ProbeAndInstallReachTheInstallerStartedFromTheCommandLine()
        {
            var configuration = Path.Combine(home, "Configuration.json");
            File.WriteAllText(configuration, """{ "services": [ { "serviceName": "SystemService", "tcpListenAddress": "127.0.0.1", "dataChannel": 5001 } ] }""");
            var installer = Path.Combine(AppContext.BaseDirectory, Path.GetFileName(SystemInfo.HardwareInfo.TargetPathInfo.GetInstallerPath(InstallerPaths.InstallerUIExecutablePath)));
            File.Copy(Path.Combine(AppContext.BaseDirectory, "Ahsoka.CommandLine"), installer, true);
            target = Process.Start(new ProcessStartInfo(installer, ["--StartServices", configuration]) { RedirectStandardOutput = true });
            target.BeginOutputReadLine();
            WaitForPort(5001);

            FirmwareChannel.Offline("OpenViewResources/OpenViewFirmware.zip", Zip("version.txt", "2.1.0.7"), IxtaTixSparkService.OpenViewDisplayFirmwareChannel);
            // a blank configuration for the device, offered as the tool offers its templates
            const string template = "OpenViewSelect.zaldarenConfig";
            HardwareDefinitionBase.ConfigFiles[template] = new HardwareBaseline { DefinitionName = template, FilePath = template, FileData = ConfigFiles.Make("OpenViewSelect", "8.12", "OpenViewSelect") };
            var root = ConfigurationService.OpenConfiguration(new ConfigurationItem { Name = template, Path = template, IsTemplateConfig = true });
            Assert.True(root.LoadCompleted, root.UpgradeErrorMessage);
            Assert.IsType<OpenViewHardwareDefinition>(root.HardwareDefinition);
            // selecting it unpacked the channel's firmware, whose runtime version the definition reports
            Assert.Equal("2.1.7", root.HardwareDefinition.AppVersion);
            // its OS version is the Ahsoka runtime's (Ahsoka.Core) assembly version, the third of four parts dropped
            var ahsoka = typeof(SystemInfo).Assembly.GetName().Version;
            Assert.Equal($"{ahsoka.Major}.{ahsoka.Minor}.{ahsoka.Revision}", root.HardwareDefinition.OSVersion);
            root.ConfigurationInformation.TcpipSetupData.ConfigIPAddress = "127.0.0.1";
            var conduit = root.HardwareDefinition.SelectedCommuncationConduit;

            conduit.UpdateHardwareConnected();
            // The probe reads VersionInfoes["BSPVersion"]: only the target implementations of SystemService report it
            // (ST runs bsp-info, TI uname); on this Debian machine Ahsoka selects its desktop implementation, which has none.
            Assert.Equal("Connection Error", conduit.ConnectedConfigurationInfo.DeviceName);

            var package = Enumerable.Range(0, 200000).Select(i => (byte)(i * 13)).ToArray();
            root.HardwareDefinition.LoadInstall(new MemoryStream(package));

            var watch = SystemInfo.HardwareInfo.TargetPathInfo.GetInstallerPath(InstallerPaths.WatchFolder);
            Assert.Contains(Directory.GetFiles(watch), file => File.ReadAllBytes(file).SequenceEqual(package));
        }

        static void WaitForPort(int port)
        {
            for (int i = 0; ; i++)
            {
                try { using var client = new TcpClient("127.0.0.1", port); return; }
                catch (SocketException) when (i < 300) { Thread.Sleep(100); }
            }
        }

        static byte[] Zip(string name, string text)
        {
            using var stream = new MemoryStream();
            using (var zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
            using (var writer = new StreamWriter(zip.CreateEntry(name).Open()))
                writer.Write(text);
            return stream.ToArray();
        }
    }
}
