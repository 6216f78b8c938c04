/*
 * Curve values: False (0), True (1) and CurrentIOValue (2).
 */
namespace IxtaTix.ObjectModel.DeviceInformation.IODefinition
{
    public enum CurveEnumValues
    {
        False,
        True,
        CurrentIOValue
    }
}
