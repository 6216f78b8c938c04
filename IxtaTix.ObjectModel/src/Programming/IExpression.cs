/*
 * Pairs an expression's text with its constants and reports whether it yields a string.
 */
namespace IxtaTix.ObjectModel.Programming
{
    public interface IExpression
    {
        IExpressionConstants ExpressionConstants { get; }

        string UIExpression { get; set; }
        bool IsStringExpression { get; }
    }
}
