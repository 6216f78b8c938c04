/*
 * Unit for an analog input variable: Counts (0, the default) or Volts (1).
 */
using Newtonsoft.Json;

using IxtaTix.ObjectModel;
using IxtaTix.ObjectModel.Applications;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.DeviceInformation.IODefinition
{
    public enum AnalogInputVariableUnitType
    {
        Counts,
        Volts
    }
}
