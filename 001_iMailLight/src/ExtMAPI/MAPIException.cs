/*
 * Exception thrown by the Extended MAPI wrapper for connection, store and property failures. Its
 * constructors pass the message and inner exception to ApplicationException.
 */
using System;
using System.Runtime.InteropServices;

namespace iMailLight.ExtMAPI
{
    /// <summary>
    /// MAPI Exception
    /// </summary>
	[ComVisible(false)]
    public class MAPIException : ApplicationException
	{
		#region Constructors
		public MAPIException()
			: base()
		{
		}

		public MAPIException(String message)
            : base(message)
		{
		}

		public MAPIException(String message, Exception innerException)
			: base(message, innerException)
		{
		}
		#endregion
	}
}
