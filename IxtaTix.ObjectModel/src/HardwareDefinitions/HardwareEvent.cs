/*
 * Describes a named hardware event: its name, fixed at construction, the Type of its data,
 * hardware include and exclude strings, and an all-release-only flag.
 */
using System;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.HardwareDefinitions
{
  public class HardwareEvent
  {
    #region Constructors
    public HardwareEvent(string eventName)
    {
      EventName = eventName;
    }
    #endregion

    #region Properties
    public string EventName { get; private set; }

    public Type EventDataType { get; set; }

    public string ExcludedHardware { get; set; }
    public string IncludedHardware { get; set; }

    public bool OnlyInAllRelease { get; set; }

    #endregion

  }
}
