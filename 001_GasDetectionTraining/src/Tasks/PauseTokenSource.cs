/*
 * Pauses and resumes waiting workers through one volatile field: pausing stores a
 * TaskCompletionSource, waiters receive its Task, and resuming clears the field and completes that
 * task to release them.
 */
using System.Threading;

using System.Threading.Tasks;

namespace GasDetectionTraining.Tasks
{
    public class PauseTokenSource
    {
        internal static readonly Task s_completedTask = Task.FromResult(true);
        private volatile TaskCompletionSource<bool> m_paused;

        public bool IsPaused
        {
            get { return m_paused != null; }

            set
            {
                if (value)
                {
                    // CompareExchange keeps any pending task already there, so pausing twice does
                    // not strand earlier waiters.
                    Interlocked.CompareExchange(ref m_paused, new TaskCompletionSource<bool>(), null);
                }
                else
                {
                    while (true)
                    {
                        var tcs = m_paused;
                        if (tcs == null)
                            return;
                        // Retries if another thread changed the field between the read and the
                        // exchange, so only the thread that cleared it completes the task.
                        if (Interlocked.CompareExchange(ref m_paused, null, tcs) == tcs)
                        {
                            tcs.SetResult(true);
                            break;
                        }
                    }
                }
            }
        }

        internal Task WaitWhilePausedAsync()
        {
            var cur = m_paused;
            return cur != null ? cur.Task : s_completedTask;
        }

        public PauseToken Token
        {
            get { return new PauseToken(this); }
        }
    }
}
