using System;

namespace IxtaTix.ObjectModel.GaugeInformation
{
    /// <summary>
    /// How a smart widget's selector moves through its data items.
    /// </summary>
    public enum AxisMode
    {
        NotApplicable = 0,
    }

    /// <summary>
    /// The kind of selector a smart widget exposes to programming.
    /// </summary>
    public enum SmartObjectType
    {
        WidgetSelector = 0,
    }

    /// <summary>
    /// Marks a widget class as usable from programming, with its selector axis and kind.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class ProgrammingEnabledAttribute : Attribute
    {
        public ProgrammingEnabledAttribute(AxisMode axisMode, SmartObjectType objectType)
        {
            AxisMode = axisMode;
            ObjectType = objectType;
        }

        public AxisMode AxisMode { get; }

        public SmartObjectType ObjectType { get; }
    }

    /// <summary>
    /// Display name and toolbox icon of a widget class; the icon is the static property
    /// IconPropertyName of IconProvider.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class ObjectTypeDecorationAttribute : Attribute
    {
        public string ObjectDisplayName { get; set; }

        public Type IconProvider { get; set; }

        public string IconPropertyName { get; set; }

        public bool IsHidden { get; set; }
    }
}
