/*
 * Maps a platform family to a fixed set of firmware requirements: a version filter prefix, a
 * minimum version string and a required code name. Each call builds a new instance, and the
 * private setters leave this factory as the only place that sets the values.
 */
using Ahsoka.System;

namespace Ahsoka;

public class FirmwarePreRequisites
{
    public string MinVersion { get; private set; }
    public string FirmwareFilter { get; private set; }
    public string RequiredCodeName { get; private set; }

    public static FirmwarePreRequisites GetBSPInfo(PlatformFamily family)
    {
        // Any family other than the two named arms falls to the default case.
        return family switch
        {
            PlatformFamily.OpenViewLinux => new FirmwarePreRequisites()
            {
                FirmwareFilter = "2.",
                MinVersion = "2.2023-12-05T125138.kirkstone.43cacf3",
                RequiredCodeName = "kirkstone"
            },
            PlatformFamily.OpenViewLinuxPro => new FirmwarePreRequisites()
            {
                FirmwareFilter = "2.",
                MinVersion = "2099-0.0",
                RequiredCodeName = "unknown"
            },
            _ => new FirmwarePreRequisites()
            {
                FirmwareFilter = "2.",
                MinVersion = "2099-12-31",
                RequiredCodeName = "OpenViewSTest"
            }
        };
    }
}
