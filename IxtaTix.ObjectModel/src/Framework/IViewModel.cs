namespace IxtaTix.ObjectModel.Framework
{
    /// <summary>
    /// These are the minimal requirements of an item designated as the ViewModel in a 
    /// Model-View-ViewModel design. 
    /// </summary>
    /// <typeparam name="M">The Model type that this component ViewModel represents in the MVVM architecture.
    /// </typeparam>
    public interface IViewModel<M>
    {
        /// <summary>
        /// This property gets and sets the type that this UI Component can accept and
        /// display through user interaction.
        /// </summary>
        M ModelObject
        { get; set; }
    }
}
