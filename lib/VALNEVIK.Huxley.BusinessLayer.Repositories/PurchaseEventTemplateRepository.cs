/*
 * Builds purchase templates from purchases and saves them with their lines. GetNewItem and
 * Save2Template both fill the template through CopyPurchase, which copies the purchase's
 * properties, its tax-inclusive flag and its lines. Insert and Update first number the lines by
 * position. Update also queues for deletion the stored lines the template no longer holds, then
 * saves the template and its lines. The GetNew*Line methods hand out empty line templates of each
 * kind.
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
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.Templates;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// The purchase templates of a company file, with their lines.
    /// </summary>
    public class PurchaseEventTemplateRepository : RepositoryBase<PurchaseEventTemplate, ISAPIPurchaseEventTemplate>, IPurchaseEventTemplateRepository
    {
        public IPurchaseEventLineTemplate GetNewLine() => new PurchaseEventLineTemplate();

        public IPurchaseEventItemLineTemplate GetNewItemLine() => new PurchaseEventItemLineTemplate();

        public IPurchaseEventFreightLineTemplate GetNewFreightLine() => new PurchaseEventFreightLineTemplate();

        public IPurchaseEventMiscellaneousLineTemplate GetNewMiscellaneousLine() => new PurchaseEventMiscellaneousLineTemplate();

        public IPurchaseEventProfessionalLineTemplate GetNewProfessionalLine() => new PurchaseEventProfessionalLineTemplate();

        public IPurchaseEventHeaderLineTemplate GetNewHeaderLine() => new PurchaseEventHeaderLineTemplate();

        public IPurchaseEventSubTotalLineTemplate GetNewSubTotalLine() => new PurchaseEventSubTotalLineTemplate();

        /// <summary>
        /// A new template holding the purchase's supplier, settings and lines, not saved yet.
        /// </summary>
        public IPurchaseEventTemplate GetNewItem(ISAPIPurchaseEvent purchaseEvent)
        {
            var template = new PurchaseEventTemplate();
            // The cast means any ISAPIPurchaseEvent that is not a PurchaseEvent fails here with an
            // InvalidCastException.
            CopyPurchase((PurchaseEvent)purchaseEvent, template);
            return template;
        }

        /// <summary>
        /// The template now holds what the purchase holds: its supplier, settings and lines in place of its own.
        /// </summary>
        public void Save2Template(IDataSession ds, ISAPIPurchaseEvent purchaseEvent, ISAPIPurchaseEventTemplate template)
        {
            var target = (PurchaseEventTemplate)template;
            // Clearing first makes the copied lines replace the template's lines instead of being
            // appended after them.
            target.LineItems.Clear();
            CopyPurchase((PurchaseEvent)purchaseEvent, target);
        }

        public IEnumerable<ISAPIPurchaseEventTemplate> GetPurchaseTemplatesByJobId(IUnitOfWork uow, int jobId)
        {
            // Only financial line templates carry a JobId, so a template matches when at least one
            // of its financial lines is on the job; ToList runs the query at once.
            return Table(uow).Where(t => t.LineItems.OfType<PurchaseEventFinancialLineTemplate>().Any(l => l.JobId == jobId)).ToList();
        }

        public override void Insert(IUnitOfWork uow, ISAPIPurchaseEventTemplate item)
        {
            // Lines are numbered before the base insert so each stored line carries its position.
            NumberLines((PurchaseEventTemplate)item);
            base.Insert(uow, item);
        }

        /// <summary>
        /// Saves the template as it now is: lines it no longer has are deleted, the others saved with it.
        /// </summary>
        public override void Update(IUnitOfWork uow, ISAPIPurchaseEventTemplate item)
        {
            var template = (PurchaseEventTemplate)item;
            NumberLines(template);
            var kept = template.LineItems.Where(l => l.RecordID != 0).Select(l => l.RecordID).ToList();
            var lines = ((HuxleyDataContext)uow).GetTable<PurchaseEventLineTemplateBase>();
            // Only this template's stored lines are considered, and the delete is queued before
            // the template and then its lines are saved.
            lines.DeleteAllOnSubmit(lines.Where(l => l.PurchaseEventTemplateId == template.RecordID && !kept.Contains(l.RecordID)).ToList());
            base.Update(uow, item);
            SaveLines(uow, template.LineItems);
        }

        private static void CopyPurchase(PurchaseEvent purchase, PurchaseEventTemplate template)
        {
            EntityCopy.Properties(purchase, template, "Name", "SaveChanges");
            // The flag is set only when the key exists with a non-null value; otherwise
            // TaxInclusiveAmounts keeps what the template had, which for Save2Template is its
            // earlier setting.
            if (purchase.Properties.TryGetValue(EventPropertyKeys.IsTaxInclusiveOnScreen, out var taxInclusive) && taxInclusive != null)
            {
                template.TaxInclusiveAmounts = taxInclusive.ToBoolOrDefault();
            }
            foreach (var purchaseLine in purchase.Lines.Cast<PurchaseEventLineBase>())
            {
                // Lines for which the copy returns null are left out of the template.
                var line = EntityCopy.Line<PurchaseEventLineTemplateBase>(purchaseLine, "Line", "LineTemplate");
                if (line != null)
                {
                    template.LineItems.Add(line);
                }
            }
        }

        private static void NumberLines(PurchaseEventTemplate template)
        {
            var lines = template.Lines;
            // LineOrder is the position in Lines from 0, so three lines get 0, 1 and 2 whatever
            // they held before.
            for (var i = 0; i < lines.Count; i++)
            {
                ((PurchaseEventLineTemplateBase)lines[i]).LineOrder = i;
            }
        }
    }
}
