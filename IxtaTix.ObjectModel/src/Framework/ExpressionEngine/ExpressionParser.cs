/*
 * Converts an infix expression into a postfix token sequence using a shunting-yard pass. Transform
 * tokenizes the text with ExpressionTokenizer and routes each token: literals go straight to
 * outputTokens, and each operator waits on pendingTokens until the operators that must run before
 * it have moved out. Each '(' is pushed on both pendingTokens and parenthesesStack, where it
 * counts the parameters of its call. A function name already in the output is moved under its '('
 * and is emitted, with its count, when the matching ')' arrives. All stacks and flags are instance
 * fields reset by Transform, and the collection it returns is the outputTokens field itself, which
 * the next call clears.
 */
using System;
using System.Collections.Generic;
using IxtaTix.ObjectModel.Framework.Utility;

namespace IxtaTix.ObjectModel.Framework.ExpressionEngine
{
    public class ExpressionParser
    {
        /// <summary>
        /// Tokens of the expression being transformed; kept so HandleNegativeNumbers can look at
        /// the token before the current one.
        /// </summary>
        private TokenCollection inputTokens;
        /// <summary>
        /// Set right after a comma and cleared by the next literal, operator or '('. A second
        /// comma, or a ')', while it is set throws CommaPlacementException.
        /// </summary>
        private bool isCommaActive;
        /// <summary>
        /// Set after a literal and cleared by a comma, a parenthesis or an operator. A second
        /// literal while it is set throws LiteralPlacementException, as in "1 2".
        /// </summary>
        private bool isLiteralActive;

        public OperatorFunctionsDictionary OperatorUtility
        {
            get { return operatorUtility; }
        }

        private OperatorFunctionsDictionary operatorUtility = new OperatorFunctionsDictionary();
        private ExpressionFunctionsDictionary expressionFunctions = new ExpressionFunctionsDictionary();



        /// <summary>
        /// Operators, '(' tokens and function names waiting to move to the output; the most recent
        /// is on top.
        /// </summary>
        private Stack<Token> pendingTokens = new Stack<Token>();
        /// <summary>
        /// Holds one entry for each open '('. Its FunctionParameterCount grows by one when it is
        /// pushed and by one for each comma inside, so f() and f(x) end with the same count, and
        /// f(a, b, c) ends with two more than f(a).
        /// </summary>
        private Stack<Token> parenthesesStack = new Stack<Token>();
        private TokenCollection outputTokens = new TokenCollection();

        public ExpressionParser()
        {
        }
        /// <summary>
        /// Replaces the default function set; the function-name checks and the ContainsKey lookup
        /// then use this dictionary.
        /// </summary>
        public ExpressionParser(ExpressionFunctionsDictionary functions)
        {
            expressionFunctions = functions;
        }

        public TokenCollection Transform(string expression)
        {
            pendingTokens.Clear();
            parenthesesStack.Clear();
            outputTokens.Clear();
            isCommaActive = false;
            isLiteralActive = false;
            inputTokens = new ExpressionTokenizer().Split(expression);
            foreach (var current in inputTokens)
            {
                if (current.IsLiteral())
                {
                    HandleLiteral(current);
                }
                else if (current.IsOpenParentheses())
                {
                    HandleOpenParentheses(current);
                }
                else if (current.IsCloseParentheses())
                {
                    HandleCloseParentheses(current);
                }
                else if (current.IsParametersSeparator())
                {
                    HandleParameterSeparator();
                }
                else
                {
                    HandleOperator(current);
                }
            }

            // A '(' that is never closed is still pending and lands in the output here. So "(1+2"
            // ends as 1 2 + ( and the loop below throws UnbalancedLeftParenthesisException.
            AppendAllPendingTokens();
            foreach (var token in outputTokens)
            {
                if (token.IsOpenParentheses())
                {
                    throw new UnbalancedLeftParenthesisException(token);
                }
            }
            return outputTokens;
        }

        private void HandleParameterSeparator()
        {
            // A comma outside every parenthesis leaves parenthesesStack empty, and then Peek
            // throws InvalidOperationException.
            var currentFunction = parenthesesStack.Peek();
            currentFunction.FunctionParameterCount++;

            if (isCommaActive || LastOutputToken().IsOpenParentheses())
            {
                throw new CommaPlacementException(currentFunction);
            }
            isCommaActive = true;

            if (isLiteralActive)
            {
                isLiteralActive = false;
            }
            // Moves every operator written since the '(' to the output, so each argument is
            // complete before the next one starts; the '(' itself stays pending.
            BalanceToOpenParentheses();
        }

        private void HandleCloseParentheses(Token token)
        {
            // A comma right before ')', as in "f(1,)", is rejected.
            if (isCommaActive)
            {
                throw new CommaPlacementException(token);
            }

            if (isLiteralActive)
            {
                isLiteralActive = false;
            }

            try
            {
                // If no '(' is pending, Peek on the empty stack throws InvalidOperationException,
                // and the catch turns it into UnbalancedRightParenthesisException. So "1+2)" first
                // moves + to the output and then fails.
                BalanceToOpenParentheses();
                DropOpenParentheses();
            }
            catch (InvalidOperationException)
            {
                throw new UnbalancedRightParenthesisException(token);
            }

            // Once the '(' is dropped, a function name pushed beneath it is on top again.
            ConditionallyAddFunctionNameToOutput();
        }

        private void HandleOpenParentheses(Token token)
        {
            if (isCommaActive)
            {
                isCommaActive = false;
            }

            if (isLiteralActive)
            {
                isLiteralActive = false;
            }

            // The name is pushed before the '(', so it sits beneath it until the matching ')'.
            if (LastOutputTokenIsFunctionName())
            {
                MoveLastOutputTokenToPendingTokens();
            }
            AddToPendingTokens(token);
            AddParenthesesToStack(token);
        }

        private void AddParenthesesToStack(Token token)
        {
            token.FunctionParameterCount++;
            parenthesesStack.Push(token);
        }

        private void HandleOperator(Token current)
        {
            if (isCommaActive)
            {
                isCommaActive = false;
            }

            if (isLiteralActive)
            {
                isLiteralActive = false;
            }

            if (!HandleNegativeNumbers(current))
            {
                // Pending operators move to the output while LeftBeforeRight, given the top and
                // the new operator, is true; only then is the new operator pushed.
                while (PendingTokenExecutesBeforeCurrent(current))
                {
                    AppendPendingToken();
                }
                AddToPendingTokens(current);
            }
        }

        /// <summary>
        /// Treats "-" as unary when it starts the expression or follows a comma or an operator
        /// other than ')'. It writes a 0 to the output and pushes the minus, renamed "~", without
        /// moving other pending operators. AppendToken turns it back into "-", so "2*-3" becomes 2
        /// 0 3 - *, which is 2*(0-3) = -6.
        /// </summary>
        private bool HandleNegativeNumbers(Token current)
        {
            var last = IndexOfLastInputToken(current);
            if (last >= 0 && current.Data == "-")
            {
                Token previous = inputTokens[last];
                if (!previous.IsCloseParentheses() && (operatorUtility.SupportsOperator(previous) || previous.IsParametersSeparator()))
                {

                    outputTokens.Add(new Token() { Data = "0", Position = current.Position });
                    current.Data = "~";
                    AddToPendingTokens(current);
                    return true;
                }
            }
            //Check if negative is the first character in the expression
            else if (last == -1 && current.Data == "-")
            {
                outputTokens.Add(new Token() { Data = "0", Position = current.Position });
                current.Data = "~";
                AddToPendingTokens(current);
                return true;
            }
            return false;
        }

        private int IndexOfLastInputToken(Token current)
        {
            // For the first token IndexOf gives 0, so this returns -1, which is the leading-minus
            // case in HandleNegativeNumbers.
            return inputTokens.IndexOf(current) - 1;
        }

        private void HandleLiteral(Token current)
        {
            if (isCommaActive)
            {
                isCommaActive = false;
            }

            if (current.IsLiteral() && isLiteralActive)
            {
                throw new LiteralPlacementException(current);
            }
            isLiteralActive = true;

            AppendToken(current);
        }

        private void AppendPendingToken()
        {
            if (ThereArePendingTokens())
            {
                AppendToken(pendingTokens.Pop());
            }
        }

        private void AppendAllPendingTokens()
        {
            while (ThereArePendingTokens())
            {
                AppendPendingToken();
            }
        }

        private void BalanceToOpenParentheses()
        {
            while (!LastPendingTokenIsOpenParentheses())
            {
                AppendPendingToken();
            }
        }

        private void AppendToken(Token token)
        {
            // Restores a unary minus that HandleNegativeNumbers marked "~". Every output token
            // passes through here except the 0 that HandleNegativeNumbers adds directly.
            if (token.Data == "~")
            {
                token.Data = "-";
            }
            outputTokens.Add(token);
        }

        private void ConditionallyAddFunctionNameToOutput()
        {
            if (LastPendingTokenIsFunctionName())
            {
                AppendToken(CompleteFunction());
            }
            else
            {
                // Plain grouping parentheses: the parenthesesStack entry is discarded along with
                // its count.
                parenthesesStack.Pop();
            }
        }

        /// <summary>
        /// Pops the function name, takes the parameter count from its '(' entry when one remains,
        /// and then marks the token as a function with that count through MakeFunction.
        /// </summary>
        private Token CompleteFunction()
        {
            Token function = pendingTokens.Pop();
            if (parenthesesStack.Count > 0)
            {
                function.FunctionParameterCount = parenthesesStack.Pop().FunctionParameterCount;
            }
            function.MakeFunction(function.FunctionParameterCount);
            return function;
        }

        private void DropOpenParentheses()
        {
            pendingTokens.Pop();
        }

        private bool LastPendingTokenIsOpenParentheses()
        {
            return pendingTokens.Peek().IsOpenParentheses();
        }

        private bool LastPendingTokenIsFunctionName()
        {
            // The name must also be a key once upper-cased. A name that passes IsValidFunctionName
            // but is not a key is not completed at ')'; it stays pending and is later emitted as
            // an ordinary token.
            return ThereArePendingTokens()
            && pendingTokens.Peek().IsValidFunctionName(expressionFunctions)
            && expressionFunctions.ContainsKey(pendingTokens.Peek().Data.ToUpper());
        }

        private void AddToPendingTokens(Token token)
        {
            pendingTokens.Push(token);
        }

        private void MoveLastOutputTokenToPendingTokens()
        {
            AddLastOutputTokenToPending();
            DropLastOutputToken();
        }

        private void AddLastOutputTokenToPending()
        {
            AddToPendingTokens(LastOutputToken());
        }

        private void DropLastOutputToken()
        {
            outputTokens.RemoveAt(CalculateLastIndexOfOutputToken());
        }

        private int CalculateLastIndexOfOutputToken()
        {
            return outputTokens.Count - 1;
        }

        private bool LastOutputTokenIsFunctionName()
        {
            return ThereAreOutputTokens() && LastOutputToken().IsValidFunctionName(expressionFunctions);
        }

        private Token LastOutputToken()
        {
            return outputTokens[CalculateLastIndexOfOutputToken()];
        }

        private bool ThereAreOutputTokens()
        {
            return outputTokens.Count > 0;
        }

        private bool ThereArePendingTokens()
        {
            return pendingTokens.Count > 0;
        }

        private bool PendingTokenExecutesBeforeCurrent(Token current)
        {
            return ThereArePendingTokens() && operatorUtility.LeftBeforeRight(pendingTokens.Peek(), current);
        }
    }
}
