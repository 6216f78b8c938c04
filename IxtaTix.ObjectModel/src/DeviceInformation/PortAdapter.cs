using IxtaTix.ObjectModel;

namespace IxtaTix.ObjectModel.DeviceInformation
{
}
