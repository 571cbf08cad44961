// Stands in for the phone's UI thread: one queue of posted work, run until nothing is queued or pending.
using System;
using System.Collections.Generic;
using System.Threading;

namespace DeviceStandIn
{
    public sealed class MainLoop : SynchronizationContext
    {
        readonly Queue<(SendOrPostCallback callback, object state)> _queue = new Queue<(SendOrPostCallback, object)>();
        int _operations;

        public Thread Thread { get; private set; }

        public Action<Exception> Error { get; set; }

        public Action AfterEach { get; set; }

        /// <summary>
        /// Unlike the base SynchronizationContext, which hands posted work to the thread pool, work
        /// waits in this queue until RunUntilIdle runs it on its caller's thread.
        /// </summary>
        public override void Post(SendOrPostCallback d, object state)
        {
            lock (_queue)
            {
                _queue.Enqueue((d, state));
                Monitor.Pulse(_queue);
            }
        }

        public override void Send(SendOrPostCallback d, object state) => d(state);

        /// <summary>
        /// Returns this same loop, where the base class returns a new plain context.
        /// </summary>
        public override SynchronizationContext CreateCopy() => this;

        /// <summary>
        /// The base class ignores these calls; here they count pending async void methods and
        /// timers, which RunUntilIdle waits for.
        /// </summary>
        public override void OperationStarted() => Interlocked.Increment(ref _operations);

        public override void OperationCompleted()
        {
            Interlocked.Decrement(ref _operations);
            lock (_queue)
                Monitor.Pulse(_queue);
        }

        // Runs a callback every interval on the loop while it returns true; it counts as pending work until then.
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            OperationStarted();
            Timer timer = null;
            timer = new Timer(_ => Post(__ =>
            {
                if (callback())
                    timer.Change(interval, Timeout.InfiniteTimeSpan);
                else
                {
                    timer.Dispose();
                    OperationCompleted();
                }
            }, null), null, interval, Timeout.InfiniteTimeSpan);
        }

        // Returns false when work is still queued or pending at the limit.
        public bool RunUntilIdle(TimeSpan limit)
        {
            var previous = Current;
            SetSynchronizationContext(this);
            Thread = Thread.CurrentThread;
            var deadline = DateTime.UtcNow + limit;
            try
            {
                while (true)
                {
                    (SendOrPostCallback callback, object state) work;
                    lock (_queue)
                    {
                        while (_queue.Count == 0)
                        {
                            if (Volatile.Read(ref _operations) == 0)
                                return true;
                            var left = deadline - DateTime.UtcNow;
                            if (left <= TimeSpan.Zero)
                                return false;
                            Monitor.Wait(_queue, left);
                        }
                        if (DateTime.UtcNow > deadline)
                            return false;
                        work = _queue.Dequeue();
                    }
                    try
                    {
                        work.callback(work.state);
                    }
                    catch (Exception ex)
                    {
                        Error?.Invoke(ex);
                    }
                    AfterEach?.Invoke();
                }
            }
            finally
            {
                SetSynchronizationContext(previous);
            }
        }
    }
}
