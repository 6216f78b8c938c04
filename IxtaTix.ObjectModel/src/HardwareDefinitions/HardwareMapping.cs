/*
 * A generic pairing of an item with the item it maps to.
 */
namespace IxtaTix.ObjectModel.HardwareDefinitions
{
  public class HardwareMapping<T>
  {
    public T FromItem { get; set; }
    public T ToItem { get; set; }
  }
}
