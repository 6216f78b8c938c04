using System;
using IxtaTix.ObjectModel.Framework.Utility;

namespace IxtaTix.WindowsClient.Framework
{
    /// <summary>
    /// An application error about one input field; ExceptionHandlerUI shows it as "Field: message".
    /// </summary>
    public class ValidationException : IxtaTixException
    {
        public ValidationException(string field, string message) : base(message)
        {
            Field = field;
        }

        public string Field { get; private set; }
    }
}
