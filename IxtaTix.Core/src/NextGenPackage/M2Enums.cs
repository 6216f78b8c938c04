/*
 * Three enums name hardware options (IO interface, keypad type and magnetic switch presence), each
 * using zero for the default or absent option.
 */
using ICSharpCode.SharpZipLib.Zip;
using ProtoBuf;

namespace IxtaTix.Core.NextGenPackage
{
    //IO Interface

    public enum M2IoInterface
    {
        Default = 0,
        ScallywagORV = 1
    }


    //Keypad
    public enum M2Keypad
    {
        None = 0,
        SPI = 1,
        GPIO = 2 
    }

    //Magnetic Switch

    public enum M2MagneticSwitch
    {
         None = 0,
         Exists = 1
    }
}
