/*
 * Branches a diagram on an expression: TruthOutput is followed when the expression evaluates to
 * exactly 1.0, and DefaultOutput otherwise. The class adds TruthOutput to the transition list and
 * clears it when that transition is removed. Validation warns when the expression text is empty or
 * the truth output is missing. Execution evaluates the expression and continues the walk from the
 * chosen activity.
 */
#region Using directives

using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.ExpressionEngine;

#endregion

namespace IxtaTix.ObjectModel.Programming.ActivityProgramming
{
    public class DecisionActivity : DiagramActivity
    {
        #region Public static entity classes

        public static readonly EntityClass DecisionActivityClass = new EntityClass("DecisionActivity");

        #endregion

        #region Public static entity properties

        public static readonly FlowTransitionProperty TruthOutputProperty = new FlowTransitionProperty( 301, "TruthOutput" );

        public static readonly ExpressionEntityProperty ExpressionProperty = new ExpressionEntityProperty(302, "Expression");
        #endregion

        #region Protected static entity properties

        #endregion

        #region Public static operations

        #endregion

        #region Protected static operations

        #endregion

        #region Public properties

        public Expression Expression
        {
            get { return GetValue<Expression>(ExpressionProperty); }
            set { SetValue(ExpressionProperty, value); }
        }


        public string ExpressionText => Expression.UIExpression;

        public override string ComponentType => @"Decision";

        /// <summary>
        /// The action to take when the expression is true
        /// </summary>
        public FlowTransition TruthOutput
        {
            get
            {
                return GetValue<FlowTransition>(TruthOutputProperty);
            }
            set
            {
                SetValue(TruthOutputProperty, value);
            }
        }

        /// <summary>
        /// Takes the fresh list built by DiagramActivity, whose first entry is DefaultOutput when
        /// set, and appends TruthOutput, so the list holds zero, one or two transitions.
        /// </summary>
        public override System.Collections.IList AllTransitions
        {
            get
            {
                var list = base.AllTransitions;

                if (TruthOutput != null)
                {
                    list.Add(TruthOutput);
                }

                return list;
            }
        }
        #endregion

        #region Public constructors and finalizers

        public DecisionActivity()
        {
            // Each decision starts with its own Expression so that ExpressionText can read
            // UIExpression on a new activity.
            Expression = new Expression {Description = @"Decision Expression"};
        }
        #endregion        

        #region Public operations

        /// <summary>
        /// Compares by reference. The base call clears DefaultOutput if it is the same object, and
        /// then TruthOutput is cleared if it matches.
        /// </summary>
        public override void RemoveTransition(object data)
        {
            base.RemoveTransition(data);

            if( TruthOutput == data )
            {
                TruthOutput = null;
            }
        }
        #endregion

        #region Protected operations
        protected override void OnValidate(ValidationItemCollection validationItems, System.Threading.CancellationTokenSource cancellationTokenSource = null)
        {
            base.OnValidate(validationItems);

            //Expresssion cannot be empty
            if (string.IsNullOrEmpty(ExpressionText))
            {
                validationItems.Add(new ValidationError("Decision Activity does not contain an expression.", "Activity Diagram Validation", ErrorLevel.Warning, this));
            }

            if (TruthOutput == null )
            {
                validationItems.Add(new ValidationError("Decision Activity must have a truth output", "Activity Diagram Validation", ErrorLevel.Warning, this));
            }

        }

        /// <summary>
        /// Any ExpressionException counts as 0.0, that is, false. Only an exact 1.0 takes
        /// TruthOutput, so results such as 2.0 or 0.999 follow DefaultOutput. The chosen activity's
        /// ExecuteToNextNode is called directly, so the walk recurses through the diagram and
        /// returns what the last activity returns, such as a StopActivity returning itself.
        /// </summary>
        protected override Activity OnExecuteToNextNode(SequentialActivityContext context)
        {
            double result = 0.0;
            try
            {
                result = ExpressionManagement.EvaluateExpression(Expression);
            }
            catch (ExpressionException)
            {
                result = 0.0;
            }

            if (result == 1.0)//1 is true
                return GetOutputActivity(TruthOutput.Destination, context).ExecuteToNextNode(context);                
            else 
                return GetOutputActivity(DefaultOutput.Destination, context).ExecuteToNextNode(context);
        }

        #endregion

        #region Private methods and operators
     
        #endregion
    }
}
