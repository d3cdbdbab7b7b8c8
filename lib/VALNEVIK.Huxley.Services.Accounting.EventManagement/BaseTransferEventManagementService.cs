using VALNEVIK.Huxley.API.Core;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.Services.Accounting.EventManagement
{
    /// <summary>
    /// The other half of BaseTransferEventManagementService: the journal lines of the taxes on the event's lines.
    /// </summary>
    public abstract partial class BaseTransferEventManagementService<TIEvent, TINTEvent>
    {
        /// <summary>The events of this kind that use the tax code: none, unless the kind has taxed lines (it overrides this).</summary>
        public override IEnumerable<IBusinessEventBase> GetEventByTaxCodeId(IDataSession ds, int taxCodeId)
        {
            return new List<IBusinessEventBase>();
        }

        /// <summary>
        /// The journal of an event whose own amount is a debit of its account (a receipt, a settled customer credit)
        /// and whose lines are credits, consolidated.
        /// </summary>
        protected ISAPIJournalTransaction CreateJournalTransaction(TIEvent businessEvent, SourceJournalType journalType, IEnumerable<IFinanceLine> financeLines)
        {
            return CreateJournalTransaction(businessEvent, journalType, financeLines, false);
        }

        /// <summary>Whether an event of this kind names the job: none, unless the kind has job lines (it overrides this).</summary>
        public override bool HasEventsReferenceJobId(IDataSession ds, int jobId)
        {
            return false;
        }

        /// <summary>Takes the job off the events of this kind: nothing to do, unless the kind has job lines (it overrides this).</summary>
        public override void RemoveJobReferencedByEvents(IDataSession ds, int jobId)
        {
        }

        /// <summary>Whether an event of this kind names the category: none, unless the kind has a category (it overrides this).</summary>
        public override bool HasEventsReferenceCategoryId(IDataSession ds, int categoryId)
        {
            return false;
        }

        /// <summary>Takes the category off the events of this kind: nothing to do, unless the kind has a category (it overrides this).</summary>
        public override void RemoveCategoryReferencedByEvents(IDataSession ds, int categoryId)
        {
        }

        /// <summary>Whether the event's financial fields may change: the flag the read established on the event.</summary>
        public override bool IsFinanciallyEditable(TIEvent evt)
        {
            return ((TINTEvent)evt).IsFinanciallyEditable;
        }

        /// <summary>Whether the event may be deleted: the flag the read established on the event.</summary>
        public override bool IsFinanciallyDeletable(TIEvent evt)
        {
            return ((TINTEvent)evt).IsFinanciallyDeletable;
        }

        /// <summary>
        /// Adds the tax lines of every taxed finance line, on the side of the finance lines (a claimed or withheld
        /// tax balanced on the event's account, whose amount is net of tax): post-event and
        /// expensed components go to the line's own account, the others are consolidated per account and
        /// added after them.
        /// </summary>
        protected virtual void AddTaxComponentJournalLines(IJournalTransaction journalTransaction, IEnumerable<IFinanceLine> financeLines,
            bool isCredit, int? eventAccountId)
        {
            var taxLines = new List<IJournalLine>();

            foreach (var line in financeLines.OfType<ITaxableLine>().Where(l => l.TaxTransaction != null))
            {
                var financeLine = (IFinanceLine)line;
                foreach (var component in line.TaxTransaction.Component)
                {
                    var newLines = CreateTaxComponentJournalLines(component, isCredit, string.Empty, eventAccountId, financeLine.AccountId);
                    if (component is IPostEventComponent || component is IExpensedComponent)
                    {
                        foreach (var newLine in newLines)
                        {
                            newLine.JobId = financeLine.JobId;
                        }

                        JournalServiceInstance.ConsolidateLinesIntoTransaction(journalTransaction, newLines);
                    }
                    else
                    {
                        JournalServiceInstance.ConsolidateLinesIntoJournalLines(taxLines, newLines);
                    }
                }
            }

            JournalServiceInstance.AddLinesIntoTransaction(journalTransaction, taxLines);
        }
    }
}
