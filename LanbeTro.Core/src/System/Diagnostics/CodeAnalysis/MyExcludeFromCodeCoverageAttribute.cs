/*
 * Declares a parameterless marker attribute in the System.Diagnostics.CodeAnalysis namespace. It
 * applies once to a class, struct, constructor, method, property or event, and is not inherited.
 */
using System;

namespace System.Diagnostics.CodeAnalysis
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Event, AllowMultiple = false, Inherited = false)]
    public sealed class MyExcludeFromCodeCoverageAttribute : Attribute
    {
        public MyExcludeFromCodeCoverageAttribute()
        {
        }
    }
}
