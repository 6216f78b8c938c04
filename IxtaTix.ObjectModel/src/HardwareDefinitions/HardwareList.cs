/*
 * Describes a named hardware list: its name, fixed at construction, a ListManagerType, a row
 * count, hardware include and exclude strings, and an all-release-only flag.
 */
using IxtaTix.Core.ProtoConduit;

namespace IxtaTix.ObjectModel.HardwareDefinitions
{
  public class HardwareList
  {

    #region Constructors
    public HardwareList(string listName)
    {
      ListName = listName;
    }
    #endregion

    #region Properties

    public string ListName { get; private set; }

    public ListManagerType ListType { get; set; }

    public int ListRowCount { get; set; }

    public string ExcludedHardware { get; set; }
    public string IncludedHardware { get; set; }

    public bool OnlyInAllRelease { get; set; }
    #endregion
  }
}
