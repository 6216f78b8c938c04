/*
 * Declares the hardware application described as "IMU Application". It registers one action for
 * zeroing the accelerometer and ten IMU variables, all with initial values. There is no Initialize
 * override, so the application data entity is handled only by the base class.
 */
using IxtaTix.ObjectModel.HardwareDefinitions;

namespace IxtaTix.ObjectModel.Applications
{
    internal class IMUApplication : HardwareApplication
    {
        public IMUApplication():base(ApplicationTypes.IMU, "IMU Application")
        {
            // Its data type is EMPTY_TYPE, and the help text is the description shown with the
            // action.
            Actions.Add(new HardwareAction("ZeroAccelerometer", EMPTY_TYPE, "")
            {
                ActionDataHelpText = "Set the current Accelerometer Pitch and Roll values to represent 0 (calibrates the X/Y/Z axes)"
            });

            // The smoothing factor is the only variable here given a non-integer value.
            Variables.Add("XlSmoothingFactor", new HardwareVariable("IMU.XlSmoothingFactor", 0.05));
            Variables.Add("XlCalibrationX", new HardwareVariable("IMU.XlCalibrationX", 0));
            Variables.Add("XlCalibrationY", new HardwareVariable("IMU.XlCalibrationY", 0));
            Variables.Add("XlCalibrationZ", new HardwareVariable("IMU.XlCalibrationZ", 0));
            Variables.Add("XlPitch", new HardwareVariable("IMU.XlPitch", 0));
            Variables.Add("XlRoll", new HardwareVariable("IMU.XlRoll", 0));
            Variables.Add("XlOctant", new HardwareVariable("IMU.XlOctant", 0));
            // The pitch, roll and yaw axis variables receive 1, 2 and 3 rather than 0.
            Variables.Add("XlCalibrationPitchAxis", new HardwareVariable("IMU.XlCalibrationPitchAxis", 1));
            Variables.Add("XlCalibrationRollAxis", new HardwareVariable("IMU.XlCalibrationRollAxis", 2));
            Variables.Add("XlCalibrationYawAxis", new HardwareVariable("IMU.XlCalibrationYawAxis", 3));
        }
    }
}
