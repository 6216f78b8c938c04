namespace IxtaTix.ObjectModel.Applications.ApplicationData.MediaApp
{
}
