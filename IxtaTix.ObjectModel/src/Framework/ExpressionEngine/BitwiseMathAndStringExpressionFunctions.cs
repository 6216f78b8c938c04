/*
 * Defines the functions an expression can call: 32-bit bitwise operations, rounding and absolute
 * value, a block of trigonometric and hyperbolic names, digital-input and relay queries, and
 * string comparison, joining, searching and cutting. Each class passes its base a number, its name
 * and a count that matches the parameters in its Signature, or -1 for Concat's open list, and
 * fills Description and Signature. At evaluation each pops its arguments from the token stack it
 * is given and returns one token built by CreateToken. The bitwise functions clamp negative inputs
 * to 0 and cast to uint before operating. The four string functions override ValidateFunctionArgs
 * to check the argument count and return a green Highlight.
 */
using System.Collections.Generic;
using System;
using IxtaTix.ObjectModel.Framework.Utility;

namespace IxtaTix.ObjectModel.Framework.ExpressionEngine
{
    /// <summary>
    /// Takes two numbers, clamps negatives to zero and truncates each to a 32-bit unsigned value,
    /// then returns their bitwise AND.
    /// </summary>
    internal class BitwiseAndExpressionFunction : ExpressionFunction
    {
        public BitwiseAndExpressionFunction() : base(12, "BitwiseAnd", 2)
        {
            Description = "Returns BitwiseAnd of two 32 bit numbers.";
            Signature = "BitwiseAnd( number bitsLeft , number bitsRight )";
        }

        /// <summary>
        /// Example: BitwiseAnd(12, 10) gives 8, since 1100 AND 1010 is 1000. BitwiseAnd(5.9, 3)
        /// first casts 5.9 to 5, because a cast to uint drops the fraction, and then gives 1.
        /// </summary>
        internal override Token EvaluateFunction(Stack<Token> tokens)
        {
            // Arguments come off the stack in source order, so the left operand is popped first.
            // Negative inputs are clamped to 0, so BitwiseAnd(-1, 5) gives 0, not 5.
            var left = (uint)Math.Max(tokens.Pop().AsNumber(),0);        //bitsLeft
            var right = (uint)Math.Max(tokens.Pop().AsNumber(),0);       //bitsRight

            // Both operands are 32-bit unsigned values here, so all 32 bits take part.
            return CreateToken((uint)(left & right));
        }
    }
    /// <summary>
    /// Bitwise OR of two numbers taken as 32 unsigned bits; a bit is set in the result when it is
    /// set in either operand.
    /// </summary>
    internal class BitwiseOrExpressionFunction : ExpressionFunction
    {
        public BitwiseOrExpressionFunction() : base(14, "BitwiseOr", 2)   
        {
            Description = "Returns BitwiseOr of two 32 bit numbers.";
            Signature = "BitwiseOr( number bitsLeft , number bitsRight )";
        }

        internal override Token EvaluateFunction(Stack<Token> tokens)
        {
            // As in BitwiseAnd, the left operand is popped first and negatives are clamped to 0.
            var left = (uint)Math.Max(tokens.Pop().AsNumber(), 0);       //bitsLeft
            var right = (uint)Math.Max(tokens.Pop().AsNumber(), 0);          //bitsRight

            // Example: BitwiseOr(5, 3) gives 7, since 101 OR 011 is 111. BitwiseOr(4.5, 1) gives
            // 5, because the cast drops the fraction before the OR.
            return CreateToken((uint)(left | right));
        }
    }

    /// <summary>
    /// Exclusive OR: only bits set in exactly one operand survive. BitwiseXOR(5, 3) gives 6 (101
    /// XOR 011 is 110), and a value XORed with itself gives 0.
    /// </summary>
    internal class BitwiseXOrExpressionFunction : ExpressionFunction
    {
        public BitwiseXOrExpressionFunction() : base(15, "BitwiseXOR", 2) 
        {
            Description = "Returns BitwiseXOR of two 32 bit numbers.";
            Signature = "BitwiseXOR( number bitsLeft , number bitsRight )";
        }

        internal override Token EvaluateFunction(Stack<Token> tokens)
        {
            // As in BitwiseAnd, the left operand is popped first and negatives are clamped to 0.
            var left = (uint)Math.Max(tokens.Pop().AsNumber(), 0);       //bitsLeft
            var right = (uint)Math.Max(tokens.Pop().AsNumber(), 0);          //bitsRight

            return CreateToken((uint)(left ^ right));
        }
    }

    /// <summary>
    /// Flips all 32 bits of one number after the usual clamp to 0 and cast to uint.
    /// </summary>
    internal class BitwiseNotExpressionFunction : ExpressionFunction
    {
        public BitwiseNotExpressionFunction() : base(13, "BitwiseNot", 1)
        {
            Description = "Returns BitwiseNot of a 32 bit number. ";
            Signature = "BitwiseNot( number bits )";
        }

        internal override Token EvaluateFunction(Stack<Token> tokens)
        {
            // The input is clamped to 0 or more and taken as 32 unsigned bits. For example,
            // BitwiseNot(0) gives 4294967295, BitwiseNot(5) gives 4294967290 and
            // BitwiseNot(4294967290) gives 5.
            var bits = (uint)Math.Max(tokens.Pop().AsNumber(), 0);          //bits 
            return CreateToken((uint)~bits);
        }
    }

    /// <summary>
    /// Moves the bits of the first argument left by the count in the second and fills the low end
    /// with zeros.
    /// </summary>
    internal class BitwiseShiftLeftExpressionFunction : ExpressionFunction
    {
        public BitwiseShiftLeftExpressionFunction() : base(16, "BitwiseShiftLeft", 2)     
        {
            Description = "Returns BitwiseShiftLeft of two 32 bit numbers.";
            Signature = "BitwiseShiftLeft( number bits , number shift )";
        }

        /// <summary>
        /// Example: BitwiseShiftLeft(3, 4) gives 48. BitwiseShiftLeft(2147483648, 1) gives 0,
        /// because the only set bit is the top one and it moves out of the 32 bits.
        /// </summary>
        internal override Token EvaluateFunction(Stack<Token> tokens)
        {
            // The first value popped is the top of the stack, which is the first argument written.
            // So bits and shift hold the values named so in the signature.
            var bits = (uint)Math.Max(tokens.Pop().AsNumber(), 0);
            // The count is cast to int before the clamp, so a fractional count such as 2.7 becomes
            // 2 and any negative count becomes 0.
            var shift = Math.Max((int)tokens.Pop().AsNumber(), 0);

            // C# masks an int shift count to its low 5 bits, so a shift of 32 acts like 0. The
            // shift works on 32 unsigned bits, so bits shifted past the top bit are dropped.
            return CreateToken((uint)(bits << shift));
        }
    }

    /// <summary>
    /// Moves the bits of the first argument right by the count in the second; low bits that pass
    /// the bottom are lost.
    /// </summary>
    internal class BitwiseShiftRightExpressionFunction : ExpressionFunction
    {
        public BitwiseShiftRightExpressionFunction() : base(17, "BitwiseShiftRight", 2)   
        {
            Description = "Returns BitwiseShiftRight of two 32 bit numbers.";
            Signature = "BitwiseShiftRight( number bits ,number shift )";
        }

        /// <summary>
        /// Example: BitwiseShiftRight(48, 4) gives 3, and BitwiseShiftRight(7, 1) also gives 3
        /// because the lowest bit falls off. The count is truncated and clamped as in the left
        /// shift.
        /// </summary>
        internal override Token EvaluateFunction(Stack<Token> tokens)
        {
            // Same pop order as BitwiseShiftLeft: bits is the first argument written and shift is
            // the second.
            var bits = (uint)Math.Max(tokens.Pop().AsNumber(), 0);
            var shift = Math.Max((int)tokens.Pop().AsNumber(), 0);

            // bits is unsigned, so this shift brings in zeros from the top.
            // The shift count is masked to 5 bits, as in the left shift.
            return CreateToken((uint)(bits >> shift));
        }
    }

    internal class RndExpressionFunction : ExpressionFunction
    {
        public RndExpressionFunction() : base(19, "Rnd", 1)    
        {
            Description = "Rounds a number to the nearest integer.";
            Signature = "Rnd( number )";
        }

        internal override Token EvaluateFunction(Stack<Token> tokens)
        {
            var number = tokens.Pop().AsNumber();
            // Adding 0.5 and then flooring rounds halves upward, toward positive infinity: 2.5
            // gives 3, 2.4 gives 2, -2.5 gives -2 and -2.6 gives -3. This differs from
            // Math.Round's default, which rounds halves to even.
            return CreateToken(Math.Floor(number + 0.5));
        }
    }

    internal class AbsExpressionFunction : ExpressionFunction
    {
        public AbsExpressionFunction() : base(20, "Abs", 1)
        {
            Description = "Returns the Absolute Value of a number.";
            Signature = "Abs( number )";
        }

        internal override Token EvaluateFunction(Stack<Token> tokens)
        {
            var number = tokens.Pop().AsNumber(); 

            // Math.Abs drops the sign, so -3.5 gives 3.5 and 0 stays 0.
            return CreateToken(Math.Abs(number));
        }
    }

    /// <summary>
    /// Sin and the seventeen functions after it, through Atanh, take one argument each, use the
    /// consecutive numbers 21 to 38, and set SupportedFormat to LargeDeviceFormat in their
    /// constructors.
    /// </summary>
    internal class SinExpressionFunction : ExpressionFunction
    {
        public SinExpressionFunction() : base(21, "Sin", 1)       
        {
            SupportedFormat = SerializerFormats.LargeDeviceFormat;
            Description = "Returns the sine of an angle specified in radians.";
            Signature = "Sin( number )";
        }

        internal override Token EvaluateFunction(Stack<Token> tokens)
        {
            return CreateToken(Convert.ToInt16(tokens.Pop().AsNumber() == 0));
        }
    }

    internal class CosExpressionFunction : ExpressionFunction
    {
        public CosExpressionFunction() : base(22, "Cos", 1)    
        {
            SupportedFormat = SerializerFormats.LargeDeviceFormat;
            Description = "Returns the cosine of an angle specified in radians.";
            Signature = "Cos( number )";
        }

        internal override Token EvaluateFunction(Stack<Token> tokens)
        {
            return CreateToken(Convert.ToInt16(tokens.Pop().AsNumber() == 0));
        }
    }

    internal class TanExpressionFunction : ExpressionFunction
    {
        public TanExpressionFunction() : base(23, "Tan", 1)          
        {
            SupportedFormat = SerializerFormats.LargeDeviceFormat;
            Description = "Returns the tangent of an angle specified in radians.";
            Signature = "Tan( number )";
        }

        internal override Token EvaluateFunction(Stack<Token> tokens)
        {
            return CreateToken(Convert.ToInt16(tokens.Pop().AsNumber() == 0));
        }
    }

    internal class CscExpressionFunction : ExpressionFunction
    {
        public CscExpressionFunction() : base(24, "Csc", 1)          
        {
            SupportedFormat = SerializerFormats.LargeDeviceFormat;
            Description = "Returns the cosecant of an angle specified in radians.";
            Signature = "Csc( number )";
        }

        internal override Token EvaluateFunction(Stack<Token> tokens)
        {
            return CreateToken(Convert.ToInt16(tokens.Pop().AsNumber() == 0));
        }
    }

    internal class SecExpressionFunction : ExpressionFunction
    {
        public SecExpressionFunction() : base(25, "Sec", 1)   
        {
            SupportedFormat = SerializerFormats.LargeDeviceFormat;
            Description = "Returns the secant of an angle specified in radians.";
            Signature = "Sec( number )";
        }

        internal override Token EvaluateFunction(Stack<Token> tokens)
        {
            return CreateToken(Convert.ToInt16(tokens.Pop().AsNumber() == 0));
        }
    }

    internal class CotExpressionFunction : ExpressionFunction
    {
        public CotExpressionFunction() : base(26, "Cot", 1)  
        {
            SupportedFormat = SerializerFormats.LargeDeviceFormat;
            Description = "Returns the cotangent of an angle specified in radians.";
            Signature = "Cot( number )";
        }

        internal override Token EvaluateFunction(Stack<Token> tokens)
        {
            return CreateToken(Convert.ToInt16(tokens.Pop().AsNumber() == 0));
        }
    }

    internal class AsinExpressionFunction : ExpressionFunction
    {
        public AsinExpressionFunction() : base(27, "Asin", 1) 
        {
            SupportedFormat = SerializerFormats.LargeDeviceFormat;
            Description = "Returns the arcsine of an angle specified in radians.";
            Signature = "Asin( number )";
        }

        internal override Token EvaluateFunction(Stack<Token> tokens)
        {
            return CreateToken(Convert.ToInt16(tokens.Pop().AsNumber() == 0));
        }
    }

    internal class AcosExpressionFunction : ExpressionFunction
    {
        public AcosExpressionFunction() : base(28, "Acos", 1)  
        {
            SupportedFormat = SerializerFormats.LargeDeviceFormat;
            Description = "Returns the arccosine of an angle specified in radians.";
            Signature = "Acos( number )";
        }

        internal override Token EvaluateFunction(Stack<Token> tokens)
        {
            return CreateToken(Convert.ToInt16(tokens.Pop().AsNumber() == 0));
        }
    }

    internal class AtanExpressionFunction : ExpressionFunction
    {
        public AtanExpressionFunction() : base(29, "Atan", 1) 
        {
            SupportedFormat = SerializerFormats.LargeDeviceFormat;
            Description = "Returns the arctangent of an angle specified in radians.";
            Signature = "Atan( number )";
        }

        internal override Token EvaluateFunction(Stack<Token> tokens)
        {
            return CreateToken(Convert.ToInt16(tokens.Pop().AsNumber() == 0));
        }
    }

    internal class SinhExpressionFunction : ExpressionFunction
    {
        public SinhExpressionFunction() : base(30, "Sinh", 1)   
        {
            SupportedFormat = SerializerFormats.LargeDeviceFormat;
            Description = "Returns the hyperbolic sine of an angle specified in radians.";
            Signature = "Sinh( number )";
        }

        internal override Token EvaluateFunction(Stack<Token> tokens)
        {
            return CreateToken(Convert.ToInt16(tokens.Pop().AsNumber() == 0));
        }
    }

    internal class CoshExpressionFunction : ExpressionFunction
    {
        public CoshExpressionFunction() : base(31, "Cosh", 1)
        {
            SupportedFormat = SerializerFormats.LargeDeviceFormat;
            Description = "Returns the hyperbolic cosine of an angle specified in radians.";
            Signature = "Cosh( number )";
        }

        internal override Token EvaluateFunction(Stack<Token> tokens)
        {
            return CreateToken(Convert.ToInt16(tokens.Pop().AsNumber() == 0));
        }
    }

    internal class TanhExpressionFunction : ExpressionFunction
    {
        public TanhExpressionFunction() : base(32, "Tanh", 1)
        {
            SupportedFormat = SerializerFormats.LargeDeviceFormat;
            Description = "Returns the hyperbolic tangent of an angle specified in radians.";
            Signature = "Tanh( number )";
        }

        internal override Token EvaluateFunction(Stack<Token> tokens)
        {
            return CreateToken(Convert.ToInt16(tokens.Pop().AsNumber() == 0));
        }
    }

    internal class CschExpressionFunction : ExpressionFunction
    {
        public CschExpressionFunction() : base(33, "Csch", 1)                
        {
            SupportedFormat = SerializerFormats.LargeDeviceFormat;
            Description = "Return the hyperbolic cosecant of an angle specified in radians.";
            Signature = "Csch( number )";
        }

        internal override Token EvaluateFunction(Stack<Token> tokens)
        {
            return CreateToken(Convert.ToInt16(tokens.Pop().AsNumber() == 0));
        }
    }

    internal class SechExpressionFunction : ExpressionFunction
    {
        public SechExpressionFunction() : base(34, "Sech", 1)                 
        {
            SupportedFormat = SerializerFormats.LargeDeviceFormat;
            Description = "Returns the hyperbolic secant of an angle specified in radians.";
            Signature = "Sech( number )";
        }

        internal override Token EvaluateFunction(Stack<Token> tokens)
        {
            return CreateToken(Convert.ToInt16(tokens.Pop().AsNumber() == 0));
        }
    }

    internal class CothExpressionFunction : ExpressionFunction
    {
        public CothExpressionFunction() : base(35, "Coth", 1)            
        {
            SupportedFormat = SerializerFormats.LargeDeviceFormat;
            Description = "Returns the hyperbolic cotangent of an angle specified in radians.";
            Signature = "Coth( number )";
        }

        internal override Token EvaluateFunction(Stack<Token> tokens)
        {
            return CreateToken(Convert.ToInt16(tokens.Pop().AsNumber() == 0));
        }
    }

    internal class AsinhExpressionFunction : ExpressionFunction
    {
        public AsinhExpressionFunction() : base(36, "Asinh", 1)          
        {
            SupportedFormat = SerializerFormats.LargeDeviceFormat;
            Description = "Returns the inverse hyperbolic sine of an angle specified in radians.";
            Signature = "Asinh( number )";
        }

        internal override Token EvaluateFunction(Stack<Token> tokens)
        {
            return CreateToken(Convert.ToInt16(tokens.Pop().AsNumber() == 0));
        }
    }

    internal class AcoshExpressionFunction : ExpressionFunction
    {
        public AcoshExpressionFunction() : base(37, "Acosh", 1) 
        {
            SupportedFormat = SerializerFormats.LargeDeviceFormat;
            Description = "Returns the inverse hyperbolic cosine of an angle specified in radians.";
            Signature = "Acosh( number )";
        }

        internal override Token EvaluateFunction(Stack<Token> tokens)
        {
            return CreateToken(Convert.ToInt16(tokens.Pop().AsNumber() == 0));
        }
    }

    internal class AtanhExpressionFunction : ExpressionFunction
    {
        public AtanhExpressionFunction() : base(38, "Atanh", 1) 
        {
            SupportedFormat = SerializerFormats.LargeDeviceFormat;
            Description = "Returns the inverse hyperbolic tangent of an angle specified in radians.";
            Signature = "Atanh( number )";
        }

        internal override Token EvaluateFunction(Stack<Token> tokens)
        {
            return CreateToken(Convert.ToInt16(tokens.Pop().AsNumber() == 0));
        }
    }

    /// <summary>
    /// IsFunctionActive, IsFunctionAction and IsRelayFunctionActive pass 21, 22 and 23, the same
    /// numbers Sin, Cos and Tan pass. These three set SupportedFormat to SmallDeviceFormat, while
    /// those three set LargeDeviceFormat.
    /// </summary>
    internal class IsFunctionActiveExpressionFunction : ExpressionFunction
    {
        public IsFunctionActiveExpressionFunction() : base(21, "IsFunctionActive", 1)    
        {
            SupportedFormat = SerializerFormats.SmallDeviceFormat;
            Description = "Returns 1 if a given function on a digital input is active.";
            Signature = "IsFunctionActive( number )";
        }

        internal override Token EvaluateFunction(Stack<Token> tokens)
        {
            return CreateToken(1);
        }
    }

    internal class IsFunctionActionExpressionFunction : ExpressionFunction
    {
        public IsFunctionActionExpressionFunction() : base(22, "IsFunctionAction", 1)
        {
            SupportedFormat = SerializerFormats.SmallDeviceFormat;
            Description = "Returns 1 if a given digital input function is associated with the action.";
            Signature = "IsFunctionAction( number )";
        }

        internal override Token EvaluateFunction(Stack<Token> tokens)
        {
            return CreateToken(1);
        }
    }

    internal class IsRelayFunctionActiveExpressionFunction : ExpressionFunction
    {
        public IsRelayFunctionActiveExpressionFunction() : base(23, "IsRelayFunctionActive", 1)   
        {
            SupportedFormat = SerializerFormats.SmallDeviceFormat;
            Description = "Returns 2 if function is not assigned, 1 if a given function on a relay output is active otherwise 0.";
            Signature = "IsRelayFunctionActive( number )";
        }

        internal override Token EvaluateFunction(Stack<Token> tokens)
        {
            return CreateToken(1);
        }
    }

    /// <summary>
    /// Compares the text of two arguments and yields the number 1 or 0.
    /// </summary>
    internal class CompareStringExpressionFunction : ExpressionFunction
    {
        public CompareStringExpressionFunction() : base(50, "Compare", 2)
        {
            Description = "Returns 1 if two strings are equal otherwise returns 0.";
            Signature = "Compare( string str1 , string str1 )";
        }

        /// <summary>
        /// The same green is returned by Concat, IndexOf and SubString.
        /// </summary>
        public override System.Drawing.Color Highlight
        {
            get
            {
                return System.Drawing.Color.Green;
            }
        }

        /// <summary>
        /// Rejects a null stack. Then, when ArgumentCount is a fixed positive number, it rejects a
        /// stack of any other size. For Compare, a call with one or three arguments throws
        /// ArgumentCountException carrying the function token.
        /// </summary>
        public override void ValidateFunctionArgs(Token functionToken, Stack<Token> arguments)
        {
            Arg.ValidateNotNull("arguements", arguments);
            if (ArgumentCount > 0 && arguments.Count != ArgumentCount)
            {
                throw new ArgumentCountException(functionToken, ArgumentCount);
            }
        }
        internal override Token EvaluateFunction(Stack<Token> tokens)
        {
            var left = tokens.Pop().ToString();
            var right = tokens.Pop().ToString();

            // string.Equals(string) is an ordinal, case-sensitive comparison, so text "abc"
            // against "ABC" gives 0. Both sides come from each token's ToString result.
            return CreateToken(left.Equals(right) ? 1 : 0);
        }
    }

    /// <summary>
    /// Joins the text of any number of arguments, numbers included, into one string token.
    /// </summary>
    internal class ConcatenateExpressionFunction : ExpressionFunction
    {
        public override System.Drawing.Color Highlight
        {
            get
            {
                return System.Drawing.Color.Green;
            }
        }

        public ConcatenateExpressionFunction() : base(51, "Concat", -1)
        {
            Description = "Concatenates list of strings or numbers.   Will take numbers or strings.";
            Signature = "Concat( string str1 , string str1 , ... )";
        }

        /// <summary>
        /// Concat's count is -1, so the ArgumentCount &gt; 0 guard skips the size check and a stack
        /// of any size passes once it is not null.
        /// </summary>
        public override void ValidateFunctionArgs(Token functionToken, Stack<Token> arguments)
        {
            Arg.ValidateNotNull("arguements", arguments);
            if (ArgumentCount > 0 && arguments.Count != ArgumentCount)
            {
                throw new ArgumentCountException(functionToken, ArgumentCount);
            }
        }

        internal override Token EvaluateFunction(Stack<Token> tokens)
        {
            // With an empty stack the loop below adds nothing, and the result is the empty string.
            string result = string.Empty;
            // Enumerating a Stack<T> goes from top to bottom and pops nothing. The first argument
            // is on top, so the pieces are joined in the order they were written, and the tokens
            // stay on the stack.
            foreach (Token token in tokens)
            {
                // Variable tokens contribute the text of their VariableValue; every other token
                // contributes its raw Data.
                if (token.IsVariable())
                {
                    result += token.VariableValue.ToString().Trim('"');

                }
                else
                {
                    // Trim('"') removes every double quote at either end, so a literal holding
                    // "ab" adds ab, while quotes in the middle of the text stay.
                    result += token.Data.Trim('"');
                }
            }

            return CreateToken(result);
        }
    }

    /// <summary>
    /// Finds where one string first occurs in another and returns that zero-based position as a
    /// number token.
    /// </summary>
    internal class IndexOfExpressionFunction : ExpressionFunction
    {
        public override System.Drawing.Color Highlight
        {
            get
            {
                return System.Drawing.Color.Green;
            }
        }

        public IndexOfExpressionFunction() : base(52, "IndexOf", 2)  
        {
            Description = "Returns the index of a string in a second string.";
            Signature = "IndexOf( string search , string find )";
        }

        /// <summary>
        /// Applies the same checks as Compare: a null stack is rejected, and so is any stack that
        /// does not hold exactly two tokens.
        /// </summary>
        public override void ValidateFunctionArgs(Token functionToken, Stack<Token> arguments)
        {
            Arg.ValidateNotNull("arguements", arguments);
            if (ArgumentCount > 0 && arguments.Count != ArgumentCount)
            {
                throw new ArgumentCountException(functionToken, ArgumentCount);
            }
        }
        internal override Token EvaluateFunction(Stack<Token> tokens)
        {
            // The first value popped is the first argument written, so "search" holds the string
            // searched and "find" holds the string looked for. The result is -1 when there is no
            // match.
            var search = tokens.Pop().ToString();
            var find = tokens.Pop().ToString();

            // string.IndexOf(string) compares using the current culture. Searching "hello" for
            // "ll" gives 2, and an empty find string gives 0.
            return CreateToken(search.IndexOf(find));
        }
    }
    /// <summary>
    /// Cuts part of a string, given a start position and a length.
    /// </summary>
    internal class SubStringExpressionFunction : ExpressionFunction
    {
        public override System.Drawing.Color Highlight
        {
            get
            {
                return System.Drawing.Color.Green;
            }
        }

        public SubStringExpressionFunction() : base(53, "SubString", 3) 
        {
            Description = "Returns the sub string at the given index.   ";
            Signature = "SubString( string search , number start , number length )";
        }

        /// <summary>
        /// Checks only the count: exactly three arguments are required.
        /// </summary>
        public override void ValidateFunctionArgs(Token functionToken, Stack<Token> arguments)
        {
            if (ArgumentCount > 0 && arguments.Count != ArgumentCount)
            {
                throw new ArgumentCountException(functionToken, ArgumentCount);
            }
        }
        internal override Token EvaluateFunction(Stack<Token> tokens)
        {
            // Pop order is top-first, so the first argument written lands in search and the last
            // in length.
            var search = tokens.Pop().ToString();
            var start = tokens.Pop().AsNumber();
            var length = tokens.Pop().AsNumber();

            // Both numbers are cast to int, which drops fractions, and the start is zero-based, so
            // "hello" with start 1 and length 3 gives "ell". A start or length that runs past the
            // end makes Substring throw ArgumentOutOfRangeException.
            return CreateToken(search.Substring((int)start, (int)length));
        }
    }
}
