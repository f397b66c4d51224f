/*
 * Event data for a finished continuous workflow, carrying an exception, or null when none was
 * given.
 */
using System;
using JetBrains.Annotations;

namespace Dradedor.Core.Pift.Contracts.Services
{
    public class PiftContinuousWorkflowFinishedEventArgs : EventArgs
    {
        public PiftContinuousWorkflowFinishedEventArgs([CanBeNull]Exception exception)
        {
            Exception = exception;
        }
        [CanBeNull]
        public Exception Exception { get; }
    }
}
