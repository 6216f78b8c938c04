/*
 * Verbosity flags; Developer is 0, so HasFlag(Developer) is true for every value.
 */
using System;

namespace Ahsoka.ServiceFramework
{
    [Flags]
    public enum AhsokaVerbosity
    {
        Developer = 0x0,
        Low = 0x1,
        Medium = 0x2,
        High = 0x4,
        Performance = 0x8
    }
}
