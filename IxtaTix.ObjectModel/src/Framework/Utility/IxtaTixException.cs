using System;

namespace IxtaTix.ObjectModel.Framework.Utility
{
    /// <summary>
    /// An error meant for the user: its message is shown as is, under MessageBoxHeader.
    /// </summary>
    public class IxtaTixException : Exception
    {
        public IxtaTixException(string message)
            : base(message)
        {
        }

        public IxtaTixException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public string MessageBoxHeader { get; set; } = "IxtaTix";
    }

    /// <summary>
    /// Records exceptions nothing else handles (the client shows its own message for them).
    /// </summary>
    public static class ExceptionHandler
    {
        public static void HandleException(Exception exception)
        {
            if (exception == null)
                return;

            System.Diagnostics.Trace.TraceError(exception.ToString());
            Console.Error.WriteLine(exception);
        }
    }
}
