/*
 * Keeps sale templates and their lines, building them from sales and saving them with lines
 * ordered by position. Both the new-template and Save2Template paths go through CopySale, which
 * only adds lines, so Save2Template clears the old ones first. Insert and Update renumber
 * LineOrder from list position before anything is written. Update also deletes stored lines the
 * template no longer holds, then marks each remaining line added or modified.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.Templates;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// The sale templates of a company file, with their lines.
    /// </summary>
    public class SaleEventTemplateRepository : RepositoryBase<SaleEventTemplate, ISAPISaleEventTemplate>, ISaleEventTemplateRepository
    {
        /// <summary>
        /// Each factory returns a new, unsaved line template.
        /// </summary>
        public ISaleEventLineTemplate GetNewLine() => new SaleEventLineTemplate();

        public ISaleEventItemLineTemplate GetNewItemLine() => new SaleEventItemLineTemplate();

        public ISaleEventTimeBillingLineTemplate GetNewTimeBillingLine() => new SaleEventTimeBillingLineTemplate();

        public ISaleEventFreightLineTemplate GetNewFreightLine() => new SaleEventFreightLineTemplate();

        public ISaleEventMiscellaneousLineTemplate GetNewMiscellaneousLine() => new SaleEventMiscellaneousLineTemplate();

        public ISaleEventProfessionalLineTemplate GetNewProfessionalLine() => new SaleEventProfessionalLineTemplate();

        public ISaleEventHeaderLineTemplate GetNewHeaderLine() => new SaleEventHeaderLineTemplate();

        public ISaleEventSubTotalLineTemplate GetNewSubTotalLine() => new SaleEventSubTotalLineTemplate();

        /// <summary>
        /// A new template holding the sale's customer, settings and lines, not saved yet.
        /// </summary>
        public ISaleEventTemplate GetNewItem(ISAPISaleEvent saleEvent)
        {
            // The template is filled but not inserted; the caller decides whether it is saved.
            var template = new SaleEventTemplate();
            CopySale((SaleEvent)saleEvent, template);
            return template;
        }

        /// <summary>
        /// The template now holds what the sale holds: its customer, settings and lines in place of its own.
        /// </summary>
        public void Save2Template(IDataSession ds, ISAPISaleEvent saleEvent, ISAPISaleEventTemplate template)
        {
            var target = (SaleEventTemplate)template;
            // Cleared first because CopySale only adds lines, so without this the sale's lines
            // would be appended to the old ones.
            target.LineItems.Clear();
            CopySale((SaleEvent)saleEvent, target);
        }

        public IEnumerable<ISAPISaleEventTemplate> GetEventTemplatesByJobId(IUnitOfWork uow, int jobId)
        {
            // Only financial line templates carry a job, so OfType limits the match to them.
            return Table(uow).Where(t => t.LineItems.OfType<SaleEventFinancialLineTemplate>().Any(l => l.JobId == jobId)).ToList();
        }

        public IEnumerable<ISAPISaleLineProjection> GetSaleEventLines(IUnitOfWork uow, int templateId)
        {
            var template = Table(uow).FirstOrDefault(t => t.RecordID == templateId);
            // An unknown id gives an empty list rather than null.
            return template == null ? Enumerable.Empty<ISAPISaleLineProjection>() : template.Lines.Cast<ISAPISaleLineProjection>().ToList();
        }

        public override void Insert(IUnitOfWork uow, ISAPISaleEventTemplate item)
        {
            // Numbered before the insert so the saved LineOrder follows list position.
            NumberLines((SaleEventTemplate)item);
            base.Insert(uow, item);
        }

        /// <summary>
        /// Saves the template as it now is: lines it no longer has are deleted, the others saved with it.
        /// </summary>
        public override void Update(IUnitOfWork uow, ISAPISaleEventTemplate item)
        {
            var template = (SaleEventTemplate)item;
            NumberLines(template);
            var kept = template.LineItems.Where(l => l.RecordID != 0).Select(l => l.RecordID).ToList();
            var lines = ((HuxleyDataContext)uow).GetTable<SaleEventLineTemplateBase>();
            lines.DeleteAllOnSubmit(lines.Where(l => l.SaleEventTemplateId == template.RecordID && !kept.Contains(l.RecordID)).ToList());
            // Runs before SaveLines, which then marks every line in LineItems, including lines of
            // a template attached before it was changed.
            base.Update(uow, item);
            SaveLines(uow, template.LineItems);
        }

        private static void CopySale(SaleEvent sale, SaleEventTemplate template)
        {
            EntityCopy.Properties(sale, template, "Name", "SaveChanges");
            // The flag is copied only when the key is present with a non-null value; otherwise
            // TaxInclusiveAmounts keeps its current value.
            if (sale.Properties.TryGetValue(EventPropertyKeys.IsTaxInclusiveOnScreen, out var taxInclusive) && taxInclusive != null)
            {
                template.TaxInclusiveAmounts = taxInclusive.ToBoolOrDefault();
            }
            foreach (var saleLine in sale.Lines.Cast<SaleEventLineBase>())
            {
                // Sale lines that EntityCopy.Line returns no template line for are skipped.
                var line = EntityCopy.Line<SaleEventLineTemplateBase>(saleLine, "Line", "LineTemplate");
                if (line != null)
                {
                    template.LineItems.Add(line);
                }
            }
        }

        private static void NumberLines(SaleEventTemplate template)
        {
            var lines = template.Lines;
            // Positions run from 0, so three lines get LineOrder 0, 1 and 2.
            for (var i = 0; i < lines.Count; i++)
            {
                ((SaleEventLineTemplateBase)lines[i]).LineOrder = i;
            }
        }
    }
}
