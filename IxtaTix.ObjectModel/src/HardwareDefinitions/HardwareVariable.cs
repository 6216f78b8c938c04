/*
 * Describes a named hardware variable: its initial value, persistence, data type, time-out flag,
 * enumeration labels and hardware filter properties. Every other constructor chains to the
 * name-only one, which sets the defaults, and then overwrites only the values it receives.
 */
using IxtaTix.ObjectModel.Framework;
using IxtaTix.Core.ProtoConduit;
using System.Collections.Generic;

namespace IxtaTix.ObjectModel.HardwareDefinitions
{
  public class HardwareVariable
  {

    #region Constructors
    public HardwareVariable(string name)
    {
      // Defaults are DataType "raw" and an empty enumeration map; InitialValue is 0 and Persisted
      // and TimesOut are false unless a constructor sets them.
      VariableName = name;
      EnumerationValues = new Dictionary<int, string>();
      DataType = "raw";
    }

    public HardwareVariable(string name, double initialValue) : this(name) { InitialValue = initialValue; }
    public HardwareVariable(string name, bool timesOut) : this(name) { TimesOut = timesOut; }
    public HardwareVariable(string name, double initialValue, bool persisted) : this(name) {
      Persisted = persisted;
      InitialValue = initialValue;
    }

    public HardwareVariable(string name, double initialValue, bool persisted, string dataType) : this(name) {
      Persisted = persisted;
      InitialValue = initialValue;
      DataType = dataType;
    }

    public HardwareVariable(string name, double initialValue, bool persisted, string dataType, bool timeOut) : this(name) {
      Persisted = persisted;
      InitialValue = initialValue;
      DataType = dataType;
      TimesOut = timeOut;
    }
    #endregion

    #region Properties
    public string VariableName { get; private set; }

    public double InitialValue { get; private set; }

    public bool Persisted { get; private set; }

    public string DataType { get; private set; }

    public bool TimesOut { get; private set; }

    /// <summary>
    /// The setter is private but the dictionary is mutable, so callers add labels keyed by integer
    /// value.
    /// </summary>
    public Dictionary<int, string> EnumerationValues { get; private set; }
    #endregion

    public string ExcludedHardware { get; set; }
    public string IncludedHardware { get; set; }

    public bool OnlyInAllRelease { get; set; }
  }
}
