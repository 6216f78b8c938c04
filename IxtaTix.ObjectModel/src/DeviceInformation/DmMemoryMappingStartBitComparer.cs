/*
 * Orders memory mapping items by ascending StartBit for the list sort, and treats any pair where
 * either side is not an item as equal.
 */
namespace IxtaTix.ObjectModel.DeviceInformation
{
  public class DmMemoryMappingStartBitComparer : System.Collections.IComparer
  {
    public int Compare(object x, object y) {
      DMMemoryMappingItem memoryMappingItem1 = x as DMMemoryMappingItem;
      DMMemoryMappingItem memoryMappingItem2 = y as DMMemoryMappingItem;
      if (memoryMappingItem1 == null || memoryMappingItem2 == null)
        return 0;
      return memoryMappingItem1.StartBit.CompareTo(memoryMappingItem2.StartBit);
    }
  }
}
