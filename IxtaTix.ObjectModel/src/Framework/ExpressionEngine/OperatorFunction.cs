/*
 * Defines the binary operators of the expression engine on doubles. Each subclass hands its symbol
 * and precedence to the protected base constructor and implements EvaluateOperator.
 * OperatorFunctionsDictionary keys one instance of each by symbol and calls EvaluateOperator with
 * the left operand first. Comparisons return 1 or 0 so their results stay numeric. Parentheses and
 * "~" carry a symbol and precedence for ordering only, and throw NotSupportedException if
 * evaluated.
 */
using System;

namespace IxtaTix.ObjectModel.Framework.ExpressionEngine
{
    public abstract class OperatorFunction
    {
        /// <summary>
        /// Symbol the dictionary uses as its key; two operators with the same symbol could not both
        /// be added there.
        /// </summary>
        public string Operator
        {
            get; protected set;
        }

        /// <summary>
        /// Higher binds tighter: ^ and ~ at 200, * and / at 100, + and - at 10, comparisons at 5.
        /// LeftBeforeRight applies the left operator first when its value is greater or equal.
        /// </summary>
        public int Precedense
        {
            get; protected set;
        }

        protected OperatorFunction(string operatorName, int precedense)
        {
            Operator = operatorName;
            Precedense = precedense;
        }

        /// <summary>
        /// Operand order matters for -, / and ^: with ^, EvaluateOperator(2, 3) gives 8 and
        /// EvaluateOperator(3, 2) gives 9.
        /// </summary>
        public abstract double EvaluateOperator(double argumentLeft, double argumentRight);
    }

    public class LeftParenOperatorFunction : OperatorFunction
    {
        /// <summary>
        /// Precedence -1 is below every evaluating operator, so a pending '(' never counts as
        /// applying before an operator to its right.
        /// </summary>
        public LeftParenOperatorFunction()
            : base ("(", -1)
        {
        }

        public override double EvaluateOperator(double argumentLeft, double argumentRight)
        {
            throw new NotSupportedException();
        }
    }

    public class RightParenOperatorFunction : OperatorFunction
    {
        public RightParenOperatorFunction()
            : base(")", -1)
        {
        }

        public override double EvaluateOperator(double argumentLeft, double argumentRight)
        {
            throw new NotSupportedException();
        }
    }
    
    public class ExponentOperatorFunction : OperatorFunction
    {
        public ExponentOperatorFunction()
            : base ("^", 200)
        {
        }

        public override double EvaluateOperator(double argumentLeft, double argumentRight)
        {
            // Math.Pow returns NaN for a negative base with a fractional exponent, for example
            // (-8) ^ 0.5.
            return Math.Pow(argumentLeft, argumentRight);
        }
    }

    public class MultiplyOperatorFunction : OperatorFunction
    {
        public MultiplyOperatorFunction()
            : base ("*", 100)
        {
        }

        public override double EvaluateOperator(double argumentLeft, double argumentRight)
        {
            return argumentLeft * argumentRight;
        }
    }

    public class DivideOperatorFunction : OperatorFunction
    {
        public DivideOperatorFunction()
            : base ("/", 100)
        {
        }

        public override double EvaluateOperator(double argumentLeft, double argumentRight)
        {
            // Protect against divide by zero, return value of '0'
            if (argumentRight == 0)
                return 0;
            // Both operands are doubles, so 7 / 2 gives 3.5, not 3.
            return argumentLeft / argumentRight;
        }
    }

    public class AdditionOperatorFunction : OperatorFunction
    {
        public AdditionOperatorFunction()
            : base ("+", 10)
        {
        }

        public override double EvaluateOperator(double argumentLeft, double argumentRight)
        {
            return argumentLeft + argumentRight;
        }
    }

    public class NegativeOperatorFunction : OperatorFunction
    {
        /// <summary>
        /// Unary minus: it is not registered in OperatorFunctionsDictionary, and LeftBeforeRight
        /// looks up '-' in its place when it is the left token.
        /// </summary>
        public NegativeOperatorFunction()
            : base("~", 200)
        {
        }

        public override double EvaluateOperator(double argumentLeft, double argumentRight)
        {
            throw new NotSupportedException();
        }
    }

    public class SubtractOperatorFunction : OperatorFunction
    {
        public SubtractOperatorFunction()
            : base ("-", 10)
        {
        }

        public override double EvaluateOperator(double argumentLeft, double argumentRight)
        {
            return argumentLeft - argumentRight;
        }
    }

    public class GreaterThanOperatorFunction : OperatorFunction
    {
        public GreaterThanOperatorFunction()
            : base(">", 5)
        {
        }

        public override double EvaluateOperator(double argumentLeft, double argumentRight)
        {
            // 1 means true and 0 false, so (3 > 2) + 1 evaluates to 2.
            return (argumentLeft > argumentRight) ? 1 : 0;
        }
    }

    public class LessThanOperatorFunction : OperatorFunction
    {
        public LessThanOperatorFunction()
            : base("<", 5)
        {
        }

        public override double EvaluateOperator(double argumentLeft, double argumentRight)
        {
            return (argumentLeft < argumentRight) ? 1 : 0;
        }
    }

    public class GreaterThanOrEqualOperatorFunction : OperatorFunction
    {
        /// <summary>
        /// Two characters; GetAllOperators lists symbols longest first, so '&gt;=' comes ahead of
        /// '&gt;' in that list.
        /// </summary>
        public GreaterThanOrEqualOperatorFunction()
            : base(">=", 5)
        {
        }

        public override double EvaluateOperator(double argumentLeft, double argumentRight)
        {
            return (argumentLeft >= argumentRight) ? 1 : 0;
        }
    }

    public class LessThanOrEqualOperatorFunction : OperatorFunction
    {
        public LessThanOrEqualOperatorFunction()
            : base("<=", 5)
        {
        }

        public override double EvaluateOperator(double argumentLeft, double argumentRight)
        {
            return (argumentLeft <= argumentRight) ? 1 : 0;
        }
    }

    public class EqualOperatorFunction : OperatorFunction
    {
        public EqualOperatorFunction()
            : base("=", 5)
        {
        }

        public override double EvaluateOperator(double argumentLeft, double argumentRight)
        {
            // Exact double comparison: 0.1 + 0.2 = 0.3 gives 0 because the sum is
            // 0.30000000000000004.
            return (argumentLeft == argumentRight) ? 1 : 0;
        }
    }

    public class NotEqualOperatorFunction : OperatorFunction
    {
        public NotEqualOperatorFunction()
            : base("!=", 5)
        {
        }

        public override double EvaluateOperator(double argumentLeft, double argumentRight)
        {
            return (argumentLeft != argumentRight) ? 1 : 0;
        }
    }
}
