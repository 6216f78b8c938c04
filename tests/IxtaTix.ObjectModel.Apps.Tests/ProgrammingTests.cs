/*
 * Tests on the programming side of the CXM110 configuration: finding a variable by GUID, turning a
 * UI expression into a GUID equation and an RPN string, evaluating it, bitwise functions on values
 * with the top bit set, evaluating while CachedObject caching is on, and running a small flow.
 * Expressions resolve names against the opened configuration, so each test opens it before
 * building Expression objects. Speed is read as 3 here: Speed * 2 + 1 evaluates to 7 in the
 * expression tests, and 7 is also the value the flow writes.
 */
using System.Linq;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.ExpressionEngine;
using IxtaTix.ObjectModel.Programming;
using IxtaTix.ObjectModel.Programming.ActivityProgramming;

namespace IxtaTix.ObjectModel.Apps.Tests
{
    public class ProgrammingTests
    {
        [Fact]
        public void ALoadedVariableIsFoundEvaluatedAndWrittenAsRpn()
        {
            var programming = Configs.Open("CXM110").ProgrammingConfiguration;
            // Single makes sure that the loaded file holds exactly one Speed variable.
            var speed = programming.Variables.Single(v => v.Name == "Speed");
            var expression = new Expression { UIExpression = "Speed * 2 + 1" };

            Assert.Same(speed, programming.FindVariable(speed.GuidAsString));
            // Equation is the UI text with the variable name replaced by the variable's GUID
            // string.
            Assert.Equal(speed.GuidAsString + " * 2 + 1", expression.Equation);
            Assert.Equal(7, ExpressionManagement.EvaluateExpression(expression));
            // The RPN string is postfix: the variable as V plus its ObjectId, each constant with
            // an i before it, the operators after their operands, and a closing NUL.
            Assert.Equal($"V{speed.ObjectId}i2*i1+\0", ExpressionManagement.GetRPNString(expression));
            // Int drops the fraction, as its description says.
            Assert.Equal(3, ExpressionManagement.EvaluateExpression(new Expression { UIExpression = "Int(3.7)" }));
        }

        /// <summary>
        /// The cases need unsigned 32-bit behaviour. BitwiseNot(0) is 0xFFFFFFFF, and ANDing it
        /// with 2^31 keeps 2147483648. Shifting 0xFFFFFFFF right by 28 gives 0xF = 15 rather than a
        /// sign-filled value.
        /// </summary>
        [Theory]
        [InlineData("BitwiseAnd(BitwiseNot(0), 2147483648)", 2147483648)]
        [InlineData("BitwiseOr(2147483648, 1)", 2147483649)]
        [InlineData("BitwiseNot(BitwiseNot(5))", 5)]
        [InlineData("BitwiseShiftRight(BitwiseNot(0), 28)", 15)]
        public void BitwiseFunctionsKeepTheTopBitOfA32BitValue(string equation, double result)
        {
            // The configuration is opened only to give the expressions a context. Its root is not
            // needed.
            Configs.Open("CXM110");

            Assert.Equal(result, ExpressionManagement.EvaluateExpression(new Expression { UIExpression = equation }));
        }

        [Fact]
        public void WhileCachingAValidationPassLeavesEvaluationWithInitialValuesAndNoStrayLocals()
        {
            var programming = Configs.Open("CXM110").ProgrammingConfiguration;
            var flow = new SequentialActivity { Name = "Flow" };
            programming.Activities.Add(flow);
            // Gear is local to the flow, with an initial value of 4, so Gear + 1 should evaluate
            // to 5.
            flow.LocalVariables.Add(new Variable { Name = "Gear", NameIdentifier = "Gear", InitialValue = 4 });
            var set = new SetVariableActivity();
            flow.Children.Add(set);
            var item = new SetVariableActivityItem();
            set.MappedVariables.Add(item);
            item.Expression.UIExpression = "Gear + 1";
            var expression = new Expression { UIExpression = "Speed * 2 + 1" };

            // validation and saving cache the variables
            CachedObject.EnableCaching();
            // Caching is switched on and off through static calls. The finally block turns it off
            // even when an assertion fails, so later tests in the process do not run with caching
            // on.
            try
            {
                // Building the RPN string first runs a validation-like pass while caching is on,
                // before anything is evaluated.
                ExpressionManagement.GetRPNString(expression);
                Assert.Equal(7, ExpressionManagement.EvaluateExpression(expression));

                // The flow-local Gear resolves to its initial value: 4 + 1 = 5.
                Assert.Equal(5, ExpressionManagement.EvaluateExpression(item.Expression));
                // The evaluator for the configuration-level expression must not pick up the flow's
                // local Gear among its variables.
                Assert.DoesNotContain("Gear", ExpressionManagement.CreateExpressionEvaluator(expression, false).NumericVariables.Keys);
            }
            finally
            {
                CachedObject.DisableCaching();
            }
        }

        [Fact]
        public void AFlowSetsAVariableAndItsDecisionTakesTheTrueBranch()
        {
            var programming = Configs.Open("CXM110").ProgrammingConfiguration;
            var speed = programming.Variables.Single(v => v.Name == "Speed");
            var flow = new SequentialActivity { Name = "Flow" };
            programming.Activities.Add(flow);
            var start = new StartActivity();
            var set = new SetVariableActivity();
            var decide = new DecisionActivity();
            var high = new StopActivity();
            var low = new StopActivity();
            // The order in which children are added does not set the path. The transitions below
            // link the nodes by GUID string.
            foreach (var activity in new Activity[] { start, set, decide, high, low })
                flow.Children.Add(activity);
            start.DefaultOutput = new FlowTransition { Destination = set.GuidAsString };
            // This item writes to the global Speed, so the flow changes the configuration's
            // variable.
            var item = new SetVariableActivityItem { MappedVariable = speed.GuidAsString };
            set.MappedVariables.Add(item);
            item.Expression.UIExpression = "Speed * 2 + 1";
            set.DefaultOutput = new FlowTransition { Destination = decide.GuidAsString };
            decide.Expression.UIExpression = "Speed > 5";
            decide.TruthOutput = new FlowTransition { Destination = high.GuidAsString };
            decide.DefaultOutput = new FlowTransition { Destination = low.GuidAsString };

            // Execution starts at the flow's start node, follows the transitions through the set
            // and the decision, and returns the stop node it reaches.
            var reached = flow.ExecuteToNextNode(new SequentialActivityContext { RootActivity = flow });

            // The set node writes Speed's initial value: 3 * 2 + 1 = 7.
            Assert.Equal(7, speed.InitialValue);
            // 7 > 5, so the decision follows TruthOutput to the high node rather than
            // DefaultOutput.
            Assert.Same(high, reached);
        }
    }
}
