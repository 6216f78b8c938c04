using System.Reflection;

namespace Ahsoka.Utility;

/// <summary>
/// load classes that extend subclasses
/// </summary>
public static class ClassLoader
{
  private readonly static List<WeakReference<Assembly>> assemblies;
  private readonly static object syncRoot;
  static ClassLoader()
  {
    assemblies = new List<WeakReference<Assembly>>();
    syncRoot = new object();
    lock (syncRoot)
    {
      var items = AppDomain.CurrentDomain.GetAssemblies().Where(x => x.FullName.StartsWith("Ahsoka.") || x == typeof(ClassLoader).Assembly);
      foreach (var item in items)
      {
        assemblies.Add(new WeakReference<Assembly>(item));
      }

      var entryAssembly = Assembly.GetEntryAssembly();
      if (!items.Contains(entryAssembly))
      {
        assemblies.Add(new WeakReference<Assembly>(entryAssembly));
      }

    }
  }

  public static void AddAssembly(Assembly assembly)
  {
    lock (syncRoot)
      assemblies.Add(new WeakReference<Assembly>(assembly));
  }

  public static void RemoveAssembly(Assembly assembly)
  {
    lock (syncRoot)
    {
      foreach (var weakref in assemblies.ToArray())
      {
        if (weakref.TryGetTarget(out var refassembly))
        {
          if (refassembly == assembly)
          {
            assemblies.Remove(weakref);
          }
        }
      }
    }
  }

  internal static IReadOnlyList<WeakReference<Assembly>> GetSystemAssemblies()
  {
    lock (syncRoot)
    {
      return assemblies.ToArray();
    }
  }

  internal static Type[] GetSubclasses(Type item)
  {
    // Collect the list of types.
    var list = new List<Type>();
    foreach (var weakref in GetSystemAssemblies())
    {
      try
      {
        if (weakref.TryGetTarget(out var assembly))
        {
          foreach (Type type in assembly.GetTypes())
          {
            if (type.IsSubclassOf(item))
            {
              list.Add(type);
            }
          }
        }
      }
      catch (ReflectionTypeLoadException ex)
      {
        // The assembly could not be loaded for some reason.
        // Of course, this means no types were able to be
        // loaded.  Let's be sure not to throw so that we 
        // can allow for the other files we can try.
      }
    }

    // Return the array.
    return list.ToArray();
  }

  internal static Type[] GetItemsWithInterface(Type item)
  {
    // Collect the list of types.
    var list = new List<Type>();
    if (item != null)
    {
      foreach (var weakref in GetSystemAssemblies())
      {
        try
        {
          if (weakref.TryGetTarget(out var assembly))
          {
            foreach (var type in assembly.GetTypes())
            {
              if (item.IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface)
              {
                list.Add(type);
              }
            }
          }
        }
        catch (ReflectionTypeLoadException ex)
        {
          // The assembly could not be loaded for some reason.
          // Of course, this means no types were able to be
          // loaded.  Let's be sure not to throw so that we 
          // can allow for the other files we can try.
        }
      }

      // Return the array.
    }
    return list.ToArray();
  }

  public static Dictionary<T, Type> GetItemsWithAttribute<T>() where T : Attribute
  {
    // Collect the list of types.
    var list = new Dictionary<T, Type>();
    foreach (var weakref in GetSystemAssemblies())
    {
      try
      {
        if (weakref.TryGetTarget(out var assembly))
        {
          foreach (var type in assembly.GetTypes())
          {
            var attr = type.GetCustomAttribute<T>();
            if (attr != null && !type.IsAbstract && !type.IsInterface)
            {
              list[attr] = type;
            }
          }
        }
      }
      catch (ReflectionTypeLoadException ex)
      {
        // The assembly could not be loaded for some reason.
        // Of course, this means no types were able to be
        // loaded.  Let's be sure not to throw so that we 
        // can allow for the other files we can try.
      }
    }

    // Return the array.
    return list;
  }

  internal static object? CreateType(Type curRuleType, params object[] args)
  {
    return Activator.CreateInstance(curRuleType, args);
  }

  /// <summary>
  /// Provides lazy instantiation of a read-only field.
  /// </summary>
  /// <typeparam name="T">The type of field.</typeparam>
  /// <param name="parent">The container of the field, example this, where fieldVar is fieldValue.</param>
  /// <param name="fieldValue">The reference to the field to lazy load into.</param>
  /// <returns>The reference to the newly instantiated field.</returns>
  /// <exception cref="ArgumentNullException">parent</exception>
  public static T LazyLoad<T>(this object parent, ref T fieldValue) where T : class, new()
  {
    lock (parent)
    {
      if (fieldValue == null)
      {
        fieldValue = new T();
      }
    }
    return fieldValue;
  }
}
