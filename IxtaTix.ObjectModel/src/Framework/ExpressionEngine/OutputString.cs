/*
 * Holds an infix fragment and its precedence, with a parenthesised form for nesting.
 */
namespace IxtaTix.ObjectModel.Framework.ExpressionEngine
{
	public class OutputString
	{
		public string ExpressionAsString { get; set; }
		public int Precedence { get; set; }
		public string ExpressionWithParens { get { return "( " + ExpressionAsString + " )"; } }
	}
}
