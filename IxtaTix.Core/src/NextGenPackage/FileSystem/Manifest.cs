using System.Collections.Generic;

namespace IxtaTix.Core.NextGenPackage.FileSystem
{
    /// <summary>
    /// The list of files a firmware file-system package installs (written as JSON to
    /// nvdata/filesystem.manifest.json): each destination path with the MD5 of its content.
    /// </summary>
    public class Manifest
    {
        public List<ManifestFile> Files { get; set; } = new List<ManifestFile>();
    }

    public class ManifestFile
    {
        public string DestPath { get; set; }

        /// <summary>Lowercase hex MD5 of the file's bytes.</summary>
        public string MD5 { get; set; }
    }
}
