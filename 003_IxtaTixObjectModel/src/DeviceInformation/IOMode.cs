using Newtonsoft.Json;

using IxtaTix.ObjectModel.Applications.ApplicationData;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Storage;

namespace IxtaTix.ObjectModel.DeviceInformation
{
}
