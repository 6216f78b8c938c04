/*
 * Holds the lists of events and parameters that a system exposes, and gives each entry a numeric
 * id. The id comes from a hash of the system, object and entry names. AssignKeys on either list
 * fills in only the ids that are still zero. When a computed id is already taken within that same
 * list, it is increased by one until it is free.
 */
namespace Ahsoka.ServiceFramework
{
  public class SystemEventData : List<EventData>
  {
    public string SystemName { get; set; } = string.Empty;

    /// <summary>
    /// Passing a service name renames the system before any ids are computed, so the new name feeds
    /// every id assigned in this call.
    /// </summary>
    public void AssignKeys(string? service = null)
    {
      if (service != null)
        SystemName = service;

      // Entries are handled in list order, so a later duplicate is the one that shifts: two
      // entries with the same object and name get hash h and h+1. Entries not yet assigned still
      // hold 0, so a hash of exactly 0 is always bumped to at least 1.
      foreach (var entry in this)
        if (entry.SystemUniqueID == 0)
        {
          uint guid = EventData.GenerateUniqueID(SystemName, entry.ObjectName, entry.Name);
          while (this.Any(x => x.SystemUniqueID == guid))
            guid++;

          entry.SystemUniqueID = guid;
        }
    }
  }

  public class EventData
  {
    public UInt32 SystemUniqueID { get; set; }
    public string ObjectName { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }


    /// <summary>
    /// The hashed text is system_object_name, for example Engine_Sensor_Speed. The hash is narrowed
    /// to UInt32 and is not unique by itself, which is why AssignKeys probes for a free value.
    /// </summary>
    public static UInt32 GenerateUniqueID(string systemName, string objectName, string name)
    {
      long combinedId = Utility.HashCode32.GetHashCode32($"{systemName}_{objectName}_{name}");
      return (UInt32)combinedId;
    }
  }

  public class SystemParameterData : List<ParameterData>
  {
    public string SystemName { get; set; } = string.Empty;

    /// <summary>
    /// Uses the same scheme as the event list. Each list is checked only against itself, so an
    /// event and a parameter with equal names can end up with the same id.
    /// </summary>
    public void AssignKeys(string? service = null)
    {
      if (service != null)
        SystemName = service;

      foreach (var entry in this)
        if (entry.SystemUniqueID == 0)
        {
          uint guid = ParameterData.GenerateUniqueID(SystemName, entry.ObjectName, entry.Name);
          while (this.Any(x => x.SystemUniqueID == guid))
            guid++;

          entry.SystemUniqueID = guid;
        }
    }
  }

  public class ParameterData
  {
    public UInt32 SystemUniqueID { get; set; }
    public string ObjectName { get; set; }
    public string Name { get; set; }
    public double MinimumValue { get; set; }
    public double MaximumValue { get; set; }
    public object DefaultValue { get; set; }
    public ParameterValueTypes ValueType { get; set; }
    public Dictionary<int, string> Enumerations { get; set; }

    /// <summary>
    /// Each integer width maps to its signedness. Any type not listed here, such as an enum or a
    /// nullable type, is reported as String.
    /// </summary>
    public static ParameterValueTypes GetValueType(Type propertyType)
    {
      if (propertyType == typeof(Int32) || propertyType == typeof(Int64) || propertyType == typeof(Int16) || propertyType == typeof(SByte))
        return ParameterValueTypes.SignedInteger;

      if (propertyType == typeof(UInt32) || propertyType == typeof(UInt64) || propertyType == typeof(UInt16) || propertyType == typeof(Byte))
        return ParameterValueTypes.UnsignedInteger;

      if (propertyType == typeof(float))
        return ParameterValueTypes.Float;

      if (propertyType == typeof(double))
        return ParameterValueTypes.Double;

      if (propertyType == typeof(string))
        return ParameterValueTypes.String;

      if (propertyType == typeof(bool))
        return ParameterValueTypes.Boolean;

      return ParameterValueTypes.String;
    }

    public static UInt32 GenerateUniqueID(string systemName, string objectName, string name)
    {
      long combinedId = Utility.HashCode32.GetHashCode32($"{systemName}_{objectName}_{name}");
      return (UInt32)combinedId;
    }
  }
}
