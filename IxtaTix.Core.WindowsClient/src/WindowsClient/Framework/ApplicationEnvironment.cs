using System;
using System.Diagnostics;

namespace IxtaTix.WindowsClient.Framework
{
    /// <summary>
    /// StaticClass that can provice useful information about the applicaiton
    /// Examples:
    ///     Is Application in Design Mode
    /// </summary>
    /// <seealso cref="IsDesignMode"/>
    public static class ApplicationEnvironment
    {
        /// <summary>
        /// True when the current process name contains "devenv", which is how the designer host is
        /// detected; the comparison is case-sensitive.
        /// </summary>
        public static bool IsDesignMode => Process.GetCurrentProcess().ProcessName.IndexOf("devenv") != -1;
    }
}
