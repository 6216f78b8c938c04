/*
 * Numbers map icon kinds from 1, so 0 has no member and is not a defined value.
 */
namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    public enum MapIconTypes
    {
        WayPointIcon = 1,
        BuddyIcon,
        CustomPOI
    };
}
