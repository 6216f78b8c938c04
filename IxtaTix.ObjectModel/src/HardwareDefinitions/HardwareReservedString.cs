/*
 * Describes a named reserved string with a length, an optional default value and hardware filter
 * properties.
 */
using System;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.HardwareDefinitions
{
  public class HardwareReservedString
  {
    #region Constructors
    public HardwareReservedString(string name) {
      Name = name;
      // Without a given length, the 36-character minimum is used.
      StringLength = minStringLength;
    }

    public HardwareReservedString(string name, int length) {
      Name = name;
      // An explicit length is taken as given, even if it is below the minimum.
      StringLength = length;
    }

    public HardwareReservedString(string name, string defaultValue) {
      Name = name;
      DefaultValue = defaultValue;
      // The length grows to fit the default: "abc" gives 36 and a 40-character default gives 40; a
      // null default throws.
      StringLength = Math.Max(minStringLength, defaultValue.Length);
    }
    #endregion
    #region Members
    /// <summary>
    /// Field initializers run before constructor bodies, so this value is already set when the
    /// constructors read it.
    /// </summary>
    private int minStringLength = 36;

    #endregion

    #region Properties
    public string Name { get; private set; }
    public int StringLength { get; private set; }
    public string ExcludedHardware { get; set; }
    public string IncludedHardware { get; set; }
    public bool OnlyInAllRelease { get; set; }
    public bool Optional { get; set; }
    public string DefaultValue { get; set; }
    #endregion
  }
}
