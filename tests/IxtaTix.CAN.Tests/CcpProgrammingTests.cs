/*
 * Runs CCP programming tests against the in-process CcpController over each conduit of a CXM110
 * definition. The static constructor runs once: it points HOME at a fresh temp folder, starts the
 * configuration service with an invoker that runs callbacks inline, and registers the template's
 * file data. Each test instance then joins the Canlib bus, resets the controller, reopens the
 * template and gives the controller a matching identity, and Dispose undoes this. Tests pick a
 * conduit with Use, then either poll the connection and compare built packages with what the
 * controller received, or turn the controller's answers or its adapter off to check timeouts and
 * offline reports.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using IxtaTix.Core.NextGenPackage;
using IxtaTix.ObjectModel;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter;
using IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter.CANManager;
using IxtaTix.ObjectModel.Tests;
using StandIn.Can;

// One stand-in controller and one current configuration for the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IxtaTix.CAN.Tests
{
    /// <summary>
    /// Programming a controller over CAN (CCP) in a CXM110 configuration opened as the tool opens its
    /// templates, through the definition's ECOM, Kvaser and RP1210 conduits (its order 0, 1, 2),
    /// against the stand-in controller: the tool detects the controller, then loads its package.
    /// </summary>
    public class CcpProgrammingTests : IDisposable
    {
        /// <summary>
        /// Runs each callback at once on the calling thread, so work the configuration service
        /// posts to the main thread finishes before the call returns; waitForComplete is ignored.
        /// </summary>
        sealed class Invoker : IRootInvoker
        {
            public void InvokeOnMainThread(Action callback, bool waitForComplete = true) => callback();
        }

        /// <summary>
        /// The same string is the key in HardwareDefinitionBase.ConfigFiles and the name and path
        /// of the configuration item opened in the constructor.
        /// </summary>
        const string Template = "CXM110 Template.zaldarenConfig";
        readonly LowCostHardwareDefinitionBase definition;
        /// <summary>
        /// Runs for every test instance before the constructor body, so each test has its own
        /// Canlib node; Dispose releases it.
        /// </summary>
        readonly IDisposable kvaserNode = CcpController.JoinCanlibBus();

        /// <summary>
        /// Indexes into definition.Conduits; a theory using this data runs once for each index.
        /// </summary>
        public static TheoryData<int> Conduits => new() { 0, 1, 2 };

        static CcpProgrammingTests()
        {
            // A GUID-named folder per run, so the per-user folders the tool creates under HOME are
            // not shared with earlier runs or the real user.
            var home = Path.Combine(Path.GetTempPath(), "IxtaTix.CAN.Tests-" + Guid.NewGuid().ToString("N"));
            foreach (var folder in new[] { ".local/share", ".config", "Documents" })
                Directory.CreateDirectory(Path.Combine(home, folder));
            Environment.SetEnvironmentVariable("HOME", home);
            // Referencing the factory type makes sure its assembly is loaded before the service
            // starts and the template is opened.
            GC.KeepAlive(typeof(IxtaTix.HardwareDefinitions.HardwareDefinitionsFactory));
            ConfigurationService.StartService(new Invoker(), false);
            // The template's data comes from ConfigFiles.Make for device CXM110, version 8.12, the
            // same pair later given to CcpController.Identity.
            HardwareDefinitionBase.ConfigFiles[Template] = new HardwareBaseline { DefinitionName = Template, FilePath = Template, FileData = ConfigFiles.Make("CXM110", "8.12") };
        }

        public CcpProgrammingTests()
        {
            // Clears controller state left by the previous test, such as Answering or
            // AdapterConnected set to false and earlier received transfers.
            CcpController.Reset();
            // Closes any configuration still open, so the template is opened fresh for each test.
            ConfigurationService.CloseConfiguration();
            var root = ConfigurationService.OpenConfiguration(new ConfigurationItem { Name = Template, Path = Template, IsTemplateConfig = true });
            definition = (LowCostHardwareDefinitionBase)root.HardwareDefinition;
            ((RP1210CommunicationConduit)definition.Conduits[2]).Settings.Driver = CcpController.RP1210Driver;
            // A CXM110 running the software this definition ships.
            CcpController.Identity("CXM110", "8.12", definition.AppVersion, definition.OSVersion, "2.7.0");
        }

        /// <summary>
        /// Puts the Kvaser channel back to "0" (the offline test sets "9"), leaves the Canlib bus
        /// and closes the configuration, so the next instance starts from the same state.
        /// </summary>
        public void Dispose()
        {
            ((KvaserCommunicationConduit)definition.Conduits[1]).Settings.ChannelNumber = "0";
            kvaserNode.Dispose();
            ConfigurationService.CloseConfiguration();
        }

        /// <summary>
        /// Selects the conduit on the definition and returns the one the definition now holds,
        /// which the test then polls or sends through.
        /// </summary>
        CommunicationConduit Use(int conduit)
        {
            definition.SelectedCommuncationConduit = definition.Conduits[conduit];
            return definition.SelectedCommuncationConduit;
        }

        /// <summary>The message the controller received in a transfer with this action.</summary>
        static T Received<T>(int action) where T : LoadMessage =>
            new EntityDataSerializer(SerializerFormats.LargeDeviceFormat).DeserializeEntity<T>(new MemoryStream(CcpController.Received(action)));

        /// <summary>Builds the package as the tool does, loads it and returns the data it carries.</summary>
        byte[] Package<T>(IxtaTixPackageTypes type, Action load) where T : LoadMessage
        {
            // CreateInstallPackage writes the package and returns its path; load then sends it,
            // and the file is read back afterwards so the test compares the data that was built
            // with what the controller got.
            var path = definition.CreateInstallPackage(type);
            load();
            using var file = File.OpenRead(path);
            return new EntityDataSerializer(SerializerFormats.LargeDeviceFormat).DeserializeEntity<T>(file).Data;
        }

        [Theory, MemberData(nameof(Conduits))]
        public void TheControllerIsDetectedAndProgrammed(int conduit)
        {
            var connection = Use(conduit);
            // Two polls of the tool's hardware timer: RP1210 counts a device online from its second reply.
            connection.UpdateHardwareConnected();
            connection.UpdateHardwareConnected();
            // The device name is the failure message because an offline conduit reports its reason
            // there (see the last test).
            Assert.True(connection.HardwareConnected, connection.ConnectedConfigurationInfo.DeviceName);
            Assert.Equal("CXM110", connection.ConnectedConfigurationInfo.DeviceName);
            // 2.7.0 is the loader version the constructor passed to CcpController.Identity.
            Assert.Equal("2.7.0", connection.ConnectedConfigurationInfo.LoaderVersion);

            // A configuration load must deliver the package's data under the LoadConfig action;
            // the next line checks the same for a full package under LoadApp.
            Assert.Equal(Package<LoadConfigurationFileMessage>(IxtaTixPackageTypes.Configuration, definition.LoadConfigurationFile), Received<LoadConfigurationFileMessage>((int)CCPDataActions.CCPDataActionLoadConfig).Data);
            Assert.Equal(Package<LoadApplicationFileMessage>(IxtaTixPackageTypes.Full, definition.LoadFullConfigurationFile), Received<LoadApplicationFileMessage>((int)CCPDataActions.CCPDataActionLoadApp).Data);

            // A boot loader package file the user picks (the definition ships no boot loader image); the
            // package pads byte arrays to 4 bytes, so the image is a multiple of 4.
            byte[] bootloader = Enumerable.Range(0, 44).Select(i => (byte)(255 - i)).ToArray();
            using var package = new MemoryStream();
            // The boot loader message is serialized with the same large-device format the packages
            // use, then rewound so LoadInstall reads it from the start.
            new EntityDataSerializer(SerializerFormats.LargeDeviceFormat).SerializeToStream(new LoadBootloaderFileMessage { Data = bootloader }, package);
            package.Position = 0;
            definition.LoadInstall(package);
            // The controller's memory holds the 44 bytes 255, 254, … 212; 44 is 11 × 4, so no
            // padding is added.
            Assert.Equal(bootloader, CcpController.Memory());
        }

        [Fact]
        public void AControllerOfAnotherDeviceIsRefused()
        {
            var connection = Use(0);
            // Overrides the constructor's identity with another device name, keeping the same
            // versions, so only the device differs.
            CcpController.Identity("MPC20", "8.12", definition.AppVersion, definition.OSVersion, "2.7.0");
            connection.UpdateHardwareConnected();
            definition.CreateInstallPackage(IxtaTixPackageTypes.Configuration);

            var error = Assert.Throws<InvalidOperationException>(definition.LoadConfigurationFile);

            Assert.Equal("The configuration hardware definition is not compatible with the connected device.", error.Message);
            // The refusal happens before any transfer, so no LoadConfig data reaches the
            // controller.
            Assert.Empty(CcpController.Received((int)CCPDataActions.CCPDataActionLoadConfig));
        }

        [Theory, MemberData(nameof(Conduits))]
        public void AControllerThatStopsAnsweringTimesOut(int conduit)
        {
            var connection = Use(conduit);
            // A zero default timeout makes ECOM and Kvaser give up without waiting; RP1210 is left
            // with its own wait.
            if (connection is ECOMCommunicationConduit ecom) ecom.DefaultTimeoutMilliseconds = 0;
            if (connection is KvaserCommunicationConduit kvaser) kvaser.DefaultTimeoutMilliseconds = 0;
            CcpController.Answering = false;

            var error = Assert.Throws<TimeoutException>(() => connection.SendMessage(new GetHardwareInfoMessage()));

            Assert.Equal("CAN target device failed to reply", error.Message);
        }

        [Fact]
        public void AnAdapterUnpluggedDuringASendFailsThatSend()
        {
            var connection = Use(2);
            CcpController.Answering = false;
            // The send runs on another task so the test thread can unplug the adapter while it
            // waits.
            var send = Task.Run(() => connection.SendMessage(new GetHardwareInfoMessage()));
            // unplugged while the send waits for the controller's reply (3 s)
            Thread.Sleep(1500);
            // At 1.5 s the send is still inside its 3 s wait for a reply.
            CcpController.AdapterConnected = false;

            // An unplugged adapter surfaces as the same timeout as a silent controller.
            var error = Assert.Throws<TimeoutException>(() => send.GetAwaiter().GetResult());

            Assert.Equal("CAN target device failed to reply", error.Message);
        }

        [Theory]
        [InlineData(0, "No ECOM device is connected.")]
        [InlineData(1, "canERR_NOTFOUND")]
        [InlineData(2, "Incompatible Document Format")]
        public void AnAdapterThatIsNotConnectedLeavesTheDeviceOffline(int conduit, string reason)
        {
            var connection = Use(conduit);
            CcpController.AdapterConnected = false;
            // Channel 9 makes the Kvaser lookup fail with canERR_NOTFOUND; Dispose restores "0".
            if (connection is KvaserCommunicationConduit kvaser) kvaser.Settings.ChannelNumber = "9";

            connection.UpdateHardwareConnected();

            Assert.False(connection.HardwareConnected);
            Assert.Equal(reason, connection.ConnectedConfigurationInfo.DeviceName);
            // An offline conduit reports configuration version "0.0".
            Assert.Equal("0.0", connection.ConnectedConfigurationInfo.ConfigurationVersion);
        }
    }
}
