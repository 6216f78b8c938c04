/*
 * Relay output port that registers only its entity class; its indicator mappings and relay panel
 * come from FunctionInputOutputBase.
 */
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;
namespace IxtaTix.ObjectModel.DeviceInformation.IODefinition
{
    public class RelayOutput : FunctionInputOutputBase
    {
        #region EntityClass
        public readonly static EntityClass RelayOutputClass = new EntityClass(nameof(RelayOutput));
        #endregion
    }
}
