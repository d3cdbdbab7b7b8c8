/*
 * Builds account-detail events. The public method copies an account's fields into a payload, and
 * the private helper wraps that payload in an event envelope keyed by the company file's GUID.
 * Each of the two reads the current UTC time on its own, so ChangedAt and SentAt can differ
 * slightly.
 */
using System;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Utilities.EventEmitter;

namespace VALNEVIK.Huxley.Services.Events
{
    public class AccountEventFactory : IAccountEventFactory
    {
        private const string AccountDetailsEventType = "arl-account-details";
        private const string TriggeredByArl = "ARL";

        /// <summary>
        /// AccountType and SubType are sent as their enum names through ToString. The account must
        /// not be null, because its members are read directly.
        /// </summary>
        public IEvent<AccountEventPayload> CreateAccountEvent(Guid cdfId,
            IAccount account,
            AccountEventAction action)
        {

            return Create(cdfId, new AccountEventPayload
            {
                CdfId = cdfId,
                Action = action.ToString(),
                AccountId = account.Id,
                AccountName = account.AccountName,
                AccountIdentifier = account.Identifier,
                AccountType = account.AccountType.ToString(),
                AccountSubType = account.SubType.ToString(),
                IsVisible = account.IsVisible,
                LastReconcileDate = account.LastReconcileDate,
                ChangedAt = DateTime.UtcNow
            });
        }

        /// <summary>
        /// PartitionKey is the cdfId as text, so every event for one company file shares a
        /// partition. Each event also gets a fresh random EventId.
        /// </summary>
        private static IEvent<AccountEventPayload> Create(Guid cdfId, AccountEventPayload payload)
        {
            return new EventDetails<AccountEventPayload>
            {
                Type = AccountDetailsEventType,
                TriggeredBy = TriggeredByArl,
                PartitionKey = cdfId.ToString(),
                Payload = payload,
                EventId = Guid.NewGuid().ToString(),
                SentAt = DateTime.UtcNow
            };
        }
    }

    public class AccountEventPayload
    {
        public Guid CdfId { get; set; }
        public string Action { get; set; }
        public DateTime ChangedAt { get; set; }
        public int AccountId { get; set; }
        public string AccountIdentifier { get; set; }
        public string AccountName { get; set; }
        public string AccountType { get; set; }
        public string AccountSubType { get; set; }
        public DateTime? LastReconcileDate { get; set; }
        public bool IsVisible { get; set; }
    }
}
