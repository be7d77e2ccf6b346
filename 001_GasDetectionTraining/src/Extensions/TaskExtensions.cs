using System;
using System.Threading;
using System.Threading.Tasks;

namespace GasDetectionTraining.Extensions
{
    public static class TaskExtensions
    {
        public static Task Completed { get; } = Task.FromResult(true);

        /// <summary>
        /// Starts step once every period until token is cancelled; the returned task then ends
        /// Canceled.
        /// </summary>
        public static async Task Cyclic(TimeSpan period, Func<CancellationToken, Task> step, CancellationToken token)
        {
            while (true)
            {
                token.ThrowIfCancellationRequested();
                var next = Task.Delay(period, token);
                await step(token);
                await next;
            }
        }
    }
}
