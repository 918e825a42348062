// Stands in for the phone's UI thread: one thread that runs posted work and timers in order,
// and the SynchronizationContext that brings async continuations back to it.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace PhoneHost
{
    sealed class MainLoop : SynchronizationContext
    {
        readonly object gate = new object();
        readonly Queue<Action> queue = new Queue<Action>();
        readonly List<(long due, TimeSpan interval, Func<bool> tick)> timers = new List<(long, TimeSpan, Func<bool>)>();
        readonly Stopwatch clock = Stopwatch.StartNew();
        readonly Thread thread;
        bool busy, stopped;
        long lastWork;
        int operations;

        /// <summary>Called on the loop after every piece of work (the host settles the screen there).</summary>
        public Action AfterWork;
        /// <summary>Called with what escaped the app's code (a phone would crash).</summary>
        public Action<Exception> Unhandled;

        public MainLoop()
        {
            thread = new Thread(Run) { IsBackground = true, Name = "phone main thread" };
            thread.Start();
        }

        public bool IsMainThread => Thread.CurrentThread == thread;

        public void Post(Action work)
        {
            lock (gate) { queue.Enqueue(work); Monitor.PulseAll(gate); }
        }

        public override void Post(SendOrPostCallback d, object state) => Post(() => d(state));

        public override void Send(SendOrPostCallback d, object state) => Invoke(() => { d(state); return 0; });

        public override SynchronizationContext CreateCopy() => this;

        // An async void method (event handlers, OnAppearing...) counts as running until it ends.
        public override void OperationStarted() => Interlocked.Increment(ref operations);

        public override void OperationCompleted() => Interlocked.Decrement(ref operations);

        public void StartTimer(TimeSpan interval, Func<bool> tick)
        {
            lock (gate) { timers.Add((clock.ElapsedMilliseconds + (long)interval.TotalMilliseconds, interval, tick)); Monitor.PulseAll(gate); }
        }

        /// <summary>Runs f on the loop and waits for its result; exceptions come back to the caller.</summary>
        public T Invoke<T>(Func<T> f)
        {
            if (IsMainThread) return f();
            T result = default;
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(() =>
                {
                    try { result = f(); }
                    catch (Exception e) { error = e; }
                    finally { done.Set(); }
                });
                done.Wait();
            }
            if (error != null) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
            return result;
        }

        /// <summary>
        /// True when nothing is queued or running, no HTTP call is open, no sub-second timer is due
        /// within <paramref name="soon"/>, and that has been so for <paramref name="quiet"/>, or for
        /// <paramref name="longQuiet"/> while an async void method of the app has not ended (it may
        /// be waiting for a Task.Delay, or for the user).
        /// </summary>
        public bool IsIdle(int openHttpCalls, TimeSpan quiet, TimeSpan soon, TimeSpan longQuiet)
        {
            lock (gate)
            {
                long now = clock.ElapsedMilliseconds;
                if (busy || queue.Count > 0 || openHttpCalls > 0) return false;
                // A timer of a second or more is a clock the user watches (a countdown), not work to wait for.
                foreach (var t in timers)
                    if (t.interval < TimeSpan.FromSeconds(1) && t.due - now < soon.TotalMilliseconds) return false;
                return now - lastWork >= (Volatile.Read(ref operations) > 0 ? longQuiet : quiet).TotalMilliseconds;
            }
        }

        /// <summary>Counts as work for the quiet period (an HTTP call starting or ending).</summary>
        public void Touch()
        {
            lock (gate) lastWork = clock.ElapsedMilliseconds;
        }

        public void Stop()
        {
            lock (gate) { stopped = true; Monitor.PulseAll(gate); }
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
                        if (stopped) return;
                        if (queue.Count > 0) { work = queue.Dequeue(); break; }
                        long now = clock.ElapsedMilliseconds, next = long.MaxValue;
                        int dueIndex = -1;
                        for (int i = 0; i < timers.Count; i++)
                        {
                            if (timers[i].due < next) { next = timers[i].due; dueIndex = i; }
                        }
                        if (dueIndex >= 0 && next <= now)
                        {
                            var t = timers[dueIndex];
                            timers.RemoveAt(dueIndex);
                            work = () =>
                            {
                                if (t.tick())
                                    lock (gate) timers.Add((clock.ElapsedMilliseconds + (long)t.interval.TotalMilliseconds, t.interval, t.tick));
                            };
                            break;
                        }
                        Monitor.Wait(gate, dueIndex < 0 ? Timeout.Infinite : (int)Math.Min(next - now, int.MaxValue));
                    }
                    busy = true;
                }
                try
                {
                    work();
                    AfterWork?.Invoke();
                }
                catch (Exception e)
                {
                    Unhandled?.Invoke(e);
                }
                lock (gate) { busy = false; lastWork = clock.ElapsedMilliseconds; }
            }
        }
    }
}
