using IxtaTix.ObjectModel.Framework.Serial;
using IxtaTix.ObjectModel.Framework.Storage;

namespace IxtaTix.ObjectModel.DeviceInformation
{
}
