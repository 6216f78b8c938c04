using Newtonsoft.Json;

using IxtaTix.ObjectModel;
using IxtaTix.ObjectModel.Applications;
using IxtaTix.ObjectModel.DeviceInformation.SoftwareMetadata.Scriptables;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Storage;
using IxtaTix.ObjectModel.UnitConversion;

namespace IxtaTix.ObjectModel.DeviceInformation.IODefinition
{
    /// <summary>
    /// Counts is zero, so a default means raw counts rather than volts.
    /// </summary>
    public enum AnalogInputVariableUnitType
    {
        Counts,
        Volts
    }
}
