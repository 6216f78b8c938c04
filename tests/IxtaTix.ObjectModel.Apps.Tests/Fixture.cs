/*
 * Gives every test in the assembly a started configuration service and a way to open a template
 * configuration built in memory. The static constructor redirects HOME to a fresh temporary folder
 * holding .local/share, .config and Documents. It loads the hardware definitions factory's
 * assembly and starts the service with an invoker that runs work on the calling thread. Start has
 * an empty body, and calling it only triggers that constructor. Open closes any current
 * configuration, registers the zip from Make under the template's name, and opens it as a
 * template. It fails the test with the upgrade message when loading did not complete.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using IxtaTix.ObjectModel.HardwareDefinitions;

// ConfigurationService holds one current configuration for the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IxtaTix.ObjectModel.Apps.Tests
{
    /// <summary>
    /// Starts the service as the tool does and opens a template configuration (a .zaldarenConfig zip of the
    /// six XML sections, as the tool's baseline templates are) for the device the test names.
    /// </summary>
    static class Configs
    {
        /// <summary>
        /// Runs each callback at once on the caller's thread, ignoring waitForComplete.
        /// </summary>
        sealed class Invoker : IRootInvoker
        {
            public void InvokeOnMainThread(Action callback, bool waitForComplete = true) => callback();
        }

        static Configs()
        {
            var home = Path.Combine(Path.GetTempPath(), "IxtaTix.ObjectModel.Apps.Tests-" + Guid.NewGuid().ToString("N"));
            // The settings (user.config) and documents folders exist in a real home.
            Directory.CreateDirectory(Path.Combine(home, ".local", "share"));
            Directory.CreateDirectory(Path.Combine(home, ".config"));
            Directory.CreateDirectory(Path.Combine(home, "Documents"));
            Environment.SetEnvironmentVariable("HOME", home);
            // Referencing the factory type loads its assembly before the service starts.
            GC.KeepAlive(typeof(IxtaTix.HardwareDefinitions.HardwareDefinitionsFactory));
            ConfigurationService.StartService(new Invoker(), false);
        }

        /// <summary>Starts the service (the programs start it before anything else).</summary>
        public static void Start() { }

        public static ConfigurationRoot Open(string device)
        {
            ConfigurationService.CloseConfiguration();
            var name = device + " Template.zaldarenConfig";
            // Keyed by the same name passed as Name and Path below, so a later Open of the same
            // device replaces this entry.
            HardwareDefinitionBase.ConfigFiles[name] = new HardwareBaseline { DefinitionName = name, FilePath = name, FileData = Make(device) };
            var root = ConfigurationService.OpenConfiguration(new ConfigurationItem { Name = name, Path = name, IsTemplateConfig = true });
            Assert.True(root.LoadCompleted, root.UpgradeErrorMessage);
            return root;
        }

        /// <summary>
        /// Besides the bare sections, the device configuration carries an empty I/O channel tree.
        /// The gauge app carries a screen at orientation 0 with five empty boot images and an empty
        /// layer list.
        /// </summary>
        static byte[] Make(string device)
        {
            const string v = "version=\"8.12\"";
            const string boot = "<DeviceBootImage /><DeviceBootImage1 /><DeviceBootImage2 /><DeviceBootImage3 /><DeviceBootImage4 />";
            using var stream = new MemoryStream();
            // leaveOpen keeps the stream usable after the archive is disposed, and that disposal
            // writes the central directory before ToArray.
            using (var zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
            {
                Add(zip, "ConfigurationInfo/ConfigurationInfo.xml", $"<ConfigurationInfo {v} ConfigurationName=\"{device}\" ConfigurationVersion=\"8.12\" DeviceName=\"{device}\" />");
                Add(zip, "CultureConfiguration/CultureConfiguration.xml", $"<CultureConfiguration {v}><Languages><Language Name=\"English\" /></Languages></CultureConfiguration>");
                Add(zip, "ProgrammingConfiguration/ProgrammingConfiguration.xml", $"<ProgrammingConfiguration {v}><Variables><Variable Name=\"Speed\" NameIdentifier=\"Speed\" InitialValue=\"3\" /></Variables></ProgrammingConfiguration>");
                Add(zip, "CANConfiguration/CANConfiguration.xml", $"<CANConfiguration {v} />");
                Add(zip, "DeviceConfiguration/DeviceConfiguration.xml", $"<DeviceConfiguration {v}><DevicePortInformation><InputOutputDefinition><InputOutputChannels /></InputOutputDefinition></DevicePortInformation></DeviceConfiguration>");
                Add(zip, "GaugeAppConfiguration/GaugeApp.xml", $"<GaugeAppConfiguration {v}><ScreenApplicationInfo Orientation=\"0\">{boot}</ScreenApplicationInfo><PageViewConfiguration><Layers /></PageViewConfiguration></GaugeAppConfiguration>");
            }
            return stream.ToArray();
        }

        static void Add(ZipArchive zip, string path, string xml)
        {
            // The entry stream is disposed before the next entry is created, since Create mode
            // writes one entry at a time.
            using var entry = zip.CreateEntry(path).Open();
            var bytes = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?>" + xml);
            entry.Write(bytes, 0, bytes.Length);
        }
    }
}
