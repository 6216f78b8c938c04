using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Ahsoka.ServiceFramework;
using Ahsoka.Services.System;
using Ahsoka.System;
using Ahsoka.Utility;
using IxtaTix.ObjectModel;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter;
using Newtonsoft.Json;
using HardwareDefinitionModel = IxtaTix.Core.HardwareDefinitionProto.HardwareDefinition;

namespace IxtaTix.HardwareDefinitions.Tests
{
    /// <summary>
    /// An OpenView definition and its OpenPV conduit against Ahsoka's SystemService served on 127.0.0.1:5001, the
    /// port the conduit uses. No factory registers an OpenView definition and HardwareDefinitionFactory.CreateDefinition
    /// only makes M2 ones, so the definition is built from its JSON model directly.
    /// </summary>
    public class OpenViewConduitTests : IClassFixture<OpenViewConduitTests.Target>
    {
        static readonly string root = Path.Combine(Path.GetTempPath(), "openview-tests-" + Guid.NewGuid().ToString("N"));
        readonly SystemService target;
        readonly OpenViewHardwareDefinition definition;

        /// <summary>The SystemService, one for the class (the conduit's client is static and stays on it).</summary>
        public sealed class Target : IDisposable
        {
            public readonly SystemService Service;

            public Target()
            {
                // The desktop target's hardware definition, beside the binaries, keeps its folders in a temp dir.
                var hardware = Directory.CreateDirectory(Path.Combine(AppContext.BaseDirectory, "PlatformSupport", "Ubuntu64_TargetSupport", "Hardware")).FullName;
                File.WriteAllText(Path.Combine(hardware, "Ubuntu64.HardwareConfiguration.json"),
                    $"{{ \"factoryInfo\": {{ \"platformFamily\": \"Ubuntu64\", \"platformQualifier\": \"Desktop\", \"rootPath\": \"{root}\" }} }}");
                Service = new SystemService(new ServiceConfiguration { ServiceName = "SystemService", TcpListenAddress = "127.0.0.1", DataChannel = 5001 });
                // The target runs its installer and reports the versions an OpenView device reports.
                typeof(SystemService).GetField("isInstaller", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Service, true);
                var versions = (Dictionary<string, string>)typeof(SystemService).GetField("platformVersions", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Service);
                versions["BSPVersion"] = "5.4.1";
                versions["ApplicationVersion"] = "2.1.0";
                Service.Start();
                // A device is another machine: out of this process's registry, its clients reach it over TCP.
                ((List<IAhsokaServiceEndPoint>)typeof(AhsokaRuntime).GetProperty("ServiceEndPoints", BindingFlags.NonPublic | BindingFlags.Instance)
                    .GetValue(AhsokaRuntime.Default)).Remove(Service);
            }

            public void Dispose() => AhsokaRuntime.Default.StopEndPoints(Service);
        }

        public OpenViewConduitTests(Target target)
        {
            this.target = target.Service;
            definition = new OpenViewHardwareDefinition(JsonConvert.DeserializeObject<HardwareDefinitionModel>(
                """{ "definitionName": "OpenViewTest", "otp": {}, "communicationCapabilities": {}, "systemCapabilities": {}, "mediaCapabilities": {}, "screenCapabilities": {} }"""));
            definition.PrepareDefinition();
            var configuration = new ConfigurationRoot(new ConfigurationInfo() { TcpipSetupData = new TcpipSetupData() { ConfigIPAddress = "127.0.0.1", ConfigSubnetMask = "255.0.0.0" } });
            typeof(ConfigurationRoot).GetField("hardwareDefinition", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(configuration, definition);
            typeof(ConfigurationService).GetProperty(nameof(ConfigurationService.CurrentConfiguration)).SetValue(null, configuration);
        }

        [Fact]
        public void ProbeReadsTheTargetsIdentityAndVersions()
        {
            var conduit = definition.SelectedCommuncationConduit;

            conduit.UpdateHardwareConnected();

            Assert.True(conduit.HardwareConnected, conduit.ConnectedConfigurationInfo.DeviceName);
            Assert.Equal("5.4.1", conduit.ConnectedConfigurationInfo.OSVersion);
            Assert.Equal("2.1.0", conduit.ConnectedConfigurationInfo.AppVersion);
            Assert.Equal(VersionUtility.GetAppVersionString(), conduit.ConnectedConfigurationInfo.ConfigurationVersion);
        }

        [Fact]
        public void InstallArrivesInTheTargetsWatchFolder()
        {
            string received = null;
            var arrived = new ManualResetEventSlim();
            target.AutoLoadReceived += (_, e) => { received = e.FileName; arrived.Set(); };
            var package = Enumerable.Range(0, 200000).Select(i => (byte)(i * 13)).ToArray();
            // The hardware timer's probe, which opens the connection, comes before any install.
            definition.SelectedCommuncationConduit.UpdateHardwareConnected();

            ConfigurationService.CurrentConfiguration.HardwareDefinition.LoadInstall(new MemoryStream(package));

            Assert.True(arrived.Wait(5000), "AutoLoadReceived did not fire");
            Assert.StartsWith(root, received);
            Assert.Equal(package, File.ReadAllBytes(received));
        }
    }
}
