/*
 * Carries an AVI library error code and a message, where the message is either given by the caller
 * or looked up from the code. Message is overridden, so the text set here replaces the base
 * exception text.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Avi
{
	/// <summary>
	/// Exception raised for errors of the AVI library.
	/// </summary>
	public class AviException : System.Exception
	{
		private string message;

		/// <summary>
		/// The string-only constructor leaves ErrorCode at its default value.
		/// </summary>
		public AviException(string s) : base()
		{
			message = s;
		}

		public AviException(AviLib.AviError code)
		{
			ErrorCode = code;
			message = GetMessage(code);
		}

		public AviException(AviLib.AviError code, string s)
		{
			ErrorCode= code;
			message = s;
		}

		/// <summary>
		/// Asks the native lookup to fill a 4096-character buffer; a return of 1 means success, and
		/// anything else falls back to the Win32 last-error text.
		/// </summary>
		private static string GetMessage(AviLib.AviError code)
		{
			StringBuilder buffer= new StringBuilder(4096);
			if (RalleNo.SocialUtilLib.ErrorMessage((int)code, buffer, buffer.Capacity) == 1)
				return buffer.ToString();

         return new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error()).Message;
		}

		public AviLib.AviError ErrorCode
		{
			get;
			set;
		}

		public override string Message
		{
			get
			{
				return message;
			}
		}
	}
}
