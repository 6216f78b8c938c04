/*
 * Installs a fallback for failed assembly loads that answers with an already-loaded,
 * non-collectible assembly of the same simple name, whatever version was requested.
 */
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using Ahsoka.ServiceFramework;

namespace Ahsoka.Utility
{
[ExcludeFromCodeCoverage]
   public class  AssemblyResolver
   {
      public static void Init()
      {
        AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
      }

      private static Assembly? CurrentDomain_AssemblyResolve(object? sender, ResolveEventArgs args)
      {
         //This handler is called only when the common language runtime tries to bind to the assembly and fails.
         var requestingAssemblyName = args.RequestingAssembly?.GetName();

         string assemblyName = args.Name.Substring(0, args.Name.IndexOf(","));

         foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
         {
            var name = assembly.GetName();
            if (!string.IsNullOrEmpty(name.Name) && !assembly.IsCollectible && name.Name == assemblyName)
            {
               //Match
               bool versionMath = name.Version.Major == requestingAssemblyName?.Version.Major &&
                                  name.Version.Minor == requestingAssemblyName?.Version.Minor;

               // Major and minor are compared with the requesting assembly's version, not the
               // requested one. The result only picks the log text and verbosity; the match is
               // returned either way, even when RequestingAssembly is null.
               if (versionMath)
               {
                  AhsokaLogging.LogMessage(AhsokaVerbosity.Low, "Resolved Assembly Lookup of " + args.Name + " with " +
                                            name.FullName + " ");
               }
               else
               {
                  AhsokaLogging.LogMessage(AhsokaVerbosity.High, "Could not Resolve Lookup of " + args.Name +
                                                                  " with any loaded assembly ");
               }

               return assembly;
            }
         }

         return null; //No match.
      }
   }
}
