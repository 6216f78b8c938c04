/*
 * Three communication standards, with RS485 first at 0 and ModbusTCP last at 2.
 */
namespace IxtaTix.ObjectModel.DeviceInformation
{
    public enum CommunicationStandard
    {
        RS485,
        RS232,
        ModbusTCP,
    }
}
