using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using IxtaTix.ObjectModel;
using IxtaTix.ObjectModel.CultureInformation;
using IxtaTix.ObjectModel.DeviceInformation;

namespace VRUStringEditor.Tests
{
    /// <summary>
    /// The editor's jobs on the VRUPRO configuration it ships, through VRUConfiguration as App and MainWindow's
    /// handlers call it (the window cannot open here). A box is its tag ("1" to "8") and its text.
    /// </summary>
    public class VRUStringTests : IDisposable
    {
        static readonly string[] Tags = { "1", "2", "3", "4", "5", "6", "7", "8" };
        static readonly string Home = Path.Combine(Path.GetTempPath(), "VRUStringEditor.Tests-" + Guid.NewGuid().ToString("N"));

        static VRUStringTests()
        {
            Directory.CreateDirectory(Path.Combine(Home, ".local", "share"));
            Environment.SetEnvironmentVariable("HOME", Home);
            GC.KeepAlive(typeof(IxtaTix.HardwareDefinitions.HardwareDefinitionsFactory));
            ConfigurationService.StartService(null, false);
        }

        // App.OnStartup
        public VRUStringTests() => VRUConfiguration.Open();

        public void Dispose() => ConfigurationService.CloseConfiguration();

        [Fact]
        public void TheVRUConfigurationFillsTheEightBoxes()
        {
            Assert.Equal("VRU", ConfigurationService.CurrentConfiguration.HardwareDefinition.DefinitionName);
            // MainWindow(): a box shows the first action text of the DTC whose SPN code is its tag
            Assert.Equal(Tags.Select(tag => $"VRU SPN {tag} action"), Tags.Select(tag => VRUConfiguration.DTCs(tag).Single().DTCActionMulti[0].Value));
        }

        [Fact]
        public void GenerateWritesThePackageWithTheEditedStrings()
        {
            // GenerateButton_Click: the boxes' texts go back into their DTCs, then the worker runs Generate
            foreach (DTC dtc in VRUConfiguration.DTCs("3"))
                dtc.DTCActionMulti[0].Value = "Check coolant level";
            foreach (DTC dtc in VRUConfiguration.DTCs("5"))
                dtc.DTCActionMulti[0].Value = "Low hydraulic pressure";
            BackgroundWorker worker = ConfigurationService.CreateProcess();
            worker.DoWork += VRUConfiguration.Generate;
            worker.WorkerReportsProgress = true;
            var completed = new TaskCompletionSource<RunWorkerCompletedEventArgs>();
            worker.RunWorkerCompleted += (sender, e) => completed.SetResult(e);
            // as BackgroundProcessManager.RunInBackground starts it (its spinner needs the WinForms window)
            worker.RunWorkerAsync(string.Empty);
            Assert.Null(completed.Task.Result.Error);

            // worker_RunWorkerCompleted: saved under the default name in the folder the user picks
            var path = Path.Combine(Home, ConfigurationService.GetDefaultFileName(true));
            Assert.True(ConfigurationService.SaveConfigurationToDisk(path, true, false));
            Assert.Equal("VRUPRO.bin", Path.GetFileName(path));
            // the package holds the strings Huffman-coded with the configuration's code lengths (EncoderData)
            byte[] package = File.ReadAllBytes(path);
            var encoder = Encoder(ConfigurationService.CurrentConfiguration.CultureConfiguration.EncoderData);
            foreach (string text in new[] { "Check coolant level", "Low hydraulic pressure", "VRU SPN 4 action" })
                Assert.True(package.AsSpan().IndexOf(encoder.Encode(Encoding.UTF8.GetBytes(text + "\0"))) >= 0, text);
        }

        /// <summary>
        /// The encoder of those code lengths: each byte value taken 2^(longest - its length) times, a source whose
        /// Huffman code has exactly these lengths.
        /// </summary>
        static HuffmanEncoder Encoder(byte[] lengths)
        {
            int longest = lengths.Max();
            return HuffmanEncoder.CreateFromSourceData(Enumerable.Range(0, 256).Where(b => lengths[b] > 0)
                .SelectMany(b => Enumerable.Repeat((byte)b, 1 << (longest - lengths[b]))).ToArray());
        }
    }
}
