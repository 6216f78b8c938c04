using IxtaTix.ThirdParty.Properties;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace IxtaTix.ThirdParty
{
    /// <summary>
    /// Automatically resolve assemblies from embedded resource
    /// </summary>
    public static class AssemblyResolver
    {
        /// <summary>
        /// Initialize the <see cref="AssemblyResolver"/> class
        /// </summary>
        public static void Initialize()
        {
            assemblies.Clear();
            AppDomain.CurrentDomain.AssemblyResolve +=
                new ResolveEventHandler(CurrentDomain_AssemblyResolve);
        }

        /// <summary>
        /// Event handler for resolving assemblies
        /// </summary>
        private static Assembly CurrentDomain_AssemblyResolve(object sender,
            ResolveEventArgs args)
        {
            // The cache check and Add must run as one step, or two threads resolving one name
            // could both reach Add, which throws on the duplicate key.
            lock (syncRoot)
            {
                Assembly assembly = null;

                // has the assembly already been loaded?
                assemblies.TryGetValue(args.Name, out assembly);
                if (assembly != null)
                    return assembly;

                // parse the assembly name
                string name = (args.Name.Contains(",")) ?
                    args.Name.Substring(0, args.Name.IndexOf(',')) :
                    args.Name.Replace(".dll", "");
                // Turns the requested name into a resource key, e.g.
                // "MindFusion.Diagramming.WinForms, Version=..." becomes
                // "MindFusion_Diagramming_WinForms".
                name = name.Replace(".", "_").Replace("-", "_");

                // Satellite requests such as "QWhale.Editor.resources" have no embedded copy, so
                // they are reported as unresolved.
                if (name.EndsWith("_resources"))
                    return null;

                // try to load from resources
                byte[] buffer = (byte[])Resources.ResourceManager.GetObject(name);
                if (buffer != null)
                {
                    assembly = AppDomain.CurrentDomain.Load(buffer);
                    // Keyed by the full requested name, so a request with other version details
                    // misses the cache.
                    assemblies.Add(args.Name, assembly);
                }
                return assembly;
            }
        }

        /// <summary>
        /// A lock
        /// </summary>
        private static object syncRoot = new object();

        /// <summary>
        /// Cached assemblies
        /// </summary>
        private static Dictionary<string, Assembly> assemblies =
            new Dictionary<string, Assembly>();
    }
}
