using IxtaTix.ObjectModel.Applications.ApplicationData.MediaApp.VideoRendering;

namespace IxtaTix.ObjectModel.Applications.ApplicationData.MediaApp
{
}
