/*
 * Carries an ErrorCode alongside the message so callers can branch on the kind of failure; every
 * constructor funnels into the three-argument one, and the code-only form uses an empty message.
 */
using System;

using MITETOR.NGPCollectInfoCommons.Data;

namespace MITETOR.NGPCollectInfoCommons.Exceptions
{
    public class CollectInfoException : ApplicationException
    {
        private ErrorCode _errorCode;

        public CollectInfoException(ErrorCode errorCode) : this("", null, errorCode) { }

		public CollectInfoException(string message, ErrorCode errorCode) : this(message, null, errorCode) { }

		public CollectInfoException(string message, Exception inner, ErrorCode errorCode) : base(message, inner)
		{
			_errorCode = errorCode;
		}

		public ErrorCode ErrorCode
		{
			get { return _errorCode; }
		}
    }
}
