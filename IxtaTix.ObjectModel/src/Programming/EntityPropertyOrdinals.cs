namespace IxtaTix.ObjectModel.Programming
{
    /// <summary>
    /// Property ordinals of the configuration events: ConfigurationEventBase takes 101 to 113 and
    /// ConfigurationEventPLU adds 120 to 122, so the ids stay unique along the class chain.
    /// </summary>
    public enum EntityPropertyOrdinals
    {
        EventNameProperty = 101,
        ReceiveDataTypeProperty = 102,
        EventDescriptionProperty = 103,
        TimersProperty = 104,
        EventActionsProperty = 105,
        EventActionsPackedProperty = 106,
        NameIdentifierProperty = 107,
        GroupName = 108,
        OwnerProperty = 109,
        IncludeInDebugProperty = 110,
        IncludeInAPIProperty = 111,
        CountProperty = 112,
        CcmBlockDurationProperty = 113,

        EquationProperty = 120,
        OutputObjectProperty = 121,
        IsStringExpressionProperty = 122,
    }
}
