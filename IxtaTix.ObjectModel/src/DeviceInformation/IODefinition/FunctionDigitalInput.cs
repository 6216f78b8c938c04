/*
 * Digital function input that adds only its own entity class, taking its three indicator mappings
 * and relay panel from FunctionInputOutputBase.
 */
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.DeviceInformation.IODefinition
{
    public class FunctionDigitalInput : FunctionInputOutputBase
    {
        #region EntityClass
        public readonly static EntityClass FunctionDigitalInputClass = new EntityClass(nameof(FunctionDigitalInput));
        #endregion
    }
}
