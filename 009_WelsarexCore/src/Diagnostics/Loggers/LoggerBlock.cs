/*
 * Base class of a chain of logging blocks. Each block runs its own ProcessEvent, and if the result
 * is not null it passes that result to every block subscribed to it, so returning null stops the
 * event at that block. Blocks are linked by calling SubscribeTo on the block that should feed
 * them. The source keeps the observer list under a lock, and the subscriber records its sources.
 */
using System.Collections.Generic;
using Welsarex.Core.Diagnostics.Events;

namespace Welsarex.Core.Diagnostics.Loggers
{
    public abstract class LoggerBlock
    {
        private List<LoggerBlock> sources = new List<LoggerBlock>();
        private List<LoggerBlock> observers = new List<LoggerBlock>();

        protected LoggerBlock()
        {

        }

        protected abstract ILogEvent ProcessEvent(ILogEvent logEvent);

        /// <summary>
        /// Observers are called on a copy of the list taken under the lock, so subscribing or
        /// unsubscribing during delivery does not disturb the loop. The calls run one after another
        /// on the caller's thread, and an exception from one observer stops delivery to the
        /// observers after it.
        /// </summary>
        public virtual ILogEvent HandleEvent(ILogEvent logEvent)
        {
            var processedEvent = ProcessEvent(logEvent);

            if (processedEvent != null)
            {
                LoggerBlock[] snapshot;
                lock (observers)
                {
                    snapshot = observers.ToArray();
                }
                foreach (var observer in snapshot)
                {
                    observer.HandleEvent(processedEvent);
                }
            }
            return processedEvent;
        }

        private bool SubscribeObserver(LoggerBlock observer)
        {
            lock (observers)
            {
                // Refuses null and already-subscribed observers, so one source delivers each event
                // to a given observer only once.
                if (observer == null || observers.Contains(observer)) return false;
                observers.Add(observer);
            }

            return true;
        }

        private bool UnsubscribeObserver(LoggerBlock observer)
        {
            lock (observers)
            {
                return observers.Remove(observer);
            }
        }

        /// <summary>
        /// The source is added to this block's sources only if the subscription was accepted, so
        /// duplicates are not recorded. A null source throws NullReferenceException.
        /// </summary>
        public void SubscribeTo(LoggerBlock source)
        {
            if (source.SubscribeObserver(this))
            {
                this.sources.Add(source);
            }
        }

        public void UnsubscribeFrom(LoggerBlock source)
        {
            if (source.UnsubscribeObserver(this))
            {
                this.sources.Remove(source);
            }
        }
    }
}
