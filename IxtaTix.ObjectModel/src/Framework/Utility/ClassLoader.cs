using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace IxtaTix.ObjectModel.Framework.Utility
{
    /// <summary>
    /// Finds the classes of the object model: the object model assembly and every loaded assembly
    /// that references it (hardware definitions, clients), so classes declared there are found
    /// too.
    /// </summary>
    public static class ClassLoader
    {
        private static IEnumerable<Assembly> GetModelAssemblies()
        {
            Assembly model = typeof(ClassLoader).Assembly;
            string modelName = model.GetName().Name;

            yield return model;
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly == model || assembly.IsDynamic)
                    continue;

                if (assembly.GetReferencedAssemblies().Any(name => name.Name == modelName))
                    yield return assembly;
            }
        }

        /// <summary>
        /// Every class, abstract ones included, that derives from the given type.
        /// </summary>
        public static Type[] GetSubclasses(Type type)
        {
            var list = new List<Type>();
            foreach (Assembly assembly in GetModelAssemblies())
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException ex)
                {
                    // The types that did load are still usable.
                    types = ex.Types.Where(t => t != null).ToArray();
                }

                list.AddRange(types.Where(t => t.IsSubclassOf(type)));
            }

            return list.ToArray();
        }

        public static object CreateType(Type type, params object[] args)
        {
            return Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.CreateInstance, null, args, null);
        }
    }
}
