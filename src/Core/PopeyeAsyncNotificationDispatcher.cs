using System;
using System.Threading.Tasks;
using VALNEVIK.Huxley.VersionIndependent.Utilities.Logging;

namespace VALNEVIK.Huxley.Services.Core
{
    /// <summary>
    /// Dispatch a popeye notification asynchronously. This is the default E-Invoicing
    /// notification mechanism to avoid affecting service call latency.
    /// </summary>
    public class PopeyeAsyncNotificationDispatcher : IPopeyeNotificationDispatcher
    {
        public void Dispatch(Func<Task> task, ILogger logger)
        {
            // The returned task is not awaited, so the caller never waits; faults only reach the
            // log through this continuation.
            Task.Run(task).ContinueWith(t =>
            {
                if (t.IsFaulted)
                {
                    logger.LogException(
                        LogLevel.Warn,
                        "Failed to notify popeye of invoice modification during dispatch",
                        t.Exception);
                }
            });
        }
    }
}
