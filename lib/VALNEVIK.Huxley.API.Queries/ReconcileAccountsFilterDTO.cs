/*
 * Holds the three values of a reconciliation filter. They are set once through the constructor and
 * read through get-only properties.
 */
using System;

namespace VALNEVIK.Huxley.API.Queries
{
    /// <summary>
    /// A reconciliation filter as plain values.
    /// </summary>
    public class ReconcileAccountsFilterDTO : IReconcileAccountsFilter
    {
        /// <summary>
        /// Any argument may be null, and each is stored exactly as given, without checks.
        /// </summary>
        public ReconcileAccountsFilterDTO(int? accountId, DateTime? statementDate, DateTime? lastReconciledDate)
        {
            AccountId = accountId;
            StatementDate = statementDate;
            LastReconciledDate = lastReconciledDate;
        }

        public int? AccountId { get; }

        public DateTime? StatementDate { get; }

        public DateTime? LastReconciledDate { get; }
    }
}
