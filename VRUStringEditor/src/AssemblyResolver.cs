/*
 * Loads dependent assemblies from byte arrays embedded in the project resources when the runtime
 * fails to find them. Initialize hooks AssemblyResolve, and each loaded assembly is cached under
 * its requested name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using VRUStringEditor.Properties;

namespace VRUStringEditor
{
    public static class AssemblyResolver
    {
        public static void Initialize()
        {
            assemblies.Clear();
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);
        }

        private static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            Assembly asm = null;
            // The cache is checked first, so a name that was already loaded from resources is not
            // loaded a second time.
            assemblies.TryGetValue(args.Name, out asm);

            if (asm == null)
            {
                // Derives the resource key from the display name, e.g. "protobuf-net, Version=…"
                // becomes "protobuf-net" and then "protobuf_net".
                string dllName = args.Name.Contains(",") ? args.Name.Substring(0, args.Name.IndexOf(',')) : args.Name.Replace(".dll", "");
                dllName = dllName.Replace(".", "_").Replace("-","_");

                // Satellite requests such as "X.resources" map to "X_resources" and are skipped.
                if (!dllName.EndsWith("_resources"))
                {
                    byte[] bytes = (byte[])Resources.ResourceManager.GetObject(dllName);

                    if (bytes != null)
                    {
                        asm = AppDomain.CurrentDomain.Load(bytes);
                        assemblies.Add(args.Name, asm);
                    }
                }
            }

            // Null when no resource matches, so normal load failure follows.
            return asm;
        }

        static Dictionary<string, Assembly> assemblies = new Dictionary<string, Assembly>();
    }
}
