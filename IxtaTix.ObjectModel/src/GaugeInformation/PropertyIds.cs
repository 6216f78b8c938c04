namespace IxtaTix.ObjectModel.GaugeInformation
{
    /// <summary>
    /// Property ordinals shared by screen containers. They follow the ids PositionedObject and
    /// ContainerWidget use for the same properties (ContainerWidget leaves 304 and 305 free for
    /// the page background), so each id stays unique within a class.
    /// </summary>
    public enum EntityPropertyIds
    {
        IncludeInProgramming = 200,
        View = 207,
        DisplayName = 208,
        Children = ContainerWidget.ContainerWidgetProperties + 1,
        BackGround = ContainerWidget.ContainerWidgetProperties + 4,
    }

    /// <summary>
    /// Background colour and image ordinals; the colours match ContainerWidget's.
    /// </summary>
    public enum WidgetPropertyIds
    {
        BackgroundColorDay = ContainerWidget.ContainerWidgetProperties + 6,
        BackgroundColorNight = ContainerWidget.ContainerWidgetProperties + 7,
        BackgroundImageDay = ContainerWidget.ContainerWidgetProperties + 13,
        BackgroundImageNight = ContainerWidget.ContainerWidgetProperties + 14,
    }
}
