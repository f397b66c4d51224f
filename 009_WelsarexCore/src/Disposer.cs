using System;
using System.Threading;

namespace Welsarex.Core
{
    /// <summary>Runs the given action on the first Dispose only.</summary>
    public class Disposer : IDisposable
    {
        private Action action;

        public Disposer(Action action)
        {
            this.action = action;
        }

        public void Dispose()
        {
            Interlocked.Exchange(ref action, null)?.Invoke();
        }
    }
}
