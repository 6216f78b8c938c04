using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using IxtaTix.Core.ProtoConduit;
using IxtaTix.ObjectModel;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.GaugeInformation.PageViews;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter;
using IxtaTix.ObjectModel.Tests;
using IxtaTix.StandInDisplay;
using ListManagerType = IxtaTix.Core.ProtoConduit.ListManagerType;

// The stand-in display listens on 127.0.0.1:1999, so the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IxtaTix.HardwareDefinitions.Tests
{
    /// <summary>
    /// The conduits against the stand-in display on 127.0.0.1 (discovery and protobuf on 1999).
    /// </summary>
    public class DisplayConduitTests : IDisposable
    {
        /// <summary>
        /// A new display per test instance, started in the field initializer and disposed in
        /// Dispose, so State starts empty for each test.
        /// </summary>
        readonly StandInDisplay.StandInDisplay display = new StandInDisplay.StandInDisplay().Start();
        /// <summary>
        /// Taken from the static CommunicationConduit.Conduits table by conduit type rather than
        /// created here; its override address is set again in every constructor.
        /// </summary>
        readonly WebProtoBufferConduit conduit = (WebProtoBufferConduit)CommunicationConduit.Conduits[ConduitTypes.WebProtoConduit];

        /// <summary>
        /// Runs each callback inline on the calling thread; waitForComplete is ignored.
        /// </summary>
        sealed class Invoker : IRootInvoker
        {
            public void InvokeOnMainThread(Action callback, bool waitForComplete = true) => callback();
        }

        const string Template = "LoaderVG Template.zaldarenConfig";

        static DisplayConduitTests()
        {
            // GUID-named HOME, so the folders the tool creates are not shared with earlier runs or
            // the real user.
            var home = Path.Combine(Path.GetTempPath(), "IxtaTix.HardwareDefinitions.Tests-" + Guid.NewGuid().ToString("N"));
            foreach (var folder in new[] { ".local/share", ".config", "Documents" })
                Directory.CreateDirectory(Path.Combine(home, folder));
            Environment.SetEnvironmentVariable("HOME", home);
            // Referencing the factory type makes sure its assembly is loaded before the service
            // starts.
            GC.KeepAlive(typeof(HardwareDefinitionsFactory));
            ConfigurationService.StartService(new Invoker(), false);
            // Registers the template data for device LoaderVG, version 8.12, under the name the
            // constructor opens.
            HardwareDefinitionBase.ConfigFiles[Template] = new HardwareBaseline { DefinitionName = Template, FilePath = Template, FileData = ConfigFiles.Make("LoaderVG", "8.12", "LoaderVG") };
        }

        public DisplayConduitTests()
        {
            ConfigurationService.OpenConfiguration(new ConfigurationItem { Name = Template, Path = Template, IsTemplateConfig = true });
            // Discovery looks at this address; NoDisplay… and DiscoveryPasses… change it to
            // 127.0.0.2.
            UseConfiguration("127.0.0.1");
            // Unlocks the override, points it at the display and locks it again; a test that needs
            // another address unlocks it first, as NoDisplay… does.
            conduit.LockOverrideAddress = false;
            conduit.OverrideAddress = "127.0.0.1";
            conduit.LockOverrideAddress = true;
        }

        public void Dispose()
        {
            // Cancels any message still in flight before the display it talks to goes away.
            conduit.CancelMessage();
            display.Dispose();
            ConfigurationService.CloseConfiguration();
        }

        /// <summary>The configuration's TCP/IP setup points at the given address, as the user sets it.</summary>
        static void UseConfiguration(string address)
        {
            // Edits the current configuration in place, so the change holds until Dispose closes
            // it.
            var tcpip = ConfigurationService.CurrentConfiguration.ConfigurationInformation.TcpipSetupData;
            tcpip.ConfigIPAddress = address;
            tcpip.ConfigSubnetMask = "255.0.0.0";
        }

        [Fact]
        public void DiscoveryFindsTheDisplayAtTheConfiguredAddress()
        {
            // Waits up to 1000 ms; the result maps each display's id to its address.
            var found = IxtaTixDisplayQuery.FindLocalDisplaysWithDiscovery(false, false, 1000);

            Assert.Equal("127.0.0.1", found[display.State.Id]);
        }

        [Fact]
        public void NoDisplayGivesNoReceiptAndNoConnection()
        {
            UseConfiguration("127.0.0.2");
            Assert.Empty(IxtaTixDisplayQuery.FindLocalDisplaysWithDiscovery(false, false, 500));

            conduit.LockOverrideAddress = false;
            conduit.OverrideAddress = "127.0.0.2";
            // With no display at the override address the conduit returns no receipt and marks
            // itself disconnected.
            Assert.Null(conduit.SendMessage(new GetHardwareInfoMessage()));
            Assert.False(conduit.HardwareConnected);
        }

        [Fact]
        public async Task DiscoveryPassesOverAReplyWithoutSeparator()
        {
            // A device at 127.0.0.2 answers first with the prefix but no "|", then in full.
            UseConfiguration("127.0.0.2");
            using var device = new UdpClient(new IPEndPoint(IPAddress.Parse("127.0.0.2"), 1999));
            var answer = Task.Run(() =>
            {
                var from = new IPEndPoint(IPAddress.Any, 0);
                // Waits for the discovery request and answers to the endpoint it came from.
                device.Receive(ref from);
                foreach (var reply in new[] { "PVDiscovery Address:127.0.0.2", "PVDiscovery Address:127.0.0.2|AA:BB:CC:DD:EE:FF" })
                {
                    var bytes = Encoding.ASCII.GetBytes(reply);
                    device.Send(bytes, bytes.Length, from);
                }
            });

            var found = IxtaTixDisplayQuery.FindLocalDisplaysWithDiscovery(false, false, 1000);
            await answer;

            // Only the full reply counts: its text after "|" is the key and the address is the
            // value.
            Assert.Equal("127.0.0.2", found["AA:BB:CC:DD:EE:FF"]);
        }

        [Fact]
        public void DeviceInfoComesFromTheDisplay()
        {
            var receipt = (GetHardwareInfoMessageReceipt)conduit.SendMessage(new GetHardwareInfoMessage());

            Assert.Equal(MessageReceiptStatus.Success, receipt.Status);
            // The device name is the one the StandInDisplay reports.
            Assert.Equal("StandIn Display", receipt.ConfigurationInfo.DeviceName);
        }

        [Fact]
        public void VariablesAndStringsAreSetAndRead()
        {
            // Sets variable 7 to 42.5 and string 3 to "hello", each as one key/value pair, before
            // reading them back by the same keys.
            var setVariable = new SetVariableMessageHandler();
            setVariable.SendMessage.Keys.Add(7);
            setVariable.SendMessage.Values.Add(42.5);
            conduit.SendProtoMessage(setVariable);
            var setString = new SetStringMessageHandler();
            setString.SendMessage.Keys.Add(3);
            setString.SendMessage.Values.Add("hello");
            conduit.SendProtoMessage(setString);

            var getVariable = new GetVariableMessageHandler();
            getVariable.SendMessage.Keys.Add(7);
            conduit.SendProtoMessage(getVariable);
            var getString = new GetStringMessageHandler();
            getString.SendMessage.Keys.Add(3);
            conduit.SendProtoMessage(getString);

            // One requested key gives exactly one value in each receipt.
            Assert.Equal(42.5, getVariable.ReceiptMessage.Values.Single());
            Assert.Equal("hello", getString.ReceiptMessage.Values.Single());
        }

        [Fact]
        public void ListRowsAreInsertedAndRead()
        {
            // The list must exist with its row size before rows are inserted.
            display.State.Lists[ListManagerType.WayPoints] = new DisplayList() { RowSize = 4 };
            var set = new SetListDataMessageHandler();
            set.SendMessage.ListType = ListManagerType.WayPoints;
            set.SendMessage.Count = 2;
            // Count 2 rows of 4 bytes each, so the data is 8 bytes.
            set.SendMessage.ListData = new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 };
            conduit.SendProtoMessage(set);

            var info = new GetListInfoMessageHandler();
            info.SendMessage.ListType = ListManagerType.WayPoints;
            conduit.SendProtoMessage(info);
            var get = new GetListDataMessageHandler();
            get.SendMessage.ListType = ListManagerType.WayPoints;
            // StartRow 1 is the second row, so rows count from 0 and the read returns bytes 5–8.
            get.SendMessage.StartRow = 1;
            get.SendMessage.Count = 1;
            conduit.SendProtoMessage(get);

            Assert.Equal(4, info.ReceiptMessage.RowSize);
            Assert.Equal(new byte[] { 5, 6, 7, 8 }, get.ReceiptMessage.ListData);
        }

        [Fact]
        public void KeysTouchesAndRebootReachTheDisplay()
        {
            Assert.Equal(MessageReceiptStatus.Success, conduit.SendMessage(new KeyPressMessage() { KeyCode = 4, KeyPressType = KeyPressTypes.Press }).Status);
            conduit.SendMessage(new TouchEventMessage() { TouchX = 10, TouchY = 20, TouchType = TouchActionType.Start });
            // A RebootDisplay data message reaches the display as a reboot event and raises its
            // reboot count.
            conduit.SendMessage(new LoadDataMessage(DataMessageEnumeration.RebootDisplay));

            // Events are recorded in send order: Press gives KeyPress, a touch Start gives
            // TouchDown, and the reboot gives MSG_ID_EVENT_REBOOT_VP.
            Assert.Equal(new[] { EventMessageTypes.KeyPress, EventMessageTypes.TouchDown, EventMessageTypes.MSG_ID_EVENT_REBOOT_VP },
                         display.State.Events.Select(e => e.MessageType));
            Assert.Equal(1, display.State.RebootCount);
        }

        [Fact]
        public void ScreenShotIsTheDisplaysScreenCapture()
        {
            var png = new byte[] { 0x89, 0x50, 0x4E, 0x47, 1, 2, 3 };
            // The screenshot request returns whatever the display holds as ScreenCapture.png in
            // its script folder.
            display.State.Files[(FileLocation.eScriptFolder, "ScreenCapture.png")] = png;

            var receipt = (GetScreenShotMessageReceipt)conduit.SendMessage(new GetScreenShotMessage());

            Assert.Equal(png, receipt.Image);
        }

        [Fact]
        public void FilesGoBothWaysInBlocks()
        {
            // 5000 bytes cycling 0–255 (the byte cast wraps 256 to 0); in 1024-byte blocks that is
            // 4 full blocks and one of 904.
            var data = Enumerable.Range(0, 5000).Select(i => (byte)i).ToArray();
            var set = new SetFileMessageHandler() { FileData = new MemoryStream(data) };
            set.SendMessage.Name = "log.bin";
            set.SendMessage.Location = FileLocation.TempLocation;
            set.SendMessage.FileSize = data.Length;
            set.SendMessage.RequestedDataBlockSize = 1024;
            set.SendMessage.Token = 5;
            conduit.SendProtoMessage(set);

            var get = new GetFileMessageHandler();
            get.SendMessage.Name = "log.bin";
            get.SendMessage.Location = FileLocation.TempLocation;
            get.SendMessage.RequestedDataBlockSize = 1024;
            // The download uses its own token, 6, distinct from the upload's 5.
            get.SendMessage.Token = 6;
            conduit.SendProtoMessage(get);

            Assert.Equal(MessageStatus.Success, set.ReceiptMessage.Status);
            // A download handler collects its data in a MemoryStream.
            Assert.Equal(data, ((MemoryStream)get.FileData).ToArray());
        }

        [Fact]
        public void AbortedDownloadFailsTheTransfer()
        {
            // A 10000-byte file served in at most 1000-byte blocks takes 10 blocks; the display
            // aborts this transfer.
            display.State.Files[(FileLocation.TempLocation, "big.bin")] = new byte[10000];
            display.State.MaxDataBlockSize = 1000;
            display.State.AbortNextTransfer = true;
            var get = new GetFileMessageHandler();
            get.SendMessage.Name = "big.bin";
            get.SendMessage.Location = FileLocation.TempLocation;
            get.SendMessage.RequestedDataBlockSize = 1000;
            get.SendMessage.Token = 9;

            conduit.SendProtoMessage(get);

            Assert.False(conduit.HardwareConnected);
            // The receipt may be null after an abort; the ?? treats a missing receipt as a
            // failure.
            Assert.NotEqual(MessageStatus.Success, get.ReceiptMessage?.Status ?? MessageStatus.Failure);
        }

        [Fact]
        public void InstallOverTcpLandsAsUpdatePackage()
        {
            // 3000 bytes of i × 7 truncated to a byte, so the content is not a plain counter.
            var package = Enumerable.Range(0, 3000).Select(i => (byte)(i * 7)).ToArray();

            conduit.SendInstall(new MemoryStream(package));

            // A TCP install lands as exactly one ExtendedTemporary file whose name starts with
            // "update".
            var installed = display.State.Files.Single(f => f.Key.Location == FileLocation.ExtendedTemporary && f.Key.Name.StartsWith("update"));
            Assert.Equal(package, installed.Value);
        }

        [Fact]
        public void InstallOverHttpIsPostedToTheDisplay()
        {
            var http = CommunicationConduit.Conduits[ConduitTypes.WebHttpConduit];
            http.LockOverrideAddress = false;
            // The HTTP conduit goes to the display's own HTTP port rather than 1999.
            http.OverrideAddress = $"127.0.0.1:{display.HttpPort}";
            var package = new byte[] { 1, 2, 3, 4, 5 };
            // The display answers an install with a serialized receipt.
            display.State.HttpReceipt = new EntityDataSerializer(SerializerFormats.LargeDeviceFormat, null)
                .SerializeEntity(new LoadApplicationFileMessageReceipt() { Status = MessageReceiptStatus.Success }).ToArray();

            http.SendInstall(new MemoryStream(package));

            // The display saw exactly one HTTP request, whose body is the package unchanged.
            Assert.Equal(package, display.State.HttpRequests.Single());
        }
    }
}
