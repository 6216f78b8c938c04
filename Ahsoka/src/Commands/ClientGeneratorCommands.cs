/*
 * Command-line entry that loads package information from the given file and passes it, with the
 * output folder, to the client code generator, which writes class definitions for a non-.NET
 * language.
 */
using Ahsoka.ServiceFramework;
using Ahsoka.System;
using Ahsoka.Installer;
using System.Diagnostics.CodeAnalysis;

namespace Ahsoka.Commands
{
    [ExcludeFromCodeCoverage]
    [CommandLinePlugin]
    internal static class ClientGeneratorCommands
    {
        [CommandLineMethod("     --GenerateClients: Generate Clients for a Non-DotNet Language\r\n            [PathToPackageInfo] File containing Package Info\r\n            [PathToOutputFolder] Folder where Class Definitions will be created")]
        static void GenerateClients(string pathToPackageInfo, string pathToOutputFolder)
        {
            var info = PackageInformation.LoadPackageInformation(pathToPackageInfo);
            ClientCodeGenerator.GenerateClients(info, pathToOutputFolder);
        }
    }
}
