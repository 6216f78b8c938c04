/*
 * Lists five responses to loss of communication; LastCommanded is 0 and therefore the default.
 */
namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    public enum PdmLossOfCommunicationMode
    {
        LastCommanded,
        Minus100,
        Plus100,
        Off,
        Disabled,
    }
}
