/*
 * Builds purchase quote templates from purchase quotes and saves them with their lines. GetNewItem
 * and Save2Template both fill the template through CopyQuote. Save2Template first queues the
 * template's stored lines for deletion and empties the collection, so the quote's lines take their
 * place. Insert and Update number the lines by position, and Update saves the lines after the
 * template. The GetNew*Line methods hand out empty line templates of each kind.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using VALNEVIK.Huxley.API.Core;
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
    /// The PurchaseQuote templates of a company file, with their lines.
    /// </summary>
    public class PurchaseQuoteTemplateRepository : RepositoryBase<PurchaseQuoteTemplate, ISAPIPurchaseQuoteTemplate>, IPurchaseQuoteTemplateRepository
    {
        public IPurchaseQuoteLineTemplate GetNewLine() => new PurchaseQuoteLineTemplate();

        public IPurchaseQuoteItemLineTemplate GetNewItemLine() => new PurchaseQuoteItemLineTemplate();

        public IPurchaseQuoteFinancialLineTemplate GetNewFinancialLine() => new PurchaseQuoteFinancialLineTemplate();

        public IPurchaseQuoteFreightLineTemplate GetNewFreightLine() => new PurchaseQuoteFreightLineTemplate();

        public IPurchaseQuoteSubTotalLineTemplate GetNewSubTotalLine() => new PurchaseQuoteSubTotalLineTemplate();

        public IPurchaseQuoteHeaderLineTemplate GetNewHeaderLine() => new PurchaseQuoteHeaderLineTemplate();

        public IPurchaseQuoteMiscellaneousLineTemplate GetNewMiscellaneousLine() => new PurchaseQuoteMiscellaneousLineTemplate();

        public IPurchaseQuoteProfessionalLineTemplate GetNewProfessionalLine() => new PurchaseQuoteProfessionalLineTemplate();

        /// <summary>
        /// A new template holding the PurchaseQuote's card, settings and lines, not saved yet.
        /// </summary>
        public IPurchaseQuoteTemplate GetNewItem(ISAPIPurchaseQuote purchaseQuote)
        {
            var template = new PurchaseQuoteTemplate();
            // The cast means only a PurchaseQuote instance can be turned into a template.
            CopyQuote((PurchaseQuote)purchaseQuote, template);
            return template;
        }

        /// <summary>
        /// The template now holds what the PurchaseQuote holds: its card, settings and lines in place of its own.
        /// </summary>
        public void Save2Template(IUnitOfWork uow, ISAPIPurchaseQuote purchaseQuote, ISAPIPurchaseQuoteTemplate template)
        {
            var target = (PurchaseQuoteTemplate)template;
            var lines = ((HuxleyDataContext)uow).GetTable<PurchaseQuoteLineTemplateBase>();
            // Only lines already stored (RecordID not 0) are queued for deletion; unsaved lines
            // are just dropped by the Clear below.
            lines.DeleteAllOnSubmit(target.LineItems.Where(l => l.RecordID != 0).ToList());
            // The delete list is built from LineItems, so clearing before it would leave no stored
            // line to delete.
            target.LineItems.Clear();
            CopyQuote((PurchaseQuote)purchaseQuote, target);
        }

        public IEnumerable<ISAPIPurchaseQuoteTemplate> GetQuoteTemplatesByJobId(IUnitOfWork uow, int jobId)
        {
            // A template matches when any of its financial line templates is on the job.
            return Table(uow).Where(t => t.LineItems.OfType<PurchaseQuoteFinancialLineTemplate>().Any(l => l.JobId == jobId)).ToList();
        }

        public override void Insert(IUnitOfWork uow, ISAPIPurchaseQuoteTemplate item)
        {
            NumberLines((PurchaseQuoteTemplate)item);
            base.Insert(uow, item);
        }

        public override void Update(IUnitOfWork uow, ISAPIPurchaseQuoteTemplate item)
        {
            NumberLines((PurchaseQuoteTemplate)item);
            base.Update(uow, item);
            // Lines are saved after the template, each carrying the LineOrder NumberLines has just
            // set.
            SaveLines(uow, ((PurchaseQuoteTemplate)item).LineItems);
        }

        private static void CopyQuote(PurchaseQuote quote, PurchaseQuoteTemplate template)
        {
            // Name and SaveChanges are passed to the property copy; the lines are copied
            // separately below.
            EntityCopy.Properties(quote, template, "Name", "SaveChanges");
            foreach (var quoteLine in quote.Lines.Cast<PurchaseQuoteLineBase>())
            {
                var line = EntityCopy.Line<PurchaseQuoteLineTemplateBase>(quoteLine, "Line", "LineTemplate");
                // Lines the copy returns as null are left out.
                if (line != null)
                {
                    template.LineItems.Add(line);
                }
            }
        }

        private static void NumberLines(PurchaseQuoteTemplate template)
        {
            var lines = template.Lines;
            // Position in Lines becomes LineOrder, so four lines get 0, 1, 2 and 3.
            for (var i = 0; i < lines.Count; i++)
            {
                (((PurchaseQuoteLineTemplateBase)lines[i])).LineOrder = i;
            }
        }
    }
}
