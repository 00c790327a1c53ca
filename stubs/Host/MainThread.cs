// Stand-in for the Android head's main thread (its looper): one thread that runs the work posted
// to it in order, with a SynchronizationContext of its own, so that an await on it comes back to it.
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace Host
{
    public static class MainThread
    {
        private static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        private static readonly Thread thread = StartLoop();

        public static bool IsCurrent => Thread.CurrentThread == thread;

        public static void Post(Action action) => queue.Add(action);

        /// <summary>
        /// Runs body on the main thread, as a tap arrives there; the task ends with it.
        /// </summary>
        public static Task Run(Func<Task> body)
        {
            var done = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
            Post(async () =>
            {
                try
                {
                    await body();
                    done.SetResult();
                }
                catch (Exception e)
                {
                    done.SetException(e);
                }
            });
            return done.Task;
        }

        private static Thread StartLoop()
        {
            var loop = new Thread(() =>
            {
                SynchronizationContext.SetSynchronizationContext(new LoopContext());
                foreach (var action in queue.GetConsumingEnumerable())
                {
                    action();
                }
            })
            { IsBackground = true, Name = "main" };
            loop.Start();
            return loop;
        }

        private class LoopContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => queue.Add(() => d(state));

            public override SynchronizationContext CreateCopy() => this;
        }
    }
}
