/*
 * Prints an exception's message, inner exception and stack trace, tagged with the caller's name,
 * to debug output; defining DEBUG keeps Debug.Print calls compiled.
 */
#define DEBUG

using System.Diagnostics;
using System.Runtime.CompilerServices;
using System;

namespace DRABEVAN.Wizard_Export_300.ErrorHandling
{
	public static class ErrorMessage
	{
		#region Public Methods
		public static void GetDebugPrintErrorMessage(Exception ex)
		{
			// Frame 1 skips this method to name its caller.
			string method = new StackFrame(1).GetMethod().Name;
			Debug.Print(string.Concat(new object[]
			{
				"Error:",
				method,
				" ",
				ex.Message,
				" ",
				ex.InnerException,
				" ",
				ex.StackTrace
			}));
		}
		#endregion
	}
}
