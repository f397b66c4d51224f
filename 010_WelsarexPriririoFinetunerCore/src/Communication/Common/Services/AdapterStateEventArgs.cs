/*
 * Carries an adapter state to event handlers. The value is fixed at construction.
 */
namespace Welsarex.Priririo.Finetuner.Core.Communication.Common.Services
{
    using System;

    public class AdapterStateEventArgs : EventArgs
    {
        private readonly AdapterState _state;
        public AdapterState AdapterState { get { return this._state; } }

        public AdapterStateEventArgs(AdapterState state)
        {
            this._state = state;
        }
    }
}
