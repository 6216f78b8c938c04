using IxtaTix.ObjectModel.Framework.ExpressionEngine;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.Unity.UnityData
{
    /// <summary>
    /// Adds ExpressionManagement.GetUnityRPNString, the infix-to-postfix conversion UnityExpression
    /// stores: the device RPN syntax of GetRPNString (variables as V&lt;ObjectId&gt;), but without
    /// the trailing NUL, and a parse error is thrown rather than returned as text, so that
    /// ConvertPostfixExpressionToInfix reads the result back.
    /// </summary>
    public static class UnityExpressionManagement
    {
        extension(ExpressionManagement)
        {
            public static string GetUnityRPNString(string expression)
            {
                if (string.IsNullOrEmpty(expression))
                {
                    return string.Empty;
                }

                // A free expression entity supplies the default constants and the global variables.
                var owner = new Expression();
                var evaluator = ExpressionManagement.CreateExpressionEvaluator(owner, true);
                var result = evaluator.ProcessEquation(expression).DeviceRPNSyntax(evaluator);
                return ExpressionManagement.ConvertVariableNamesToObjectnames(result, owner);
            }
        }
    }
}
