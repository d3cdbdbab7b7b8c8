/*
 * Creates, queries and prepares purchase quotes. The GetNew methods return new unsaved line
 * objects, and GetNewItem builds an unsaved quote from a template by copying the template's
 * properties and lines. Insert and Update both run PrepareLines before the base repository call,
 * so line order and stored tax are set on every save. The bulk setters change only the loaded
 * entities and save nothing themselves. IsDuplicateSupplierInvoice checks purchase orders before
 * quotes for a supplier reference that is already used.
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
    /// The PurchaseQuotes of a company file, with their lines.
    /// </summary>
    public class PurchaseQuoteRepository : RepositoryBase<PurchaseQuote, ISAPIPurchaseQuote>, IPurchaseQuoteRepository
    {
        public IPurchaseQuoteLine GetNewLine() => new PurchaseQuoteLine();

        public IPurchaseQuoteItemLine GetNewItemLine() => new PurchaseQuoteItemLine();

        public IPurchaseQuoteFinancialLine GetNewFinancialLine() => new PurchaseQuoteLine();

        public IPurchaseQuoteFreightLine GetNewFreightLine() => new PurchaseQuoteFreightLine();

        public IPurchaseQuoteSubTotalLine GetNewSubTotalLine() => new PurchaseQuoteSubTotalLine();

        public IPurchaseQuoteHeaderLine GetNewHeaderLine() => new PurchaseQuoteHeaderLine();


        public IPurchaseQuoteAdjustmentLine GetNewAdjustmentLine() => new PurchaseQuoteAdjustmentLine();

        public IPurchaseQuoteMiscellaneousLine GetNewMiscellaneousLine() => new PurchaseQuoteMiscellaneousLine();

        public IPurchaseQuoteProfessionalLine GetNewProfessionalLine() => new PurchaseQuoteProfessionalLine();

        /// <summary>
        /// A new PurchaseQuote with the template's card, settings and lines, not saved yet; it remembers its template.
        /// </summary>
        public IPurchaseQuote GetNewItem(ISAPIPurchaseQuoteTemplate template)
        {
            // The cast needs a PurchaseQuoteTemplate; any other implementation throws
            // InvalidCastException.
            var source = (PurchaseQuoteTemplate)template;
            var quote = new PurchaseQuote { SourceTemplateId = source.Id };
            EntityCopy.Properties(source, quote);
            foreach (var templateLine in source.Lines.Cast<PurchaseQuoteLineTemplateBase>())
            {
                var line = EntityCopy.Line<PurchaseQuoteLineBase>(templateLine, "Template", "");
                // Lines keep the template's order, and a line for which EntityCopy.Line returns
                // null is skipped instead of being added as null.
                if (line != null)
                {
                    quote.LineItems.Add(line);
                }
            }
            return quote;
        }

        public IEnumerable<ISAPIPurchaseQuote> GetPurchaseQuotesByJobId(IDataSession uow, int jobId)
        {
            // A quote matches when any of its financial lines has the job, and it appears once
            // however many of its lines match.
            return Table(uow).Where(o => o.LineItems.OfType<PurchaseQuoteFinancialLine>().Any(l => l.JobId == jobId)).ToList();
        }

        public int GetPurchaseQuotesByJobIdCount(IDataSession uow, int jobId)
        {
            // Uses the same test as GetPurchaseQuotesByJobId, so the count equals that list's
            // length.
            return Table(uow).Count(o => o.LineItems.OfType<PurchaseQuoteFinancialLine>().Any(l => l.JobId == jobId));
        }

        public void RemovePurchaseQuoteTemplateReferenceBySourceTemplateId(IDataSession uow, int sourceTemplateId)
        {
            // The quotes are materialised before the loop; this method saves nothing, so the
            // cleared references stay only on the loaded quotes.
            foreach (var quote in Table(uow).Where(o => o.SourceTemplateId == sourceTemplateId).ToList())
            {
                quote.SourceTemplateId = null;
            }
        }

        public void UpdateDocumentAction(IDataSession uow, IEnumerable<int> eventIds, DocumentAction documentActionPerformed)
        {
            // The ids are materialised once so the query gets a fixed list for Contains; an empty
            // list changes nothing.
            var ids = eventIds.ToList();
            foreach (var quote in Table(uow).Where(o => ids.Contains(o.RecordID)).ToList())
            {
                quote.DocumentActionPerformed = documentActionPerformed;
            }
        }

        public bool IsDuplicateSupplierInvoice(IUnitOfWork uow, int cardId, string referenceForCard, int excludeThisRecordId, out string eventId)
        {
            eventId = string.Empty;
            // A null or empty reference is never a duplicate and leaves eventId empty.
            if (string.IsNullOrEmpty(referenceForCard))
            {
                return false;
            }

            // Purchase orders are searched first, and quotes only when no order matches; the same
            // excludeThisRecordId is compared against the RecordID of both tables.
            var found = ((HuxleyDataContext)uow).GetTable<PurchaseOrder>()
                            .Where(o => o.CardId == cardId && o.ReferenceForCard == referenceForCard && o.RecordID != excludeThisRecordId)
                            .Select(o => new { o.EventId }).FirstOrDefault()
                        ?? Table(uow).Where(q => q.CardId == cardId && q.ReferenceForCard == referenceForCard && q.RecordID != excludeThisRecordId)
                            .Select(q => new { q.EventId }).FirstOrDefault();
            if (found == null)
            {
                return false;
            }

            // A match whose EventId is null still returns true, with eventId left empty.
            eventId = found.EventId ?? string.Empty;
            return true;
        }

        public override void Insert(IUnitOfWork uow, ISAPIPurchaseQuote item)
        {
            // Lines are numbered and their tax copied before the base insert, so the stored values
            // match the lines as they are now.
            PrepareLines((PurchaseQuote)item);
            base.Insert(uow, item);
        }

        public override void Update(IUnitOfWork uow, ISAPIPurchaseQuote item)
        {
            PrepareLines((PurchaseQuote)item);
            base.Update(uow, item);
        }

        /// <summary>
        /// Numbers the lines in their quote and keeps the tax each line carries.
        /// </summary>
        private static void PrepareLines(PurchaseQuote quote)
        {
            var lines = quote.Lines;
            for (var i = 0; i < lines.Count; i++)
            {
                var line = (PurchaseQuoteLineBase)lines[i];
                // LineOrder is zero-based and follows the position in Lines: lines at 0, 1 and 2
                // whose middle line is removed are numbered 0 and 1 on the next save.
                line.LineOrder = i;
                if (line is PurchaseQuoteFinancialLine financial)
                {
                    // Copies the computed EffectiveTax into the stored TaxAmount, so the saved
                    // figure is the one computed at save time.
                    financial.TaxAmount = financial.EffectiveTax;
                }
            }
        }
    }
}
