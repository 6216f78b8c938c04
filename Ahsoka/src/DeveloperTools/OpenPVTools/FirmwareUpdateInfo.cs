/*
 * Records which firmware version a platform family upgrades to, and from which versions.
 */
using System.Collections.Generic;
using Ahsoka.System;

namespace Ahsoka.DeveloperTools.OpenPVTools;

internal class FirmwareUpdateInfo
{

    public PlatformFamily PlatformFamily { get; set; }

    public string UpgradesTo { get; set; }

    public List<string> UpgradesFrom { get; set; }
}
