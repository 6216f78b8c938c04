using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Serial;
using IxtaTix.ObjectModel.UnitConversion;

namespace IxtaTix.ObjectModel.DeviceInformation
{
}
