/*
 * Runs a two-stage background pipeline that turns submitted points into stored results. Record and
 * Flush queue entries for a points task, whose OnDataPointAdded by default asks TryCreateRecording
 * and, on success, queues a recording for a second task. The recording task runs OnRecordingAdded,
 * stores the outcome in a shared results table, wakes threads blocked in Get and notifies
 * observers. Both tasks start in the constructor and stop in Dispose, the points task first.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Welsarex.Core.Data
{
    /// <summary>
    /// T is the key of the results table, so two points that compare equal share one stored result
    /// and the later recording replaces the earlier one.
    /// </summary>
    public abstract class AsyncDataGatherer<T, K> : IDataGatherer<T, K>, IDisposable, IObservable<T> where T : IEquatable<T>
    {
        /// <summary>
        /// Queue entry for the points task; when Flush is set the Point is unused and OnFlush runs
        /// instead.
        /// </summary>
        private class DataPoint
        {
            public T Point { get; set; }
            public bool Flush { get; set; }
            public Exception Exception { get; set; }
        }
        private class Result
        {
            public K Data { get; set; }
            public Exception Error { get; set; }
        }
        private class Recording : Result
        {
            public T Point { get; set; }
        }

        private readonly List<IObserver<T>> observers = new List<IObserver<T>>();
        private readonly Task pointsTask;
        private readonly Task recordingTask;
        private readonly BlockingCollection<DataPoint> points = new BlockingCollection<DataPoint>();
        private readonly BlockingCollection<Recording> recordings = new BlockingCollection<Recording>();
        /// <summary>
        /// Guarded by its own monitor, which also serves as the wait and pulse signal between the
        /// recording task and callers of Get.
        /// </summary>
        private readonly Dictionary<T, Result> results = new Dictionary<T, Result>();
        private readonly CancellationTokenSource cancelPointsTask = new CancellationTokenSource();
        private readonly CancellationTokenSource cancelRecordingsTask = new CancellationTokenSource();

        private bool disposed;

        protected AsyncDataGatherer()
        {
            pointsTask = new Task(HandleAddingPoints);
            recordingTask = new Task(HandleAddingRecordings);
            pointsTask.Start();
            recordingTask.Start();
        }

        private void HandleAddingPoints()
        {
            try
            {
                // Consumes in queue order, so a flush runs after every point queued before it.
                // Once the token is cancelled the enumeration throws, the outer catch ends the
                // task, and entries still queued are not processed.
                foreach (var item in points.GetConsumingEnumerable(cancelPointsTask.Token))
                {
                    if (item.Flush)
                    {
                        OnFlush();
                    }
                    else
                    {
                        try
                        {
                            OnDataPointAdded(item.Point);
                        }
                        catch (Exception e)
                        {
                            // A failing hook still produces a stored result, so a caller waiting
                            // in Get receives the error instead of waiting on.
                            AddRecording(item.Point, default(K), e);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The result is stored before the pulse and the notification, so a caller woken by either
        /// finds it.
        /// </summary>
        private void HandleAddingRecordings()
        {
            try
            {
                foreach (var item in recordings.GetConsumingEnumerable(cancelRecordingsTask.Token))
                {
                    try
                    {
                        OnRecordingAdded(item.Point, item.Data, item.Error);
                    }
                    catch (Exception e)
                    {
                        item.Error = e;
                    }
                    lock (results)
                    {
                        results[item.Point] = new Result() { Data = item.Data, Error = item.Error };
                        Monitor.PulseAll(results);
                    }
                    CallObservers(o => {
                        o.OnNext(item.Point);
                    });
                }
            }
            catch (Exception)
            {
            }
        }

        protected virtual void OnDataPointAdded(T point)
        {
            if (TryCreateRecording(point, out K data))
            {
                AddRecording(point, data);
            }
        }

        /// <summary>
        /// The default produces nothing, so no result is stored and Get for that point waits until
        /// its token is cancelled.
        /// </summary>
        protected virtual bool TryCreateRecording(T dataPoint, out K recording)
        {
            recording = default(K);
            return false;
        }

        protected virtual void OnValidateDataPoint(T dataPoint)
        { }

        protected virtual void OnFlush()
        { }

        protected virtual void OnCompleted()
        { }

        protected virtual void OnRecordingAdded(T dataPoint, K data, Exception error)
        { }

        private void CheckDisposed()
        {
            if (disposed)
            {
                throw new ObjectDisposedException(GetType().ToString());
            }
        }

        private void CallObservers(Action<IObserver<T>> observerAction)
        {
            IObserver<T>[] obs;
            // Copied under the lock so observers can subscribe or unsubscribe from inside a
            // callback; an observer's exception is ignored so the rest still run.
            lock (observers)
            {
                obs = observers.ToArray();
            }
            foreach (var o in obs)
            {
                try
                {
                    observerAction(o);
                }
                catch (Exception)
                {
                }
            }
        }

        protected void AddRecording(T dataPoint, K data, Exception e = null)
        {
            recordings.Add(new Recording() { Point = dataPoint, Data = data, Error = e }, cancelRecordingsTask.Token);
        }

        /// <summary>
        /// Validation runs on the caller's thread, so an exception from OnValidateDataPoint reaches
        /// the caller and nothing is queued.
        /// </summary>
        public bool Record(T dataPoint)
        {
            CheckDisposed();
            OnValidateDataPoint(dataPoint);
            points.Add(new DataPoint() { Point = dataPoint }, cancelPointsTask.Token);
            return false;
        }

        public void Flush()
        {
            CheckDisposed();
            points.Add(new DataPoint() { Flush = true }, cancelPointsTask.Token);
        }

        public bool IsAvailable(T dataPoint)
        {
            lock (results)
            {
                return results.ContainsKey(dataPoint);
            }
        }

        public K Get(T dataPoint, CancellationToken cancelToken)
        {
            // The registration pulses under the lock; since the loop checks cancellation while
            // holding that lock, the pulse can only arrive while the thread is inside Wait, so a
            // cancel is not missed.
            using (cancelToken.Register(() => { lock (results) { Monitor.PulseAll(results); } }))
            {
                lock (results)
                {
                    do
                    {
                        if (results.TryGetValue(dataPoint, out var value))
                        {
                            if (value.Error != null)
                            {
                                // A failed recording is rethrown on each Get for that point, with
                                // the original exception as the inner one.
                                throw new InvalidDataException("Recording failed", value.Error);
                            }
                            return value.Data;
                        }
                    }
                    while (!cancelToken.IsCancellationRequested && Monitor.Wait(results));
                }
            }
            throw new OperationCanceledException();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Observers and the OnCompleted hook are notified before the tasks stop. Each task is
        /// waited for after its cancel and before its collection is disposed, so neither task
        /// touches a disposed queue.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                disposed = true;
                if (disposing)
                {
                    CallObservers(o => { o.OnCompleted(); });
                    OnCompleted();
                    cancelPointsTask.Cancel();
                    pointsTask.Wait();
                    cancelRecordingsTask.Cancel();
                    recordingTask.Wait();
                    points.Dispose();
                    recordings.Dispose();
                    cancelPointsTask.Dispose();
                    cancelRecordingsTask.Dispose();
                }
            }
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            // The returned Disposer is given an action that removes this observer; Remove drops
            // only one entry if the same observer subscribed twice.
            lock (observers) { observers.Add(observer); }
            return new Disposer(() =>
            {
                lock (observers)
                {
                    observers.Remove(observer);
                }
            });
        }
    }
}
