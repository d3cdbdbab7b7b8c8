/*
 * Pairs journal lines of source transactions with lines of destination transactions that share an
 * EventIdentifier, so that reconciliation state can be carried across.
 * GetJournalLinesToCopyReconciliationOrBankFeedApproval filters source lines with a
 * caller-supplied function, matches them on account, job and credit side, and rejects pairs whose
 * amounts or dates disagree. CopyReconcilationStatus calls it with a filter that keeps only
 * cleared source lines and writes Cleared and ReconciledDate onto each paired destination line;
 * nothing is saved here.
 */
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.Entities;

namespace VALNEVIK.Huxley.Services.Accounting.Helpers
{
    /// <summary>
    /// Helper class for Journal Reconciliation 
    /// </summary>
    internal class JournalReconcilationHelper : IJournalReconcilationHelper
    {
        /// <summary>
        /// Only cleared source lines can be chosen, so every copied Cleared value is true; the
        /// destination's own reconciliation state is overwritten.
        /// </summary>
        public void CopyReconcilationStatus(IDataSession ds, JournalTransactionService journalTransactionService,
                                            IList<ISAPIJournalTransaction> sourceJournalTransactions,
                                            IList<ISAPIJournalTransaction> destinationJournalTransactions)
        {
            //Copy reconciliation state of cleared journals to unreconciled created journals
            foreach (
                var copy in
                    GetJournalLinesToCopyReconciliationOrBankFeedApproval(ds, journalTransactionService,
                                                                          sourceJournalTransactions,
                                                                          destinationJournalTransactions,
                                                                          ujl =>
                                                                          ujl.Where(t => t.Cleared).ToList()))
            //copy reconciliation state of cleared journals to created journals. 
            {
                copy.Destination.Cleared = copy.Source.Cleared;
                copy.Destination.ReconciledDate = copy.Source.ReconciledDate;
            }
        }

        public IEnumerable<JournalLineCopy> GetJournalLinesToCopyReconciliationOrBankFeedApproval(IDataSession ds,
            JournalTransactionService journalTransactionService, IList<ISAPIJournalTransaction> sourceJournalTransactions,
            IList<ISAPIJournalTransaction> destinationJournalTransactions, System.Func<IList<IJournalLine>, IList<IJournalLine>> filterJournalLines)
        {
            // Group join on EventIdentifier, flattened: source transactions without journal lines
            // are dropped, and a source with several destinations of the same identifier yields
            // one match per destination.
            var matches =
                (from source in (from t in sourceJournalTransactions where t.JournalLines.Any() select t)
                 join destination in destinationJournalTransactions on source.EventIdentifier equals destination.EventIdentifier into
                     createdJoin
                 from destination in createdJoin
                 select new
                 {
                     source,
                     destination
                 });

            var result = new List<JournalLineCopy>();
            foreach (var match in matches)
            {
                var sourceJournalLines =
                    filterJournalLines.Invoke(match.source.JournalLines);

                foreach (var createdJournalLine in match.destination.JournalLines)
                {
                    // The first source line on the same account, job and IsCredit side wins;
                    // further source lines with the same key are never paired.
                    var sourceCopy =
                        sourceJournalLines.FirstOrDefault(
                            x =>
                            x.AccountId == createdJournalLine.AccountId &&
                            x.JobId == createdJournalLine.JobId && x.IsCredit == createdJournalLine.IsCredit);

                    // Destination lines without an account are not paired, even when a source line
                    // also has a null account.
                    if (createdJournalLine.AccountId != null && sourceCopy != null)
                    {
                        var accountId = (int) createdJournalLine.AccountId;

                        // Each break here and below leaves the loop over this destination's lines,
                        // so the remaining lines of the same destination transaction are not
                        // paired either; the next match is then processed.
                        if (createdJournalLine.Amount.Value != sourceCopy.Amount.Value)
                        {
                            // do not reconcile an account if entered amount on the journal line is different than that of the BankFeedLine
                            // copy only the exact amounts
                            break;
                        }

                        if (createdJournalLine.Amount.ValueInLocalCurrency != sourceCopy.Amount.ValueInLocalCurrency)
                        {
                            // do not reconcile an account if home currency amount on the journal line is different than that of the BankFeedLine
                            // copy only the exact amounts
                            break;
                        }

                        // Date checks apply only when both parents have a date, the source has a
                        // ReconciledDate and the days differ; otherwise equal amounts alone accept
                        // the pair.
                        if (createdJournalLine.JournalParent.DateOccurred.HasValue &&
                            sourceCopy.JournalParent.DateOccurred.HasValue)
                        {
                            if (sourceCopy.ReconciledDate != null)
                            {
                                var lineDate = sourceCopy.JournalParent.DateOccurred.Value.Date;
                                if (createdJournalLine.JournalParent.DateOccurred.Value.Date != lineDate)
                                {
                                    var reconciledDate = sourceCopy.ReconciledDate.Value;
                                    // Example: a source reconciled on the 10th and a created line
                                    // dated the 12th are rejected.
                                    if (createdJournalLine.JournalParent.DateOccurred.Value.Date > reconciledDate.Date)
                                    {
                                        // do not reconcile an account if the new journal line date is after the source reconciled date
                                        break;
                                    }

                                    // The created line may not fall before the account's previous
                                    // reconciled date; e.g. with a previous date on the 1st and a
                                    // reconciliation on the 10th, a line on the 5th passes and one
                                    // from the month before is rejected.
                                    var previousReconcilledTransactionDate = journalTransactionService.GetPreviousReconciledDate(ds,
                                                                                accountId,
                                                                                reconciledDate);

                                    if (previousReconcilledTransactionDate.HasValue)
                                    {
                                        if (createdJournalLine.JournalParent.DateOccurred.Value.Date <
                                            previousReconcilledTransactionDate.Value.Date)
                                        {
                                            break;
                                        }
                                        // do not reconcile an account if created journal line date is before the previous reconciled date
                                    }
                                }
                            }
                        }

                        // Reached only when every applicable amount and date check passed.
                        result.Add(new JournalLineCopy()
                        {
                            Source = sourceCopy, Destination = createdJournalLine
                        });
                    }
                }
            }
            return result;
        }
    }
}
