/*
 * Declares the discovery-manager hardware application, whose constructor only passes its
 * application type and display name to the base constructor.
 */
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.Applications
{
    public class PVDiscoveryApplication : HardwareApplication
    {
        #region Constructors 

        public PVDiscoveryApplication()
            : base(ApplicationTypes.PVDiscovery, "IxtaTix Discovery Manager")
        {
        }
        #endregion
    }
}
