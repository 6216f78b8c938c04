/*
 * Represents one expression token as raw text in Data and classifies it with regex tests for
 * numbers, hex, string literals, functions, parentheses and separators. MakeFunction appends '[n]'
 * to a name, which IsFunction then recognises and FunctionName strips off again. MakeVariable
 * attaches a value and flags the token so that IsNumber holds whatever its text. AsNumber parses
 * Data as decimal, then as hex, and only then falls back to that value.
 */
using System;
using System.Text.RegularExpressions;
using System.Globalization;
using IxtaTix.ObjectModel.Framework.Utility;

namespace IxtaTix.ObjectModel.Framework.ExpressionEngine
{
    public class Token
    {
        /// <summary>
        /// Set only by MakeVariable and never cleared; it also makes ToString show VariableValue
        /// instead of Data.
        /// </summary>
        bool isVariable;

        public string Data
        { get; set; }

        public int Position
        { get; set; }

        /// <summary>
        /// This property only applies to functions that return nothing.
        /// Any value can be in this property, however the normally it
        /// should be any non-zero sane value.
        /// </summary>
        public int FunctionParameterCount
        { get; set; }

        public object VariableValue
        { get; private set; }

        public string FunctionName
        {
            get
            {
                if (IsFunction())
                {
                    // Example: Data 'max[2]' gives 'MAX'.
                    return Data.Substring(0, Data.IndexOf('[', 0)).ToUpperInvariant();
                }
                return String.Empty;
            }
        }

        public override string ToString()
        {
            if (isVariable)
                return VariableValue.ToString().Trim('"');
            return Data.Trim('"');
        }

        public void MakeFunction(int argumentCount)
        {
            // Example: 'sum' with 3 arguments becomes 'sum[3]'; a second call would add another
            // suffix.
            Data = Data + '[' + argumentCount + ']';
        }

        public void MakeVariable(object variableValue)
        {
            isVariable = true;
            VariableValue = variableValue;
        }

        public bool IsInteger()
        {
            // '42' passes, while '4.2' and '1e3' fail; '0x1E' fails too because its hex digit E
            // matches the exponent check.
            return IsNumber() && !Data.Contains(".") && !Data.ToUpperInvariant().Contains("E");
        }

        public bool IsNumber()
        {
            // The pattern is searched, not anchored, so any text containing a digit, such as 'a1',
            // counts as a number.
            if (IsVariable() || Regex.IsMatch(Data, @"[\d]{0,15}[.]?[\d]+|0x[\dABCDEFabcdef]{1,8}|[\d]{0,15}[.]?[\d]+[eE][+]?[-]?[\d]+|\d+"))
                return true;

            return false;
        }

        public bool IsHex()
        {
            if (Regex.IsMatch(Data, @"0x[\dABCDEFabcdef]{1,8}"))
                return true;

            return false;
        }

        public bool IsStringLiteral()
        {
            return Regex.IsMatch(Data, @"""(.*?)""");
        }

        public bool IsLiteral()
        {
            return Regex.IsMatch(Data, @"\w+") || Regex.IsMatch(Data, @"@Self");
        }

        public bool IsParametersSeparator()
        {
            return ",".Equals(Data);
        }

        public bool IsCloseParentheses()
        {
            return ")".Equals(Data);
        }

        public bool IsOpenParentheses()
        {
            return "(".Equals(Data);
        }

        public bool IsFunction()
        {
            return Regex.IsMatch(Data, @"\w+\[\d+\]");
        }

        public bool IsVariable()
        {
            return isVariable;
        }

        public bool IsValidFunctionName(ExpressionFunctionsDictionary functions)
        {
            Arg.ValidateNotNull("functions", functions);

            return functions.ContainsKey(Data.ToUpperInvariant());
        }

        /// <summary>
        /// Returns the value of this Token as a number.
        /// Numbers can be decimal, hexadecimal, or
        /// variables that evaluate to decimal or hexadecimal values.
        /// If the data is a hex value prefix it with "0x"
        /// </summary>
        /// <returns>The Token as a number.</returns>
        internal double AsNumber()
        {
            if (IsStringLiteral())
                throw new InvalidStringLiteralInNumericExpressionException(this);

            double dData = 0;
            int iData = 0;
            // Invariant culture: '1,234.5' parses as 1234.5 and '1e3' as 1000 on any machine; hex
            // text fails here.
            if (Double.TryParse(Data, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out dData))
            {
                return dData;
            }
            if (Data.StartsWith("0x"))
            {
                // Only a lowercase '0x' prefix is read, as a signed 32-bit value: '0x10' gives 16
                // and '0xFFFFFFFF' gives -1.
                if (Int32.TryParse(Data.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out iData))
                {
                    return iData;
                }
            }
            // VariableValue must be a boxed double; unboxing a boxed int with this cast throws
            // InvalidCastException.
            if (VariableValue == null)
                throw new VariableNotFoundException(this);
            return (double)VariableValue;
        }
    }
}
