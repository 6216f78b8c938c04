namespace IxtaTix.ObjectModel.Programming.ActivityProgramming
{
    using IxtaTix.ObjectModel.Framework;
    using IxtaTix.ObjectModel.Framework.ExpressionEngine;
    using IxtaTix.ObjectModel.Framework.Utility;

    /// <summary>
    /// An item in a SwitchActivity.
    /// </summary>
    public class MultiDecisionActivityItem : EntityBase
    {
        /// <summary>
        ///     The class name.
        /// </summary>
        public static readonly EntityClass MultiDecisionActivityItemClass = new EntityClass("MultiDecisionActivityItem");

        /// <summary>
        ///     The transition taken when the expression is true.
        /// </summary>
        public static readonly FlowTransitionProperty OutputProperty = new FlowTransitionProperty(301, "Output");

        /// <summary>
        ///     The expression that when true indicates take this output.
        /// </summary>
        public static readonly ExpressionEntityProperty ExpressionProperty = new ExpressionEntityProperty(302, "Expression");

        /// <summary>
        /// The description.
        /// </summary>
        public static readonly EntityProperty DescriptionProperty = new EntityProperty(303, "Description", SerializerFormats.ConfigToolFormat);

        /// <summary>
        /// The ConstantValue
        /// </summary>
        public static readonly EntityProperty ConstantValueProperty = new EntityProperty(304, "ConstantValue");

        /// <summary>
        ///     The constant value associated with the output.
        /// </summary>
        public int ConstantValue
        {
            get
            {
                // An unset constant reads as 0, so new items share 0 and are reported as
                // duplicates when a switch variable is mapped.
                return GetValue<int>(ConstantValueProperty);
            }
            set
            {
                SetValue(ConstantValueProperty, value);
            }
        }

        /// <summary>
        ///     The expression that when true indicates take this output.
        /// </summary>
        public Expression Expression
        {
            get
            {
                return GetValue<Expression>(ExpressionProperty);
            }
            set
            {
                SetValue(ExpressionProperty, value);
            }
        }

        /// <summary>
        ///     The expression text.
        /// </summary>
        public string ExpressionText
        {
            get
            {
                // Display text only; execution evaluates the expression itself, not this
                // placeholder.
                if (string.IsNullOrEmpty(this.Expression.UIExpression))
                {
                    return "No Expression...";
                }
                return this.Expression.UIExpression;
            }
        }

        /// <summary>
        ///     The description.
        /// </summary>
        public string Description
        {
            get
            {
                return GetValue<string>(DescriptionProperty);
            }
            set
            {
                SetValue(DescriptionProperty, value);
            }
        }

        /// <summary>
        ///     The transition taken when the expression is true.
        /// </summary>
        public FlowTransition Output
        {
            get
            {
                return GetValue<FlowTransition>(OutputProperty);
            }
            set
            {
                SetValue(OutputProperty, value);
            }
        }

        public MultiDecisionActivityItem()
        {
            // Always created here, so ExpressionText and expression-mode execution can dereference
            // it directly.
            Expression = new Expression { Description = "Decision Expression" };
        }
    }
}
