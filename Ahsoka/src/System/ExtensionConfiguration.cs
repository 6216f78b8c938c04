/*
 * Holds the settings read from one extension's ".extensioninfo.json" file, which
 * Extensions.LoadExtensions deserializes, and the path of that file, which is assigned after
 * reading. Other code uses that path to find the extension's lib and ux folders. The library file
 * names are derived from the package names, and AvailableVersion is kept out of JSON.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using ProtoBuf;

namespace Ahsoka.System
{
    internal class ExtensionConfiguration
    {
        internal string FilePath { get; set; }

        public string ExtensionName { get; set; }

        public bool HasCommands { get; set; }

        public bool HasUx { get; set; }

        public bool HasSdkGenerator { get; set; }

        public bool HasInstallerSlot { get; set; }

        public string PackageName { get; set; }

        public List<ServiceConfiguration> ServiceConfigurations { get; set; }

        public string UxPackageName { get; set; }

        public string UxViewModelName { get; set; }

        public string SdkGeneratorName { get; set; }

        /// <summary>
        /// Derived from PackageName by appending ".dll", so "Foo.Bar" gives "Foo.Bar.dll";
        /// GetCommands strips the extension again and compares the result with loaded assembly
        /// names.
        /// </summary>
        public string LibraryFilename
        {
            get
            {
                return $"{PackageName}.dll";
            }
        }

        public string UXLibraryFilename
        {
            get
            {
                return $"{UxPackageName}.dll";
            }
        }

        public string MinVersion { get; set; }

        public string MaxVersion { get; set; }

        public bool RequireExactVersion { get; set; }

        public string InstalledVersion { get; set; }

        /// <summary>
        /// Excluded from JSON, so it is never read from or written to the extensioninfo file and
        /// only holds what code assigns at runtime.
        /// </summary>
        [JsonIgnore]
        public string AvailableVersion { get; set; }
    }
}
