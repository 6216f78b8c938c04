/*
 * Holds the build's source-control commit identifier as a compile-time constant.
 */
using System;

namespace IxtaTix.Core
{
    internal class Commit
    {
        public const String Id = "e12d7e7";
    }    
}
