/*
 * Eight transform fields for screen expressions, from X at 0 to Alpha at 7.
 */
namespace IxtaTix.ObjectModel.Applications
{
    public enum ScreenExpressionConstants
    {
        X,
        Y,
        Rotation,
        RotationX,
        RotationY,
        ScaleX,
        ScaleY,
        Alpha
    }
}
