/*
 * Eight transmit power steps where a higher value means lower power: 0 is the maximum and 7 the
 * minimum.
 */
namespace IxtaTix.ObjectModel.Applications
{
    public enum M2BluetoothTxTestPowerModes
    {
        Power_0_Max,
        Power_1,
        Power_2,
        Power_3,
        Power_4,
        Power_5,
        Power_6,
        Power_7_Min,
    }
}
