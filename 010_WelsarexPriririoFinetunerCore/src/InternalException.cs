/*
 * Assembly-internal exception type with the three standard constructors, adding nothing beyond the
 * base Exception.
 */
namespace Welsarex.Priririo.Finetuner.Core
{
    using System;

    class InternalException : Exception
    {
        public InternalException()
        {
        }

        public InternalException(string message) : base(message)
        {
        }

        public InternalException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
