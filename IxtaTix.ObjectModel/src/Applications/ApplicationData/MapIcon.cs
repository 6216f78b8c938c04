using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Applications.Maps;
using IxtaTix.ObjectModel.Framework.Storage;
using IxtaTix.ObjectModel.DeviceInformation;
using IxtaTix.ObjectModel.Protobuf;
using IxtaTix.ObjectModel.Game;
using IxtaTix.ObjectModel.LocationTarget;

namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
}
