/*
 * Carries the new state that BaseConnection passes to StateChanged handlers. The state cannot
 * change after construction.
 */
namespace Welsarex.Priririo.Finetuner.Core.Communication.Common.Connections
{
    using System;
    using Welsarex.Priririo.Finetuner.Core.Hardware;

    public class ConnectionStateEventArgs : EventArgs
    {
        private readonly ConnectionState _state;
        public ConnectionState State { get { return this._state; } }

        public ConnectionStateEventArgs(ConnectionState state)
        {
            this._state = state;
        }
    }
}
