
namespace IxtaTix.ObjectModel.DeviceInformation
{
}
