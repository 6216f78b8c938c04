using System;
using System.IO;
using System.Linq;
using System.Reflection;
using IxtaTix.ObjectModel;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.GaugeInformation.PageViews;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter;
using StandIn.Can;

// One stand-in controller and one current configuration for the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IxtaTix.CAN.Tests
{
    /// <summary>
    /// Programming a controller over CAN (CCP) through a low-cost hardware definition and its ECOM,
    /// Kvaser and RP1210 conduits (in the definition's order 0, 1, 2), against the stand-in controller.
    /// </summary>
    public class CcpProgrammingTests : IDisposable
    {
        readonly LowCostHardwareDefinitionBase definition;
        readonly IDisposable kvaserNode = CcpController.JoinCanlibBus();

        public static TheoryData<int> Conduits => new() { 0, 1, 2 };

        public CcpProgrammingTests()
        {
            CcpController.Reset();
            HardwareDefinitionBase.LoadDefinitions(AppContext.BaseDirectory, forceInternal: true);
            definition = (LowCostHardwareDefinitionBase)HardwareDefinitionBase.Definitions["CXM110"];
            var root = new ConfigurationRoot(new ConfigurationInfo() { DeviceName = definition.DefinitionName });
            typeof(ConfigurationRoot).GetField("hardwareDefinition", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(root, definition);
            typeof(ConfigurationService).GetProperty(nameof(ConfigurationService.CurrentConfiguration)).SetValue(null, root);
            ((RP1210CommunicationConduit)definition.Conduits[2]).Settings.Driver = CcpController.RP1210Driver;
        }

        public void Dispose()
        {
            ((KvaserCommunicationConduit)definition.Conduits[1]).Settings.ChannelNumber = "0";
            kvaserNode.Dispose();
        }

        CommunicationConduit Use(int conduit)
        {
            definition.SelectedCommuncationConduit = definition.Conduits[conduit];
            return definition.SelectedCommuncationConduit;
        }

        static byte[] Serialize(EntityBase entity) => new EntityDataSerializer(SerializerFormats.Protobuf).SerializeEntity(entity).ToArray();

        /// <summary>A package file as the definition writes it.</summary>
        static Stream Package(LoadMessage message)
        {
            var stream = new MemoryStream();
            new EntityDataSerializer(SerializerFormats.BIN).SerializeToStream(message, stream);
            stream.Position = 0;
            return stream;
        }

        /// <summary>The message the controller received in a transfer with this action.</summary>
        static T Received<T>(int action) where T : LoadMessage =>
            new EntityDataSerializer(SerializerFormats.Protobuf).DeserializeEntity<T>(new MemoryStream(CcpController.Received(action)));

        [Theory, MemberData(nameof(Conduits))]
        public void ConfigurationApplicationAndBootloaderLoadIntoTheController(int conduit)
        {
            var connection = Use(conduit);
            connection.ConnectedConfigurationInfo.AppVersion = definition.AppVersion;
            connection.ConnectedConfigurationInfo.OSVersion = definition.OSVersion;
            CcpController.SetReply(3, Serialize(new LoadConfigurationFileMessageReceipt() { Status = MessageReceiptStatus.Success }));
            CcpController.SetReply(5, Serialize(new LoadApplicationFileMessageReceipt() { Status = MessageReceiptStatus.Success }));
            byte[] configuration = Enumerable.Range(0, 100).Select(i => (byte)i).ToArray();
            // The device image pads byte arrays to 4 bytes, so the lengths are multiples of 4.
            byte[] application = Enumerable.Range(0, 80).Select(i => (byte)(i * 3)).ToArray();
            byte[] bootloader = Enumerable.Range(0, 41).Select(i => (byte)(255 - i)).ToArray();

            definition.LoadInstall(Package(new LoadConfigurationFileMessage() { Data = configuration }));
            // The application and boot loader are sent as LoadInstall sends them once its device
            // compatibility check passes (that check needs an entry in Resources.DeviceCompatibilityList).
            connection.SendMessage(new LoadApplicationFileMessage() { Data = application });
            connection.SendMessage(new LoadBootloaderFileMessage() { Data = bootloader });

            Assert.Equal(configuration, Received<LoadConfigurationFileMessage>(3).Data);
            Assert.Equal(application, Received<LoadApplicationFileMessage>(5).Data);
            Assert.Equal(bootloader, CcpController.Memory());
        }

        [Theory, MemberData(nameof(Conduits))]
        public void AControllerThatStopsAnsweringTimesOut(int conduit)
        {
            var connection = Use(conduit);
            if (connection is ECOMCommunicationConduit ecom) ecom.DefaultTimeoutMilliseconds = 0;
            if (connection is KvaserCommunicationConduit kvaser) kvaser.DefaultTimeoutMilliseconds = 0;
            CcpController.Answering = false;

            var error = Assert.Throws<TimeoutException>(() => connection.SendMessage(new GetHardwareInfoMessage()));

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
            if (connection is KvaserCommunicationConduit kvaser) kvaser.Settings.ChannelNumber = "9";

            connection.UpdateHardwareConnected();

            Assert.False(connection.HardwareConnected);
            Assert.Equal(reason, connection.ConnectedConfigurationInfo.DeviceName);
            Assert.Equal("0.0", connection.ConnectedConfigurationInfo.ConfigurationVersion);
        }
    }
}
