/*
 * Keeps SaleQuote templates. It creates them from quotes, or overwrites an existing template with
 * a quote's contents, by copying header properties other than Name and SaveChanges and mapping
 * each quote line to a template line. Save2Template first deletes the stored template lines and
 * empties the collection, so the quote's lines replace the old ones instead of joining them.
 * Insert and Update both renumber lines, and Update also hands the lines to SaveLines.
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
    /// The SaleQuote templates of a company file, with their lines.
    /// </summary>
    public class SaleQuoteTemplateRepository : RepositoryBase<SaleQuoteTemplate, ISAPISaleQuoteTemplate>, ISaleQuoteTemplateRepository
    {
        public ISaleQuoteLineTemplate GetNewLine() => new SaleQuoteLineTemplate();

        public ISaleQuoteItemLineTemplate GetNewItemLine() => new SaleQuoteItemLineTemplate();

        public ISaleQuoteFinancialLineTemplate GetNewFinancialLine() => new SaleQuoteFinancialLineTemplate();

        public ISaleQuoteFreightLineTemplate GetNewFreightLine() => new SaleQuoteFreightLineTemplate();

        public ISaleQuoteSubTotalLineTemplate GetNewSubTotalLine() => new SaleQuoteSubTotalLineTemplate();

        public ISaleQuoteHeaderLineTemplate GetNewHeaderLine() => new SaleQuoteHeaderLineTemplate();

        public ISaleQuoteTimeBillingLineTemplate GetNewTimeBillingLine() => new SaleQuoteTimeBillingLineTemplate();

        public ISaleQuoteMiscellaneousLineTemplate GetNewMiscellaneousLine() => new SaleQuoteMiscellaneousLineTemplate();

        public ISaleQuoteProfessionalLineTemplate GetNewProfessionalLine() => new SaleQuoteProfessionalLineTemplate();

        /// <summary>
        /// A new template holding the SaleQuote's card, settings and lines, not saved yet.
        /// </summary>
        public ISaleQuoteTemplate GetNewItem(ISAPISaleQuote saleQuote)
        {
            var template = new SaleQuoteTemplate();
            // Throws InvalidCastException if the argument is not a SaleQuote.
            CopyQuote((SaleQuote)saleQuote, template);
            return template;
        }

        /// <summary>
        /// The template now holds what the SaleQuote holds: its card, settings and lines in place of its own.
        /// </summary>
        public void Save2Template(IUnitOfWork uow, ISAPISaleQuote saleQuote, ISAPISaleQuoteTemplate template)
        {
            var target = (SaleQuoteTemplate)template;
            var lines = ((HuxleyDataContext)uow).GetTable<SaleQuoteLineTemplateBase>();
            // Only stored lines, those with a nonzero RecordID, are queued for deletion. Lines not
            // yet saved are just dropped by Clear. The list is built before Clear runs.
            lines.DeleteAllOnSubmit(target.LineItems.Where(l => l.RecordID != 0).ToList());
            target.LineItems.Clear();
            // Copying after the clear leaves the template with exactly the quote's mapped lines.
            CopyQuote((SaleQuote)saleQuote, target);
        }

        public IEnumerable<ISAPISaleQuoteTemplate> GetQuoteTemplatesByJobId(IUnitOfWork uow, int jobId)
        {
            // Only financial line templates carry a JobId, so only they can make a template match.
            return Table(uow).Where(t => t.LineItems.OfType<SaleQuoteFinancialLineTemplate>().Any(l => l.JobId == jobId)).ToList();
        }

        public IEnumerable<ISAPISaleLineProjection> GetSaleQuoteLines(IDataSession uow, int templateId)
        {
            var template = Table(uow).FirstOrDefault(t => t.RecordID == templateId);
            // A missing template gives an empty sequence rather than null.
            return template == null ? Enumerable.Empty<ISAPISaleLineProjection>() : template.Lines.Cast<ISAPISaleLineProjection>().ToList();
        }

        public override void Insert(IUnitOfWork uow, ISAPISaleQuoteTemplate item)
        {
            NumberLines((SaleQuoteTemplate)item);
            base.Insert(uow, item);
        }

        public override void Update(IUnitOfWork uow, ISAPISaleQuoteTemplate item)
        {
            NumberLines((SaleQuoteTemplate)item);
            base.Update(uow, item);
            // Update alone calls SaveLines, after the base update has run.
            SaveLines(uow, ((SaleQuoteTemplate)item).LineItems);
        }

        private static void CopyQuote(SaleQuote quote, SaleQuoteTemplate template)
        {
            // Name and SaveChanges are listed with the target, so the template keeps its own
            // values for them.
            EntityCopy.Properties(quote, template, "Name", "SaveChanges");
            foreach (var quoteLine in quote.Lines.Cast<SaleQuoteLineBase>())
            {
                // Quote lines that EntityCopy.Line maps to null are skipped.
                var line = EntityCopy.Line<SaleQuoteLineTemplateBase>(quoteLine, "Line", "LineTemplate");
                if (line != null)
                {
                    template.LineItems.Add(line);
                }
            }
        }

        /// <summary>
        /// Sets LineOrder to each line's index, starting at 0. Each cast throws if a line is not a
        /// SaleQuoteLineTemplateBase.
        /// </summary>
        private static void NumberLines(SaleQuoteTemplate template)
        {
            var lines = template.Lines;
            for (var i = 0; i < lines.Count; i++)
            {
                (((SaleQuoteLineTemplateBase)lines[i])).LineOrder = i;
            }
        }
    }
}
