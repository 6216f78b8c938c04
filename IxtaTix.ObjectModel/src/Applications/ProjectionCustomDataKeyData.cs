using Ahsoka.Utility;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.Applications
{
    /// <summary>
    /// For the CustomDataKey action per the <see cref="ProjectionApplication"/>.
    /// </summary>
    public class ProjectionCustomDataKeyData : ApplicationDataBase
    {
        /// <summary>
        /// The Projection Custom Data Key Entity Class.
        /// </summary>
        public static readonly EntityClass ProjectionCustomDataKeyClass = new EntityClass("ProjectionCustomDataKeyData");

        /// <summary>
        /// The Projection Custom Data Key Type Property.
        /// </summary>
        public static readonly EntityProperty CustomDataKeyTypeProperty = new EntityProperty(100, "CustomDataKeyType")
        {
            Group = "Custom Data Key Data",
            DisplayOrdinal = 1,
            Label = "Type",
            HelpText = "Custom Data Key Type"
        };
        /// <summary>
        /// The Projection Custom Data Key Code Property.
        /// </summary>
        public static readonly EntityProperty CustomDataKeyCodeProperty = new EntityProperty(101, "CustomDataKeyCode")
        {
            Group = "Custom Data Key Data",
            DisplayOrdinal = 2,
            Label = "Code",
            HelpText = "Custom Data Key Code"
        };

        /// <summary>
        /// Provides a mechanism to send a custom data key to the phone.
        /// </summary>
        public ProjectionCustomDataKeyType CustomDataKeyType { get => GetValue<ProjectionCustomDataKeyType>(CustomDataKeyTypeProperty); set => SetValue(CustomDataKeyTypeProperty, value); }
        /// <summary>
        /// Provides a mechanism to send a custom data key to the phone.
        /// </summary>
        public ProjectionCustomDataKeyCode CustomDataKeyCode { get => GetValue<ProjectionCustomDataKeyCode>(CustomDataKeyCodeProperty); set => SetValue(CustomDataKeyCodeProperty, value); }

        /// <summary>
        /// Constructor.
        /// </summary>
        public ProjectionCustomDataKeyData()
        {
            // Both values are set explicitly, so a new CustomDataKey action starts at None for
            // type and code rather than at whatever an unset property would return.
            CustomDataKeyType = ProjectionCustomDataKeyType.None;
            CustomDataKeyCode = ProjectionCustomDataKeyCode.None;
        }

        /// <inherit/>
        protected override bool OnAddEditableProperty(PropertyEditInfo info)
        {
            // Matching is by property name string, so renaming the EntityProperty keys changes
            // which field gets this drop-down.
            if (info.PropertyName == CustomDataKeyTypeProperty.PropertyName)
            {
                var list = new ConfigListItemCollection();
                // The list is rebuilt from the enum on every call, labelled by each member's
                // description. Adding an enum member adds a choice, and a member without a
                // description shows whatever GetDescription returns for it.
                foreach (ProjectionCustomDataKeyType e in System.Enum.GetValues(typeof(ProjectionCustomDataKeyType)))
                {
                    list.Add(e.GetDescription(), e);
                }
                info.UpdateDropDownValues(list);
            }
            else if (info.PropertyName == CustomDataKeyCodeProperty.PropertyName)
            {
                var list = new ConfigListItemCollection();
                foreach (ProjectionCustomDataKeyCode e in System.Enum.GetValues(typeof(ProjectionCustomDataKeyCode)))
                {
                    list.Add(e.GetDescription(), e);
                }
                info.UpdateDropDownValues(list);
            }
            // The base class still runs for every property, including the two handled above, after
            // their drop-down values have been replaced.
            return base.OnAddEditableProperty(info);
        }
    }
}
