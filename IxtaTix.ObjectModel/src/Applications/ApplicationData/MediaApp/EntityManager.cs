using Newtonsoft.Json;

using IxtaTix.ObjectModel;
using IxtaTix.ObjectModel.Applications.Storyboard;
using IxtaTix.ObjectModel.BusinessLogic;
using IxtaTix.ObjectModel.DeviceInformation;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Json;
using IxtaTix.ObjectModel.Framework.Storage;
using IxtaTix.ObjectModel.Framework.Storage.Compression;

namespace IxtaTix.ObjectModel.Applications.ApplicationData.MediaApp
{
}
