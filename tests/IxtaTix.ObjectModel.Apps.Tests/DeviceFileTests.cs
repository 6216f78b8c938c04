/*
 * Builds an install package from a template configuration and checks what lands inside it. The
 * LoaderVG template is opened through Configs and given a default font group. The CCM
 * application's programming entry is removed, a script is added, and the CCM application is
 * verified. The configuration package is then created and saved as a gzipped tar. The test reads
 * every tar entry into a map by name and checks the script file and its MD5 in the manifest, the
 * boot logo, and that the unzipped Configuration.bin matches its recorded size and contains the
 * drawn "A" glyph.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Formats.Tar;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using IxtaTix.Core.NextGenPackage;
using IxtaTix.ObjectModel.Applications;
using IxtaTix.ObjectModel.DrawingEngine;
using IxtaTix.ObjectModel.Framework.Utility;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.Apps.Tests
{
    public class DeviceFileTests
    {
        [Fact]
        public void AnAddedApplicationsFilesAndTheFontGlyphsAreGeneratedIntoTheDevicePackage()
        {
            var root = Configs.Open("LoaderVG");
            // the glyph builders StartService sets (another test may have set its own)
            DrawingServices.Init(new RasterDrawingEngine());
            var font = IxtaTix.Tests.DefaultFontGroup.AddTo(root.CultureConfiguration);
            var programming = root.ProgrammingConfiguration;
            var ccm = root.HardwareDefinition.Applications.OfType<CCMApplication>().Single();
            programming.Applications.Remove(programming.Applications.Single(a => a.ApplicationName == ccm.ApplicationName));
            programming.Scripts.Add(new Script { Name = "Main", ScriptText = "void OnKey()\r\n{\r\n  Speed = 4;\r\n}" });
            ccm.Verify(root);

            // generate, then save the package as the tool's "save to file" does
            root.HardwareDefinition.CreateInstallPackage(IxtaTixPackageTypes.Configuration);
            var package = Path.Combine(ConfigurationPath.TempFolder, "LoaderVG.tar.gz");
            root.HardwareDefinition.SavePackageFile(IxtaTixPackageTypes.Configuration, package, true);

            var files = new Dictionary<string, byte[]>();
            // GetNextEntry(true) copies each entry's data so it stays readable after the reader
            // moves on. DataStream is null for entries with no data, which then map to an empty
            // array.
            using (var tar = new TarReader(new GZipStream(File.OpenRead(package), CompressionMode.Decompress)))
                for (TarEntry entry; (entry = tar.GetNextEntry(true)) != null;)
                {
                    using var data = new MemoryStream();
                    entry.DataStream?.CopyTo(data);
                    files[entry.Name] = data.ToArray();
                }
            const string config = "fs/etfs/temp/configtemp/config/config0/";
            // the CCM application writes the configuration's scripts
            var script = files[config + "BinaryData/scripts.as"];
            Assert.Contains(Script.ScriptStartTag + "Main", Encoding.UTF8.GetString(script));
            Assert.Contains("void OnKey()\r\n{\r\n  Speed = 4;\r\n}", Encoding.UTF8.GetString(script));
            var manifest = Encoding.UTF8.GetString(files["nvdata/config.manifest.json"]);
            // The manifest's line endings are normalised to CRLF so the expected two-line fragment
            // matches however it was written. The hash is the lower-case hex MD5 of the script
            // bytes taken from the package.
            Assert.Contains($"\"DestPath\": \"{config}BinaryData/scripts.as\",\r\n      \"MD5\": \"{Convert.ToHexStringLower(MD5.HashData(script))}\"", manifest.ReplaceLineEndings("\r\n"));
            Assert.True(files.ContainsKey(config + "BootLogo/0.png"));

            // the configuration (its stated size once unzipped) carries the drawn glyphs of the default font
            var bin = new MemoryStream();
            new GZipStream(new MemoryStream(files[config + "Configuration.bin"]), CompressionMode.Decompress).CopyTo(bin);
            // Configuration.size holds the uncompressed length in its first four bytes, read in
            // the machine's byte order.
            Assert.Equal(BitConverter.ToInt32(files[config + "Configuration.size"]), bin.Length);
            var a = font.CharacterMaps.Single().CharacterGlyphs.Single(g => g.CharacterValue == "A");
            using var glyph = new Bitmap(new MemoryStream(a.CharacterData));
            // Walks every pixel index i as (i % Width, i / Width) and requires at least one fully
            // opaque pixel, so the glyph is not blank.
            Assert.Contains(Enumerable.Range(0, glyph.Width * glyph.Height), i => glyph.GetPixel(i % glyph.Width, i / glyph.Width).A == 255);
            // The glyph's stored image bytes must appear verbatim somewhere in the unzipped
            // configuration.
            Assert.True(bin.ToArray().AsSpan().IndexOf(a.CharacterData) >= 0);
        }
    }
}
