using System.Collections.Generic;
using System.Linq;
using IxtaTix.ObjectModel.Framework.Utility;

namespace IxtaTix.ObjectModel.Framework.ExpressionEngine
{
    /// <summary>
    /// Maps each operator symbol to its implementation. Keys are the symbols, so each operator may
    /// be registered only once.
    /// </summary>
    public class OperatorFunctionsDictionary : Dictionary<string, OperatorFunction>
    {
        public OperatorFunctionsDictionary()
        {
            // Only these operators are registered. NegativeOperatorFunction ("~") is not among
            // them, so a "~" token is never found here.
            Add(new ExponentOperatorFunction());
            Add(new MultiplyOperatorFunction());
            Add(new DivideOperatorFunction());
            Add(new AdditionOperatorFunction());
            Add(new SubtractOperatorFunction());
            Add(new GreaterThanOperatorFunction());
            Add(new LessThanOperatorFunction());
            Add(new GreaterThanOrEqualOperatorFunction());
            Add(new LessThanOrEqualOperatorFunction());
            Add(new EqualOperatorFunction());
            Add(new NotEqualOperatorFunction());
            Add(new LeftParenOperatorFunction());
            Add(new RightParenOperatorFunction());
        }

        private void Add(OperatorFunction operatorFunction)
        {
            // Dictionary.Add throws on a duplicate key, so two functions sharing a symbol fail at
            // construction.
            Add(operatorFunction.Operator, operatorFunction);
        }

        ///<summary>
        /// This method pops values off a stack and evaluates them according
        /// to a defined operator.  It is assumed that the stack contains at
        /// least three Tokens:  A number, a number, and an operator function.
        /// If the stack does not contain at least three Tokens, or if the
        /// operator does not exist, or if one of the Tokens is not a number
        /// (variable or constant), the method raise an exception.  The result
        /// of the evaluation is added to the stack.
        /// </summary>
        public void EvaluateOperator(Stack<Token> stack)
        {
            // Pop order matters. The operator is on top, then the right operand, then the left
            // one. For a stack built by pushing 7, 2, "-", the result is 7 - 2 = 5.
            Arg.ValidateNotNull("stack", stack);

            Token operatorToken = stack.Pop();
            Token rightOperand = stack.Pop();
            Token leftOperand = stack.Pop();

            if (!SupportsOperator(operatorToken))
            {
                throw new OperatorDoesNotExistException(operatorToken);
            }
            else if (!(leftOperand.IsNumber() && rightOperand.IsNumber()))
            {
                throw new OperatorMisMatchException(operatorToken);
            }
            else
            {
                double leftValue = leftOperand.AsNumber();
                double rightValue = rightOperand.AsNumber();
                // The left operand was pushed first, so it is passed first.
                double evaluatedValue = this[operatorToken.Data].EvaluateOperator(leftValue, rightValue);

                // The result goes back as text, so a later AsNumber call re-parses it.
                stack.Push(new Token()
                {
                    Data = evaluatedValue.ToString(),
                    Position = 0
                });
            }
        }

        public int CalculatePrecedence(Token current)
        {
            Arg.ValidateNotNull("current", current);

            if (ContainsKey(current.Data))
            {
                return this[current.Data].Precedense;
            }
            // Anything that is not a registered operator ranks below the parentheses (-1).
            return -10;
        }

        public int CalculatePrecedence(string op)
        {
            Arg.ValidateNotNull("op", op);

            if (ContainsKey(op))
			{
                return this[op].Precedense;
			}
            return -10;
        }

        /// <summary>
        /// Returns true when the left operator should be applied first. Ties return true, which
        /// makes equal-precedence operators left-associative. For example, "a - b + c" becomes "(a
        /// - b) + c".
        /// </summary>
        public bool LeftBeforeRight(Token leftToken, Token rightToken)
        {
            string originalValue  = leftToken.Data;
            // "~" is not registered, so it briefly borrows the precedence of "-" (10). Otherwise
            // it would get -10.
            if (leftToken.Data == "~")
                leftToken.Data = "-";

            // LHS has higher precedense while want to return false
            // or LHS has # greater or equal precedense while want to return true
            int LHSPrecedence = CalculatePrecedence(leftToken);

            // Restore value after we are done with calculation
            leftToken.Data = originalValue;

            return LHSPrecedence >= CalculatePrecedence(rightToken);
        }

        public string[] GetAllOperators()
        {
            // Longest symbols come first so a scanner matches ">=" before ">" and "!=" before any
            // shorter prefix.
            return Keys.OrderByDescending(s => s.Length).ToArray();
        }

        /// <summary>
        /// This method returns true if the Token represents a supported operator.
        /// </summary>
        /// <param name="rpnValue">The Token to test.</param>
        /// <returns>True if the Token represents a supported operator;
        /// false otherwise.</returns>
        internal bool SupportsOperator(Token rpnValue)
        {
            return ContainsKey(rpnValue.Data);
        }
    }
}
