namespace IxtaTix.ObjectModel.Framework.ExpressionEngine;

using System.Drawing;
using global::System;
using global::System.Collections.Generic;
using Utility;

/// <summary>
/// ExpressionFunctionsDictionary Class.
/// </summary>
public class ExpressionFunctionsDictionary : Dictionary<string, ExpressionFunction>
{
    /// <summary>
    /// Initializes a new instance of the ExpressionFunctionsDictionary class.
    /// </summary>
    public ExpressionFunctionsDictionary()
        : base()
    {
        ////Logical Functions
        this.Add(new AndExpressionFunction());
        this.Add(new OrExpressionFunction());
        this.Add(new NotExpressionFunction());
        this.Add(new IfExpressionFunction());

        ////Conversion Functions
        this.Add(new MaxExpressionFunction());
        this.Add(new MinExpressionFunction());
        this.Add(new IntExpressionFunction());
        this.Add(new IsValidExpressionFunction());

        ////Math Functions
        this.Add(new Log10ExpressionFunction());
        this.Add(new LnExpressionFunction());
        this.Add(new ModExpressionFunction());

        ////Bitwise Operators
        this.Add(new BitwiseAndExpressionFunction());
        this.Add(new BitwiseNotExpressionFunction());
        this.Add(new BitwiseOrExpressionFunction());
        this.Add(new BitwiseXOrExpressionFunction());
        this.Add(new BitwiseShiftLeftExpressionFunction());
        this.Add(new BitwiseShiftRightExpressionFunction());
        this.Add(new XorExpressionFunction());

        this.Add(new RndExpressionFunction());

        this.Add(new AbsExpressionFunction());

        ////Trigonometric Functions in Radians
        this.Add(new SinExpressionFunction());
        this.Add(new CosExpressionFunction());
        this.Add(new TanExpressionFunction());

        this.Add(new CscExpressionFunction());
        this.Add(new SecExpressionFunction());
        this.Add(new CotExpressionFunction());

        this.Add(new AsinExpressionFunction());
        this.Add(new AcosExpressionFunction());
        this.Add(new AtanExpressionFunction());

        this.Add(new SinhExpressionFunction());
        this.Add(new CoshExpressionFunction());
        this.Add(new TanhExpressionFunction());

        this.Add(new CschExpressionFunction());
        this.Add(new SechExpressionFunction());
        this.Add(new CothExpressionFunction());

        this.Add(new AsinhExpressionFunction());
        this.Add(new AcoshExpressionFunction());
        this.Add(new AtanhExpressionFunction());

        this.Add(new IsFunctionActiveExpressionFunction());
        this.Add(new IsFunctionActionExpressionFunction());
        this.Add(new IsRelayFunctionActiveExpressionFunction());
    }

    /// <summary>
    /// This method evaluates a function and returns a token containing the value of the function.
    /// </summary>
    /// <param name="stack">the arguments for the function.</param>
    public void EvaluateFunction(Stack<Token> stack)
    {
        Arg.ValidateNotNull(nameof(stack), stack);
        Token functionValue = stack.Pop();

        // Arguments come off the evaluation stack last-first. Pushing them onto a second stack
        // puts the first argument back on top, so functions can Pop them in source order.
        Stack<Token> tokens = new(functionValue.FunctionParameterCount);

        for (int index = 0; index < functionValue.FunctionParameterCount; index++)
        {
            tokens.Push(stack.Pop());
        }

        // Arguments are popped before the name is checked, so the evaluation stack is already
        // reduced when InvalidFunctionException is thrown.
        if (!this.SupportsFunction(functionValue))
        {
            throw new InvalidFunctionException(functionValue);
        }

        ExpressionFunction function = this[functionValue.FunctionName];

        function.ValidateFunctionArgs(functionValue, tokens);
        Token returnValue = function.EvaluateFunction(tokens);
        stack.Push(returnValue);
    }

    /// <summary>
    /// Returns a value indicating whether the function is supported.
    /// </summary>
    /// <param name="rpnValue">the function.</param>
    /// <returns>returns true if the function is supported.</returns>
    public bool SupportsFunction(Token rpnValue)
    {
        Arg.ValidateNotNull(nameof(rpnValue), rpnValue);
        // Keys are stored in upper case by Add, so function names match regardless of case. Lookup
        // at evaluation time uses the token's FunctionName as given, without upper-casing it.
        return this.ContainsKey(rpnValue.FunctionName.ToUpperInvariant());
    }

    /// <summary>
    /// Gets the function from the function enumerator index.
    /// </summary>
    /// <param name="functionEnum">the function enumerator implicit index.</param>
    /// <returns>the function.</returns>
    public string GetFunctionFromEnumerator(int functionEnum)
    {
        // This is a linear search, and it returns the first match. An unknown id gives an empty
        // string.
        foreach (KeyValuePair<string, ExpressionFunction> functionKeyPair in this)
        {
            if (functionEnum == functionKeyPair.Value.FunctionEnumeration)
            {
                return functionKeyPair.Key;
            }
        }

        return string.Empty;
    }

    protected void Add(ExpressionFunction expressionFunction)
    {
        Arg.ValidateNotNull(nameof(expressionFunction), expressionFunction);
        // Registering the same name twice makes Dictionary.Add throw, so each function name must
        // be unique, ignoring case.
        this.Add(expressionFunction.Name.ToUpperInvariant(), expressionFunction);
    }
}

/// <summary>
/// StringExpressionFunctionsDictionary.
/// </summary>
public class StringExpressionFunctionsDictionary : ExpressionFunctionsDictionary
{
    /// <summary>
    /// Initializes a new instance of the StringExpressionFunctionsDictionary class.
    /// </summary>
    public StringExpressionFunctionsDictionary()
        : base()
    {
        this.Add(new ConcatenateExpressionFunction());
        this.Add(new CompareStringExpressionFunction());
        this.Add(new SubStringExpressionFunction());
        this.Add(new IndexOfExpressionFunction());
    }
}

/// <summary>
/// ExpressionFunction abstract class.
/// </summary>
public abstract class ExpressionFunction
{
    /// <summary>
    /// Initializes a new instance of the ExpressionFunction class.
    /// </summary>
    /// <param name="enumValue">the function enumerator localization identifier.</param>
    /// <param name="name">the function name.</param>
    /// <param name="argumentCount">the number of arguments in the function.</param>
    protected ExpressionFunction(int enumValue, string name, int argumentCount)
    {
        // By default a function is available in both device formats. Subclasses narrow this in
        // their constructors to have the function removed for the other format.
        this.SupportedFormat = SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat;
        this.FunctionEnumeration = enumValue;
        this.Name = name;
        this.ArgumentCount = argumentCount;
    }

    /// <summary>
    /// Gets the function enumerator identifier.
    /// </summary>
    public int FunctionEnumeration { get; protected set; }

    /// <summary>
    /// Gets the function name.
    /// </summary>
    public string Name { get; protected set; }

    /// <summary>
    /// Gets the number of arguments the function must support.
    /// </summary>
    public int ArgumentCount { get; protected set; }

    /// <summary>
    /// Gets the functions description.
    /// </summary>
    public string Description { get; protected set; }

    /// <summary>
    /// Gets the serializedFormats supported by this function
    /// </summary>
    public SerializerFormats SupportedFormat { get; protected set; }

    /// <summary>
    /// Gets the signature of the function.
    /// </summary>
    public string Signature { get; protected set; }

    /// <summary>
    /// Gets the expression function highlight color.
    /// </summary>
    public virtual Color Highlight => Color.Blue;

    /// <summary>
    /// This method evaluates the function and returns a value.
    /// </summary>
    /// <param name="tokens">the function arguments.</param>
    /// <returns>the token with the result.</returns>
    internal abstract Token EvaluateFunction(Stack<Token> tokens);

    /// <summary>
    /// This method validates the arguments for the expression function.
    /// </summary>
    /// <param name="functionToken">the function.</param>
    /// <param name="arguments">the arguments.</param>
    public virtual void ValidateFunctionArgs(Token functionToken, Stack<Token> arguments)
    {
        Arg.ValidateNotNull(nameof(arguments), arguments);

        // An ArgumentCount of zero or less means any number of arguments is accepted, as And and
        // Or do with -1.
        if (this.ArgumentCount > 0 && arguments.Count != this.ArgumentCount)
        {
            throw new ArgumentCountException(functionToken, this.ArgumentCount);
        }

        foreach (Token token in arguments)
        {
            // String literals are rejected for every function that does not override this method,
            // so only overrides such as If accept them.
            if (token.IsStringLiteral())
            {
                throw new NumberFormatNotRecognizedException(functionToken);
            }
        }
    }

    /// <summary>
    /// This method simply returns an expression token created from the data in the object.
    /// </summary>
    /// <param name="data">the data to use.</param>
    /// <returns>the token for the data in the object.</returns>
    public static Token CreateToken(object data)
    {
        Arg.ValidateNotNull(nameof(data), data);
        return new Token { Data = data.ToString()!, Position = 0 };
    }
}

internal class AndExpressionFunction : ExpressionFunction
{
    public AndExpressionFunction()
        : base(1, "And", -1)
    {
        // The result is 1 only when no argument is 0. An empty argument list gives 1.
        this.Description = "Returns 1 if all values are 0 otherwise returns 0.";
        this.Signature = "And( number , number , ...)";
    }

    internal override Token EvaluateFunction(Stack<Token> tokens)
    {
        foreach (Token token in tokens)
        {
            if (token.AsNumber() == 0)
            {
                return CreateToken(0);
            }
        }

        return CreateToken(1);
    }
}

internal class OrExpressionFunction : ExpressionFunction
{
    public OrExpressionFunction()
        : base(2, "Or", -1)
    {
        // An empty argument list gives 0.
        this.Description = "Returns 1 if any value is not 0 otherwise returns 0.";
        this.Signature = "Or( number , number , ...)";
    }

    internal override Token EvaluateFunction(Stack<Token> tokens)
    {
        foreach (Token token in tokens)
        {
            if (token.AsNumber() != 0)
            {
                return CreateToken(1);
            }
        }

        return CreateToken(0);
    }
}

internal class NotExpressionFunction : ExpressionFunction
{
    public NotExpressionFunction()
        : base(3, "Not", 1)
    {
        this.Description = "Returns 1 if number = 0 else returns 0.";
        this.Signature = "Not( number )";
    }

    internal override Token EvaluateFunction(Stack<Token> tokens)
    {
        Token token = tokens.Pop();
        // Convert.ToInt16(bool) gives 1 for true and 0 for false.
        return CreateToken(Convert.ToInt16(token.AsNumber() == 0));
    }
}

internal class IfExpressionFunction : ExpressionFunction
{
    public IfExpressionFunction()
        : base(4, "If", 3)
    {
        this.Description = "Evaluates logical = 1 and returns True otherwise returns False Value.";
        this.Signature = "If( logical , any trueValue , any falsevalue )";
    }

    /// <summary>
    /// This override keeps only the count check, so string literals are allowed in either branch of
    /// If.
    /// </summary>
    public override void ValidateFunctionArgs(Token functionToken, Stack<Token> arguments)
    {
        Arg.ValidateNotNull(nameof(arguments), arguments);

        if (this.ArgumentCount > 0 && arguments.Count != this.ArgumentCount)
        {
            throw new ArgumentCountException(functionToken, this.ArgumentCount);
        }
    }

    internal override Token EvaluateFunction(Stack<Token> tokens)
    {
        if (tokens.Count != this.ArgumentCount)
        {
            // This guard covers direct calls to EvaluateFunction that bypass ValidateFunctionArgs.
            throw new ArgumentCountException(CreateToken("IF"), this.ArgumentCount);
        }

        double logicalValue = tokens.Pop().AsNumber();
        Token trueValue = tokens.Pop();
        Token falseValue = tokens.Pop();
        // The chosen branch token is returned unchanged, so its type (string, variable or number)
        // passes through to the result.
        return logicalValue != 0 ? trueValue : falseValue;
    }
}

internal class MaxExpressionFunction : ExpressionFunction
{
    public MaxExpressionFunction()
        : base(5, "Max", 2)
    {
        this.Description = "Returns Max of two numbers.";
        this.Signature = "Max( number , number )";
    }

    internal override Token EvaluateFunction(Stack<Token> tokens)
    {
        double left = tokens.Pop().AsNumber();
        double right = tokens.Pop().AsNumber();

        return CreateToken(Math.Max(left, right));
    }
}

internal class MinExpressionFunction : ExpressionFunction
{
    public MinExpressionFunction()
        : base(6, "Min", 2)
    {
        this.Description = "Returns Min of two numbers.";
        this.Signature = "Min( number , number )";
    }

    internal override Token EvaluateFunction(Stack<Token> tokens)
    {
        double left = tokens.Pop().AsNumber();
        double right = tokens.Pop().AsNumber();

        return CreateToken(Math.Min(left, right));
    }
}

internal class IntExpressionFunction : ExpressionFunction
{
    public IntExpressionFunction()
        : base(7, "Int", 1)
    {
        this.Description = "Returns number converted to integer(truncated).";
        this.Signature = "Int( number )";
    }

    internal override Token EvaluateFunction(Stack<Token> tokens)
    {
        double value = tokens.Pop().AsNumber();
        // The value is clamped to the int range first because Convert.ToInt32 throws
        // OverflowException outside that range. The fraction is dropped with Math.Truncate before
        // the conversion: 2.5 gives 2 and 3.7 gives 3.
        value = Math.Max(int.MinValue, value);
        value = Math.Min(int.MaxValue, value);
        return CreateToken(Convert.ToInt32(Math.Truncate(value)));
    }
}

internal class IsValidExpressionFunction : ExpressionFunction
{
    public IsValidExpressionFunction()
        : base(8, "IsValid", 1)
    {
        this.Description = "Returns if a variable is valid.";
        this.Signature = "Isvalid( variable )";
    }

    internal override Token EvaluateFunction(Stack<Token> tokens)
    {
        /* This will throw exception if the variable is not valid */
        tokens.Pop().AsNumber();
        // An invalid argument fails inside AsNumber, so this function never returns 0. It either
        // returns 1 or throws.
        return CreateToken(1);
    }
}

internal class Log10ExpressionFunction : ExpressionFunction
{
    public Log10ExpressionFunction()
        : base(9, "Log10", 1)
    {
        this.Description = "Returns Log10 of a number.";
        this.Signature = "Log10( number )";
    }

    internal override Token EvaluateFunction(Stack<Token> tokens)
    {
        double value = tokens.Pop().AsNumber();
        // When the value is zero or negative, int.MinValue is returned as a sentinel instead of
        // NaN or -Infinity.
        if (value > 0)
        {
            return CreateToken(Math.Log10(value));
        }

        return CreateToken(int.MinValue);
    }
}

internal class LnExpressionFunction : ExpressionFunction
{
    public LnExpressionFunction()
        : base(10, "Ln", 1)
    {
        this.Description = "Returns Natural Log (Ln) of a number.";
        this.Signature = "Ln( number )";
    }

    internal override Token EvaluateFunction(Stack<Token> tokens)
    {
        double value = tokens.Pop().AsNumber();
        if (value > 0)
        {
            return CreateToken(Math.Log(value));
        }

        return CreateToken(int.MinValue);
    }
}

internal class ModExpressionFunction : ExpressionFunction
{
    public ModExpressionFunction()
        : base(11, "Mod", 2)
    {
        this.Description = "Returns Modulus of two numbers.";
        this.Signature = "Mod( number numerator , number divisor )";
    }

    internal override Token EvaluateFunction(Stack<Token> tokens)
    {
        double numerator = tokens.Pop().AsNumber();
        double divisor = tokens.Pop().AsNumber();

        // A divisor of 0 gives 0 instead of NaN.
        if (divisor == 0)
        {
            return CreateToken(0);
        }

        double returnValue = numerator % divisor;

        // This shifts the result into the divisor's range when the remainder is negative. For
        // example, -7 mod 3 gives -1 + 3 = 2. With a negative divisor, -7 mod -3 gives -1 + -3 =
        // -4.
        if (returnValue < 0)
        {
            returnValue += divisor;
        }

        return CreateToken(returnValue);
    }
}

internal class XorExpressionFunction : ExpressionFunction
{
    public XorExpressionFunction()
        : base(18, "XOr", 2)
    {
        this.Description = "Returns Xor of two numbers.";
        this.Signature = "XOr( number left , number right )";
    }

    internal override Token EvaluateFunction(Stack<Token> tokens)
    {
        double left = tokens.Pop().AsNumber();
        double right = tokens.Pop().AsNumber();
        // Both operands are cast to int, which truncates fractions, before the XOR is applied. For
        // example, 5.9 XOr 3 gives 5 ^ 3 = 6.
        return CreateToken((int)left ^ (int)right);
    }
}
