namespace IxtaTix.WindowsClient.Framework
{
    /// <summary>
    /// These are the minimal requirements of an item designated as the View in a 
    /// Model-View-ViewModel design generally exposed through a WPF User Control.
    /// </summary>
    public interface IWPFViewComponentUI
    {
        /// <summary>
        /// This is the primary display name for this component.
        /// </summary>
        string Label
        { get; set; }

        /// <summary>
        /// Sets the object in the User Interface Control view model for the object represented by this UI.
        /// </summary>
        /// <param name="entityObject">The object to set the UI with.</param>
        void SetEntityObject(IxtaTix.ObjectModel.Framework.EntityBase entityObject);

        /// <summary>
        /// Shows a validation errorItem in the appropriate way if necessary and can be handled by this user interface.
        /// </summary>
        /// <param name="errorItem">The errorItem to show.</param>
        /// <returns>True if shown, False otherwise.</returns>
        bool ShowErrorItem(IxtaTix.ObjectModel.Framework.ValidationError errorItem);
    }
}
