// Stands in for the phone's main (UI) thread and its message loop (Android's Looper): one thread that runs
// posted work and timers, with its own SynchronizationContext, so `await` in page code comes back to it.
// It also counts the HTTP requests in flight (HttpClient's own "System.Net.Http" events), so a caller can wait
// until the app is idle: nothing queued, nothing running, no request in flight. Timers don't count.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.Tracing;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace Platform
{
    public sealed class MainLoop : SynchronizationContext
    {
        readonly object gate = new object();
        readonly Queue<Action> queue = new Queue<Action>();
        readonly List<(long due, TimeSpan interval, Func<bool> callback)> timers = new List<(long, TimeSpan, Func<bool>)>();
        readonly Stopwatch clock = Stopwatch.StartNew();
        readonly Thread thread;
        readonly HttpWatch httpWatch = new HttpWatch();
        bool running;
        long workDone;

        public MainLoop()
        {
            thread = new Thread(Run) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        public bool IsMainThread => Thread.CurrentThread == thread;

        /// <summary>HTTP requests sent and not yet answered (response body read), by any HttpClient.</summary>
        public int HttpInFlight => httpWatch.InFlight;

        /// <summary>Work that threw out of the loop: a crash on a phone; here it is printed and the loop goes on.</summary>
        public Action<Exception> Crashed { get; set; } = e => Phone.Print("crash: " + e.GetType().Name + ": " + e.Message);

        /// <summary>How many posted items and timer callbacks the loop has started so far.</summary>
        public long WorkDone => Interlocked.Read(ref workDone);

        public override SynchronizationContext CreateCopy() => this;

        public override void Post(SendOrPostCallback d, object state)
        {
            lock (gate)
            {
                queue.Enqueue(() => d(state));
                Monitor.PulseAll(gate);
            }
        }

        public override void Send(SendOrPostCallback d, object state) => Invoke(() => d(state));

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            lock (gate)
            {
                timers.Add((clock.ElapsedMilliseconds + (long)interval.TotalMilliseconds, interval, callback));
                Monitor.PulseAll(gate);
            }
        }

        /// <summary>The app is started afresh, as a new process on a phone: the old app's queued work and timers go.</summary>
        public void Reset()
        {
            lock (gate)
            {
                queue.Clear();
                timers.Clear();
            }
        }

        /// <summary>Runs the action on the main thread and waits for it; its exception is rethrown here. With a timeout,
        /// a main thread that doesn't get to it in time (blocked, as in a phone's "not responding") throws TimeoutException.</summary>
        public void Invoke(Action action, TimeSpan? timeout = null)
        {
            if (IsMainThread)
            {
                action();
                return;
            }
            ExceptionDispatchInfo error = null;
            var done = new ManualResetEventSlim();
            Post(_ =>
            {
                try { action(); }
                catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); }
                finally { done.Set(); }
            }, null);
            if (!done.Wait(timeout ?? Timeout.InfiniteTimeSpan))
                throw new TimeoutException("the app is not responding");
            error?.Throw();
        }

        public T Invoke<T>(Func<T> func, TimeSpan? timeout = null)
        {
            T result = default;
            Invoke(() => { result = func(); }, timeout);
            return result;
        }

        bool Busy
        {
            get { lock (gate) return running || queue.Count > 0 || httpWatch.InFlight > 0; }
        }

        /// <summary>Waits (off the main thread) until nothing is queued or running and no HTTP request is in flight,
        /// and that has held for a few polls (continuations posted from other threads arrive). False after maxWait.</summary>
        public bool WaitUntilIdle(TimeSpan maxWait)
        {
            if (IsMainThread)
                throw new InvalidOperationException("WaitUntilIdle is called off the main thread.");
            var end = clock.Elapsed + maxWait;
            int quiet = 0;
            while (quiet < 5)
            {
                if (clock.Elapsed > end)
                    return false;
                Thread.Sleep(10);
                quiet = Busy ? 0 : quiet + 1;
            }
            return true;
        }

        void Run()
        {
            SetSynchronizationContext(this);
            while (true)
            {
                Action work = null;
                lock (gate)
                {
                    while (work == null)
                    {
                        if (queue.Count > 0)
                        {
                            work = queue.Dequeue();
                            break;
                        }
                        long now = clock.ElapsedMilliseconds, next = long.MaxValue;
                        int i = timers.FindIndex(t => t.due <= now);
                        if (i >= 0)
                        {
                            var timer = timers[i];
                            timers.RemoveAt(i);
                            work = () =>
                            {
                                if (timer.callback())
                                    StartTimer(timer.interval, timer.callback);
                            };
                            break;
                        }
                        foreach (var t in timers)
                            next = Math.Min(next, t.due);
                        Monitor.Wait(gate, next == long.MaxValue ? Timeout.Infinite : (int)Math.Min(next - now, int.MaxValue));
                    }
                    running = true;
                    Interlocked.Increment(ref workDone);
                }
                try { work(); }
                catch (Exception e) { Crashed?.Invoke(e); }
                finally { lock (gate) running = false; }
            }
        }

        /// <summary>Counts HttpClient requests from the runtime's "System.Net.Http" event source: RequestStart when
        /// a request is sent, RequestStop once its response (and a buffered body) is in or it failed.</summary>
        sealed class HttpWatch : EventListener
        {
            int inFlight;

            public int InFlight => Volatile.Read(ref inFlight);

            protected override void OnEventSourceCreated(EventSource eventSource)
            {
                if (eventSource.Name == "System.Net.Http")
                    EnableEvents(eventSource, EventLevel.Informational);
            }

            protected override void OnEventWritten(EventWrittenEventArgs e)
            {
                if (e.EventName == "RequestStart")
                    Interlocked.Increment(ref inFlight);
                else if (e.EventName == "RequestStop")
                    Interlocked.Decrement(ref inFlight);
            }
        }
    }
}
