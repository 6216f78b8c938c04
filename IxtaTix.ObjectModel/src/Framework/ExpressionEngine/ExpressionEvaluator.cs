namespace IxtaTix.ObjectModel.Framework.ExpressionEngine;

using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Utility;

/// <summary>
/// ExpressionEvaluator Class.
/// </summary>
public class ExpressionEvaluator
{
    /// <summary>
    /// The pattern removes everything from "//" to the end of the line, plus the line breaks that
    /// follow it, so a comment line joins onto the next line. A "//" inside a string literal is
    /// removed as well.
    /// </summary>
    private static readonly Regex regex = new(@"//.*[\r\n]*", RegexOptions.Compiled);

    private readonly bool supportsStrings;

    private ExpressionParser expressionParser = new();

    private ExpressionFunctionsDictionary validFunctions = new();

    private Dictionary<string, string> validStringVariables = [];
    private Dictionary<string, double> validNumericVariables = [];

    /// <summary>
    /// Initializes a new instance of the ExpressionEvaluator class.
    /// </summary>
    /// <param name="supportStrings">string should be evaluated.</param>
    /// <param name="format">the serialized format</param>
    public ExpressionEvaluator(bool supportStrings, SerializerFormats format)
    {
        this.supportsStrings = supportStrings;

        // Without string support, the parser and function table stay as the field initializers
        // built them, so the string functions are never added.
        if (supportStrings)
        {
            this.validFunctions = new StringExpressionFunctionsDictionary();
            this.expressionParser = new ExpressionParser(this.validFunctions);
        }

        // remove functions that aren't supported by the expression engine format.
        List<string> functionsToRemove = new();
        // Names are collected first and removed in a second loop because removing entries from a
        // Dictionary while enumerating it throws.
        foreach (KeyValuePair<string, ExpressionFunction> pair in this.validFunctions)
        {
            // HasFlag needs every bit of format to be set in SupportedFormat, so a combined format
            // keeps only the functions that support all of its parts.
            if (!pair.Value.SupportedFormat.HasFlag(format))
            {
                functionsToRemove.Add(pair.Key);
            }
        }

        foreach (string funcName in functionsToRemove)
        {
            this.validFunctions.Remove(funcName);
        }

        // By default, any name that is not a number, function or operator has to be registered in
        // NumericVariables or StringVariables before evaluation.
        this.ValidateVariables = true;
    }

    /// <summary>
    /// Gets a value indicating whether strings are supports by the evaluator.
    /// </summary>
    public bool SupportsStrings => this.supportsStrings;

    /// <summary>
    /// Gets the set of valid string variables.
    /// </summary>
    public Dictionary<string, string> StringVariables => this.validStringVariables;

    /// <summary>
    /// Gets the dictionary of functions to support.
    /// </summary>
    public ExpressionFunctionsDictionary Functions => this.validFunctions;

    /// <summary>
    /// Gets or sets the valid variables.
    /// </summary>
    public Dictionary<string, double> NumericVariables
    {
        get => this.validNumericVariables;
        set => this.validNumericVariables = value;
    }

    /// <summary>
    /// Gets or sets a value indicating whether variables and functions should be validated.
    /// </summary>
    public bool ValidateVariables { get; set; }

    /// <summary>
    /// This method removes comments from a script before processing.
    /// </summary>
    /// <param name="expression">the script.</param>
    /// <returns>the resulting string.</returns>
    public static string RemoveComments(string expression)
    {
        return regex.Replace(expression, string.Empty);
    }

    /// <summary>
    /// The method transforms, evaluates and stores the expression in the Expression object.
    /// </summary>
    /// <param name="equation">the equation to evaluate.</param>
    public TokenCollection ProcessEquation(string equation)
    {
        // Comments are stripped before parsing, so error positions refer to the text without its
        // comments.
        equation = RemoveComments(equation);

        TokenCollection rpnEquation = this.expressionParser.Transform(equation);
        // Validation runs on every expression, even an empty one, but evaluation is skipped when
        // the token collection is empty. That would otherwise fail at the final Pop.
        this.ValidateTokens(rpnEquation);

        if (rpnEquation.Count > 0)
        {
            this.EvaluateExpression(rpnEquation);
        }

        return rpnEquation;
    }

    private void ValidateTokens(TokenCollection rpnEquation)
    {
        foreach (Token token in rpnEquation)
        {
            // If a parenthesis is still present after the transform, no partner was found for it.
            if (token.IsOpenParentheses())
            {
                throw new UnbalancedLeftParenthesisException(token);
            }

            if (token.IsCloseParentheses())
            {
                throw new UnbalancedRightParenthesisException(token);
            }

            if (!this.expressionParser.OperatorUtility.SupportsOperator(token))
            {
                // is not an operator
                if (token.IsFunction())
                {
                    if (!this.validFunctions.SupportsFunction(token))
                    {
                        throw new InvalidFunctionException(token);
                    }
                }
                else if (token.IsStringLiteral())
                {
                    if (!this.supportsStrings)
                    {
                        throw new InvalidStringLiteralInNumericExpressionException(token);
                    }
                }
                else if (token.IsNumber())
                {
                    // With validation off, number tokens that start with 'V' are registered as
                    // numeric variables with the value 0, so they can be resolved during
                    // evaluation. This overwrites any value already stored under that name.
                    if (!this.ValidateVariables && token.Data[0] == 'V')
                    {
                        this.NumericVariables[token.Data] = 0;
                    }

                    // its a number and we don't care
                }
                else if (!this.NumericVariables.ContainsKey(token.Data) && !this.StringVariables.ContainsKey(token.Data))
                {
                    throw new VariableNotFoundException(token);
                }
            }
        }
    }

    /// <summary>
    /// This method evaluates an expression and returns the value as an object.
    /// </summary>
    /// <param name="rpnEquation">expression to evaluate.</param>
    /// <returns>the value.</returns>
    public object EvaluateExpression(TokenCollection rpnEquation)
    {
        Arg.ValidateNotNull(nameof(rpnEquation), rpnEquation);

        Stack<Token> stack = new();

        foreach (Token variableToken in rpnEquation)
        {
            // This step changes the tokens in place, so the collection returned by ProcessEquation
            // carries the variable values. If a name appears in both dictionaries, the string
            // value is applied last and wins.
            if (this.validNumericVariables.ContainsKey(variableToken.Data))
            {
                variableToken.MakeVariable(this.validNumericVariables[variableToken.Data]);
            }

            if (this.validStringVariables.ContainsKey(variableToken.Data))
            {
                variableToken.MakeVariable(this.validStringVariables[variableToken.Data]);
            }
        }

        foreach (Token token in rpnEquation)
        {
            stack.Push(token);

            // A function token is pushed first, and then EvaluateFunction pops it together with
            // its arguments. Operators follow the same pattern through EvaluateOperator.
            if (token.IsFunction())
            {
                this.validFunctions.EvaluateFunction(stack);
            }
            else if (this.expressionParser.OperatorUtility.SupportsOperator(token))
            {
                this.expressionParser.OperatorUtility.EvaluateOperator(stack);
            }
        }

        Token lastToken = stack.Pop();
        // A well-formed RPN sequence reduces to exactly one value. Any leftover values mean two
        // operands had no operator between them, for example "1 2".
        if (stack.Count != 0)
        {
            throw new ExpressionException("Operator missing", lastToken.Position);
        }

        if (this.supportsStrings)
        {
            string returnValue = string.Empty;

            if (lastToken.IsVariable())
            {
                returnValue = lastToken.VariableValue.ToString()!;
            }
            else if (lastToken.IsStringLiteral())
            {
                returnValue = lastToken.Data;
            }
            else
            {
                returnValue = lastToken.Data;
            }

            // In string mode, "&quot;" entities are turned back into double quotes. Numeric
            // results are not changed.
            return returnValue.Replace("&quot;", "\"");
        }

        return lastToken.AsNumber();
    }
}
