/*
 * Defines the shutdown logger as a generic hardware application with one "Clear Log" action and
 * one panel type that is loaded by name from the Windows client assembly. Initialize replaces an
 * empty data placeholder on the found application with fresh ShutdownLoggerData before base
 * initialization runs, so the base sees the typed data. Validate finds the configured application
 * with the same name and validates its data when that data is ShutdownLoggerData. A null list, a
 * missing application or another data type ends validation quietly.
 */
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ObjectModel.Programming;
using System;
using System.Linq;
using IxtaTix.ObjectModel.Applications.ApplicationData;

namespace IxtaTix.ObjectModel.Applications
{
    public class ShutdownLoggerApplication : HardwareApplication
    {        
        #region Constructors

        public ShutdownLoggerApplication() : base(ApplicationTypes.GenericApp, "ShutdownLogger")
        {
            ApplicationName = "ShutdownLogger";
            RequiresLegacyFileSupport = false;

            Actions.Add(new HardwareAction("Clear Log", EMPTY_TYPE, ""));
        }

        #endregion

        #region Public Properties

        public override System.Collections.Generic.List<Type> UserInterfaceTypes
        {
            // Type.GetType returns null when the type or assembly cannot be found, so the list may
            // hold a single null entry.
            get { return new System.Collections.Generic.List<Type> { Type.GetType("IxtaTix.WindowsClient.Applications.ApplicationPanels.ShutdownLoggerPanel, IxtaTix.WindowsClient") }; }
        }

        #endregion
        
        #region Public Methods

        protected override void Initialize(ApplicationInformation foundApp)
        {
            if (foundApp == null) return;

            // Only the exact empty type is replaced, so any existing data, including a subclass of
            // the empty type, is kept.
            if (foundApp.ApplicationDataEntity.GetType() == typeof(ApplicationDataEmpty))
            {
                foundApp.ApplicationDataEntity = new ShutdownLoggerData();
            }

            base.Initialize(foundApp);
        }

        public override void Validate(ValidationItemCollection validationItems)
        {
            // A null collection skips the base validation as well.
            if (validationItems == null) return;
            
            base.Validate(validationItems);

            ApplicationInformation app = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Applications.FirstOrDefault(x => x.ApplicationName == ApplicationName);
            if (app == null) return;

            var shutdownApplicationData = app.ApplicationDataEntity as ShutdownLoggerData;
            if (shutdownApplicationData == null) return;

            shutdownApplicationData.Validate(validationItems);
        }
        #endregion
    }
}
