/*
 * Four CCP data resource codes, each a distinct single bit: 0x04, 0x01, 0x80 and 0x40.
 */
namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter.CANManager
{
    public enum CCPDataResources
    {
        CCPDataResourcesDefault		= 0x04,
        CCPDataResourcesLoadConfig	= 0x01,
        CCPDataResourcesLoadRoot	= 0x80,
        CCPDataResourcesLoadProgram	= 0x40,
    }
}
