using Ahsoka.System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace Ahsoka.Installer
{
    public static class PlatformExtensions
    {
        /// <summary>
        /// Gets the file extension for the specified package type
        /// </summary>
        /// <param name="packageType">The packageType to use</param>
        /// <param name="includeSeparator">fully qualified file extension if true</param>
        /// <returns></returns>
        public static string GetFileExtension(this PackageType packageType, bool includeSeparator = true)
        {
            // Example: opvEncrypted gives ".opv" by default and "opv" when includeSeparator is
            // false.
            StringBuilder builder = new StringBuilder();
            if (includeSeparator)
                builder.Append('.');

            // Only opvEncrypted has an extension. Any other type returns an empty string, with no
            // lone separator even when includeSeparator is true.
            if (packageType == PackageType.opvEncrypted)
            {
                builder.Append("opv");
            }
            else
                return string.Empty;

            return builder.ToString();
        }

        /// <summary>
        /// Gets the OS pair for a specific platform to use `dll` vs `so` properly
        /// </summary>
        /// <param name="family"></param>
        /// <returns></returns>
        public static string GetRuntimeId(this PlatformFamily family)
        {
            // Any family not listed falls back to "any" instead of throwing.
            return family switch
            {
                PlatformFamily.Windows64 => "win",
                PlatformFamily.MacosArm64 => "macOS",
                PlatformFamily.OpenViewLinux => "linux",
                _ => "any",
            };
        }

    }
}
