using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using IxtaTix.Core.ProtoConduit;
using IxtaTix.ModernClient.Controls.ViewModel.RemoteDiagnostics;
using IxtaTix.ObjectModel;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter;
using IxtaTix.StandInDisplay;

// ConfigurationService holds one configuration and the tabs share the one TCP conduit.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IxtaTix.ModernClient.Controls.Tests
{
    /// <summary>
    /// The remote-diagnostics tabs (strings, variables, files, Serial/CAN) over the TCP conduit against
    /// the stand-in display on 127.0.0.1:1999, in a configuration opened as the tool opens its templates.
    /// </summary>
    public class RemoteDiagnosticsTests : IDisposable
    {
        /// <summary>
        /// Runs each callback at once on the calling thread, whatever waitForComplete says, so the
        /// service's main-thread work happens synchronously in the test.
        /// </summary>
        sealed class Invoker : IRootInvoker
        {
            public void InvokeOnMainThread(Action callback, bool waitForComplete = true) => callback();
        }

        readonly StandInDisplay.StandInDisplay display;
        /// <summary>
        /// Taken from the registry of conduits rather than constructed: xUnit builds a new class
        /// instance per test, but every instance gets this same shared conduit.
        /// </summary>
        readonly WebProtoBufferConduit conduit = (WebProtoBufferConduit)CommunicationConduit.Conduits[ConduitTypes.WebProtoConduit];
        // The dialog's view model builds WPF-only children (screen, events): the tabs need only its conduit.
        readonly RemoteDiagnosticsViewModel remote = (RemoteDiagnosticsViewModel)RuntimeHelpers.GetUninitializedObject(typeof(RemoteDiagnosticsViewModel));

        /// <summary>
        /// Runs once, before the first test instance. HOME is redirected so that the settings and
        /// data folders (.local/share, .config) land in a new temporary directory. Referencing the
        /// factory type loads its assembly before StartService runs.
        /// </summary>
        static RemoteDiagnosticsTests()
        {
            var home = Path.Combine(Path.GetTempPath(), "IxtaTix.ModernClient.Controls.Tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(home, ".local", "share"));
            Directory.CreateDirectory(Path.Combine(home, ".config"));
            Environment.SetEnvironmentVariable("HOME", home);
            GC.KeepAlive(typeof(IxtaTix.HardwareDefinitions.HardwareDefinitionsFactory));
            ConfigurationService.StartService(new Invoker(), false);
        }

        public RemoteDiagnosticsTests()
        {
            // Closed first so each test opens the template afresh rather than keeping whatever the
            // previous test left open.
            ConfigurationService.CloseConfiguration();
            const string name = "LoaderVG Template.zaldarenConfig";
            // Registered under the same key that the next line passes as both Name and Path; the
            // indexer replaces any entry an earlier test stored.
            HardwareDefinitionBase.ConfigFiles[name] = new HardwareBaseline { DefinitionName = name, FilePath = name, FileData = Template("LoaderVG") };
            var root = ConfigurationService.OpenConfiguration(new ConfigurationItem { Name = name, Path = name, IsTemplateConfig = true });
            // The tabs need only the device's definition and its selected conduit.
            Assert.NotNull(root.HardwareDefinition);

            // No discovery or HTTP; protobuf on the product's port 1999 (test assemblies run one at a time).
            display = new StandInDisplay.StandInDisplay(null, -1, 1999, -1).Start();
            // String key 3 and variable key 7 match the keys in the info lists set at the end of
            // the constructor, which give them the names Greeting and Speed.
            display.State.Strings[3] = "hello";
            display.State.Variables[7] = 1.5;

            conduit.LockOverrideAddress = false;
            conduit.OverrideAddress = "127.0.0.1";
            conduit.LockOverrideAddress = true;
            root.HardwareDefinition.SelectedCommuncationConduit = conduit;
            // The maps a connected display announces in its device info.
            conduit.StringInfoList = new List<StringInfo> { new StringInfo { Key = 3, Name = "Greeting" } };
            conduit.VariableInfoList = new List<VariableInfo> { new VariableInfo { Key = 7, Name = "Speed" } };
        }

        public void Dispose()
        {
            conduit.CancelMessage();
            display.Dispose();
        }

        [Fact]
        public void StringsAreListedAndEditedOnTheDisplay()
        {
            // Setting IsConnected in the initializer is enough to fill Items from the display,
            // since the assertion reads the value without any other call.
            var strings = new StringsViewerViewModel(remote) { IsConnected = true };
            Assert.Equal("hello", strings.Items.Single().Value);

            // The first EditItem on the selected row opens the edit. The second, after EditValue
            // is set, sends it. The row is then expected to show the new value too.
            strings.SelectedItem = strings.Items.Single();
            strings.EditItem.Execute(null);
            strings.EditValue = "world";
            strings.EditItem.Execute(null);

            Assert.Equal("world", display.State.Strings[3]);
            Assert.Equal("world", strings.Items.Single().Value);
        }

        [Fact]
        public void AVariableTextThatIsNoNumberIsRefused()
        {
            var variables = new VariableEditViewModel(remote) { IsConnected = true };
            variables.SelectedItem = variables.Items.Single();
            variables.EditItem.Execute(null);
            variables.EditValue = "fast";
            variables.EditItem.Execute(null);

            // "fast" does not parse as a number, so the row is marked Failed and the display keeps
            // its seeded 1.5.
            Assert.Equal("Failed", variables.Items.Single().Status);
            Assert.Equal(1.5, display.State.Variables[7]);
        }

        [Fact]
        public void FilesAreListedDownloadedAndDeleted()
        {
            // Placed in the display's script folder before the view model exists, so the listing
            // made on connect includes it.
            display.State.Files[(FileLocation.eScriptFolder, "main.lua")] = new byte[] { 1, 2, 3 };
            var files = new FileViewerViewModel(remote) { IsConnected = true };
            Assert.Equal(new[] { "main.lua" }, files.Files);

            // GetTempFileName creates an empty file; SaveFile must overwrite it with the three
            // downloaded bytes.
            var path = Path.GetTempFileName();
            Assert.True(files.SaveFile("main.lua", path));
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(path));

            // After Delete the test expects Files to be empty without another listing call.
            Assert.True(files.Delete("main.lua"));
            Assert.False(display.State.Files.ContainsKey((FileLocation.eScriptFolder, "main.lua")));
            Assert.Empty(files.Files);
        }

        /// <summary>
        /// Each case writes Id 6 and a name into a CharArray column 8 bytes wide. "work" (4 bytes)
        /// is padded with four zero bytes to 8, and "workshop floor" (14 bytes) is cut to its first
        /// 8 bytes, "workshop".
        /// </summary>
        [Theory]
        [InlineData("work", "work\0\0\0\0")]
        // A text longer than its column is cut to the column width.
        [InlineData("workshop floor", "workshop")]
        public void ListRowsAreShownAndAnAddedRowIsWrittenToTheDisplay(string name, string written)
        {
            // RowSize 12 is the 4-byte Integer32 Id plus the 8-byte Name column; each entry in
            // Rows is that raw layout.
            var list = new DisplayList { RowSize = 12 };
            list.Columns.Add(new ColumnInfo { ColumnName = "Id", DataType = ListDataType.Integer32 });
            list.Columns.Add(new ColumnInfo { ColumnName = "Name", ColumnWidth = 8, DataType = ListDataType.CharArray });
            // The seeded row is Id 5 in BitConverter's machine byte order, followed by "home"
            // padded with zeros to 8 bytes.
            list.Rows.Add(BitConverter.GetBytes(5).Concat(Encoding.UTF8.GetBytes("home\0\0\0\0")).ToArray());
            display.State.Lists[ListManagerType.WayPoints] = list;
            // The list tab does its loading through this work queue and its results arrive later,
            // hence the SpinWait polls below.
            remote.WorkQueue = new ObjectModel.Framework.BackgroundWorkQueue();

            var lists = new ListViewerViewModel(remote) { SelectedListType = ListManagerType.WayPoints, IsConnected = true, IsVisible = true };
            // Polls for up to 5000 ms. Properties holds the decoded columns by index: 0 is the Id,
            // 1 is the Name with its zero padding gone, so the raw "home\0\0\0\0" shows as "home".
            var shown = SpinWait.SpinUntil(() => lists.ListData.Count == 1 && "home".Equals(lists.ListData[0].Properties[1]), 5000);
            lists.IsVisible = false;
            Assert.True(shown);
            Assert.Equal(5, lists.ListData[0].Properties[0]);

            // AddItem starts a new EditValue row, whose columns are set by index before
            // UpdateValue writes it.
            lists.AddItem.Execute(null);
            lists.EditValue.Properties[0] = 6;
            lists.EditValue.Properties[1] = name;
            lists.UpdateValue.Execute(null);
            // The write is asynchronous as well. The display's list must reach two rows, and the
            // new row's bytes are compared with the expected 4 + 8 layout.
            Assert.True(SpinWait.SpinUntil(() => list.Rows.Count == 2, 5000));
            Assert.Equal(BitConverter.GetBytes(6).Concat(Encoding.UTF8.GetBytes(written)), list.Rows[1]);
        }

        [Fact]
        public void SerialCANShowsWhyTheAdapterDidNotOpenAndReplacesLinesOnCarriageReturn()
        {
            // No adapter can be opened here, so the first buffer line holds the reason.
            var serial = new SerialCANViewModel(remote);
            serial.OpenCAN();
            Assert.StartsWith("Unable to open the ECOM adapter", serial.Buffer[0]);

            serial.ClearBuffer();
            // A carriage return overwrites the current line and a line feed starts a new one.
            // "10%", "20%" and then "done" each replace the same line, and ">" begins the second
            // line.
            serial.AddText("10%\r20%");
            serial.AddText("\rdone\n>");
            Assert.Equal(new[] { "done", ">" }, serial.Buffer);
        }

        /// <summary>A template configuration (a .zaldarenConfig zip of the six XML sections) for the device.</summary>
        static byte[] Template(string device)
        {
            // Every section carries the same version attribute.
            const string v = "version=\"8.12\"";
            using var stream = new MemoryStream();
            // leaveOpen is true and the archive is disposed before ToArray, so its central
            // directory is written to the stream while the stream stays readable.
            using (var zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
            {
                Add(zip, "ConfigurationInfo/ConfigurationInfo.xml", $"<ConfigurationInfo {v} ConfigurationName=\"{device}\" ConfigurationVersion=\"8.12\" DeviceName=\"{device}\" />");
                Add(zip, "CultureConfiguration/CultureConfiguration.xml", $"<CultureConfiguration {v}><Languages><Language Name=\"English\" /></Languages></CultureConfiguration>");
                // The Speed variable has the same name as the variable the constructor's
                // VariableInfoList announces for key 7.
                Add(zip, "ProgrammingConfiguration/ProgrammingConfiguration.xml", $"<ProgrammingConfiguration {v}><Variables><Variable Name=\"Speed\" InitialValue=\"3\" /></Variables></ProgrammingConfiguration>");
                Add(zip, "CANConfiguration/CANConfiguration.xml", $"<CANConfiguration {v} />");
                Add(zip, "DeviceConfiguration/DeviceConfiguration.xml", $"<DeviceConfiguration {v} />");
                Add(zip, "GaugeAppConfiguration/GaugeApp.xml", $"<GaugeAppConfiguration {v} />");
            }
            return stream.ToArray();
        }

        /// <summary>
        /// Writes one UTF-8 entry with an XML declaration. The entry stream is disposed when the
        /// method returns, before the next entry is created, since a ZipArchive in Create mode
        /// writes one entry at a time.
        /// </summary>
        static void Add(ZipArchive zip, string path, string xml)
        {
            using var entry = zip.CreateEntry(path).Open();
            var bytes = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?>" + xml);
            entry.Write(bytes, 0, bytes.Length);
        }
    }
}
