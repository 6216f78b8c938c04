// Writes the blank configuration the toolkit ships as Resources.StandardConfig, with the object
// model's own code: the six sections of a minimal template (one seed variable, the screen
// information and the port section, as a real template has) for the ProgrammingKitMidCost
// definition, opened as a template, so that the applications add their variables, events and lists,
// and saved by ConfigurationService.SaveAsConfiguration without the seed variable. The definition's assembly
// (IxtaTix.Toolkit.dll) is loaded first so that LoadDefinitions finds its factory.
// Usage: StandardConfigMaker OUTPUT DEFINITION-ASSEMBLY [DEVICE-NAME, default ProgrammingKitMidCost]
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using IxtaTix.ObjectModel;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.HardwareDefinitions;

public static class Program
{
    const string Template = "Blank Configuration.zaldarenConfig";
    const string Seed = "StandardConfigMakerSeed";

    public static int Main(string[] args)
    {
        string output = Path.GetFullPath(args[0]);
        Assembly.LoadFrom(Path.GetFullPath(args[1]));
        string device = args.Length > 2 ? args[2] : "ProgrammingKitMidCost";
        // The object model keeps its folders and settings under the user's documents.
        string home = Path.Combine(Path.GetTempPath(), "StandardConfigMaker-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(home, ".local", "share"));
        Environment.SetEnvironmentVariable("HOME", home);

        ConfigurationService.StartService(null, false);
        HardwareDefinitionBase.ConfigFiles[Template] = new HardwareBaseline { DefinitionName = Template, FilePath = Template, FileData = Sections(device) };
        ConfigurationRoot root = ConfigurationService.OpenConfiguration(new ConfigurationItem { Name = "Blank Configuration", Path = Template, IsTemplateConfig = true });
        if (!root.LoadCompleted)
            throw new InvalidOperationException(root.UpgradeErrorMessage);
        root.ProgrammingConfiguration.Variables.Remove(root.ProgrammingConfiguration.Variables.First(v => v.Name == Seed));
        ConfigurationService.SaveAsConfiguration(root, output);
        Console.WriteLine("Wrote " + output);
        return 0;
    }

    /// <summary>The six sections of a minimal template: one language, one variable, the screen information.</summary>
    static byte[] Sections(string device)
    {
        string version = "8.12";
        const string boot = "<DeviceBootImage /><DeviceBootImage1 /><DeviceBootImage2 /><DeviceBootImage3 /><DeviceBootImage4 />";
        using var stream = new MemoryStream();
        using (var zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
        {
            Add(zip, "ConfigurationInfo/ConfigurationInfo.xml", $"<ConfigurationInfo version=\"{version}\" ConfigurationName=\"Blank Configuration\" ConfigurationVersion=\"{version}\" DeviceName=\"{device}\" />");
            Add(zip, "CultureConfiguration/CultureConfiguration.xml", $"<CultureConfiguration version=\"{version}\"><Languages><Language Name=\"English\" /></Languages></CultureConfiguration>");
            Add(zip, "ProgrammingConfiguration/ProgrammingConfiguration.xml", $"<ProgrammingConfiguration version=\"{version}\"><Variables><Variable Name=\"{Seed}\" NameIdentifier=\"{Seed}\" /></Variables></ProgrammingConfiguration>");
            Add(zip, "CANConfiguration/CANConfiguration.xml", $"<CANConfiguration version=\"{version}\" />");
            Add(zip, "DeviceConfiguration/DeviceConfiguration.xml", $"<DeviceConfiguration version=\"{version}\"><DevicePortInformation><InputOutputDefinition><InputOutputChannels /></InputOutputDefinition></DevicePortInformation></DeviceConfiguration>");
            Add(zip, "GaugeAppConfiguration/GaugeApp.xml", $"<GaugeAppConfiguration version=\"{version}\"><ScreenApplicationInfo Orientation=\"0\">{boot}</ScreenApplicationInfo><PageViewConfiguration><Layers /></PageViewConfiguration></GaugeAppConfiguration>");
        }
        return stream.ToArray();
    }

    static void Add(ZipArchive zip, string path, string xml)
    {
        using var entry = zip.CreateEntry(path).Open();
        byte[] bytes = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?>" + xml);
        entry.Write(bytes, 0, bytes.Length);
    }
}
