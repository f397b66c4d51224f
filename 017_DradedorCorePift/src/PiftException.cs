/*
 * Exception that carries, beside its message, a PiftEventType stored as the abort reason.
 */
using System;

namespace Dradedor.Core.Pift
{
    public class PiftException : Exception
    {
        public PiftException(string msg, PiftEventType abortReason)
            : base(msg)
        {
            AbortReason = abortReason;
        }

        public PiftEventType AbortReason { get; }
    }
}
