/*
 * Event payload that carries an event type and a workflow progress value, both fixed when the
 * arguments are created.
 */
using System;
using Dradedor.Core.Pift.Contracts.Services;

namespace Dradedor.Core.Pift
{
    public class PiftEventArgs : EventArgs
    {
        public PiftEventType EventType { get; }

        public PiftWorkflowProgress WorkflowProgress { get; }

        public PiftEventArgs(PiftEventType eventType, PiftWorkflowProgress workflowProgress)
        {
            EventType = eventType;
            WorkflowProgress = workflowProgress;
        }
    }
}
