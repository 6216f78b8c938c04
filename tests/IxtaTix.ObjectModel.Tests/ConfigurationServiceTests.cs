/*
 * Tests that drive ConfigurationService as the tool does. The static constructor runs once, before
 * any test. It sets up a temporary home folder and its environment variables, loads the hardware
 * definitions assembly, starts the service with an invoker that runs callbacks inline, and
 * registers a "Blank Configuration" template baseline. Most tests write their own file with
 * WriteConfig and open it through Open, which asserts that loading completed. Dispose closes the
 * current configuration after each test. Some tests run a single upgrade step directly on a parsed
 * XDocument instead of opening a file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using IxtaTix.Core.NextGenPackage;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Utility;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ObjectModel.Programming;
using IxtaTix.ObjectModel.Programming.ActivityProgramming;
using IxtaTix.ObjectModel.UpgradeItems.Version27;
using IxtaTix.ObjectModel.UpgradeItems.Version29;
using IxtaTix.ObjectModel.UpgradeItems.Version50;

// ConfigurationService holds one current configuration for the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IxtaTix.ObjectModel.Tests
{
    /// <summary>
    /// The object model's jobs through ConfigurationService, the way the tool calls them, on
    /// .zaldarenConfig files the tests write into a private documents folder.
    /// </summary>
    public class ConfigurationServiceTests : IDisposable
    {
        /// <summary>
        /// This serves as the template's list name and, with the extension added, as the baseline's
        /// key and file name.
        /// </summary>
        const string Template = "Blank Configuration";

        static ConfigurationServiceTests()
        {
            // The GUID gives every test run its own home folder, so files from earlier runs never
            // show up in the lists.
            var home = Path.Combine(Path.GetTempPath(), "IxtaTix.ObjectModel.Tests-" + Guid.NewGuid().ToString("N"));
            // Special folders only resolve when they exist: settings go to .local/share,
            // configurations to Documents/IxtaTix.
            foreach (var folder in new[] { ".local/share", ".config", "Documents" })
                Directory.CreateDirectory(Path.Combine(home, folder));
            // The variables are set before the service starts below, so the paths it resolves
            // point into the temporary home.
            Environment.SetEnvironmentVariable("HOME", home);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(home, ".local/share"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(home, ".config"));

            // The hardware definitions (CXM110) come from this assembly; loading it first lets the
            // service find its definition factory.
            GC.KeepAlive(typeof(IxtaTix.HardwareDefinitions.HardwareDefinitionsFactory));
            ConfigurationService.StartService(new Invoker(), false);
            // The baseline is keyed by file name, and its file data is an 8.12 configuration built
            // in memory.
            HardwareDefinitionBase.ConfigFiles[Template + ".zaldarenConfig"] = new HardwareBaseline
            {
                DefinitionName = Template + ".zaldarenConfig",
                FilePath = Template + ".zaldarenConfig",
                FileData = ConfigFiles.Make(Template, "8.12"),
            };
        }

        /// <summary>
        /// xUnit disposes the test class after each test, so every test starts with no current
        /// configuration.
        /// </summary>
        public void Dispose() => ConfigurationService.CloseConfiguration();

        /// <summary>The tool's main-thread dispatcher; the tests have one thread, so it runs the callback.</summary>
        class Invoker : IRootInvoker
        {
            /// <summary>
            /// The callback runs at once on the calling thread, whatever waitForComplete says.
            /// </summary>
            public void InvokeOnMainThread(Action callback, bool waitForComplete = true) => callback();
        }

        static string WriteConfig(string name, string version = "8.12", string deviceName = "CXM110", string variable = "Speed", string programming = null, string screenInfo = null)
        {
            // Files are written into ConfigDirectory, the folder that ConfigurationList lists.
            var path = Path.Combine(ConfigurationPath.ConfigDirectory, name + ".zaldarenConfig");
            File.WriteAllBytes(path, ConfigFiles.Make(name, version, deviceName, variable, programming, screenInfo));
            return path;
        }

        static ConfigurationRoot Open(string path)
        {
            // The item's name is the file name without its extension, for example "Listed" for
            // Listed.zaldarenConfig.
            var root = ConfigurationService.OpenConfiguration(new ConfigurationItem { Name = Path.GetFileNameWithoutExtension(path), Path = path });
            Assert.True(root.LoadCompleted, root.UpgradeErrorMessage);
            return root;
        }

        [Fact]
        public void ListsTheConfigurationsOfTheDatabaseFolderAndTheTemplates()
        {
            var path = WriteConfig("Listed");

            // The file must be listed with both its name and its full path.
            Assert.Contains(ConfigurationService.ConfigurationList, item => item.Name == "Listed" && item.Path == path);
            // The baseline registered in the static constructor appears as a template.
            Assert.Contains(ConfigurationService.ConfigurationTemplateList, item => item.Name == Template && item.IsTemplateConfig);
        }

        [Theory]
        [InlineData("Older", "8.9", "PV780b-GF-IO", "PV700-GF-IO")]
        // A file from before version 3 keeps its device name as an attribute, as the tool writes it.
        [InlineData("Oldest", "2.9", "CXM110", "CXM110")]
        public void ReadingTheInformationOfAnOlderFileUpgradesIt(string name, string version, string deviceName, string upgradedDeviceName)
        {
            var path = WriteConfig(name, version: version, deviceName: deviceName);

            // The item carries only a path; the information is read from the file at that path.
            var info = ConfigurationService.GetConfigurationInfo(new ConfigurationItem { Path = path }).ConfigurationInformation;

            Assert.Equal(name, info.ConfigurationName);
            // At 8.9, PV780b-GF-IO is renamed to PV700-GF-IO, while at 2.9 CXM110 stays as it is.
            Assert.Equal(upgradedDeviceName, info.DeviceName);
        }

        /// <summary>
        /// The 2.9 media-source step, as the upgrade engine runs it on a file's programming section:
        /// a radio plugin's Bluetooth (4) and USB audio (6) sources keep two different source types.
        /// </summary>
        [Fact]
        public void TheMediaSourceUpgradeGivesTheRadiosBluetoothAndUsbSourcesTheirOwnTypes()
        {
            var document = XDocument.Parse(
                "<ProgrammingConfiguration version=\"2.8.10000\"><Applications><ApplicationInformation><ApplicationName>MediaApp</ApplicationName><MediaSources>" +
                "<MediaSource><Guid>8d7e4c1a-0000-4000-8000-000000000004</Guid><PluginType>FuriousRadio</PluginType><PluginSource>4</PluginSource></MediaSource>" +
                "<MediaSource><Guid>8d7e4c1a-0000-4000-8000-000000000006</Guid><PluginType>FuriousRadio</PluginType><PluginSource>6</PluginSource></MediaSource>" +
                "</MediaSources></ApplicationInformation></Applications></ProgrammingConfiguration>");

            // The step is run directly on the parsed section with an empty dictionary.
            new MediaAppMediaSourceUpgrade29().UpgradeData(document, new Dictionary<string, object>());

            // Descendants keeps document order, so source 4 gives BluetoothInput1 and source 6
            // gives MediaPlayeriPod.
            Assert.Equal(new[] { "BluetoothInput1", "MediaPlayeriPod" }, document.Descendants("SourceType").Select(e => e.Value));
        }

        /// <summary>
        /// The 2.9 media-source step records the media app's Bluetooth device: the plain one when
        /// a radio plugin carries a Bluetooth source (4), none without one.
        /// </summary>
        [Theory]
        [InlineData("FuriousRadio", 4, "Simple")]
        [InlineData("FireballRadioV1", 4, "Simple")]
        [InlineData("FuriousRadio", 2, "None")]
        public void TheMediaSourceUpgradeRecordsTheBluetoothDeviceOfABluetoothSource(string plugin, int source, string device)
        {
            var document = XDocument.Parse(
                "<ProgrammingConfiguration version=\"2.8.10000\"><Applications><ApplicationInformation><ApplicationName>MediaApp</ApplicationName><MediaSources>" +
                $"<MediaSource><Guid>8d7e4c1a-0000-4000-8000-000000000004</Guid><PluginType>{plugin}</PluginType><PluginSource>{source}</PluginSource></MediaSource>" +
                "</MediaSources><ApplicationDataEntity type=\"MediaAppData\" /></ApplicationInformation></Applications></ProgrammingConfiguration>");

            new MediaAppMediaSourceUpgrade29().UpgradeData(document, new Dictionary<string, object>());

            // Both radio plugins give Simple for source 4; source 2 gives None.
            Assert.Equal(device, document.Descendants("BluetoothAudioDevice").Single().Value);
        }

        /// <summary>
        /// The 2.7 list-binding step, as the upgrade engine runs it on the screens of the
        /// configuration being opened: a binding that names a list the configuration no longer has
        /// keeps its column number.
        /// </summary>
        [Fact]
        public void TheListBindingUpgradeKeepsABindingToAMissingList()
        {
            // A configuration is opened first so that the step has a current configuration to
            // check against. Its programming section has only variables, so it holds no list named
            // CustomList000.
            Open(WriteConfig("ListBound"));
            var document = XDocument.Parse("<GaugeAppConfiguration version=\"2.7.10000\"><ListBinding><ListName>CustomList000</ListName><ListColumn>2</ListColumn></ListBinding></GaugeAppConfiguration>");

            new ListUpgrade271().UpgradeData(document, new Dictionary<string, object>());

            Assert.Equal("2", document.Descendants("ListColumn").Single().Value);
        }

        /// <summary>
        /// Opening a 2.9 file (entities written as elements) moves a PLU variable or PLU event into
        /// the group of the variable or event it writes.
        /// </summary>
        [Theory]
        [InlineData("ConfigurationEventPLUVariable", "8d7e4c1a-0000-4000-8000-0000000000a1", "Engine")]
        [InlineData("ConfigurationEventPLUEvent", "8d7e4c1a-0000-4000-8000-0000000000a2", "Alarms")]
        public void OpeningA29FileMovesAConditionIntoTheGroupOfItsOutput(string condition, string output, string group)
        {
            // Each entity is written as child elements. The condition starts in "User Events" and
            // writes either Speed, in the Engine group, or Alarm, in the Alarms group.
            var path = WriteConfig("Conditions", version: "2.9.10000", programming:
                "<Variables><Variable><Guid>8d7e4c1a-0000-4000-8000-0000000000a1</Guid><Name>Speed</Name><GroupName>Engine</GroupName></Variable></Variables><Events>" +
                "<ConfigurationEvent><Guid>8d7e4c1a-0000-4000-8000-0000000000a2</Guid><Name>Alarm</Name><GroupName>Alarms</GroupName></ConfigurationEvent>" +
                $"<{condition}><Guid>{Guid.NewGuid()}</Guid><Name>Set</Name><GroupName>User Events</GroupName><PLUOutputObject>{output}</PLUOutputObject></{condition}></Events>");

            // After the upgrade, the condition's group is the group of the output it writes.
            Assert.Equal(group, Open(path).ProgrammingConfiguration.Events.Single(e => e.Name == "Set").GroupName);
        }

        /// <summary>
        /// Opening a file from before 5.906 gives every boot logo the rotate delay, also a logo that
        /// holds its delay as an element.
        /// </summary>
        [Fact]
        public void OpeningA59FileGivesABootLogoWrittenAsElementsTheRotateDelay()
        {
            // The section sets a rotate delay of 500, and the only logo holds a delay of 100 as an
            // element.
            var path = WriteConfig("BootLogos", version: "5.900", screenInfo:
                "<RotateBootLogoMS>500</RotateBootLogoMS><RotateBootLogoCollection><ScreenApplicationBootLogo><AnimationDelay>100</AnimationDelay></ScreenApplicationBootLogo></RotateBootLogoCollection>");

            var logo = Assert.Single(Open(path).GaugeAppConfiguration.ScreenApplicationInfo.RotateBootLogoCollection);
            // The upgrade replaces the logo's own 100 with the rotate delay of 500.
            Assert.Equal(500, logo.AnimationDelay);
        }

        /// <summary>
        /// The 5.980 step, as the upgrade engine runs it on a file's device section: with ten
        /// digital inputs their numbers are padded to two digits, and an input the user gave a
        /// custom name, short or long, keeps it.
        /// </summary>
        [Theory]
        [InlineData("Horn")]
        [InlineData("Brake pressure 3")]
        public void TheDigitalInputNameUpgradePadsTheNumbersAndKeepsACustomName(string customName)
        {
            // Nine generic names plus the custom name make ten digital inputs.
            var names = Enumerable.Range(1, 9).Select(n => $"Digital Input {n}").Append(customName);
            var document = XDocument.Parse("<DeviceConfiguration version=\"5.970\"><DevicePortInformation><InputOutputDefinition><InputOutputChannels>" +
                string.Concat(names.Select(name => $"<StandardInput PortName=\"{name}\" PortType=\"DigitalIn\" />")) +
                "</InputOutputChannels></InputOutputDefinition></DevicePortInformation></DeviceConfiguration>");

            new DeviceUpgradeDigitalInputPortNames().UpgradeData(document, new Dictionary<string, object>());

            // "{n:00}" gives the expected names "Digital Input 01" to "Digital Input 09"; the
            // tenth, custom name is unchanged.
            Assert.Equal(Enumerable.Range(1, 9).Select(n => $"Digital Input {n:00}").Append(customName), document.Descendants("StandardInput").Select(e => e.Attribute("PortName").Value));
        }

        [Fact]
        public void AConfigurationWithoutVariablesOpensAndNumbersItsNewVariablesAlikeEachTime()
        {
            // A null variable name writes <Variables />.
            var path = WriteConfig("Empty", variable: null);
            var ordinals = new List<short>();

            // The same file is opened twice, with a close between the rounds, so each round starts
            // from the file.
            for (var i = 0; i < 2; i++)
            {
                var root = Open(path);
                var variable = new Variable { Name = "Rpm" };
                root.ProgrammingConfiguration.Variables.Add(variable);
                // The variable's Ordinal is read right after it is added.
                ordinals.Add(variable.Ordinal);
                ConfigurationService.CloseConfiguration();
            }

            // Both rounds must give the new variable the same ordinal.
            Assert.Equal(ordinals[0], ordinals[1]);
        }

        [Fact]
        public void ATemplateSavedAsAFileOpensAgainWithTheSameContent()
        {
            // Single fails unless exactly one template has this name.
            var template = ConfigurationService.ConfigurationTemplateList.Single(item => item.Name == Template);
            var root = ConfigurationService.OpenConfiguration(template);
            Assert.True(root.LoadCompleted, root.UpgradeErrorMessage);
            root.ProgrammingConfiguration.Variables.Add(new Variable { Name = "Rpm" });
            // The names are captured before saving, so the comparison after reopening is against
            // what was saved.
            var saved = root.ProgrammingConfiguration.Variables.Select(v => v.Name).ToList();
            var path = Path.Combine(ConfigurationPath.ConfigDirectory, "Created.zaldarenConfig");

            ConfigurationService.SaveAsConfiguration(root, path);
            ConfigurationService.CloseConfiguration();
            var reopened = Open(path);

            Assert.Contains("Rpm", saved);
            Assert.Equal(saved, reopened.ProgrammingConfiguration.Variables.Select(v => v.Name));
            Assert.Equal("English", reopened.CultureConfiguration.DefaultLanguage);
            // The version comes from the 8.12 file data of the template baseline.
            Assert.Equal("8.12", reopened.ConfigurationInformation.ConfigurationVersion);
            // Saving as a new file also adds it to the recent list.
            Assert.Contains(path, ConfigurationService.ConfigurationRecentList.Select(item => item.Path));
        }

        /// <summary>
        /// Opening a template gives its variables the initial values its baseline holds for them.
        /// </summary>
        [Fact]
        public void OpeningATemplateGivesItsVariablesTheBaselinesDefaults()
        {
            var baseline = new HardwareBaseline { DefinitionName = "Defaults.zaldarenConfig", FileData = ConfigFiles.Make("Defaults", "8.12") };
            // Defaults are keyed by variable name, and 12.5 is stored exactly as a float, so the
            // comparison as a double is exact.
            baseline.VariableDefaults["Speed"] = 12.5f;
            HardwareDefinitionBase.ConfigFiles[baseline.DefinitionName] = baseline;

            // The template is listed under its definition name without the extension.
            var root = ConfigurationService.OpenConfiguration(ConfigurationService.ConfigurationTemplateList.Single(item => item.Name == "Defaults"));

            Assert.True(root.LoadCompleted, root.UpgradeErrorMessage);
            Assert.Equal(12.5, root.ProgrammingConfiguration.Variables.Single(v => v.Name == "Speed").InitialValue);
        }

        [Fact]
        public void AnItemCachedForOneConfigurationIsNotValidOnceAnotherIsOpened()
        {
            Open(WriteConfig("CachedFirst"));
            // The cached object is created while the first configuration is current.
            var cached = new ConfigurationCachedObject("first configuration's list");
            Assert.True(cached.IsCacheValid());

            // The second configuration is opened without closing the first.
            Open(WriteConfig("CachedSecond"));

            Assert.False(cached.IsCacheValid());
            // Asking a second time gives false again; the first check does not make the cache
            // valid.
            Assert.False(cached.IsCacheValid());
        }

        [Fact]
        public void ValidationReportsAnEntityWhoseGuidIsTaken()
        {
            var root = Open(WriteConfig("Validated"));
            // Copy(false) gives a copy that the validation below reports as Invalid Component,
            // since it clashes with the original.
            var copy = root.ProgrammingConfiguration.Variables[0].Copy<Variable>(false);
            copy.Name = "Copy";
            root.ProgrammingConfiguration.Variables.Add(copy);
            var items = new ValidationItemCollection();

            root.Validate(items);

            Assert.Contains(items, item => item.Entity == copy && item.Source == "Invalid Component");
        }

        /// <summary>
        /// Validation compiles the configuration's scripts with the compiler beside the program
        /// (stubs/AngelScriptCompiler) and puts its errors on the script they are in; a shipped
        /// blank configuration (the VRU String Editor's) with a clean script validates clean.
        /// </summary>
        [Fact]
        public void ValidationCompilesTheScriptsAndReportsTheCompilersErrors()
        {
            // The configuration file is read from the test program's base directory.
            var root = Open(Path.Combine(AppContext.BaseDirectory, "VRUPRO.zaldarenConfig"));
            var script = new Script { Name = "Bump", GroupName = "Ungrouped Scripts" };
            // The script reads Contrast and writes it back plus 1.
            script.ScriptText = "void Bump()\n{\n    double contrast = 0;\n    if (smRead(VariableIDs.Contrast, contrast))\n        smWrite(VariableIDs.Contrast, contrast + 1);\n}\n";
            root.ProgrammingConfiguration.Scripts.Add(script);
            var items = new ValidationItemCollection();

            root.Validate(items);

            // A valid script gives exactly one item, "Compile Successful".
            Assert.Equal(new[] { "Compile Successful" }, items.Select(item => item.Message));

            // Misspelling the name on the write line gives the compiler a symbol it cannot find.
            script.ScriptText = script.ScriptText.Replace("contrast + 1", "contrst + 1");
            items = new ValidationItemCollection();
            root.Validate(items);

            var error = Assert.Single(items, item => item.Entity == script);
            Assert.Equal("ERR : No matching symbol 'contrst'", error.Message);
            Assert.Equal("Script \"Bump\" - Line 5, Column 39", error.Source);
            Assert.Equal(ErrorLevel.Error, error.ErrorLevel);
            // The error is reported only on the script, with no general item sourced as Script
            // Compile.
            Assert.DoesNotContain(items, item => item.Source == "Script Compile");
        }

        [Fact]
        public void RenamingAVariableRenamesItsWholeReferencesInTheScripts()
        {
            var root = Open(WriteConfig("Scripted"));
            var script = new Script { Name = "Bump", GroupName = "Ungrouped Scripts" };
            // SpeedMax starts with Speed, so it tests that only the whole identifier is renamed.
            script.ScriptText = "uint id = VariableIDs.Speed;\nuint other = VariableIDs.SpeedMax;\n";
            root.ProgrammingConfiguration.Scripts.Add(script);

            // Setting the name alone is what rewrites the script.
            root.ProgrammingConfiguration.Variables.Single(v => v.Name == "Speed").Name = "Rpm";

            Assert.Equal("uint id = VariableIDs.Rpm;\nuint other = VariableIDs.SpeedMax;\n", script.ScriptText);
        }

        [Fact]
        public void AnExportedVariableImportsIntoAnotherConfiguration()
        {
            var source = Open(WriteConfig("Exporting"));
            // The package holds one variable, Speed.
            var package = ExportEngine.ValidateItemsToExport(new List<ExportImportItem> { new ExportImportItem(source.ProgrammingConfiguration.Variables[0]) });
            var packageFile = Path.Combine(ConfigurationPath.TempFolder, "Speed.export");
            Assert.True(ExportEngine.ExportPackage(packageFile, package));
            ConfigurationService.CloseConfiguration();

            // The target has Rpm but no Speed, so Speed arrives under its own name.
            var target = Open(WriteConfig("Importing", variable: "Rpm"));
            var before = target.ProgrammingConfiguration.Variables.Count;
            ExportPackage read;
            using (var stream = File.OpenRead(packageFile))
                read = new EntityDataSerializer(SerializerFormats.ConfigToolFormat).DeserializeEntity<ExportPackage>(stream);
            // Every primary item in the package is picked for the import.
            ExportEngine.ImportItems(read, read.PrimaryItems.Select(item => new ExportImportItem(item)).ToList());

            Assert.Equal(before + 1, target.ProgrammingConfiguration.Variables.Count);
            Assert.Contains(target.ProgrammingConfiguration.Variables, v => v.Name == "Speed");
        }

        /// <summary>
        /// A flow whose expression names two variables it owns is imported into a configuration
        /// that has variables of both names: both are renamed, and the expression follows both.
        /// </summary>
        [Fact]
        public void AnImportedExpressionFollowsEveryVariableRenamedByTheImport()
        {
            var source = Open(WriteConfig("ExportingFlow"));
            var speed = source.ProgrammingConfiguration.Variables.Single(v => v.Name == "Speed");
            // NameIdentifier is set so that expressions can name the variable as Rpm.
            var rpm = new Variable { Name = "Rpm", NameIdentifier = "Rpm" };
            source.ProgrammingConfiguration.Variables.Add(rpm);
            var flow = new SequentialActivity { Name = "Flow" };
            source.ProgrammingConfiguration.Activities.Add(flow);
            var set = new SetVariableActivity();
            flow.Children.Add(set);
            foreach (var variable in new[] { speed, rpm })
            {
                var item = new SetVariableActivityItem();
                set.MappedVariables.Add(item);
                // Connecting an owned variable makes the item own it, so both variables travel
                // with the flow.
                item.ConnectOwnedVariable(variable.GuidAsString);
                item.Expression.UIExpression = "Speed + Rpm";
            }
            var package = ExportEngine.ValidateItemsToExport(new List<ExportImportItem> { new ExportImportItem(flow) });
            var packageFile = Path.Combine(ConfigurationPath.TempFolder, "Flow.export");
            Assert.True(ExportEngine.ExportPackage(packageFile, package));
            ConfigurationService.CloseConfiguration();

            var target = Open(WriteConfig("ImportingFlow"));
            // The target already has Speed from the file and now also has Rpm, so both imported
            // variables clash with existing names.
            target.ProgrammingConfiguration.Variables.Add(new Variable { Name = "Rpm", NameIdentifier = "Rpm" });
            ExportPackage read;
            using (var stream = File.OpenRead(packageFile))
                read = new EntityDataSerializer(SerializerFormats.ConfigToolFormat).DeserializeEntity<ExportPackage>(stream);
            ExportEngine.ImportItems(read, read.PrimaryItems.Select(item => new ExportImportItem(item)).ToList());

            var imported = target.ProgrammingConfiguration.Activities.OfType<SequentialActivity>().Single(a => a.Name == "Flow");
            var expressions = imported.GatherEntities<SetVariableActivityItem>().Select(item => item.Expression.UIExpression).ToList();
            // Both variables are renamed with _1, and both expressions follow both renames.
            Assert.Equal(new[] { "Speed_1 + Rpm_1", "Speed_1 + Rpm_1" }, expressions);
        }

        [Fact]
        public void UndoPutsBackAPropertyChange()
        {
            var root = Open(WriteConfig("Undone"));
            // An undo stack is set so that the change is recorded.
            root.ProgrammingConfiguration.UndoManager = new UndoStack(99);
            var variable = root.ProgrammingConfiguration.Variables[0];

            // Changes are recorded on foreground (UI) threads only.
            var edit = new Thread(() => variable.Name = "Renamed");
            edit.Start();
            edit.Join();
            Assert.Equal("Renamed", variable.Name);
            root.ProgrammingConfiguration.UndoManager.Undo();

            Assert.Equal("Speed", variable.Name);
        }

        [Fact]
        public void ImportCopiesAFileInDeleteRemovesItAndCloseDropsTheCurrentConfiguration()
        {
            var outside = Path.Combine(ConfigurationPath.TempFolder, "Outside.zaldarenConfig");
            File.WriteAllBytes(outside, ConfigFiles.Make("Outside", "8.12"));

            // The import copies the outside file into the configurations folder and returns the
            // copy's path.
            var imported = ConfigurationService.ImportConfiguration(outside);
            Assert.Contains(ConfigurationService.ConfigurationList, item => item.Path == imported);
            Open(imported);
            ConfigurationService.CloseConfiguration();
            // The file is deleted by name, after the configuration has been closed.
            ConfigurationService.DeleteConfiguration(Path.GetFileNameWithoutExtension(imported));

            Assert.Null(ConfigurationService.CurrentConfiguration);
            Assert.False(File.Exists(imported));
        }

        /// <summary>
        /// A Spark upload saved over an earlier, larger file is one whole archive: the release
        /// description and the package.
        /// </summary>
        [Fact]
        public void ASparkUploadSavedOverALargerFileIsAWholeArchive()
        {
            var root = Open(WriteConfig("Uploaded"));
            var package = new byte[] { 1, 2, 3, 4 };
            // The package bytes are written where the install working file for a configuration
            // package is expected.
            File.WriteAllBytes(root.HardwareDefinition.GetInstallWorkingFilePath(IxtaTixPackageTypes.Configuration), package);
            var upload = Path.Combine(ConfigurationPath.TempFolder, "Uploaded.sparkUpload");
            // 200,000 zero bytes are much larger than the new archive, so leftover bytes after it
            // would leave the file something other than a single whole archive.
            File.WriteAllBytes(upload, new byte[200000]);

            HardwareDefinitionBase.CreateSparkUpload(IxtaTixPackageTypes.Configuration, upload);

            using var archive = ZipFile.OpenRead(upload);
            // The archive holds exactly two entries: the .release.json description and the
            // package.
            Assert.Equal(2, archive.Entries.Count);
            using var stored = new MemoryStream();
            using (var entry = archive.Entries.Single(e => !e.Name.EndsWith(".release.json")).Open())
                entry.CopyTo(stored);
            Assert.Equal(package, stored.ToArray());
        }

        [Fact]
        public void AFailedSaveLeavesTheFileOnDiskAsItWas()
        {
            var path = WriteConfig("Kept");
            var before = File.ReadAllBytes(path);
            var root = Open(path);
            // Clearing the binary file manager makes the save below throw.
            BinaryFileManager.Current = null;

            Assert.ThrowsAny<Exception>(() => ConfigurationService.SaveConfiguration(root));

            Assert.Equal(before, File.ReadAllBytes(path));
            // The save leaves no .partial file behind.
            Assert.False(File.Exists(path + ".partial"));
        }

        [Fact]
        public void AFailedProjectSaveKeepsTheResourcesOnDiskAndReportsItsOwnError()
        {
            var root = Open(WriteConfig("Expanded"));
            // The project is saved into a new temporary folder with a .pvproject name.
            var project = Path.Combine(Directory.CreateTempSubdirectory("project-").FullName, "Expanded.pvproject");
            ConfigurationService.SaveAsConfiguration(root, project);
            // The resource is placed in a Resources folder next to the project file.
            var resource = Path.Combine(Directory.CreateDirectory(Path.Combine(Path.GetDirectoryName(project), "Resources")).FullName, "Logo.png");
            File.WriteAllBytes(resource, new byte[] { 1, 2, 3 });
            BinaryFileManager.Current = null;

            // The save fails with the NullReferenceException from the missing binary file manager,
            // not with a different exception.
            Assert.Throws<NullReferenceException>(() => ConfigurationService.SaveConfiguration(root));

            // The failed save left the resource's bytes as they were.
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(resource));
        }
    }
}
