using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;
using System.Windows;

namespace IxtaTix.ObjectModel.GaugeInformation
{
    /// <summary>
    /// Serializable Root menu definition.
    /// </summary>
    public class MenuDataItemRoot : MenuDataItemBase
    {
        #region Static Class/Property Definitions

        /// <summary>
        /// The menu data item class
        /// </summary>
        public static readonly EntityClass MenuDataItemClass = new EntityClass("MenuDataItemRoot");

        /// <summary>
        /// The items per page property
        /// </summary>
        public static readonly EntityProperty ItemsPerPageProperty = new EntityProperty(200, "ItemsPerPage");

        /// <summary>
        /// The menu scroll direction property
        /// </summary>
        public static readonly EntityProperty MenuScrollDirectionProperty = new EntityProperty(203, "MenuDirection");

        /// <summary>
        /// The exit event property
        /// </summary>
        public static readonly EventMappingProperty ExitEventProperty = new EventMappingProperty(204, "ExitEvent");


        /// <summary>
        /// The flip values property
        /// </summary>
        public static readonly EntityProperty FlipValuesProperty = new EntityProperty(205, "FlipValues", SerializerFormats.ConfigToolFormat);
        #endregion
        #region Public Properties

        /// <summary>
        /// Gets or sets the direction of menu movement.
        /// </summary>
        /// <value>
        /// The menu direction.
        /// </value>
        public MenuDirection MenuDirection
        {
            get
            {
                return GetValue<MenuDirection>(MenuScrollDirectionProperty);
            }
            set
            {
                SetValue(MenuScrollDirectionProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the exit event.
        /// </summary>
        /// <value>
        /// The exit event.
        /// </value>
        public EventMappingEntitySingle ExitEvent
        {
            get
            {
                EventMappingEntitySingle exitEvent = GetValue<EventMappingEntitySingle>(ExitEventProperty);
                // The default group and event names are written onto the stored instance on every
                // read, so any other values placed there are overwritten the next time this getter
                // runs.
                exitEvent.DefaultGroupName = "Menu Items";
                exitEvent.DefaultEventName = "Menu Exit Event";
                return exitEvent;
            }
            set
            {
                SetValue(ExitEventProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the number of items per page.
        /// </summary>
        /// <value>
        /// The items per page.
        /// </value>
        public int ItemsPerPage
        {
            get
            {
                return GetValue<int>(ItemsPerPageProperty);
            }
            set
            {
                SetValue(ItemsPerPageProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [flip values].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [flip values]; otherwise, <c>false</c>.
        /// </value>
        public bool FlipValues
        {
            get
            {
                return GetValue<bool>(FlipValuesProperty);
            }
            set
            {
                SetValue(FlipValuesProperty, value);
                // Every edit-variable item below this root regenerates its expressions from the
                // new value, so the value must be stored first; the regeneration reads FlipValues
                // back from the property.
                foreach (MenuDataItemEditVariable medv in GatherEntities(typeof(MenuDataItemEditVariable),false,false))
                {
                    foreach(MenuDataVariableItem mdvi in medv.VariableData)
                    {
                        // The entity gather is done with both flags false; only the items it
                        // returns are regenerated.
                        mdvi.GenerateExpressions(FlipValues);
                    }
                }
            }
        }

        #endregion
        #region Initialization

        /// <summary>
        /// Initializes a new instance of the <see cref="MenuDataItemRoot" /> class.
        /// </summary>
        public MenuDataItemRoot()
        {
            // Defaults for a new root: scroll down, an empty exit event, and three items per page.
            MenuDirection = GaugeInformation.MenuDirection.ScrollDown;
            ExitEvent = new EventMappingEntitySingle();
            // ItemsPerPage is the divisor for paging in GetSelectedItem, so a value of zero would
            // make that method divide by zero.
            ItemsPerPage = 3;
        }

        #endregion


        /// <summary>
        /// Called when delete.
        /// </summary>
        protected override void OnDelete()
        {
            // The exit event is a child entity owned by this root, so it is deleted along with the
            // root.
            base.OnDelete();
            ((IEntity)ExitEvent).Delete();

        }
        /// <summary>
        /// Evaluates the menu items for display.
        /// </summary>
        public void EvaluateMenuItems()
        {
            // Every menu item gathered below this root re-evaluates its filter and sets its own
            // visible flag.
            foreach (MenuDataItemBase mdi in GatherEntities(typeof(MenuDataItemBase), false, false))
            {
                mdi.EvaluateMenuItem();
            }
        }

    }
}
