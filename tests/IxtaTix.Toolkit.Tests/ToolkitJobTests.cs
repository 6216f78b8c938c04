using System;
using System.IO;
using System.Linq;
using IxtaTix.ObjectModel;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter;
using IxtaTix.ThirdParty;

// ConfigurationService holds one configuration for the process, and the stand-in display listens on 1999.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IxtaTix.Toolkit.Tests
{
    /// <summary>
    /// The toolkit's jobs without its window: the start App.OnStartup runs, and the view models
    /// the connection panel drives, against the stand-in display on 127.0.0.1.
    /// </summary>
    public class ToolkitJobTests
    {
        static ToolkitJobTests()
        {
            var home = Path.Combine(Path.GetTempPath(), "IxtaTix.Toolkit.Tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(home, ".local", "share"));
            Environment.SetEnvironmentVariable("HOME", home);
            GC.KeepAlive(typeof(ToolkitHardwareDefinitionsFactory));
        }

        [Fact]
        public void StartOpensTheBlankConfigurationOnTheProgrammingKit()
        {
            // App(): AssemblyResolver; App.OnStartup: the service and the first template.
            AssemblyResolver.Initialize();
            ConfigurationService.StartService(null, true);
            ConfigurationService.CheckHardware = false;
            var root = ConfigurationService.OpenConfiguration(new ConfigurationItem { IsTemplateConfig = true, Path = HardwareDefinitionBase.ConfigFiles.Keys.First() });
            ConfigurationService.ShutdownService();

            Assert.True(root.LoadCompleted, root.UpgradeErrorMessage);
            Assert.IsType<ProgrammingKitMidCostHardwareDefinition>(root.HardwareDefinition);
        }

        // RootViewModel builds the remote-diagnostics view models, whose fields are WPF value types
        // (WindowsBase's Point and Size): WindowsBase has no Linux runtime, and the shared framework's
        // WindowsBase facade keeps a stand-in from binding.
        [Fact(Skip = "Needs WPF's WindowsBase (Windows only)")]
        public void SelectingTheDisplayFoundShowsItsInformation()
        {
            using var display = new StandInDisplay.StandInDisplay(null, -1, 1999, -1).Start();
            var model = RootViewModel.DefaultRootViewModel;
            var conduit = model.Conduits.OfType<WebProtoBufferConduit>().Single();
            model.SelectedCommuncationConduit = conduit;
            conduit.OverrideAddress = "127.0.0.1";
            conduit.UpdateHardwareConnected();

            new DeviceInfoViewModel(conduit.ConnectedConfigurationInfo, "127.0.0.1").IsSelected = true;

            Assert.True(model.IsConnected);
            Assert.Equal("Selected: StandIn Display", model.ConnectedTitle);
        }
    }
}
