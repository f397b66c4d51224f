/*
 * Exception with a title and a message; the title can be set later and stays empty when the
 * exception is built around an inner one.
 */
using System;
namespace Finetuner.Exceptions
{
    public class GeneralException : Exception
    {
        public string ErrorTitle { get; set; } = string.Empty;

        public GeneralException(string title, string message) : base(message)
        {
            ErrorTitle = title;
        }

        public GeneralException(string message, Exception inner) : base(message, inner) { }
    }
}
