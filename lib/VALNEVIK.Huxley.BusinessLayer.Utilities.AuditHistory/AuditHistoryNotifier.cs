/*
 * Entries build up over any number of CacheAuditHistoryChanges calls and leave only through
 * SendAuditHistoryNotification. That method formats each entry with the given function, or with
 * Describe when none was given. If Send throws, the list is not cleared, so a later send includes
 * the same entries again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.ApplicationServices.CloudQueue;
using VALNEVIK.Huxley.API.AuditHistory;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.API.AuditHistory;

namespace VALNEVIK.Huxley.BusinessLayer.Utilities.AuditHistory
{
    /// <summary>
    /// Keeps the audit history records of a save and sends them, one line each, as one message to the
    /// company file's audit notification queue; the cache is emptied once sent.
    /// </summary>
    public class AuditHistoryNotifier : IAuditHistoryNotifier
    {
        private const string DefaultQueueName = "audit-history";

        private readonly ICompanyFile _companyFile;
        private readonly IAuditNotificationQueueService _queue;
        private readonly string _queueName;
        private readonly Func<IAuditHistoryDetails, string> _format;
        /// <summary>
        /// Holds entries in the order they arrive, and the message lists them in that order.
        /// </summary>
        private readonly List<IAuditHistoryDetails> _cache = new List<IAuditHistoryDetails>();

        public AuditHistoryNotifier(ICompanyFile companyFile, IAuditNotificationQueueService queue, string queueName,
            Func<IAuditHistoryDetails, string> format)
        {
            _companyFile = companyFile;
            _queue = queue;
            // A null queue name or a null format function falls back to the defaults.
            _queueName = queueName ?? DefaultQueueName;
            _format = format ?? Describe;
        }

        public void CacheAuditHistoryChanges(IAuditHistoryDetails details)
        {
            _cache.Add(details);
        }

        public void SendAuditHistoryNotification()
        {
            // With nothing cached, or no queue, nothing is sent and the cache is left as it is.
            if (_cache.Count == 0 || _queue == null)
            {
                return;
            }
            _queue.Send(_queueName, string.Join(Environment.NewLine, _cache.Select(_format)));
            _cache.Clear();
        }

        private static string Describe(IAuditHistoryDetails details)
        {
            // Writes the created time in the sortable "s" format, then the operation, the entity
            // type, the resource id in brackets and the metadata, then the changed resource types
            // joined by commas.
            return string.Format("{0} {1} {2} ({3}) {4}: {5}", details.Created.ToString("s"), details.OperationType,
                details.EntityType, details.ResourceId, details.Metadata,
                string.Join(", ", details.AuditChanges.Select(c => c.ResourceType)));
        }
    }
}
