/*
 * Values rise as the named interval shrinks: Milliseconds500 is 0 and Milliseconds10 is 3.
 */
namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    public enum PdmFeedbackRate
    {
        Milliseconds500,
        Milliseconds250,
        Milliseconds50,
        Milliseconds10,
    }
}
