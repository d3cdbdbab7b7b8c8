using System;

namespace VALNEVIK.Huxley.API.Queries
{
    /// <summary>
    /// Which lines a reconciliation looks at: those of an account (no account: lines without one) up to a
    /// bank statement date.
    /// </summary>
    public interface IReconcileAccountsFilter
    {
        int? AccountId { get; }

        DateTime? StatementDate { get; }

        DateTime? LastReconciledDate { get; }
    }
}
