/*
 * Chooses PWM command mode (0) or position command mode (1).
 */
namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    public enum PdmMotorModelCommandMode
    {
        PwmCommandMode,
        PositionCommandMode,
    }
}
