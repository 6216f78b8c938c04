/*
 * Breaks an expression string into tokens with one regular expression. The constructor joins the
 * number, string, @Self, identifier and comma patterns, followed by every operator from
 * OperatorFunctionsDictionary with each character escaped, into one alternation. At each position
 * the regex takes the first alternative that matches, so hex is tried before scientific and
 * scientific before decimal, which keeps "0x1F" and "2.5e-3" as single tokens. Split then walks
 * the matches and rejects any non-blank text between or after them.
 */
using System;
using System.Linq;
using IxtaTix.ObjectModel.Framework.Utility;
using System.Text.RegularExpressions;


namespace IxtaTix.ObjectModel.Framework.ExpressionEngine
{
    public class ExpressionTokenizer
    {
        public const string CommaPattern = ",";
        public const string SelfPattern = "@Self";
        public const string VariableFunctionIdentifierPattern = "\\w+";
        /// <summary>
        /// Lazy match up to the next double quote, with the quotes kept in the token, so a string
        /// literal ends at its first inner quote.
        /// </summary>
        public const string StringLiteralPattern = "\"(.*?)\"";
        public const string IntegerNumberPattern = "\\d+";
        /// <summary>
        /// No sign is part of any number pattern, so a leading minus is never inside a number
        /// token.
        /// </summary>
        public const string DecimalNumberPattern = "[\\d]{0,15}[.]?[\\d]+";
        public const string ScientificNotationPattern = "[\\d]{0,15}[.]?[\\d]+[eE][+]?[-]?[\\d]+";
        /// <summary>
        /// Requires a lowercase x followed by one to eight hex digits, so the value fits in 32
        /// bits.
        /// </summary>
        public const string HexNumberPattern = "0x[\\dABCDEFabcdef]{1,8}";


        private string pattern;

        public ExpressionTokenizer()
        {
            pattern = "(" + HexNumberPattern + "|" + ScientificNotationPattern + "|" + DecimalNumberPattern + "|" + IntegerNumberPattern +
                      "|" + StringLiteralPattern + "|" + SelfPattern + "|" + VariableFunctionIdentifierPattern + "|" + CommaPattern;

            // Operators come after the identifier pattern and keep GetAllOperators' order among
            // themselves; an operator that is a prefix of one listed later wins at that position.
            var operators = new OperatorFunctionsDictionary().GetAllOperators();
            pattern += GetExcapedOperators(operators);

            pattern += ")";


        }
        private string GetExcapedOperators(string[] operators)
        {
            string pattern = string.Empty;
            foreach (var o in operators)
            {
                pattern += string.Format("|{0}", EscapeEachCharacter(o));
            }

            return pattern;
        }
        /// <summary>
        /// Anchors each operator at the start and joins them with "|", so + and - give ^\+|^\-.
        /// </summary>
        public string GetExcapedLeadingOperators(string[] operators)
        {
            string pattern = string.Empty;
            foreach(var o in operators)
            {
                if (!string.IsNullOrEmpty(pattern))
                {
                    pattern += "|";
                }
                pattern += string.Format("^{0}", EscapeEachCharacter(o));
            }

            return  pattern;
        }

        /// <summary>
        /// Puts a backslash before every character, so &lt;= becomes \&lt;\=.
        /// </summary>
        public static string EscapeEachCharacter(string token)
        {
            Arg.ValidateNotNull("token", token);
            string pattern = string.Empty;
            var chars = token.ToArray();
            foreach (var c in chars)
            {
                pattern += string.Format("\\{0}", c);
            }


            return pattern;
        }



        public TokenCollection Split(string expression)
        {
            // A null expression is treated as an empty string.
            expression = expression ?? "";

            int lastPosition = 0;

            var match = Regex.Match(expression, pattern);
            var TokenCollection = new TokenCollection();

            while (match.Success)
            {
                Token token = new Token();
                token.Data = match.ToString();
                token.Position = match.Index;
                TokenCollection.Add(token);
                match = match.NextMatch();
                // The text between the end of the last token and the start of this one must be
                // blank. "1 + 2" passes, while text that no pattern matches raises
                // InvalidTokenException.
                var sinceLast = expression.Substring(lastPosition, token.Position - lastPosition);
                lastPosition = token.Position + token.Data.Length;
                if (!string.IsNullOrWhiteSpace(sinceLast))
                {
                    throw new InvalidTokenException(new Token() { Data = sinceLast, Position = lastPosition });
                }
            }
            // The tail after the last match is checked the same way, so trailing spaces are
            // allowed.
            if (lastPosition != expression.Length)
            {
                var sinceLast = expression.Substring(lastPosition, expression.Length - lastPosition);
                if (!string.IsNullOrWhiteSpace(sinceLast))
                {
                    throw new InvalidTokenException(new Token() { Data = sinceLast, Position = lastPosition });
                }
            }
            return TokenCollection;
        }
    }
}
