/*
 * Builds a .zaldarenConfig in memory as a zip of six XML entries. Each entry starts with a UTF-8
 * XML declaration and carries the given version. Entity elements in the device and screen sections
 * get a new Guid attribute from Id. Callers either write the bytes to disk or pass them as
 * FileData for a hardware baseline.
 */
using System.IO;
using System.IO.Compression;
using System.Text;

namespace IxtaTix.ObjectModel.Tests
{
    /// <summary>
    /// Writes .zaldarenConfig files (zips of the six XML sections) the way the tool lays them out;
    /// a null variable name gives a programming section without variables. Given programming
    /// content replaces the variables; given screen information content is added to the
    /// ScreenApplicationInfo element.
    /// </summary>
    static class ConfigFiles
    {
        public static byte[] Make(string name, string version, string deviceName = "CXM110", string variableName = "Speed", string programming = null, string screenInfo = null)
        {
            using var stream = new MemoryStream();
            // The zip writes its central directory when it is disposed, so leaveOpen keeps the
            // stream usable and ToArray runs only after the using block has closed.
            using (var zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
            {
                Add(zip, "ConfigurationInfo/ConfigurationInfo.xml",
                    $"<ConfigurationInfo version=\"{version}\" ConfigurationName=\"{name}\" ConfigurationVersion=\"{version}\" DeviceName=\"{deviceName}\" />");
                Add(zip, "CultureConfiguration/CultureConfiguration.xml",
                    $"<CultureConfiguration version=\"{version}\"><Languages><Language Name=\"English\" /></Languages></CultureConfiguration>");
                // This applies only when no programming content is given. For example, "Speed"
                // gives <Variables><Variable Name="Speed" NameIdentifier="Speed" /></Variables>,
                // and null gives <Variables />.
                programming ??= variableName == null
                    ? "<Variables />"
                    : $"<Variables><Variable Name=\"{variableName}\" NameIdentifier=\"{variableName}\" /></Variables>";
                Add(zip, "ProgrammingConfiguration/ProgrammingConfiguration.xml",
                    $"<ProgrammingConfiguration version=\"{version}\">{programming}</ProgrammingConfiguration>");
                Add(zip, "CANConfiguration/CANConfiguration.xml", $"<CANConfiguration version=\"{version}\" />");
                Add(zip, "DeviceConfiguration/DeviceConfiguration.xml",
                    $"<DeviceConfiguration version=\"{version}\"><DevicePortInformation {Id()}><InputOutputDefinition {Id()} /></DevicePortInformation></DeviceConfiguration>");
                // screenInfo is placed after the five boot-image elements. A null value
                // interpolates as nothing.
                Add(zip, "GaugeAppConfiguration/GaugeApp.xml",
                    $"<GaugeAppConfiguration version=\"{version}\"><PageViewConfiguration {Id()} /><ScreenApplicationInfo {Id()}><DeviceBootImage /><DeviceBootImage1 /><DeviceBootImage2 /><DeviceBootImage3 /><DeviceBootImage4 />{screenInfo}</ScreenApplicationInfo></GaugeAppConfiguration>");
            }

            return stream.ToArray();
        }

        /// <summary>The Guid attribute every entity element carries.</summary>
        static string Id() => $"Guid=\"{System.Guid.NewGuid()}\"";

        static void Add(ZipArchive zip, string path, string xml)
        {
            // The entry stream is disposed before the next CreateEntry, because a ZipArchive in
            // Create mode allows only one open entry at a time.
            using var entry = zip.CreateEntry(path).Open();
            // Encoding.UTF8.GetBytes emits no byte-order mark, so the declaration is the first
            // thing in the entry.
            var bytes = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?>" + xml);
            entry.Write(bytes, 0, bytes.Length);
        }
    }
}
