using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.GaugeInformation
{
    /// <summary>
    /// Menu item parent that contains all menu options and the root of the menu.
    /// </summary>
    public class MenuData : ApplicationDataBase
    {
        #region Static Class/Property Definitions

        /// <summary>
        /// The menu data class
        /// </summary>
        public static readonly EntityClass MenuDataClass = new EntityClass("MenuData");

        /// <summary>
        /// The menu definitions property
        /// </summary>
        public static readonly EntityProperty MenuDefinitionsProperty = new EntityProperty(101, "MenuDefinitions");

        /// <summary>
        /// The menu styles property
        /// </summary>
        public static readonly EntityProperty MenuStylesProperty = new EntityProperty(102, "MenuStyles");
        #endregion
        #region Public Properties

        /// <summary>
        /// Gets or sets the menu definitions.
        /// </summary>
        /// <value>
        /// The menu definitions.
        /// </value>
        public EntityCollection<MenuDataItemBase> MenuDefinitions
        {
            // This holds the menu roots; import adds each imported MenuDataItemRoot here.
            get
            {
                return GetValue<EntityCollection<MenuDataItemBase>>(MenuDefinitionsProperty);
            }
            set
            {
                SetValue(MenuDefinitionsProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the menu styles.
        /// </summary>
        /// <value>
        /// The menu styles.
        /// </value>
        public EntityCollection<MenuStyle> MenuStyles
        {
            // Menu items match these styles by their GUID string. During non-PVC serialization an
            // item stores the index of its style in this list, so reordering the list changes the
            // stored values.
            get
            {
                return GetValue<EntityCollection<MenuStyle>>(MenuStylesProperty);
            }
            set
            {
                SetValue(MenuStylesProperty, value);
            }
        }


        #endregion
        #region Initialization

        /// <summary>
        /// Initializes a new instance of the <see cref="MenuData" /> class.
        /// </summary>
        public MenuData()
            : base()
        {
            // Both collections start empty. The style lookups read MenuStyles through this parent,
            // so it must not be null.
            MenuDefinitions = new EntityCollection<MenuDataItemBase>();
            MenuStyles = new EntityCollection<MenuStyle>();
        }

        #endregion
    }
}
