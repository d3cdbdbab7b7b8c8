/*
 * Static helpers that build reconciliation events. The reconcile variant maps a set of accounts
 * and the undo variant wraps a single account. Both fill the same payload shape and differ only in
 * the Action string. Map copies the identifying fields and the last reconcile date, and Create
 * wraps the payload in an envelope keyed by the company file's GUID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Utilities.EventEmitter;

namespace VALNEVIK.Huxley.Services.Events
{
    public class ReconcileEventFactory
    {
        public const string ReconcileDetailsEventType = "arl-reconciliation-details";
        public const string TriggeredByArl = "ARL";
        public const string ActionReconciled = "reconciled";
        public const string ActionUndoReconciled = "undo-reconciled";
        
        /// <summary>
        /// ToArray enumerates the accounts sequence once, so the payload holds a snapshot. A null
        /// sequence throws from Select.
        /// </summary>
        public static IEvent<ReconcileEventPayload> CreateReconcileEvent(
            Guid cdfId, IEnumerable<ISAPIAccount> reconciledAccounts)
        {
            return Create(cdfId, new ReconcileEventPayload
            {
                CdfId = cdfId,
                Action = ActionReconciled,
                ReconciledAccounts = reconciledAccounts.Select(Map).ToArray(),
                ChangedAt = DateTime.UtcNow
            });
        }

        /// <summary>
        /// Always sends a one-element array, so consumers can read both event kinds the same way.
        /// </summary>
        public static  IEvent<ReconcileEventPayload> CreateUndoReconcileEvent(
            Guid cdfId, ISAPIAccount reconciledAccount)
        {
            return Create(cdfId, new ReconcileEventPayload
            {
                CdfId = cdfId,
                Action = ActionUndoReconciled,
                ReconciledAccounts = new[] {Map(reconciledAccount)},
                ChangedAt = DateTime.UtcNow
            });
        }

        /// <summary>
        /// AccountType and SubType are sent as their enum names. A null account throws a
        /// NullReferenceException here.
        /// </summary>
        private static ReconciledAccount Map(ISAPIAccount account)
        {
            return new ReconciledAccount
            {
                AccountId = account.Id,
                AccountIdentifier = account.Identifier,
                AccountType = account.AccountType.ToString(),
                AccountSubType = account.SubType.ToString(),
                LastReconcileDate = account.LastReconcileDate
            };
        }

        /// <summary>
        /// Uses the same envelope as the account events: the cdfId as text for PartitionKey, a
        /// fresh EventId, and the current UTC time for SentAt.
        /// </summary>
        private static IEvent<ReconcileEventPayload> Create(Guid cdfId, ReconcileEventPayload payload)
        {
            return new EventDetails<ReconcileEventPayload>
            {
                Type = ReconcileDetailsEventType,
                TriggeredBy = TriggeredByArl,
                PartitionKey = cdfId.ToString(),
                Payload = payload,
                EventId = Guid.NewGuid().ToString(),
                SentAt = DateTime.UtcNow
            };
        }
    }

    public class ReconciledAccount
    {
        public int AccountId { get; set; }
        public string AccountIdentifier { get; set; }
        public string AccountType { get; set; }
        public string AccountSubType { get; set; }
        public DateTime? LastReconcileDate { get; set; }
    }

    public class ReconcileEventPayload
    {
        public Guid CdfId { get; set; }
        public ReconciledAccount[] ReconciledAccounts { get; set; }
        public DateTime ChangedAt { get; set; }
        public string Action { get; set; }
    }
}
