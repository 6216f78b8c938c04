namespace IxtaTix.ObjectModel.Applications
{
    /// <summary>
    /// Marks a screen widget that belongs to a hardware application (for example the maps drawing
    /// widget of the Maps application).
    /// </summary>
    public interface IHasApplication
    {
    }
}
