// Stands in for the Android main looper: the app's one UI thread, pumped by whoever runs the app here.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace FormsPlatform
{
    sealed class MainLoop : SynchronizationContext
    {
        sealed class Timer { public TimeSpan Due, Interval; public Func<bool> Tick; public bool Keep; }

        readonly object _gate = new object();
        readonly Queue<(SendOrPostCallback, object)> _queue = new Queue<(SendOrPostCallback, object)>();
        readonly List<Timer> _timers = new List<Timer>();
        readonly Stopwatch _clock = Stopwatch.StartNew();

        public Thread Thread { get; set; }

        public TimeSpan Now => _clock.Elapsed;

        public override SynchronizationContext CreateCopy() => this;

        public override void Post(SendOrPostCallback d, object state)
        {
            lock (_gate) { _queue.Enqueue((d, state)); Monitor.PulseAll(_gate); }
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (Thread.CurrentThread == Thread) { d(state); return; }
            using (var done = new ManualResetEventSlim())
            {
                Post(s => { try { d(s); } finally { done.Set(); } }, state);
                done.Wait();
            }
        }

        public void AddTimer(TimeSpan interval, Func<bool> tick, bool keep = false)
        {
            lock (_gate) { _timers.Add(new Timer { Due = Now + interval, Interval = interval, Tick = tick, Keep = keep }); Monitor.PulseAll(_gate); }
        }

        // Drops what an earlier app left behind; the animation ticker's timer stays.
        public void Clear()
        {
            lock (_gate) { _queue.Clear(); _timers.RemoveAll(t => !t.Keep); Run = new RunContext(this); }
        }

        // The context the app's awaits capture; after Clear, what an earlier app's awaits post is dropped.
        public RunContext Run { get; private set; }

        public MainLoop() { Run = new RunContext(this); }

        // Runs one queued callback or one due timer, waiting up to `wait` for one; false if nothing ran.
        public bool RunOne(TimeSpan wait)
        {
            var until = Now + wait;
            SendOrPostCallback callback = null; object state = null; Timer timer = null;
            lock (_gate)
            {
                while (true)
                {
                    // Queued posts always run before any due timer, whereas the Android looper
                    // orders both by due time; nothing runs at all unless a host calls RunOne.
                    if (_queue.Count > 0) { (callback, state) = _queue.Dequeue(); break; }
                    var next = TimeSpan.MaxValue;
                    foreach (var t in _timers)
                        if (t.Due < next) { next = t.Due; timer = t; }
                    var now = Now;
                    if (timer != null && next <= now) { _timers.Remove(timer); break; }
                    timer = null;
                    if (now >= until) return false;
                    var limit = next < until ? next : until;
                    Monitor.Wait(_gate, limit - now + TimeSpan.FromMilliseconds(1));
                }
            }
            if (callback != null) { callback(state); return true; }
            if (timer.Tick())
                lock (_gate) { timer.Due = Now + timer.Interval; _timers.Add(timer); }
            return true;
        }
    }

    sealed class RunContext : SynchronizationContext
    {
        readonly MainLoop _loop;

        public RunContext(MainLoop loop) { _loop = loop; }

        public override SynchronizationContext CreateCopy() => this;

        public override void Post(SendOrPostCallback d, object state)
        {
            if (_loop.Run == this) _loop.Post(d, state);
        }

        public override void Send(SendOrPostCallback d, object state) => _loop.Send(d, state);
    }
}
