/*
 * Marks a configuration as the baseline (0) or as editable (1).
 */
namespace IxtaTix.ObjectModel.Framework
{
    public enum ConfigurationStatus : int
    {
        BASELINE = 0,
        EDITABLE,
    }
}
