/*
 * Runs one named command from the process arguments. Startup flags are handled and removed first,
 * and a banner shows the version, the process path and the remaining arguments. The first
 * remaining argument, with its leading dashes trimmed, is looked up by name among the static
 * methods marked CommandLineMethod inside types marked CommandLinePlugin in the extension
 * libraries, and the rest are passed to that method by reflection. If no method matches, PrintHelp
 * lists every command's help text grouped by plugin. GetCommands rebuilds the lookup on each call,
 * so a failed lookup scans the libraries twice.
 */
using System.Reflection;
using Ahsoka.System;
using Ahsoka.Utility;

namespace Ahsoka;

/// <summary>
/// With this attribute, GetCommands inspects this class's static methods whenever its assembly is
/// among the returned extension libraries.
/// </summary>
[CommandLinePlugin]
public static class CommandLine
{
    public static void Execute(string[] args)
    {
        var path = Environment.ProcessPath;
        // The stopwatch spans the whole run, including the invoked command and any help output.
        using (var sw = new AhsokaStopwatch("Ahsoka.Commandline.Main()"))
        {
            // Startup flags are removed before echoing and parsing, so "--Verbose --Build x" runs
            // command "Build" with arguments ["x"].
            args = HandleStartupOptions(args);
            var version = VersionUtility.GetAppVersionString();
            Console.ForegroundColor = ConsoleColor.Green;
            Console.WriteLine();
            Console.WriteLine($"Executing Ahsoka.CommandLine ({version}) from...");
            Console.ResetColor();
            Console.WriteLine($"    {path}");
            Console.WriteLine();
            Console.ForegroundColor = ConsoleColor.Green;
            Console.WriteLine("With Arguments...");
            Console.ResetColor();
            Console.Write("    ");
            if (args.Length > 0)
            {
                foreach (var arg in args)
                {
                    Console.Write(arg + " ");
                }
            }
            else
            {
                Console.WriteLine("<No Arguements Received>");
            }
            Console.WriteLine();
            Console.WriteLine();

            var command = string.Empty;
            var commandArgs = Array.Empty<string>();
            if (args.Length > 0)
            {
                // TrimStart removes every leading dash, so "--Build", "-Build" and "Build" all
                // name the same method. The lookup is case-sensitive because the dictionary uses
                // the default string comparer.
                command = args[0].TrimStart('-');
            }
            if (args.Length > 1)
            {
                // The range copies everything after the command name, in order, into a new array.
                commandArgs = args[1..];
            }
            // An empty command never matches a method name, so running with no arguments always
            // ends in help.
            var executed = ExecuteCommand(command, commandArgs);
            if (!executed)
            {
                PrintHelp();
            }
        }
    }

    /// <summary>
    /// Only the first exact, case-sensitive occurrence of each flag is removed, so a repeated flag
    /// stays in the array and is then parsed as a command or argument. The debugger wait runs
    /// before verbosity is set.
    /// </summary>
    private static string[] HandleStartupOptions(string[] args)
    {
        var result = new List<string>(args);
        if (result.Count > 0)
        {
            int noWaitIndex = result.IndexOf("--WaitForDebugger");
            if (noWaitIndex >= 0)
            {
                Ahsoka.Utility.DebugUtility.WaitForDebugger();
                result.RemoveAt(noWaitIndex);
            }

            // Turn on Verbose logging.
            int verboseIndex = result.IndexOf("--Verbose");
            if (verboseIndex >= 0)
            {
                // Both verbosity flags are combined, so low-level and performance messages are
                // turned on together.
                ServiceFramework.AhsokaLogging.LoggingVerbosity = ServiceFramework.AhsokaVerbosity.Low | ServiceFramework.AhsokaVerbosity.Performance;
                result.RemoveAt(verboseIndex);
            }
        }
        return result.ToArray();
    }

    /// <summary>
    /// Maps the argument strings onto the target method's parameters. If the first parameter is
    /// string[], the whole array goes into it and any other parameters get null. Otherwise the
    /// strings are copied one per parameter: missing ones become null, and more strings than
    /// parameters make CopyTo throw ArgumentException.
    /// </summary>
    private static bool ExecuteCommand(string command, string[] commandArgs)
    {
        var commands = GetCommands();
        if (commands.TryGetValue(command, out CommandInfo value))
        {
            var parameters = value.Method.GetParameters();
            var invokeArgs = new object[parameters.Length];
            //All Args
            if (
                parameters.Length > 0 &&
                parameters[0].ParameterType == typeof(string[]))
            {
                invokeArgs[0] = commandArgs;
            }
            else
            {
                commandArgs.CopyTo(invokeArgs, 0);
            }
            // The target is null because only static methods are registered. Exceptions from the
            // command arrive wrapped in TargetInvocationException.
            value.Method.Invoke(null, invokeArgs);
        }
        // value is null only when TryGetValue failed, so false here means "unknown command" and
        // leads to help.
        return (value != null);
    }

    /// <summary>
    /// Keys are bare method names, so two plugin methods with the same name make Add throw
    /// ArgumentException. Libraries whose weak reference no longer has a target are skipped.
    /// </summary>
    private static Dictionary<string, CommandInfo> GetCommands()
    {
        var commands = new Dictionary<string, CommandInfo>();
        var extensionLibs = Extensions.GetExtensionLibraries(true);
        foreach (var weakRef in extensionLibs)
        {
            if (weakRef.TryGetTarget(out Assembly extLib))
            {
                foreach (var type in extLib.DefinedTypes)
                {
                    var plugin = type.GetCustomAttribute<CommandLinePlugin>();
                    if (plugin != null)
                    {
                        // Non-public methods are included, so a private static method with the
                        // attribute is also a command.
                        foreach (var method in type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static))
                        {
                            var methodAttribute = method.GetCustomAttribute<CommandLineMethod>();
                            if (methodAttribute != null)
                            {
                                // The label "TypeName (AssemblyName)" is what PrintHelp compares
                                // to group commands under one heading.
                                commands.Add(method.Name, new CommandInfo()
                                {
                                    MethodAttribute = methodAttribute,
                                    Method = method,
                                    Plugin = $"{type.Name} ({extLib.GetName().Name})"
                                });
                            }
                        }
                    }
                }
            }
        }
        return commands;
    }

    /// <summary>
    /// A heading is printed each time the plugin label differs from the previous entry's label.
    /// Grouping works because GetCommands adds all commands of one type one after another.
    /// </summary>
    private static void PrintHelp()
    {
        Console.ForegroundColor = ConsoleColor.Green;
        Console.WriteLine("Usage: Ahsoka.CommandLine --COMMAND [<ARGS>]");
        Console.ResetColor();
        // The label always contains " (", so it never equals the empty start value, and the first
        // command always gets a heading.
        string plugin = "";
        foreach (var command in GetCommands().Values)
        {
            if (plugin != command.Plugin)
            {
                Console.ForegroundColor = ConsoleColor.Blue;
                Console.WriteLine();
                Console.WriteLine("Available in " + command.Plugin);
                plugin = command.Plugin;
                Console.ResetColor();
            }
            Console.WriteLine();
            Console.WriteLine(command.MethodAttribute.HelpText);
        }
    }
}
