/*
 * Four CCP data action codes with explicit values 1, 5, 3 and 9, declared out of numeric order.
 */
namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter.CANManager
{
    public enum CCPDataActions
    {
        CCPDataActionDefault	= 0x01,
        CCPDataActionLoadApp	= 0x05,
        CCPDataActionLoadConfig	= 0x03,
        CCPActionLoadBootLoader	= 0x09,
    }
}
