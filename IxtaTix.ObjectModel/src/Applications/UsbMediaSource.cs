/*
 * Lists two USB media source kinds, numbered 0 and 1 explicitly.
 */
namespace IxtaTix.ObjectModel.Applications
{
    public enum UsbMediaSource
    {
        UsbStick = 0,
        MediaDevice = 1,
    }
}
