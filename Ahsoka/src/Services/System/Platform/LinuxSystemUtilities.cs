/*
 * Reboots the device by echoing and then running /sbin/reboot; the command's output and error text
 * are discarded.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Ahsoka.ServiceFramework;

namespace Ahsoka.Services.System.Platform;

[ExcludeFromCodeCoverage]
class LinuxSystemUtilities
{
    internal static void Reboot()
    {
        Console.WriteLine("/sbin/reboot");
        Utility.ProcessUtility.RunProcess("/sbin/reboot", null, null, out var rebootOutput, out var rebootError);

    }
}
