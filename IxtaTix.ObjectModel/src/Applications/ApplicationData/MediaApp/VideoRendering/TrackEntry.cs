namespace IxtaTix.ObjectModel.Applications.ApplicationData.MediaApp.VideoRendering
{
}
