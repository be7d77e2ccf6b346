// Stand-in for the phone itself: the main thread that runs the app's work in order (with a
// SynchronizationContext, as Android's main looper has), the activity started on it, and its
// text Screen.
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using Android.App;

namespace AndroidStandIn
{
    public sealed class Phone : IDisposable
    {
        private readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        private readonly Thread _thread;

        public Phone()
        {
            Current = this;
            Screen = new Screen(this);
            _thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            _thread.Start();
        }

        public static Phone Current { get; private set; }

        public Screen Screen { get; }

        public Activity Activity { get; internal set; }

        public bool IsMainThread => Thread.CurrentThread == _thread;

        public void Post(Action action)
        {
            if (!_queue.IsAddingCompleted)
            {
                _queue.Add(action);
            }
        }

        /// <summary>
        /// Runs function on the main thread and waits for it; its exception reaches the caller.
        /// </summary>
        public T Run<T>(Func<T> function)
        {
            if (IsMainThread)
            {
                return function();
            }
            var result = new TaskCompletionSource<T>();
            Post(() =>
            {
                try
                {
                    result.SetResult(function());
                }
                catch (Exception exception)
                {
                    result.SetException(exception);
                }
            });
            return result.Task.GetAwaiter().GetResult();
        }

        public void Run(Action action) => Run(() => { action(); return true; });

        /// <summary>
        /// Starts the activity as Android does: created, started, resumed.
        /// </summary>
        public void Start(Activity activity)
        {
            Run(() =>
            {
                activity.PerformCreate(null);
                activity.PerformStart();
                activity.PerformResume();
            });
            Settle();
        }

        /// <summary>
        /// The user leaves the app: the activity is paused and stopped.
        /// </summary>
        public void Stop()
        {
            Run(() =>
            {
                Activity.PerformPause();
                Activity.PerformStop();
            });
        }

        /// <summary>
        /// Lets the work that the last touch started (animations, awaited pushes) run.
        /// </summary>
        public void Settle()
        {
            var deadline = DateTime.UtcNow.AddSeconds(5);
            do
            {
                Thread.Sleep(150);
                Run(() => { });
            }
            while ((Animating || _queue.Count > 0) && DateTime.UtcNow < deadline);
            Thread.Sleep(150);
            Run(() => { });
        }

        internal bool Animating { get; set; }

        public void Dispose()
        {
            _queue.CompleteAdding();
        }

        private void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new MainLoopContext(this));
            foreach (var action in _queue.GetConsumingEnumerable())
            {
                action();
            }
        }

        private class MainLoopContext : SynchronizationContext
        {
            private readonly Phone _phone;

            public MainLoopContext(Phone phone)
            {
                _phone = phone;
            }

            public override void Post(SendOrPostCallback d, object state) => _phone.Post(() => d(state));

            public override void Send(SendOrPostCallback d, object state) => _phone.Run(() => d(state));

            public override SynchronizationContext CreateCopy() => this;
        }
    }
}
