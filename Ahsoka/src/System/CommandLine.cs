using Ahsoka.ServiceFramework;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;

namespace Ahsoka.System
{
    /// <summary>
    /// Marks a class that holds command line methods.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class CommandLinePlugin : Attribute
    {
        public CommandLinePlugin()
        {
        }
    }

    /// <summary>
    /// Marks a method as a command line command with its help text.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class CommandLineMethod : Attribute
    {
        public string HelpText { get; init; }

        public CommandLineMethod(string helpText)
        {
            HelpText = helpText;
        }
    }

    /// <summary>
    /// Pairs a command method with its attribute and the name of its plugin.
    /// </summary>
    internal class CommandInfo
    {
        public CommandLineMethod MethodAttribute { get; set; }

        public MethodInfo Method { get; set; }

        public string Plugin { get; set; }
    }
}
