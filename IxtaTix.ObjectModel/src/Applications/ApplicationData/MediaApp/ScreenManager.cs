using Newtonsoft.Json;

using IxtaTix.ObjectModel;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Protocol;
using IxtaTix.ObjectModel.Framework.Storage;
using IxtaTix.ObjectModel.Framework.Storage.Compression;
using IxtaTix.ObjectModel.Framework.Renderer;

namespace IxtaTix.ObjectModel.Applications.ApplicationData.MediaApp
{
}
