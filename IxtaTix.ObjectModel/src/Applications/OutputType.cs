/*
 * Three amplifier outputs, Amp1 to Amp3, valued 0 to 2.
 */
namespace IxtaTix.ObjectModel.Applications
{
    public enum OutputType
    {
        Amp1,
        Amp2,
        Amp3
    }
}
