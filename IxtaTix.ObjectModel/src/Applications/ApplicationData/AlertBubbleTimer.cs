using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    /// <summary>
    /// Definition of an Alert Bubble Timer.
    /// </summary>
    public class AlertBubbleTimer : EntityBase, IHasName
    {
        #region Fields

        /// <summary>
        /// EntityClass that defines the class name for the JSON file.
        /// </summary>
        public static readonly EntityClass AlertBubbleTimerClass = new EntityClass("AlertBubbleTimer");

        /// <summary>
        /// "Friendly" name of this instance.
        /// </summary>
        public static readonly EntityProperty NameProperty = new EntityProperty(99, "Name", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);

        /// <summary>
        /// The status variable that is used to signal how long to we should keep a shown bubble on screen.
        /// </summary>
        public static readonly VariableMappingProperty DurationProperty = new VariableMappingProperty(101, "Duration");

        /// <summary>
        /// The status variable that is used to link this timer to a single alert function.
        /// </summary>
        public static readonly VariableMappingProperty AlertFunctionProperty = new VariableMappingProperty(102, "AlertFunction");

        #endregion

        /// <summary>
        /// Does not chain to base() explicitly, which has the same effect as the other timers that
        /// do. The mappings start empty, not null.
        /// </summary>
        public AlertBubbleTimer()
        {
            Duration = new VariableMappingEntityBaseSingle();
            AlertFunction = new VariableMappingEntityBaseSingle();
        }

        #region Properties

        /// <summary>
        /// The Name of this instance.
        /// </summary>
        public string Name
        {
            get
            {
                // Stored under id 99; the property ids (99, 101 and 102) are the persisted keys
                // and must stay as they are.
                return GetValue<string>(NameProperty);
            }
            set
            {
                SetValue(NameProperty, value, false);
            }
        }

        /// <summary>
        /// The status variable that is used to signal how long to we should keep a shown bubble on screen.
        /// </summary>
        public VariableMappingEntityBaseSingle Duration
        {
            get
            {
                // The bubble's display time comes from the variable this mapping points to.
                return GetValue<VariableMappingEntityBaseSingle>(DurationProperty);
            }
            set
            {
                SetValue(DurationProperty, value, false);
            }
        }

        /// <summary>
        /// The status variable that is used to link this timer to a single alert function.
        /// </summary>
        public VariableMappingEntityBaseSingle AlertFunction
        {
            get
            {
                return GetValue<VariableMappingEntityBaseSingle>(AlertFunctionProperty);
            }
            set
            {
                SetValue(AlertFunctionProperty, value, false);
            }
        }

        #endregion
    }
}
