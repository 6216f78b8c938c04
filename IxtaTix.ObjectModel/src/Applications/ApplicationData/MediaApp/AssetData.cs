using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Storage;
using IxtaTix.ObjectModel.Framework.Json;
using IxtaTix.ObjectModel.Framework.Renderer;

namespace IxtaTix.ObjectModel.Applications.ApplicationData.MediaApp
{
}
