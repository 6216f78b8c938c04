using System;
using System.Collections.Generic;

namespace IxtaTix.ObjectModel.Framework.ExpressionEngine
{
    /// <summary>
    /// This class is derived from a generic List() container. It can
    /// use any methods provided by the base class, and overrides the
    /// ToString() method.
    /// </summary>
    public class TokenCollection : List<Token>
    {
        /// <summary>
        /// This method outputs the collection of Tokens in the traditional
        /// NanoX expression syntax (i.e. val1 + val2 / 2...)
        /// </summary>
        public override string ToString()
        {
            // Tokens are joined with single spaces, and an empty collection gives an empty string.
            string returnResult = "";

            foreach (Token item in this)
            {
                if (returnResult.Length > 0)
                    returnResult += " ";
                returnResult += item.Data;
            }

            if (!String.IsNullOrEmpty(returnResult))
                return returnResult;

            return string.Empty;
        }

        /// <summary>
        /// This method returns a text output of the RPN syntax for the NanoX device.
        /// In order differentiate literals and values it uses the tokens "V" in front
        /// of the data for variables,"i" for numeric constants and "s" for string 
        /// literals.
        /// </summary>
        public string DeviceRPNSyntax(ExpressionEvaluator engine)
        {
            // Each token is written with no separator, and its prefix tells the device how to read
            // it.
            string returnResult = "";

            OperatorFunctionsDictionary operatorFunctionsDictionary = new OperatorFunctionsDictionary();
            foreach (Token item in this)
            {
                if (item.IsVariable())      // Must check this first as isNumber() would be true
                {
                    returnResult += "V\"" + item.Data + "\"";
                }
                else if (item.IsFunction())
                {
                    // A function is written as "F", then one character holding its enumeration
                    // value, then one character holding FunctionParameterCount. Both values are
                    // truncated to 16-bit chars.
                    returnResult += "F" + (char)GetFunctionEnumeratorValue(engine, item.FunctionName) + (char)item.FunctionParameterCount;
                }
                // Added support for displaying Integers as "i"
                else if (item.IsInteger())
                {
                    // An integer constant is written as "i" plus its value. For example, "42"
                    // becomes "i42".
                    returnResult += "i" + item.AsNumber().ToString();
                }
                // Add support for Hex numbers
                else if (item.IsHex())
                {
                    // Hex constants are sent as decimal integers. For example, "0xFF" becomes
                    // "i255".
                    returnResult += "i" + ((int)item.AsNumber()).ToString();
                }
                else if (item.IsNumber())   // Constants defined in the input expression will be
                {                           // true for both hex and Number
                    // The custom format has a literal "f" followed by one digit place for each
                    // significant character of Data, minus one, then an exponent. For "1.5" the
                    // format is "f00e+0" and the output is "f15e-1".
                    returnResult += item.AsNumber().ToString("f" + String.Empty.PadRight(item.Data.Trim('0').Length - 1, '0') + "e+0");
                }
                else if (operatorFunctionsDictionary.SupportsOperator(item))
                {
                    returnResult += item.Data;
                }
                else
                {
                    returnResult += item.Data;
                }
            }

            if (!String.IsNullOrEmpty(returnResult))
                return returnResult;

            // An empty collection yields null here, unlike ToString, which yields an empty string.
            return null;
        }

        private static int GetFunctionEnumeratorValue(ExpressionEvaluator engine, string functionName)
        {
            foreach (KeyValuePair<string, ExpressionFunction> kv in engine.Functions)
            {
                if (functionName == kv.Key)
                    return kv.Value.FunctionEnumeration;
            }

            // An unknown name returns -1, which becomes the char U+FFFF in the output.
            return -1;
        }
    }
}
