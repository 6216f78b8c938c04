// Writes the blank configurations that ship (the toolkit's Resources.StandardConfig, the API example's Blank
// Configuration, the VRU String Editor's VRUPRO) with the object model's own code: the six sections of a minimal
// template (one seed variable, the raw unit, the screen information with its boot images, the page views and the
// port section, as a real template has) for the named definition, opened as a template, so that the applications
// add their variables, events and lists; then the "Default Font Group" with DejaVu Sans Mono, a font that GDI+ draws
// here (its file is kept in the configuration), and saved by ConfigurationService.SaveAsConfiguration without the
// seed variable. Given an SPN count, the device's DTCs of SPN codes 1 to that count come with it (as the VRU String
// Editor edits them). The definition's assembly is loaded first so that LoadDefinitions finds its factory.
// Usage: StandardConfigMaker OUTPUT DEFINITION-ASSEMBLY [DEVICE-NAME, default ProgrammingKitMidCost] [SPN-COUNT]
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using IxtaTix.ObjectModel;
using IxtaTix.ObjectModel.CultureInformation;
using IxtaTix.ObjectModel.GaugeInformation;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.HardwareDefinitions;

public static class Program
{
    const string Template = "Blank Configuration.zaldarenConfig";
    const string Seed = "StandardConfigMakerSeed";
    const string FontFile = "/usr/share/fonts/truetype/dejavu/DejaVuSansMono.ttf";

    public static int Main(string[] args)
    {
        string output = Path.GetFullPath(args[0]);
        Assembly.LoadFrom(Path.GetFullPath(args[1]));
        string device = args.Length > 2 ? args[2] : "ProgrammingKitMidCost";
        int spnCount = args.Length > 3 ? int.Parse(args[3]) : 0;
        // The object model keeps its folders and settings under the user's documents.
        string home = Path.Combine(Path.GetTempPath(), "StandardConfigMaker-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(home, ".local", "share"));
        Environment.SetEnvironmentVariable("HOME", home);

        ConfigurationService.StartService(null, false);
        HardwareDefinitionBase.ConfigFiles[Template] = new HardwareBaseline { DefinitionName = Template, FilePath = Template, FileData = Sections(device, spnCount) };
        ConfigurationRoot root = ConfigurationService.OpenConfiguration(new ConfigurationItem { Name = "Blank Configuration", Path = Template, IsTemplateConfig = true });
        if (!root.LoadCompleted)
            throw new InvalidOperationException(root.UpgradeErrorMessage);
        root.ProgrammingConfiguration.Variables.Remove(root.ProgrammingConfiguration.Variables.First(v => v.Name == Seed));
        var font = new ApplicationFont { Name = "DejaVu Sans Mono" };
        font.FontData = File.ReadAllBytes(FontFile);
        root.CultureConfiguration.Fonts.Add(font);
        var group = new FontGroup { Name = "Default Font Group", IsDefault = true };
        group.Fonts.Add(new FontGroupFont { Name = font.Name, Language = "English" });
        root.CultureConfiguration.FontGroups.Add(group);
        ConfigurationService.SaveAsConfiguration(root, output);
        Console.WriteLine("Wrote " + output);
        return 0;
    }

    /// <summary>The six sections of a minimal template: one language, the raw unit, one variable, the screen information.</summary>
    static byte[] Sections(string device, int spnCount)
    {
        string version = "8.12";
        const string boot = "<DeviceBootImage /><DeviceBootImage1 /><DeviceBootImage2 /><DeviceBootImage3 /><DeviceBootImage4 />";
        var dtcs = new StringBuilder();
        for (int spn = 1; spn <= spnCount; spn++)
            dtcs.Append($"<DTC SPNCode=\"{spn}\" FMICode=\"31\" DTCSourceAddress=\"255\"><DTCStringMulti>{Strings($"{device} SPN {spn}")}</DTCStringMulti><DTCActionMulti>{Strings($"{device} SPN {spn} action")}</DTCActionMulti></DTC>");
        using var stream = new MemoryStream();
        using (var zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
        {
            Add(zip, "ConfigurationInfo/ConfigurationInfo.xml", $"<ConfigurationInfo version=\"{version}\" ConfigurationName=\"Blank Configuration\" ConfigurationVersion=\"{version}\" DeviceName=\"{device}\" />");
            Add(zip, "CultureConfiguration/CultureConfiguration.xml", $"<CultureConfiguration version=\"{version}\"><Languages><Language Name=\"English\" /></Languages><Units><Units UnitAbbr=\"raw\" /></Units></CultureConfiguration>");
            Add(zip, "ProgrammingConfiguration/ProgrammingConfiguration.xml", $"<ProgrammingConfiguration version=\"{version}\"><Variables><Variable Name=\"{Seed}\" NameIdentifier=\"{Seed}\" /></Variables></ProgrammingConfiguration>");
            Add(zip, "CANConfiguration/CANConfiguration.xml", $"<CANConfiguration version=\"{version}\" />");
            Add(zip, "DeviceConfiguration/DeviceConfiguration.xml", $"<DeviceConfiguration version=\"{version}\"><DevicePortInformation><InputOutputDefinition><InputOutputChannels /></InputOutputDefinition></DevicePortInformation><DTCInformation>{dtcs}</DTCInformation></DeviceConfiguration>");
            Add(zip, "GaugeAppConfiguration/GaugeApp.xml", $"<GaugeAppConfiguration version=\"{version}\"><ScreenApplicationInfo Orientation=\"0\">{boot}</ScreenApplicationInfo><PageViewConfiguration><Layers /></PageViewConfiguration></GaugeAppConfiguration>");
        }
        return stream.ToArray();
    }

    /// <summary>An English string set, escaped as the sections hold it.</summary>
    static string Strings(string english) => System.Security.SecurityElement.Escape($"<Strings><String Language=\"English\">{english}</String></Strings>");

    static void Add(ZipArchive zip, string path, string xml)
    {
        using var entry = zip.CreateEntry(path).Open();
        byte[] bytes = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?>" + xml);
        entry.Write(bytes, 0, bytes.Length);
    }
}
