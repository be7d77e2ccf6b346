/*
 * Read-only view of a PauseTokenSource handed to workers, which check IsPaused or await
 * WaitWhilePausedAsync; a default token with no source never reports paused.
 */
using System.Threading.Tasks;

namespace GasDetectionTraining.Tasks
{
    public struct PauseToken
    {
        private readonly PauseTokenSource m_source;

        internal PauseToken(PauseTokenSource source)
        {
            m_source = source;
        }

        public bool IsPaused
        {
            get { return m_source != null && m_source.IsPaused; }
        }

        public Task WaitWhilePausedAsync()
        {
            return IsPaused
                ? m_source.WaitWhilePausedAsync()
                : PauseTokenSource.s_completedTask;
        }
    }
}
