/*
 * One variable assignment in a Set Variable step: the target named by MappedVariable and the
 * Expression whose value is assigned to it.
 */
using IxtaTix.ObjectModel.Framework;
using System.Threading;

namespace IxtaTix.ObjectModel.Programming.ActivityProgramming
{
    public class SetVariableActivityItem : VariableMappingEntityBase
    {
        public static readonly EntityClass SetVariableActivityItemClass = new("SetVariableActivityItem");

        public static readonly ExpressionEntityProperty ExpressionProperty = new ExpressionEntityProperty(
          302,
          "Expression");

        public Expression Expression
        {
            get => GetValue<Expression>(ExpressionProperty);
            set => SetValue(ExpressionProperty, value);
        }

        public string UIExpression
        {
            get
            {
                // Relies on the non-null Expression set in the constructor. An empty UIExpression
                // shows placeholder text instead.
                if (string.IsNullOrEmpty(this.Expression.UIExpression))
                {
                    return "No Expression...";
                }

                return this.Expression.UIExpression;
            }
        }

        public SetVariableActivityItem()
        {
            // Creating the Expression here stops UIExpression from dereferencing null on a new
            // item.
            this.Expression = new Expression();
        }

        protected override void OnValidate(ValidationItemCollection validationItems, CancellationTokenSource cancellationTokenSource = null)
        {
            base.OnValidate(validationItems);
            if (string.IsNullOrEmpty(MappedVariable))
            {
                // An unmapped item adds a critical error that is reported against Parent rather
                // than against the item itself.
                validationItems.Add(new ValidationError("Set Variable Condition must be mapped to a value", "Set Variable", ErrorLevel.Critical, Parent));
            }
        }
    }
}
