/*
 * One line of a journal transaction: a debit or credit amount, in local and foreign currency,
 * against an optional account and job, with reconciliation state and a link to its parent
 * transaction.
 */
using System;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface IJournalLine : IBusinessObject
    {
        int Id { get; }

        int? AccountId { get; set; }

        int? JobId { get; set; }

        bool IsCredit { get; set; }

        IMutableAmount Amount { get; }

        decimal AmountForeign { get; set; }

        decimal? UnitCount { get; set; }

        bool Cleared { get; set; }

        DateTime? ReconciledDate { get; set; }

        string Description { get; set; }

        IJournalTransaction JournalParent { get; set; }
    }
}
