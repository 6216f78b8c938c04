using System;
using IxtaTix.ObjectModel.Programming;
using IxtaTix.ObjectModel.Programming.ActivityProgramming;
using System.Collections.Generic;
using IxtaTix.ObjectModel.Framework;
using System.Text.RegularExpressions;
using System.Linq;
using System.Collections;

namespace IxtaTix.ObjectModel.Framework.ExpressionEngine
{
	public static class ExpressionManagement
	{
		/// <summary>
		/// Matches the hyphenated 8-4-4-4-12 hex form that GuidAsString values are expected to take
		/// in stored expressions.
		/// </summary>
		private static Regex findGuids = new Regex(@"([0-9a-fA-F]){8}(-([0-9a-fA-F]){4}){3}-([0-9a-fA-F]){12}", RegexOptions.Compiled);
		private static Regex findNames = new Regex(@"V(""[\s\w\d]+""|""@Self"")", RegexOptions.Compiled);
		private static Regex findVariables = new Regex(@"(?<![\w])[\w]+(?![\w])", RegexOptions.Compiled);
		static CachedObject variableCache = new CachedObject(null);

		/// <summary>
		/// Returns a string that contains the Reverse Polish Notation representation of the
		/// expression contained within this Expression Parameter.
		/// </summary>
		/// <returns>String representation of the expression in RPN</returns>
		public static string GetRPNString(IExpression expression)
		{
			var e = CreateExpressionEvaluator(expression, true);

			try
			{
				// Postfix output still holds V"name" tokens at this point;
				// ConvertVariableNamesToObjectnames turns them into V<ObjectId>, i<value> or
				// E<number> forms.
				var result = e.ProcessEquation(expression.UIExpression).DeviceRPNSyntax(e);
				// The trailing NUL character is part of the returned string, so callers receive a
				// terminated postfix text.
				return ConvertVariableNamesToObjectnames(result, expression) + "\0";
			}
			catch (ExpressionException ex)
			{
				Console.WriteLine(ex.Message);
				// On a parse failure the error message is returned in place of the postfix text,
				// so callers cannot tell the two apart by type.
				return ex.Message;
			}
		}

		/// <summary>
		/// Creates an expression evaluator populated with all variables.
		/// </summary>
		/// <param name="expression"></param>
		/// <param name="validationOnly">Set this to true if this is all being
		/// done for validation only.  It will set the value of all variables
		/// to zero.</param>
		/// <returns></returns>
		public static ExpressionEvaluator CreateExpressionEvaluator(IExpression expression, bool validationOnly)
		{
			var e = new ExpressionEvaluator(false, ConfigurationService.CurrentConfiguration.HardwareDefinition.PlatformSerializerFormat);

			var dict = new Dictionary<string, double>();

			// A valid cache hands back its dictionary, which is copied so the @Self, local and
			// constant entries written below stay out of the cached dictionary.
			if (variableCache.IsCacheValid())
			{
				dict = e.NumericVariables = new Dictionary<string, double>((Dictionary<string, double>)variableCache.Target);
			}
			else
			{
				foreach (Variable v in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables)
				{
					// The cache always holds initial values; validation calls zero their own copy
					// below.
					dict[v.NameIdentifier] = (double)v.InitialValue;
					foreach (VariableEnumeration ve in v.RealEnumerationList)
					{
						dict[ve.NameIdentifier] = ve.Value;
					}
				}

				variableCache = new CachedObject(new Dictionary<string, double>(dict));
				e.NumericVariables = dict;
			}

			if (validationOnly)
			{
				foreach (string key in dict.Keys.ToList())
					dict[key] = 0;
			}

            //a ConfigurationEventPLU can have a variable name of @Self.  This is replaced by the output of the PLU
            ConfigurationEventPLUVariable cepVariable = expression as ConfigurationEventPLUVariable;
			if (cepVariable != null)
			{
				var cepVar = EntityBase.FindInCache<Variable>(cepVariable.PLUOutputObject);
				if (cepVar != null)
				{
					// @Self takes the PLU output variable's initial value; if that variable is not
					// found, no @Self entry is added by this call.
					dict["@Self"] = validationOnly ? 0 : cepVar.InitialValue;
				}
			}

            //a Sequential Activity can have local variables.  These override the global variables
			var ancestor = ((EntityBase)expression).GetParent<SequentialActivity>();
			if (ancestor != null)
			{
				foreach (Variable v in ancestor.LocalVariables)
				{
					dict[v.NameIdentifier] = validationOnly ? 0 : (double)v.InitialValue;
					foreach (VariableEnumeration ve in v.RealEnumerationList)
					{
						dict[ve.NameIdentifier] = validationOnly ? 0 : ve.Value;
					}
				}
			}

            //there can also be Defined Constants that are recognized in expressions
			if (expression.ExpressionConstants != null)
			{
				Dictionary<Enum, object> constants = new Dictionary<Enum, object>();
				expression.ExpressionConstants.GetConstants(constants);

				foreach (KeyValuePair<Enum, object> kvp in constants)
					dict[kvp.Key.ToString()] = validationOnly ? 0 : Convert.ToDouble(kvp.Value);
			}
			return e;
		}

		/// <summary>
		/// Method evaluates the given expression, useful for testing Logic Expression Parameters
		/// </summary>
		/// <param name="expression"></param>
		/// <returns></returns>
		public static double EvaluateExpression(IExpression expression)
		{
			try
			{
				// Variables take their initial values here, not zero, because the result is an
				// actual evaluation.
				var evaluator = CreateExpressionEvaluator(expression, false);
				var tokens = evaluator.ProcessEquation(expression.UIExpression);
				return (double)evaluator.EvaluateExpression(tokens);
			}
			catch (ExpressionException)
			{
				// Any parse or evaluation error yields 0, which cannot be told apart from a
				// genuine result of 0.
				return 0;
			}
		}

        /// <summary>
        /// This function Converts VariableName references with a guid
        /// </summary>
        /// <param name="expression">Expression to be converted</param>
        /// <param name="expressionOwner">Instance of the Object the owns the expression.</param>
        /// <returns>converted expression</returns>
        public static string ConvertExpressionToGuids(string expression, IExpression expressionOwner)
		{
			foreach (Variable variable in GetVariables(expressionOwner))
			{
				// Variables with blank names are skipped so an empty pattern does not match at
				// every position.
				if (!string.IsNullOrEmpty(variable.Name.Trim()))
				{
					// Enumeration names are replaced before the owning variable's name, each as a
					// whole word only.
					foreach (VariableEnumeration ve in variable.RealEnumerationList)
					{
						// The name is inserted into the pattern unescaped, so it must contain no
						// regex metacharacters to match literally.
						Regex r2 = new Regex(@"(?<![\w])" + ve.NameIdentifier + @"(?![\w])");
						expression = r2.Replace(expression, ve.GuidAsString);
					}
					Regex r = new Regex(@"(?<![\w])" + variable.NameIdentifier + @"(?![\w])");
					expression = r.Replace(expression, variable.GuidAsString);
				}
			}

			return expression;
		}

		/// <summary>
		/// Function converts a raw expression to one that is more UI friendly.  It uses the
		/// NameIdentifier in place of the Guid.
		/// </summary>
		/// <param name="expression">Raw Expression</param>
		/// <param name="expressionOwner">Instance of the Object the owns the expression.</param>
		/// <returns>converted expression</returns>
		public static string ConvertExpressionToUI(string expression, IExpression expressionOwner)
		{
			if (string.IsNullOrEmpty(expression)) { return string.Empty; }

			IList<Variable> variables = GetVariables(expressionOwner);
			Dictionary<string, string> conversionMap = new Dictionary<string, string>();
			foreach (Variable variable in variables)
			{
				foreach (VariableEnumeration ve in variable.RealEnumerationList)
				{
					conversionMap[ve.GuidAsString] = ve.NameIdentifier;
				}
				conversionMap[variable.GuidAsString] = variable.NameIdentifier;
			}

			// Only GUIDs found in the map are replaced; unknown GUIDs stay in the text unchanged.
			foreach (Match match in findGuids.Matches(expression))
			{
				string value;
				if (conversionMap.TryGetValue(match.ToString(), out value))
				{
					expression = expression.Replace(match.ToString(), value);
				}
			}
			return expression;
		}

		/// <summary>
		/// Function converts a raw equation consisting of V"variabe name" to V<number>
		/// </summary>
		/// <param name="expression">Raw expressioon</param>
		/// <param name="expressionOwner">Object the owns the expression</param>
		/// <returns>The converted expression</returns>
		public static string ConvertVariableNamesToObjectnames(string expression, IExpression expressionOwner)
		{
			if (expression == null)
				return expression;

			IList<Variable> variables = GetVariables(expressionOwner);
			foreach (Match match in findNames.Matches(expression))
			{
				// Strips the leading V" and the trailing quote: V"Speed" gives Speed.
				string name = match.ToString().Substring(2, match.ToString().Length - 3);
				Variable v = null;

				//CEP-only special case. Need to assign appropriate values to @Self and nothing else
				ConfigurationEventPLUVariable cep = expressionOwner as ConfigurationEventPLUVariable;
				// For a CEP owner, @Self resolves to the PLU output variable instead of a lookup
				// by name.
				if (cep != null && name == "@Self")
				{
					v = EntityBase.FindInCache<Variable>(cep.PLUOutputObject);
				}
				else
				{
					//Not a CEP but a regular variable
					v = variables.Where(n => n.NameIdentifier == name || n.RealEnumerationList.Count(x => x.NameIdentifier == name) > 0).FirstOrDefault();
				}

				if (expressionOwner.ExpressionConstants != null)
				{
					Dictionary<Enum, object> constants = new Dictionary<Enum, object>();
					expressionOwner.ExpressionConstants.GetConstants(constants);

					foreach (KeyValuePair<Enum, object> kvp in constants)
						if (kvp.Key.ToString() == name)
						{
							// True and false constants become integer literals i1 and i0; other
							// constants become E followed by the enum's integer value.
							if (name.ToLower() == "true")
								expression = expression.Replace("V\"" + name + "\"", "i1");
							else if (name.ToLower() == "false")
								expression = expression.Replace("V\"" + name + "\"", "i0");
							else
								expression = expression.Replace("V\"" + name + "\"", "E" + Convert.ToInt32(kvp.Key));
						}
				}

				if (v != null)
				{
					//Check if the variable we're replacing is an enumeration value
					foreach (var ve in v.RealEnumerationList)
					{
						// An enumeration value becomes its literal, e.g. value 3 gives i3, so the
						// V<number> replacement below no longer finds this token.
						if (ve.NameIdentifier == name)
						{
							expression = expression.Replace(@"V""" + name + @"""", "i" + ve.Value.ToString());
						}
					}

					//If it isn't an enumeration value, replace the v-string with the proper v<number>
					expression = expression.Replace(@"V""" + name + @"""", "V" + v.ObjectId.ToString());
				}
			}
			return expression;
		}

		/// <summary>
		/// Get the variables that are available for use with this expression
		/// </summary>
		/// <returns></returns>
		public static IList<Variable> GetVariables(IExpression expressionOwner)
		{
			IList<Variable> variables = null;

			// Owner must derive from EntityBase, otherwise this cast throws.
			SequentialActivity sequential = ((EntityBase)expressionOwner).GetParent<SequentialActivity>();
            Activity prog = ((EntityBase)expressionOwner).GetParent<Activity>();

            //local variables included if we're in a sequential activity.
            //also, no locals if this is from a Saved Expression
			if (sequential != null)
			{
				// Union keeps locals first and drops entries that compare equal to a local.
				variables = sequential.LocalVariables.Union(ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables).ToList();
			}
            //All noun objects and logic accordions
            else if (prog != null)
            {
                // Inside an Activity that is not sequential, every Variable entity gathered from
                // the programming configuration is offered.
                return ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.GatherEntities<Variable>(false, false);//cache is done, no need to double process
            }
			else
			{
				variables = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables;
			}

			return variables;
		}

		/// <summary>
		/// Method converts a RPN expression string to an Infix expression string 
		/// </summary>
		/// <param name="expression">An RPN expression</param>
		/// <returns>Infix expression</returns>
		public static string ConvertPostfixExpressionToInfix(string expression)
		{
			if (string.IsNullOrEmpty(expression)) { return string.Empty; }

			ExpressionParser ep = new ExpressionParser();

			ExpressionFunctionsDictionary functionDictionary = new ExpressionFunctionsDictionary();

			// True right after an operator has produced the top operand; it limits the parentheses
			// added for equal-precedence /, - and ^.
			bool leftAssociative = false;
			Stack<OutputString> output = new Stack<OutputString>();
			// i0 followed by a number and '-' is read as a negative literal: i0i5- gives -5.
			Regex negativeNumbers = new Regex(@"^i0i(\d+)-");
			// Float tokens are mantissa and exponent: i0f25e-1- gives -2.5; an empty mantissa
			// gives -0.0.
			Regex negativeFloats = new Regex(@"^i0f(\d*)e([-|+]?\d+)-");
			Regex numbers = new Regex(@"^i(\d+)");
			Regex floats = new Regex(@"^f(\d*)e([-|+]?\d+)");
			Regex variables = new Regex(@"^V(\d+)");
			Regex enums = new Regex(@"^E(\d+)");
			// The function id and argument count are single characters read as their char codes,
			// not as digits.
			Regex functions = new Regex(@"^F(.|\n)(.|\n)");
			string[] operators = new OperatorFunctionsDictionary().GetAllOperators();
			String escapedOps = new ExpressionTokenizer().GetExcapedLeadingOperators(operators);

			Regex operatorRegex = new Regex("(" + escapedOps + ")");
			string remainder = expression;

			while (remainder.Length > 0)
			{
				if (negativeNumbers.IsMatch(remainder))
				{
					Match match = negativeNumbers.Match(remainder);
					// Literals, variables and function calls get int.MaxValue precedence so they
					// are never wrapped in parentheses.
					output.Push(new OutputString { ExpressionAsString = "-" + match.Groups[1].Value, Precedence = int.MaxValue });

					leftAssociative = false;
					remainder = remainder.Substring(match.Groups[0].Value.Length);
				}
				else if (negativeFloats.IsMatch(remainder))
				{
					Match match = negativeFloats.Match(remainder);
					string number;
					if (string.IsNullOrEmpty(match.Groups[1].Value))
					{
						number = "-0.0";
					}
					else
					{
						number = (-long.Parse(match.Groups[1].Value) * Math.Pow(10, int.Parse(match.Groups[2].Value))).ToString();
					}
					output.Push(new OutputString { ExpressionAsString = number, Precedence = int.MaxValue });

					leftAssociative = false;
					remainder = remainder.Substring(match.Groups[0].Value.Length);
				}
				else if (numbers.IsMatch(remainder))
				{
					Match match = numbers.Match(remainder);
					output.Push(new OutputString { ExpressionAsString = match.Groups[1].Value, Precedence = int.MaxValue });

					leftAssociative = false;
					remainder = remainder.Substring(match.Groups[0].Value.Length);
				}
				else if (floats.IsMatch(remainder))
				{
					Match match = floats.Match(remainder);
					string number;
					if (string.IsNullOrEmpty(match.Groups[1].Value))
					{
						number = "0.0";
					}
					else
					{
						number = (long.Parse(match.Groups[1].Value) * Math.Pow(10, int.Parse(match.Groups[2].Value))).ToString();
					}
					output.Push(new OutputString { ExpressionAsString = number, Precedence = int.MaxValue });

					leftAssociative = false;
					remainder = remainder.Substring(match.Groups[0].Value.Length);
				}
				else if (variables.IsMatch(remainder))
				{
					Match match = variables.Match(remainder);
					output.Push(new OutputString { ExpressionAsString = match.Groups[0].Value, Precedence = int.MaxValue });

					leftAssociative = false;
					remainder = remainder.Substring(match.Groups[0].Value.Length);
				}
				else if (enums.IsMatch(remainder))
				{
					Match match = enums.Match(remainder);
					output.Push(new OutputString { ExpressionAsString = match.Groups[0].Value, Precedence = int.MaxValue });

					leftAssociative = false;
					remainder = remainder.Substring(match.Groups[0].Value.Length);
				}
				else if (functions.IsMatch(remainder))
				{
					Match match = functions.Match(remainder);
					int funcNum = match.Groups[1].Value[0];
					int args = match.Groups[2].Value[0];

					string str = string.Empty;
					// Arguments are popped in reverse order and prepended, so they come out in
					// their original left-to-right order.
					for (int i = 0; i < args; i++)
					{
						if (!string.IsNullOrEmpty(str))
						{
							str = ", " + str;
						}
						str = output.Pop().ExpressionAsString + str;
					}
					string funcStr = functionDictionary.GetFunctionFromEnumerator(funcNum) + "( " + str + " )";
					output.Push(new OutputString { ExpressionAsString = funcStr, Precedence = int.MaxValue });
					leftAssociative = false;
					remainder = remainder.Substring(match.Groups[0].Value.Length);
				}
				else if (operatorRegex.IsMatch(remainder))
				{
					string op = operatorRegex.Match(remainder).Groups[0].Value;
					int precedence = ep.OperatorUtility.CalculatePrecedence(op);

					bool parensRequired = (op == "/" || op == "-" || op == "^");
					bool needsNegation = false;

					// Every operator is binary here; with fewer than two operands on the stack,
					// Pop throws InvalidOperationException, not ExpressionException.
					OutputString right = output.Pop();
					OutputString left = output.Pop();
					string funcStr = string.Empty;

					// A subtraction from literal 0 is written as unary minus; a right side that is
					// already negative gets parentheses so it does not print as "- -5".
					if (op == "-" && left.ExpressionAsString == "0")
					{
						if (right.ExpressionAsString.StartsWith("-")) { needsNegation = true; }

						funcStr = op + " ";
					}
					else
					{
						// Only literal zero divisors are caught; a variable that evaluates to zero
						// passes.
						if (op == "/" && (right.ExpressionAsString == "0" || right.ExpressionAsString == "0.0" ||
							right.ExpressionAsString == "-0" || right.ExpressionAsString == "-0.0"))
						{
							throw new ExpressionException("Divide by zero!", expression.Length - remainder.Length);
						}

						if (precedence > left.Precedence)
						{
							funcStr = left.ExpressionWithParens;
						}
						else
						{
							funcStr = left.ExpressionAsString;
						}
						funcStr = funcStr + " " + op + " ";
					}

					// Equal precedence on the right needs parentheses for non-associative /, - and
					// ^: a - (b - c) must keep its grouping.
					if ((precedence > right.Precedence
						|| (leftAssociative && parensRequired && precedence == right.Precedence)) || needsNegation)
					{
						funcStr = funcStr + right.ExpressionWithParens;
					}
					else
					{
						funcStr = funcStr + right.ExpressionAsString;
					}

					output.Push(new OutputString { ExpressionAsString = funcStr, Precedence = precedence });
					leftAssociative = true;
					remainder = remainder.Substring(op.Length);
				}
				else
				{
					throw new ExpressionException("Internal error, unrecognized expression", expression.Length - remainder.Length + 1);
				}
			}

			if (output.Count == 0) { return string.Empty; }

			// More than one item left means operands were not joined by enough operators.
			if (output.Count != 1) { throw new ExpressionException("Operator missing", expression.Length); }

			return output.Pop().ExpressionAsString;
		}

		public static List<string> GetGuids(string expression)
		{
			List<string> guidStrings = new List<string>();

			foreach (Match match in findGuids.Matches(expression))
			{
				guidStrings.Add(match.ToString());
			}
			return guidStrings;
		}
	}
}
