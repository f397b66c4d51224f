/*
 * Exception that always wraps an inner exception with a message and carries no title.
 */
using System;
namespace Finetuner.Exceptions
{
    public class NoActiveGoalsFoundException: Exception
    {
        public NoActiveGoalsFoundException(string message, Exception inner) : base(message, inner)
        { }
    }
}
