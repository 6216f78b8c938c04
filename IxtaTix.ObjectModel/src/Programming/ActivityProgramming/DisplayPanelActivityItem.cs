namespace IxtaTix.ObjectModel.Programming.ActivityProgramming
{
    using IxtaTix.ObjectModel.Framework;
    using IxtaTix.ObjectModel.Framework.ExpressionEngine;
    using System;
    using IxtaTix.ObjectModel.Framework.Utility;

    /// <summary>
    /// An item in a DiaplayPanlelActivity.
    /// </summary>
    public class DisplayPanelActivityItem : VariableMappingEntityBase
    {
        /// <summary>
        /// The class name.
        /// </summary>
        public static readonly EntityClass DisplayPanelActivityItemClass = new EntityClass("DisplayPanelActivityItem");

        /// <summary>
        /// The Label that display of variable
        /// </summary>
        public static readonly EntityProperty LabelProperty = new EntityProperty(301, "Label", SerializerFormats.ConfigToolFormat);

        /// <summary>
        /// The Group Name that display of variable
        /// </summary>
        public static readonly EntityProperty GroupProperty = new EntityProperty(302, "Group", SerializerFormats.ConfigToolFormat);

        /// <summary>
        /// The style name that display of variable
        /// </summary>
        public static readonly EntityProperty DisplayStyleProperty = new EntityProperty(303, "DisplayStyle", SerializerFormats.ConfigToolFormat);

        /// <summary>
        /// The default value that display of variable
        /// </summary>
        public static readonly EntityProperty DefaultValueProperty = new EntityProperty(304, "DefaultValue", SerializerFormats.ConfigToolFormat);

        /// <summary>
        /// The max value that display of variable
        /// </summary>
        public static readonly EntityProperty MaxProperty = new EntityProperty(306, "Max", SerializerFormats.ConfigToolFormat);

        /// <summary>
        /// The min value that display of variable
        /// </summary>
        public static readonly EntityProperty MinProperty = new EntityProperty(305, "Min", SerializerFormats.ConfigToolFormat);

        /// <summary>
        /// The visible condition
        /// </summary>
        public static readonly ExpressionEntityProperty VisibleConditionProperty = new ExpressionEntityProperty(307, "VisibleCondition") { SerializationType = SerializerFormats.ConfigToolFormat };

        /// <summary>
        /// The EditorUnit
        /// </summary>
        public static readonly EntityProperty EditorUnitProperty = new EntityProperty(309, "EditorUnit") { SerializationType = SerializerFormats.ConfigToolFormat };

        /// <summary>
        /// The Decimals
        /// </summary>
        public static readonly EntityProperty DecimalsProperty = new EntityProperty(310, "Decimals", SerializerFormats.ConfigToolFormat);

        /// <summary>
        ///     The label text that display of variable
        /// </summary>
        public string Label
        {
            get
            {
                // Null and empty both read back as empty, so callers never receive null.
                var label = this.GetValue<string>(LabelProperty);
                if (!string.IsNullOrEmpty(label))
                {
                    return label;
                }

                return string.Empty;
            }
            set
            {
                this.SetValue(LabelProperty, value);
            }
        }

        /// <summary>
        ///     The group name that display of variable
        /// </summary>
        public string Group
        {
            get
            {
                var label = this.GetValue<string>(GroupProperty);
                if (!string.IsNullOrEmpty(label))
                {
                    return label;
                }

                return string.Empty;
            }
            set
            {
                this.SetValue(GroupProperty, value);
            }
        }

        /// <summary>
        ///     The style type that display of variable
        /// </summary>
        public DisplayStyleType DisplayStyle
        {
            get
            {
                // An unset style reads as the enum's default value.
                return this.GetValue<DisplayStyleType>(DisplayStyleProperty);
            }
            set
            {
                this.SetValue(DisplayStyleProperty, value);
            }
        }

        /// <summary>
        ///     The default value that display of variable
        /// </summary>
        public double DefaultValue
        {
            get
            {
                return this.GetValue<double>(DefaultValueProperty);
            }
            set
            {
                this.SetValue(DefaultValueProperty, value);
            }
        }


        /// <summary>
        ///     The max value that display of variable
        /// </summary>
        public double Max
        {
            get
            {
                return this.GetValue<double>(MaxProperty);
            }
            set
            {
                this.SetValue(MaxProperty, value);
            }
        }

        /// <summary>
        ///     The min value that display of variable
        /// </summary>
        public double Min
        {
            get
            {
                return this.GetValue<double>(MinProperty);
            }
            set
            {
                this.SetValue(MinProperty, value);
            }
        }

        /// <summary>
        ///     The visible condition expression that display of variable
        /// </summary>
        public Expression VisibleCondition
        {
            get
            {
                return this.GetValue<Expression>(VisibleConditionProperty);
            }
            set
            {
                this.SetValue(VisibleConditionProperty, value);
            }
        }

        /// <summary>
        ///     The visible condition expression UI text 
        /// </summary>
        public string UIExpression
        {
            get
            {
                // Text for display only; an empty condition is shown as a placeholder instead of
                // blank.
                if (String.IsNullOrEmpty(VisibleCondition.UIExpression))
                {
                    return "No Expression...";
                }
                return VisibleCondition.UIExpression;
            }
        }

        /// <summary>
        ///     The editor unit that display of variable
        /// </summary>
        public string EditorUnit
        {
            get
            {
                var label = this.GetValue<string>(EditorUnitProperty);
                // An unset or empty unit reads as "raw", so the stored empty value and "raw" look
                // the same to callers.
                if (string.IsNullOrEmpty(label))
                {
                    return "raw";
                }
                return label;
            }
            set
            {
                this.SetValue(EditorUnitProperty, value);
            }
        }

        /// <summary>
        ///     The Decimals style that display of variable
        /// </summary>
        public int Decimals
        {
            get
            {
                // An unset decimal count reads as 0.
                return this.GetValue<int>(DecimalsProperty);
            }
            set
            {
                this.SetValue(DecimalsProperty, value);
            }
        }

        public DisplayPanelActivityItem()
        {
            // Assigned first so that UIExpression can read VisibleCondition.UIExpression without a
            // null check.
            VisibleCondition = new Expression();
            Group = "Edit Variables";
            Label = "Variable Value:";
            // The default range is 0 to 99999, and DefaultValue stays 0, which falls inside it.
            Max = 99999;
            Min = 0;
        }
    }
}
