using System.Collections.Generic;

namespace IxtaTix.ObjectModel.HardwareDefinitions
{
    /// <summary>
    /// config.manifest.json of a configuration tar: every file with its destination path on the
    /// device and the lowercase hex MD5 of its contents.
    /// </summary>
    public class Manifest
    {
        public List<ManifestFile> Files { get; set; } = new List<ManifestFile>();
    }

    public class ManifestFile
    {
        public string DestPath { get; set; }
        public string MD5 { get; set; }
    }

    /// <summary>
    /// Screen orientations as ScreenApplicationInformation.Orientation stores them, in degrees.
    /// </summary>
    public static class Orientations
    {
        public const int Normal = 0;
        public const int Normal_90 = 90;
        public const int Inverted_180 = 180;
        public const int Inverted_Normal_270 = 270;
    }
}
