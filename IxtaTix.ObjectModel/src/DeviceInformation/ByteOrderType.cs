/*
 * Byte order, with None at 0 as the default, then little endian and big endian.
 */
namespace IxtaTix.ObjectModel.DeviceInformation
{
    public enum ByteOrderType
    {
        None,
        LittleEndian,
        BigEndian,
    }
}
