/*
 * Holds one check for a display panel: an expression that the panel evaluates, and a message
 * returned when that expression gives a nonzero result. UIExpression supplies display text and
 * replaces an empty expression with a placeholder.
 */
namespace IxtaTix.ObjectModel.Programming.ActivityProgramming
{
    using IxtaTix.ObjectModel.Framework;
    using IxtaTix.ObjectModel.Framework.ExpressionEngine;
    using IxtaTix.ObjectModel.Framework.Utility;

    /// <summary>
    /// An item in a DisplayPanelActivityValidationItem.
    /// </summary>
    public class DisplayPanelActivityValidationItem : VariableMappingEntityBase
    {
        /// <summary>
        /// The class name.
        /// </summary>
        public static readonly EntityClass DisplayPanelActivityValidationItemClass = new EntityClass("DisplayPanelActivityValidationItem");

        /// <summary>
        /// The expression
        /// </summary>
        public static readonly ExpressionEntityProperty ExpressionProperty = new ExpressionEntityProperty(302, "Expression");

        /// <summary>
        /// The message
        /// </summary>
        public static readonly EntityProperty MessageProperty = new EntityProperty(303, "Message");

        /// <summary>
        ///     The expression.
        /// </summary>
        public Expression Expression
        {
            get
            {
                return this.GetValue<Expression>(ExpressionProperty);
            }
            set
            {
                this.SetValue(ExpressionProperty, value);
            }
        }

        /// <summary>
        ///     The expression message
        /// </summary>
        public string Message
        {
            get
            {
                return this.GetValue<string>(MessageProperty);
            }
            set
            {
                this.SetValue(MessageProperty, value);
            }
        }

        /// <summary>
        ///     The expression UIExpression string
        /// </summary>
        public string UIExpression 
        {
            get
            {
                // Reads through Expression without a null check, relying on the constructor having
                // assigned one.
                if (string.IsNullOrEmpty(this.Expression.UIExpression))
                {
                    return "No Expression...";
                }
                return this.Expression.UIExpression;
            }
        }


        /// <summary>
        /// A new item starts with an empty expression and a generic message. A check that has been
        /// added but not yet written is therefore skipped by the panel's validation, whose
        /// empty-text test finds nothing to evaluate.
        /// </summary>
        public DisplayPanelActivityValidationItem()
        {
            Expression = new Expression();
            Message = "Please correct the value for...";
        }
    }
}
