/*
 * Holds the timing and target settings inherited by the position, rotation, scale, alpha and color
 * animation entities: which screen object is animated, whether the run is measured in milliseconds
 * or in steps, the easing style and factor, and an optional event to fire when the run completes.
 * Each setting is a static EntityProperty descriptor read and written through GetValue/SetValue.
 * The descriptors' Label, Group, DisplayOrdinal and range values feed the property editor.
 * OnAddEditableProperty filters and decorates the editor entries, filling drop-down lists from the
 * current configuration, and GetConstants supplies the constant names that animation expressions
 * may use.
 */
using IxtaTix.ObjectModel.Framework;
using System;
using System.Collections.Generic;

namespace IxtaTix.ObjectModel.Applications
{
    /// <summary>
    /// Screen Animation Properties that are used by all Properties for animation.
    /// </summary>
    public class ScreenAnimationBase : IxtaTix.ObjectModel.Programming.ApplicationDataBase, IxtaTix.ObjectModel.Programming.IExpressionConstants
    {
        #region Fields

        /// <summary>
        /// The screen object id
        /// </summary>
        public static readonly EntityPointerProperty ScreenObjectIdProperty = new EntityPointerProperty(100, "ScreenObjectId")
        {
            Label = "Screen Object",
            Group = "(Target)",
            HelpText = "Screen Item being moved."
        };

        /// <summary>
        /// Gives the number of steps the animation runs when UseTime is false. The subclasses'
        /// ToString shows it as "N steps".
        /// </summary>
        public static readonly EntityProperty RecurranceProperty = new EntityProperty(101, "Recurrance")
        {
            DisplayOrdinal = 6,
            Label = "Occurs X Times",
            Group = "Timing"
        };

        /// <summary>
        /// TotalCount has no editor metadata and is always hidden by OnAddEditableProperty. The
        /// constructor starts it at 0.
        /// </summary>
        public static readonly EntityProperty TotalCountProperty = new EntityProperty(102, "TotalCount");

        public static readonly EntityProperty AnimationStyleProperty = new EntityProperty(103, "AnimationStyle")
        {
            DisplayOrdinal = 1,
            Label = "Animation Style",
            Group = "Timing",
            HelpText = "The style of animation being used to calculate intermediate frames."
        };

        /// <summary>
        /// The editor accepts 0.01 to 10 with two decimal places. OnAddEditableProperty also offers
        /// the presets 2, 4 and 8, and the constructor default of 2.0 equals the "Slow Response"
        /// preset.
        /// </summary>
        public static readonly EntityProperty AnimationFactorProperty = new EntityProperty(104, "AnimationFactor")
        {
            DisplayOrdinal = 2,
            MaxValue = 10M,
            MinValue = 0.01M,
            DecimalPlaces = 2,
            Label = "Animation Factor",
            Group = "Timing",
            HelpText = "Controls how quickly the object transitions.  Lower Numbers are faster."
        };

        /// <summary>
        /// Stores an event's GuidAsString, or an empty string for no event, matching the values of
        /// the drop-down built in OnAddEditableProperty.
        /// </summary>
        public static readonly EntityPointerProperty OnCompleteEventProperty = new EntityPointerProperty(105, "OnCompleteEvent")
        {
            DisplayOrdinal = 3,
            Label = "Complete Event",
            Group = "Timing",
            HelpText = "Optional event to fire when complete"
        };

        public static readonly EntityProperty UseTimeProperty = new EntityProperty(106, "UseTime")
        {
            DisplayOrdinal = 4,
            Label = "Use Time",
            Group = "Timing",
            HelpText = "Select whether to use time for animation instead of frames."
        };

        /// <summary>
        /// Gives the duration in milliseconds, editable from 1 to 5000, and used instead of
        /// Recurrance when UseTime is true. The constructor sets it to 500.
        /// </summary>
        public static readonly EntityProperty TimeProperty = new EntityProperty(107, "Time")
        {
            DisplayOrdinal = 5,
            MaxValue = 5000,
            MinValue = 1,
            Label = "Time (ms)",
            Group = "Timing",
            HelpText = "The time (ms) for the animation."
        };

        /// <summary>
        /// EndTime carries no label, group or range metadata, and the constructor sets it to 0.
        /// </summary>
        public static readonly EntityProperty EndTimeProperty = new EntityProperty(108, "EndTime");

        #endregion

        #region Properties

        public bool UseTime
        {
            get { return GetValue<bool>(UseTimeProperty); }
            set { SetValue(UseTimeProperty, value); }
        }

        public int Time
        {
            get { return GetValue<int>(TimeProperty); }
            set { SetValue(TimeProperty, value); }
        }

        public int EndTime
        {
            get { return GetValue<int>(EndTimeProperty); }
            set { SetValue(EndTimeProperty, value); }
        }

        public string OnCompleteEvent
        {
            get { return GetValue<string>(OnCompleteEventProperty); }
            set { SetValue(OnCompleteEventProperty, value); }
        }

        public string ScreenObjectId
        {
            get { return GetValue<string>(ScreenObjectIdProperty); }
            set { SetValue(ScreenObjectIdProperty, value); }
        }

        public int Recurrance
        {
            get { return GetValue<int>(RecurranceProperty); }
            set { SetValue(RecurranceProperty, value); }
        }

        public int TotalCount
        {
            get { return GetValue<int>(TotalCountProperty); }
            set { SetValue(TotalCountProperty, value); }
        }

        public float AnimationFactor
        {
            get { return GetValue<float>(AnimationFactorProperty); }
            set { SetValue(AnimationFactorProperty, value); }
        }

        public ScreenAnimationStyle AnimationStyle
        {
            get { return GetValue<ScreenAnimationStyle>(AnimationStyleProperty); }
            set { SetValue(AnimationStyleProperty, value); }
        }

        /// <summary>
        /// The members of this enum are the keys that GetConstants writes, as required by
        /// IExpressionConstants.
        /// </summary>
        public Type EnumerationType => typeof(ScreenExpressionConstants);

        #endregion

        #region Methods

        /// <summary>
        /// Writes 0 for each of the six ScreenExpressionConstants members into the caller's
        /// dictionary. Because it uses the indexer, an existing key is overwritten rather than
        /// raising the exception that Dictionary.Add would throw on a duplicate.
        /// </summary>
        public void GetConstants(Dictionary<Enum, object> constants)
        {
            constants[ScreenExpressionConstants.X] = 0;
            constants[ScreenExpressionConstants.Y] = 0;
            constants[ScreenExpressionConstants.Rotation] = 0;
            constants[ScreenExpressionConstants.ScaleX] = 0;
            constants[ScreenExpressionConstants.ScaleY] = 0;
            constants[ScreenExpressionConstants.Alpha] = 0;
        }

        /// <summary>
        /// Returning false removes an entry from the editor. TotalCount, any group whose name
        /// contains "Script" and the group "Misc" are removed before anything else. The checks for
        /// the other properties are separate ifs that only decorate the entry, so every entry that
        /// survives the first checks is still passed to base.OnAddEditableProperty, which has the
        /// final say.
        /// </summary>
        protected override bool OnAddEditableProperty(PropertyEditInfo info)
        {
            if(info.PropertyName == TotalCountProperty.PropertyName)
            {
                return false;
            }
            else if (info.PropertyGroup.Contains("Script") || info.PropertyGroup == "Misc")
            {
                return false;
            }
            
            if (info.PropertyName == ScreenObjectIdProperty.PropertyName)
            {
                info.Hyperlink = true;

                // The list of screen objects is read from the current configuration each time this
                // method runs for the entry, so objects added since the last call appear in it.
                info.UpdateDropDownValues(ConfigurationService.CurrentConfiguration.GaugeAppConfiguration.ScreenObjectList);
            }

            if (info.PropertyName == OnCompleteEventProperty.PropertyName)
            {
                info.Hyperlink = true;

                // The first item, "(No Value)", maps to an empty string, the same value the
                // constructor gives OnCompleteEvent. Every programming event follows as a pair of
                // its name and its GuidAsString.
                var temp = new ConfigListItemCollection
                {
                    { "(No Value)", string.Empty }
                };

                foreach (var item in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Events)
                {
                    temp.Add(item.Name, item.GuidAsString);
                }

                info.UpdateDropDownValues(temp);
            }

            if (info.PropertyName == AnimationStyleProperty.PropertyName)
            {
                // Only these three ScreenAnimationStyle members are offered, and each is labeled
                // with its enum name.
                var temp = new ConfigListItemCollection
                {
                    { ScreenAnimationStyle.Linear.ToString(), ScreenAnimationStyle.Linear },
                    { ScreenAnimationStyle.FastInAccelerator.ToString(), ScreenAnimationStyle.FastInAccelerator },
                    { ScreenAnimationStyle.FastOutAccelerator.ToString(), ScreenAnimationStyle.FastOutAccelerator }
                };

                info.UpdateDropDownValues(temp);
            }

            if (info.PropertyName == AnimationFactorProperty.PropertyName)
            { 
                // The preset values are float literals, the same type that AnimationFactor is
                // stored as, and all three lie inside the 0.01 to 10 editor range.
                var temp= new ConfigListItemCollection
                {
                    { "Slow Response", 2f },
                    { "Medium Response", 4f },
                    { "Fast Response", 8f },
                };

                info.UpdateDropDownValues(temp);
            }

            return (base.OnAddEditableProperty(info));
        }

        #endregion

        #region Constructors and Initialize/Destruction

        /// <summary>
        /// New animations run one step, or 500 ms with UseTime on, with factor 2.0, no complete
        /// event, and TotalCount and EndTime at 0.
        /// </summary>
        public ScreenAnimationBase()
        {
            Recurrance = 1;
            TotalCount = 0;
            AnimationFactor = 2.0F;
            OnCompleteEvent = string.Empty;
            UseTime = true;
            Time = 500;
            EndTime = 0;
        }

        #endregion
    }
}
