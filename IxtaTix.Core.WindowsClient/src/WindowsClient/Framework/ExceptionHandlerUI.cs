using System;
using System.Windows.Forms;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Utility;

namespace IxtaTix.WindowsClient.Framework
{
	public static class ExceptionHandlerUI
	{
		/// <summary>
		/// Handle the exception
		/// </summary>
		/// <param name="exception">Exception thrown</param>
		public static void HandleException(Exception exception)
		{
			var caption = (string)null;
			var errorMessage = (string)null;

			// Only exceptions that are not IxtaTixException are passed to the shared handler; the
			// application's own exceptions only get a message box.
			if (exception is IxtaTixException)
			{
				caption = ((IxtaTixException)exception).MessageBoxHeader;
			}
			else
			{
				caption = "Application Error";
				ExceptionHandler.HandleException(exception);
			}


			if (exception is ValidationException)
			{
				// Prefixes the message with the failing field, for example "Name: is required".
				errorMessage = ((ValidationException)exception).Field + ": " + exception.Message; ;
			}
			else if (exception is IxtaTixException)
			{
				errorMessage = exception.Message;
			}
			else if (exception is FormatException)
			{
				errorMessage = exception.Message;
			}
			else
			{
				errorMessage = exception.Message;
			}

			MessageBox.Show(errorMessage, caption);
		}
	}
}
