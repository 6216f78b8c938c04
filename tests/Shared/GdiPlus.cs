using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.Loader;

namespace IxtaTix.Tests
{
    /// <summary>
    /// Before the tests run: System.Drawing.Common is loaded from gdiplus/ (its Unix build over libgdiplus), with Unix
    /// support switched on (see tests/Directory.Build.targets).
    /// </summary>
    static class GdiPlus
    {
        [ModuleInitializer]
        internal static void Use()
        {
            AppContext.SetSwitch("System.Drawing.EnableUnixSupport", true);
            AssemblyLoadContext.Default.Resolving += (context, name) => name.Name == "System.Drawing.Common"
                ? context.LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, "gdiplus", "System.Drawing.Common.dll"))
                : null;
        }
    }
}
