// Stand-in for the online notification queue that audit history notifications are sent to: it cannot be
// reached, so the messages stay in this process, in the queue they were sent to.
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;

namespace VALNEVIK.Huxley.API.ApplicationServices.CloudQueue
{
    [RegisterProfiledType(typeof(IAuditNotificationQueueService))]
    public class AuditNotificationQueueService : IAuditNotificationQueueService
    {
        private static readonly Dictionary<string, List<string>> Queues = new Dictionary<string, List<string>>();

        public AuditNotificationQueueService(ICompanyFile companyFile)
        {
        }

        public void Send(string queueName, string message)
        {
            lock (Queues)
            {
                if (!Queues.TryGetValue(queueName, out var queue))
                {
                    Queues[queueName] = queue = new List<string>();
                }
                queue.Add(message);
            }
        }
    }
}
