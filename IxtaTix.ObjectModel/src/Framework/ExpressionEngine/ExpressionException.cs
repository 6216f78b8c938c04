namespace IxtaTix.ObjectModel.Framework.ExpressionEngine;

using System;

/// <summary>
/// Expression Exception.
/// </summary>
public class ExpressionException : Exception
{
    /// <summary>
    /// Initializes a new instance of the ExpressionException class.
    /// </summary>
    /// <param name="message">the message.</param>
    /// <param name="position">character position in the expression where the error occurred.</param>
    public ExpressionException(string message, int position)
        : base("Pos:" + position + " " + message)
    {
    }
}

/// <summary>
/// OperatorDoesNotExistException.
/// </summary>
public class OperatorDoesNotExistException : ExpressionException
{
    /// <summary>
    /// Initializes a new instance of the OperatorDoesNotExistException class.
    /// </summary>
    /// <param name="token">the token that caused the exception.</param>
    public OperatorDoesNotExistException(Token token)
        : base("Expected an operator:" + token.Data, token.Position)
    {
    }
}

/// <summary>
/// InvalidFunctionException.
/// </summary>
public class InvalidFunctionException : ExpressionException
{
    /// <summary>
    /// Initializes a new instance of the InvalidFunctionException class.
    /// </summary>
    /// <param name="token">the token that caused the exception.</param>
    public InvalidFunctionException(Token token)
        : base("Not a valid function name:" + token.Data, token.Position)
    {
    }
}

/// <summary>
/// InvalidStringLiteralInNumericExpressionException.
/// </summary>
public class InvalidStringLiteralInNumericExpressionException : ExpressionException
{
    /// <summary>
    /// Initializes a new instance of the InvalidStringLiteralInNumericExpressionException class.
    /// </summary>
    /// <param name="token">the token that caused the exception.</param>
    public InvalidStringLiteralInNumericExpressionException(Token token)
        : base("String Literals not allowed in numeric expressions:" + token.Data, token.Position)
    {
    }
}

/// <summary>
/// VariableNotFoundException.
/// </summary>
public class VariableNotFoundException : ExpressionException
{
    /// <summary>
    /// Initializes a new instance of the VariableNotFoundException class.
    /// </summary>
    /// <param name="token">the token that caused the exception.</param>
    public VariableNotFoundException(Token token)
        : base("The variable specified is not valid:" + token.Data, token.Position)
    {
    }
}

/// <summary>
/// UnbalancedLeftParenthesisException.
/// </summary>
public class UnbalancedLeftParenthesisException : ExpressionException
{
    /// <summary>
    /// Initializes a new instance of the UnbalancedLeftParenthesisException class.
    /// </summary>
    /// <param name="token">the token that caused the exception.</param>
    public UnbalancedLeftParenthesisException(Token token)
        : base("A Left Parenthesis without matching Right Parenthesis:" + token.Data, token.Position)
    {
    }
}

/// <summary>
/// UnbalancedRightParenthesisException.
/// </summary>
public class UnbalancedRightParenthesisException : ExpressionException
{
    /// <summary>
    /// Initializes a new instance of the UnbalancedRightParenthesisException class.
    /// </summary>
    /// <param name="token">the token that caused the exception.</param>
    public UnbalancedRightParenthesisException(Token token)
        : base("A Right Parenthesis without matching Left Parenthesis:" + token.Data, token.Position)
    {
    }
}

/// <summary>
/// InvalidTokenException.
/// </summary>
public class InvalidTokenException : ExpressionException
{
    /// <summary>
    /// Initializes a new instance of the InvalidTokenException class.
    /// </summary>
    /// <param name="token">the token that caused the exception.</param>
    public InvalidTokenException(Token token)
        : base("The token is not recognized:" + token.Data, token.Position)
    {
    }
}

/// <summary>
/// OperatorMisMatchException.
/// </summary>
public class OperatorMisMatchException : ExpressionException
{
    /// <summary>
    /// Initializes a new instance of the OperatorMisMatchException class.
    /// </summary>
    /// <param name="token">the token that caused the exception.</param>
    public OperatorMisMatchException(Token token)
        : base("The operator expected a value:" + token.Data, token.Position)
    {
    }
}

/// <summary>
/// NumberFormatNotRecognizedException.
/// </summary>
public class NumberFormatNotRecognizedException : ExpressionException
{
    /// <summary>
    /// Initializes a new instance of the NumberFormatNotRecognizedException class.
    /// </summary>
    /// <param name="token">the token that caused the exception.</param>
    public NumberFormatNotRecognizedException(Token token)
        : base("The number you have provided is not valid:" + token.Data, token.Position)
    {
    }
}

/// <summary>
/// ArgumentCountException.
/// </summary>
public class ArgumentCountException : ExpressionException
{
    /// <summary>
    /// Initializes a new instance of the ArgumentCountException class.
    /// </summary>
    /// <param name="token">the token that caused the exception.</param>
    /// <param name="count">the number of arguments that are required.</param>
    public ArgumentCountException(Token token, int count)
        : base("Invalid number of arguments passed to function:" + token.Data + " requires " + count + "arguments", token.Position)
    {
    }
}

/// <summary>
/// CommaPlacementException.
/// </summary>
public class CommaPlacementException : ExpressionException
{
    /// <summary>
    /// Initializes a new instance of the CommaPlacementException class.
    /// </summary>
    /// <param name="token">the token that caused the exception.</param>
    public CommaPlacementException(Token token)
        : base("Invalid comma placement: " + token.Data, token.Position)
    {
    }
}

/// <summary>
/// LiteralPlacementException.
/// </summary>
public class LiteralPlacementException : ExpressionException
{
    /// <summary>
    /// Initializes a new instance of the LiteralPlacementException class.
    /// </summary>
    /// <param name="token">the token that caused the exception.</param>
    public LiteralPlacementException(Token token)
        : base("Two literals right next to each other: " + token.Data, token.Position)
    {
    }
}
