/*
 * Creates, queries and prepares sale quotes. The GetNew methods return new unsaved line objects,
 * and GetNewItem builds an unsaved quote from a template. Insert and Update both run PrepareLines
 * before the base repository call, so line order and stored tax are set on every save. Several
 * lookups deal with the quote number (EventId): the latest one issued, duplicates, and a match on
 * a customer's purchase-order reference. The bulk setters change only the loaded entities and save
 * nothing themselves.
 */
using VALNEVIK.Huxley.API.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.OrderQuotes;
using VALNEVIK.Huxley.Services.API.Templates;
using VALNEVIK.Huxley.Utilities.Sequences;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// The SaleQuotes of a company file, with their lines.
    /// </summary>
    public class SaleQuoteRepository : RepositoryBase<SaleQuote, ISAPISaleQuote>, ISaleQuoteRepository
    {
        public ISaleQuoteLine GetNewLine() => new SaleQuoteLine();

        public ISaleQuoteItemLine GetNewItemLine() => new SaleQuoteItemLine();

        public ISaleQuoteFinancialLine GetNewFinancialLine() => new SaleQuoteLine();

        public ISaleQuoteFreightLine GetNewFreightLine() => new SaleQuoteFreightLine();

        public ISaleQuoteSubTotalLine GetNewSubTotalLine() => new SaleQuoteSubTotalLine();

        public ISaleQuoteHeaderLine GetNewHeaderLine() => new SaleQuoteHeaderLine();

        public ISaleQuoteTimeBillingLine GetNewTimeBillingLine() => new SaleQuoteTimeBillingLine();

        public ISaleQuoteAdjustmentLine GetNewAdjustmentLine() => new SaleQuoteAdjustmentLine();

        public ISaleQuoteMiscellaneousLine GetNewMiscellaneousLine() => new SaleQuoteMiscellaneousLine();

        public ISaleQuoteProfessionalLine GetNewProfessionalLine() => new SaleQuoteProfessionalLine();

        /// <summary>
        /// A new SaleQuote with the template's card, settings and lines, not saved yet; it remembers its template.
        /// </summary>
        public ISaleQuote GetNewItem(ISAPISaleQuoteTemplate template)
        {
            // The cast needs a SaleQuoteTemplate; any other implementation throws
            // InvalidCastException.
            var source = (SaleQuoteTemplate)template;
            var quote = new SaleQuote { SourceTemplateId = source.Id };
            EntityCopy.Properties(source, quote);
            foreach (var templateLine in source.Lines.Cast<SaleQuoteLineTemplateBase>())
            {
                var line = EntityCopy.Line<SaleQuoteLineBase>(templateLine, "Template", "");
                // Lines keep the template's order, and a line for which EntityCopy.Line returns
                // null is skipped.
                if (line != null)
                {
                    quote.LineItems.Add(line);
                }
            }
            return quote;
        }

        /// <summary>
        /// The SaleQuote with the most recent number (the highest record with one).
        /// </summary>
        public IEventIdentifier GetMostRecentValidDisplayID(IUnitOfWork uow)
        {
            // Example: record 10 with a number, and records 11 and 12 with a null or empty one,
            // give record 10's number; when no quote has a number the result is null.
            var eventId = Table(uow).Where(o => o.EventId != null && o.EventId != "").OrderByDescending(o => o.RecordID).Select(o => o.EventId).FirstOrDefault();
            return eventId == null ? null : EventIdentifier.From(eventId);
        }

        public IEnumerable<ISAPISaleQuote> GetSaleQuotesByJobId(IDataSession uow, int jobId)
        {
            // A quote matches when any of its financial lines has the job, and it appears once
            // however many of its lines match.
            return Table(uow).Where(o => o.LineItems.OfType<SaleQuoteFinancialLine>().Any(l => l.JobId == jobId)).ToList();
        }

        public IEnumerable<ISAPISaleQuote> GetSaleQuotesByActivitySlipTransactionId(IDataSession uow, int activitySlipTransactionId)
        {
            // Returns every quote tied to that activity slip transaction, or an empty list.
            return Table(uow).Where(o => o.ActivitySlipTransactionId == activitySlipTransactionId).ToList();
        }

        public int GetSaleQuotesByJobIdCount(IDataSession uow, int jobId)
        {
            // Uses the same test as GetSaleQuotesByJobId, so the count equals that list's length.
            return Table(uow).Count(o => o.LineItems.OfType<SaleQuoteFinancialLine>().Any(l => l.JobId == jobId));
        }

        public IEnumerable<ISAPISaleLineProjection> GetSaleQuoteLines(IDataSession uow, int saleQuoteId)
        {
            var quote = Table(uow).FirstOrDefault(o => o.RecordID == saleQuoteId);
            // A missing quote gives an empty sequence; otherwise every line is cast, and a line
            // that is not an ISAPISaleLineProjection throws InvalidCastException.
            return quote == null ? Enumerable.Empty<ISAPISaleLineProjection>() : quote.Lines.Cast<ISAPISaleLineProjection>().ToList();
        }

        public void RemoveSaleQuoteTemplateReferenceBySourceTemplateId(IDataSession uow, int sourceTemplateId)
        {
            // The quotes are materialised before the loop; this method saves nothing, so the
            // cleared references stay only on the loaded quotes.
            foreach (var quote in Table(uow).Where(o => o.SourceTemplateId == sourceTemplateId).ToList())
            {
                quote.SourceTemplateId = null;
            }
        }

        public bool IsDuplicateEventId(IDataSession ds, string eventId, int excludeThisRecordId)
        {
            // A null or empty number is never a duplicate; otherwise any other quote with the same
            // number counts.
            return !string.IsNullOrEmpty(eventId) && Table(ds).Any(o => o.EventId == eventId && o.RecordID != excludeThisRecordId);
        }

        public bool EventIdExists(IDataSession ds, string eventId)
        {
            // Passing 0 as the excluded record makes the check cover every quote whose RecordID is
            // not 0.
            return IsDuplicateEventId(ds, eventId, 0);
        }

        public string GetDuplicateItemByCustomerPO(IDataSession ds, int cardId, string customerPO, int? excludeThisRecordId = null)
        {
            if (string.IsNullOrEmpty(customerPO))
            {
                return null;
            }
            // A null exclusion becomes 0.
            var exclude = excludeThisRecordId.GetValueOrDefault();
            // Returns the number of the first match, or null; a match whose EventId is null also
            // gives null and so reads the same as no match.
            return Table(ds).Where(o => o.CardId == cardId && o.ReferenceForCard == customerPO && o.RecordID != exclude)
                .Select(o => o.EventId).FirstOrDefault();
        }

        public void UpdateDocumentAction(IDataSession uow, IEnumerable<int> eventIds, DocumentAction documentActionPerformed)
        {
            var ids = eventIds.ToList();
            // The ids are materialised once so the query gets a fixed list for Contains; an empty
            // list changes nothing.
            foreach (var quote in Table(uow).Where(o => ids.Contains(o.RecordID)).ToList())
            {
                quote.DocumentActionPerformed = documentActionPerformed;
            }
        }

        public override void Insert(IUnitOfWork uow, ISAPISaleQuote item)
        {
            // Lines are numbered and their tax copied before the base insert, so the stored values
            // match the lines as they are now.
            PrepareLines((SaleQuote)item);
            base.Insert(uow, item);
        }

        public override void Update(IUnitOfWork uow, ISAPISaleQuote item)
        {
            PrepareLines((SaleQuote)item);
            base.Update(uow, item);
        }

        /// <summary>
        /// Numbers the lines in their quote and keeps the tax each line carries.
        /// </summary>
        private static void PrepareLines(SaleQuote quote)
        {
            var lines = quote.Lines;
            for (var i = 0; i < lines.Count; i++)
            {
                var line = (SaleQuoteLineBase)lines[i];
                // LineOrder is zero-based and follows the position in Lines: four lines are
                // numbered 0 to 3, whatever LineOrder they held before.
                line.LineOrder = i;
                if (line is SaleQuoteFinancialLine financial)
                {
                    // Copies the computed EffectiveTax into the stored TaxAmount, so the saved
                    // figure is the one computed at save time.
                    financial.TaxAmount = financial.EffectiveTax;
                }
            }
        }
    }
}
