/*
 * Builds purchase order templates from purchase orders and saves them with their lines. GetNewItem
 * and Save2Template both fill the template through CopyOrder. Save2Template first queues the
 * template's stored lines for deletion and empties the collection, so the order's lines replace
 * them. Insert and Update number the lines by position, and Update saves the lines after the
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
    /// The PurchaseOrder templates of a company file, with their lines.
    /// </summary>
    public class PurchaseOrderTemplateRepository : RepositoryBase<PurchaseOrderTemplate, ISAPIPurchaseOrderTemplate>, IPurchaseOrderTemplateRepository
    {
        public IPurchaseOrderLineTemplate GetNewLine() => new PurchaseOrderLineTemplate();

        public IPurchaseOrderItemLineTemplate GetNewItemLine() => new PurchaseOrderItemLineTemplate();

        public IPurchaseOrderFinancialLineTemplate GetNewFinancialLine() => new PurchaseOrderFinancialLineTemplate();

        public IPurchaseOrderFreightLineTemplate GetNewFreightLine() => new PurchaseOrderFreightLineTemplate();

        public IPurchaseOrderSubTotalLineTemplate GetNewSubTotalLine() => new PurchaseOrderSubTotalLineTemplate();

        public IPurchaseOrderHeaderLineTemplate GetNewHeaderLine() => new PurchaseOrderHeaderLineTemplate();

        public IPurchaseOrderMiscellaneousLineTemplate GetNewMiscellaneousLine() => new PurchaseOrderMiscellaneousLineTemplate();

        public IPurchaseOrderProfessionalLineTemplate GetNewProfessionalLine() => new PurchaseOrderProfessionalLineTemplate();

        /// <summary>
        /// A new template holding the PurchaseOrder's card, settings and lines, not saved yet.
        /// </summary>
        public IPurchaseOrderTemplate GetNewItem(ISAPIPurchaseOrder purchaseOrder)
        {
            var template = new PurchaseOrderTemplate();
            // The cast means only a PurchaseOrder instance can be turned into a template.
            CopyOrder((PurchaseOrder)purchaseOrder, template);
            return template;
        }

        /// <summary>
        /// The template now holds what the PurchaseOrder holds: its card, settings and lines in place of its own.
        /// </summary>
        public void Save2Template(IUnitOfWork uow, ISAPIPurchaseOrder purchaseOrder, ISAPIPurchaseOrderTemplate template)
        {
            var target = (PurchaseOrderTemplate)template;
            var lines = ((HuxleyDataContext)uow).GetTable<PurchaseOrderLineTemplateBase>();
            // Only lines already stored (RecordID not 0) are queued for deletion; unsaved lines
            // are simply dropped by the Clear below.
            lines.DeleteAllOnSubmit(target.LineItems.Where(l => l.RecordID != 0).ToList());
            // The delete list is built from LineItems, so the Clear must come after it or no
            // stored line would be deleted.
            target.LineItems.Clear();
            CopyOrder((PurchaseOrder)purchaseOrder, target);
        }

        public IEnumerable<ISAPIPurchaseOrderTemplate> GetOrderTemplatesByJobId(IUnitOfWork uow, int jobId)
        {
            // A template matches when any of its financial line templates is on the job.
            return Table(uow).Where(t => t.LineItems.OfType<PurchaseOrderFinancialLineTemplate>().Any(l => l.JobId == jobId)).ToList();
        }

        public override void Insert(IUnitOfWork uow, ISAPIPurchaseOrderTemplate item)
        {
            NumberLines((PurchaseOrderTemplate)item);
            base.Insert(uow, item);
        }

        public override void Update(IUnitOfWork uow, ISAPIPurchaseOrderTemplate item)
        {
            NumberLines((PurchaseOrderTemplate)item);
            base.Update(uow, item);
            // Lines are saved after the template itself, carrying the LineOrder that NumberLines
            // has just set.
            SaveLines(uow, ((PurchaseOrderTemplate)item).LineItems);
        }

        private static void CopyOrder(PurchaseOrder order, PurchaseOrderTemplate template)
        {
            // Name and SaveChanges are passed to the property copy; the lines are copied
            // separately below.
            EntityCopy.Properties(order, template, "Name", "SaveChanges");
            foreach (var orderLine in order.Lines.Cast<PurchaseOrderLineBase>())
            {
                var line = EntityCopy.Line<PurchaseOrderLineTemplateBase>(orderLine, "Line", "LineTemplate");
                // Lines the copy returns as null are left out.
                if (line != null)
                {
                    template.LineItems.Add(line);
                }
            }
        }

        private static void NumberLines(PurchaseOrderTemplate template)
        {
            var lines = template.Lines;
            // Three lines get LineOrder 0, 1 and 2, by their position in Lines.
            for (var i = 0; i < lines.Count; i++)
            {
                (((PurchaseOrderLineTemplateBase)lines[i])).LineOrder = i;
            }
        }
    }
}
