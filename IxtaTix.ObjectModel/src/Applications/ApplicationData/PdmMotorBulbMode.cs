/*
 * Selects bulb mode (0, the default) or motor mode (1).
 */
namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    public enum PdmMotorBulbMode
    {
        BulbMode,
        MotorMode,
    }
}
