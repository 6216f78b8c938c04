/*
 * ProjectionTechnology lists phone projection technologies; None is 0, the default value.
 */
namespace IxtaTix.ObjectModel.Applications
{
    public enum ProjectionTechnology : int
    {
        None = 0,
        CarPlayAndroidAuto = 1,
        MySpin = 2
    }
}
