// Stand-in for the notification service (Popeye) and its SDK client. Nothing leaves the process: a notification is
// refused without a developer key, a company file id or an event type, and is otherwise kept in the Sent list of
// this client (what the service would have received).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using VALNEVIK.Popeye.SDK;

namespace VALNEVIK.Popeye.SDK.Services
{
    public class PopeyeClient : IPopeyeClient
    {
        private readonly PopeyeConfiguration _configuration;
        private readonly ConcurrentQueue<SentNotification> _sent = new ConcurrentQueue<SentNotification>();

        public PopeyeClient(PopeyeConfiguration configuration)
        {
            _configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
        }

        public IReadOnlyList<SentNotification> Sent => _sent.ToList();

        public Task DispatchInvoicesEvent(string companyFileId, IEnumerable<string> invoiceIds, string eventType)
        {
            if (string.IsNullOrEmpty(_configuration.DeveloperKey))
            {
                return Task.FromException(new UnauthorizedAccessException("The notification service refused the call: no developer key."));
            }
            if (string.IsNullOrEmpty(companyFileId) || string.IsNullOrEmpty(eventType))
            {
                return Task.FromException(new ArgumentException("A notification needs a company file id and an event type."));
            }
            _sent.Enqueue(new SentNotification(companyFileId, (invoiceIds ?? Enumerable.Empty<string>()).ToList(), eventType));
            return Task.CompletedTask;
        }

        public sealed class SentNotification
        {
            public SentNotification(string companyFileId, IReadOnlyList<string> invoiceIds, string eventType)
            {
                CompanyFileId = companyFileId;
                InvoiceIds = invoiceIds;
                EventType = eventType;
            }

            public string CompanyFileId { get; }

            public IReadOnlyList<string> InvoiceIds { get; }

            public string EventType { get; }
        }
    }
}
