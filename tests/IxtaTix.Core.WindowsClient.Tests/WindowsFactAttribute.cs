using System;

namespace IxtaTix.Core.WindowsClient.Tests
{
    /// <summary>A fact that runs on Windows only, where WinForms and GDI+ types load.</summary>
    public sealed class WindowsFactAttribute : FactAttribute
    {
        public WindowsFactAttribute()
        {
            if (!OperatingSystem.IsWindows())
            {
                Skip = "WinForms and GDI+ types load on Windows only";
            }
        }
    }
}
