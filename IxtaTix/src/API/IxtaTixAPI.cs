/*
 * Extends the core API's service startup so assembly resolution is set up and hardware definitions
 * are loaded first.
 */
using IxtaTix.ObjectModel;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ThirdParty;

namespace IxtaTix.API
{
    public class IxtaTixAPI : IxtaTixAPICore
    {
        #region service

        public override void StartUpService(IRootInvoker invoker, bool checkHardware = false)
        {
            AssemblyResolver.Initialize();
            HardwareDefinitionBase.LoadDefinitions();

            // Runs after both setup steps, passing the invoker and checkHardware (false unless
            // given) through unchanged.
            base.StartUpService(invoker, checkHardware);
        }

        #endregion service
    }
}
