using Newtonsoft.Json;

using IxtaTix.ObjectModel.Applications.ApplicationData;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.DeviceInformation
{
}
