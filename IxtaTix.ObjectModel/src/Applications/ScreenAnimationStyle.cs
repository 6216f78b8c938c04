/*
 * Animation style: Linear is 0 and the default, followed by two accelerator styles.
 */
namespace IxtaTix.ObjectModel.Applications
{
    public enum ScreenAnimationStyle
    {
        Linear,
        FastInAccelerator,
        FastOutAccelerator
    }
}
