/*
 * Declares the internal controller application. It registers one debug variable and one thermal
 * shutdown warning event, marks itself OnlyInAllInstallation, and names its panel type. Initialize
 * follows the same pattern as HttpConnApplication: an empty data entity is replaced, here with
 * InternalControllerData, before base initialization.
 */
using System;
using System.Collections.Generic;
using IxtaTix.ObjectModel.Applications.ApplicationData;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.Applications
{
    internal class InternalControllerApplication : HardwareApplication
    {
        /// <summary>
        /// The panel type is resolved by name on each read and is null if the assembly cannot be
        /// found.
        /// </summary>
        public override List<Type> UserInterfaceTypes => new List<Type> { Type.GetType("IxtaTix.WindowsClient.Applications.ApplicationPanels.InternalControllerPanel, IxtaTix.WindowsClient") };

        public InternalControllerApplication(): base(ApplicationTypes.InternalController, "Internal Controller Application")
        {
            OnlyInAllInstallation = true;
            Variables.Add("InternalController.Debug", new HardwareVariable("InternalController.Debug"));
            Events.Add("InternalController.ThermalShutdownWarning", new HardwareEvent("InternalController.ThermalShutdownWarning"));
        }

        protected override void Initialize(ApplicationInformation foundApp)
        {
            // Only an exact ApplicationDataEmpty is replaced, so existing InternalControllerData
            // is kept.
            if (foundApp.ApplicationDataEntity.GetType() == typeof(ApplicationDataEmpty))
            {
                foundApp.ApplicationDataEntity = new InternalControllerData();
            }

            base.Initialize(foundApp);
        }
    }
}
