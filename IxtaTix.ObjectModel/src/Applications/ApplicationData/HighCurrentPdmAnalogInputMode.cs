namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    /// <summary>
    /// The first three members pick a measuring mode, and the last two force a digital state.
    /// </summary>
    public enum HighCurrentPdmAnalogInputMode
    {
        VoltageInput,
        CurrentInput,
        ResistiveInput,
        /// <summary>
        /// Sets digital input state HIGH
        /// </summary>
        DigitalInputHigh,
        /// <summary>
        /// Sets digital input state LOW
        /// </summary>
        DigitalInputLow,
    }
}
