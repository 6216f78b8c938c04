/*
 * Holds a single camera type, ASA, so its only defined value is 0.
 */
using IxtaTix.ObjectModel;

namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    public enum CameraType
    {
        ASA,
    }
}
