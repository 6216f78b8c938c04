/*
 * Names four feedback kinds, valued 0 to 3 in declaration order.
 */
namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    public enum PdmFeedbackType
    {
        PositionFeedback,
        RateFeedback,
        PowerFeedback,
        CurrentFeedback,
    }
}
