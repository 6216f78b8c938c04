/*
 * Declares a hardware application of type Screenshot named "Screenshot Manager", with no members
 * of its own beyond that constructor call.
 */
using IxtaTix.ObjectModel.HardwareDefinitions;

namespace IxtaTix.ObjectModel.Applications
{
    class ScreenshotApplication : HardwareApplication
    {
        public ScreenshotApplication() : base(ApplicationTypes.Screenshot, "Screenshot Manager")
        {

        }
    }
}
