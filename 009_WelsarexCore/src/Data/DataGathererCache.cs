using System;
using System.Diagnostics.Contracts;
using System.Collections.Generic;
using System.Threading;

namespace Welsarex.Core.Data
{
    /// <summary>
    /// This caches the results and errors of a data gatherer, guarded by a lock.
    /// </summary>
    public class DataGathererCache<T, K> : IDataGatherer<T, K>, IObserver<T> where T : IEquatable<T>
    {
        private class CacheEntry
        {
            public K Data { get; set; }
            public Exception Error { get; set; }
        }

        private readonly Dictionary<T, CacheEntry> cache = new Dictionary<T, CacheEntry>();
        private IDisposable observer;
        private readonly object registerLock = new object();
        private readonly CancellationTokenSource cancel = new CancellationTokenSource();

        private IDataGatherer<T, K> dataGatherer;
        /// <summary>
        /// Gets or sets the data gatherer.
        /// </summary>
        /// <value>
        /// The data gatherer.
        /// </value>
        public IDataGatherer<T, K> DataGatherer {
            get { return dataGatherer; }
            // The early return skips re-subscribing when the same gatherer is assigned again.
            set {
                // don't expect the client to be atomic, and detect none changes.
                if (dataGatherer == value)
                    return;

                lock (registerLock)
                {
                    dataGatherer = value;
                    // The old subscription is dropped before subscribing to the new gatherer, so
                    // pushed points only ever come from the current one.
                    if (observer != null)
                        observer.Dispose();

                    observer = null;
                    var observable = dataGatherer as IObservable<T>;
                    if (observable != null)
                        observer = observable.Subscribe(this);
                }
            }
        }

        public void Clear()
        {
            // The cache dictionary itself is the lock for every read and write of cached entries;
            // registerLock only guards the gatherer swap.
            lock (cache)
            {
                cache.Clear();
            }
        }

        public void Dispose()
        {
            cancel.Cancel();
            if (DataGatherer != null)
                DataGatherer.Dispose();
            cancel.Dispose();
        }

        /// <summary>
        /// This is called so that the cache knows to look into some data.<para/>
        /// We don't expect this to be a precise op.  Be warned.
        /// </summary>
        public bool Record(T dataPoint)
        {
            lock (cache)
            {
                // A cached point, including one cached as an error, counts as recorded without
                // asking the gatherer.
                if (cache.ContainsKey(dataPoint))
                    return true;
            }

            if (DataGatherer != null)
                return DataGatherer.Record(dataPoint);

            return false;
        }

        /// <summary>
        /// This is called to pull in new data cached so that it's available.
        /// </summary>
        public void Flush()
        {
            DataGatherer.Flush();
        }

        /// <summary>
        /// This sees if the data (or a derivative) is available in the cache.
        /// </summary>
        public bool IsAvailable(T dataPoint)
        {
            lock (cache)
            {
                if (cache.ContainsKey(dataPoint))
                    return true;
            }

            // Falls through to the gatherer's own availability check.
            if (DataGatherer != null)
                return DataGatherer.IsAvailable(dataPoint);

            return false;
        }

        /// <summary>
        /// This gets a bit of information from the cache.
        /// </summary>
        public K Get(T dataPoint, CancellationToken cancelToken)
        {
            CacheEntry retVal;
            lock (cache)
            {
                // A cached failure is rethrown on every later call for that point until Clear
                // removes it.
                if (cache.TryGetValue(dataPoint, out retVal))
                {
                    if (retVal.Error != null)
                        throw retVal.Error;
                    return retVal.Data;
                }
            }

            if (DataGatherer == null)
                throw new InvalidOperationException("No DataGatherer set");

            // The gatherer call runs outside the lock, so two callers may fetch the same point at
            // once; the later result overwrites the earlier.
            try
            {
                var data = DataGatherer.Get(dataPoint, cancelToken);
                lock (cache)
                {
                    cache[dataPoint] = new CacheEntry { Data = data };
                }
                return data;
            }
            catch (OperationCanceledException)
            {
                // Cancellation is not cached, so a cancelled fetch can be retried.
                throw;
            }
            catch (Exception e)
            {
                lock (cache)
                {
                    cache[dataPoint] = new CacheEntry { Error = e };
                }
                throw;
            }
        }

        public void OnCompleted()
        {
        }

        public void OnError(Exception error)
        {
        }

        public void OnNext(T dataPoint)
        {
            try
            {
                // Pushed points are fetched with this cache's own token, which Dispose cancels,
                // and failures are swallowed here because they are already cached as errors.
                Get(dataPoint, cancel.Token); // cache data on background
            }
            catch { //nop
            }
        }
    }
}
