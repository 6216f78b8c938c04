using Ahsoka.System.Hardware;

namespace Ahsoka.System;

/// <summary>
/// A Specialized Factory.  Takes in a PlatformFamily and returns the appropriate IRemoteTargetTool.
/// </summary>
public class RemoteTargetToolFactory
{
    internal const string HardwareModelPrefix = "HardwareModel:";
    internal const string HardwareIdPrefix = "HardwareSerialNumber:";
    
    /// <summary>
    /// Every call returns a new instance.
    /// </summary>
    public static IRemoteTargetTool GetToolsForPlatform(PlatformFamily platformFamily)
    {
        if (platformFamily == PlatformFamily.Windows64)
           return new WindowsTargetTools();
        else if (platformFamily == PlatformFamily.OpenViewLinuxPro)
            return new OpenViewProRemoteTargetTool();
        // Every family other than Windows64 and OpenViewLinuxPro falls back to this tool.
        return new OpenViewRemoteTargetTool();
    }
}
