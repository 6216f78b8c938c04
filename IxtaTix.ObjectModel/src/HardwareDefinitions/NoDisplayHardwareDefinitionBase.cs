/*
 * Base for hardware models without a screen: the constructor sets ScreenCapabilities to None and
 * registers six applications, and full installs are always permitted.
 */
using IxtaTix.ObjectModel.Applications;
using System;

namespace IxtaTix.ObjectModel.HardwareDefinitions
{
    /// <summary>
    /// Base class for no-display models
    /// </summary>
    public abstract class NoDisplayHardwareDefinitionBase : HardwareDefinitionBase
    {
        #region Methods

        public override Boolean CanFullInstall()
        {
            return true;
        }

        #endregion Methods

        #region Constructors

        /// <summary>
        /// The base constructor runs first, and the six applications are then appended to
        /// Applications in the order listed.
        /// </summary>
        protected NoDisplayHardwareDefinitionBase() : base()
        {
            ScreenCapabilities = ScreenCapabilities.None;
            Applications.Add(new ModbusApplication());
            Applications.Add(new CCMApplication());
            Applications.Add(new HttpConnApplication());
            Applications.Add(new NVMgrApplication());
            Applications.Add(new LoggerApplication());
            Applications.Add(new CANProMgrApplication());
        }

        #endregion Constructors
    }
}
