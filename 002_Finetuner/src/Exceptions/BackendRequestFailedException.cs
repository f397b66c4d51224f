/*
 * Exception that carries a display title besides its message; the wrapping constructor leaves the
 * title empty.
 */
using System;

namespace Finetuner.Exceptions
{
    public class BackendRequestFailedException : Exception
    {
        public string ErrorTitle { get; } = string.Empty;

        public BackendRequestFailedException(string title, string message) : base(message)
        {
            ErrorTitle = title;
        }

        public BackendRequestFailedException(string message, Exception inner) : base(message, inner) { }
    }
}
