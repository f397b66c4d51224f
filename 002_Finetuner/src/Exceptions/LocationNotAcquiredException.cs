/*
 * Exception with an optional title: only the title-and-message constructor sets ErrorTitle, which
 * is read-only outside the class, so the other two leave it empty.
 */
using System;

namespace Finetuner.Exceptions
{
    public class LocationNotAcquiredException : Exception
    {
        public string ErrorTitle { get; private set; } = string.Empty;
        public LocationNotAcquiredException()
        {
        }

        public LocationNotAcquiredException(string title, string message) : base(message)
        {
            ErrorTitle = title;
        }

        public LocationNotAcquiredException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
