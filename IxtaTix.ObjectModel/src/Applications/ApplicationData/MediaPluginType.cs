/*
 * Lists media plugin kinds, with None at 0 and the others spaced in groups at 100, 200 to 201 and
 * 1000 to 1001.
 */
namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    public enum MediaPluginType { None = 0, UsbMedia = 100, LocalBTPlugin = 200, RemoteBTPlugin = 201, FireballRadioV1 = 1000, FuriousRadio = 1001 }
}
