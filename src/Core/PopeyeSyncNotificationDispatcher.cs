using System;
using System.Threading.Tasks;
using VALNEVIK.Huxley.VersionIndependent.Utilities.Logging;

namespace VALNEVIK.Huxley.Services.Core
{
    /// <summary>
    /// Dispatch a popeye notification synchronously, waiting for it to complete.
    /// </summary>
    public class PopeyeSyncNotificationDispatcher : IPopeyeNotificationDispatcher
    {
        public void Dispatch(Func<Task> task, ILogger logger)
        {
            // Blocks the caller until the task ends; a failure surfaces as an AggregateException
            // instead of being logged here.
            task().Wait();
        }
    }
}
