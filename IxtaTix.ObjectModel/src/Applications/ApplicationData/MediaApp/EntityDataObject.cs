using IxtaTix.ObjectModel;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Storage;

namespace IxtaTix.ObjectModel.Applications.ApplicationData.MediaApp
{
}
