/*
 * ProjectionAudioRequest numbers its audio request kinds from 1 to 6, so no member has the value
 * 0.
 */
namespace IxtaTix.ObjectModel.Applications
{
    public enum ProjectionAudioRequest : int
    {
        Ignore = 0x01, Silent = 0x02, Main = 0x03, Chime = 0x04,
        Announcement = 0x05, CriticalAnnouncement = 0x06
    }
}
