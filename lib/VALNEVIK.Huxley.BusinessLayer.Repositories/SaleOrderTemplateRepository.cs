/*
 * Keeps SaleOrder templates. It builds them from orders, or refills an existing template from an
 * order, by copying header properties except Name and SaveChanges and mapping each order line to a
 * template line. Save2Template deletes the template's stored lines and clears them before copying,
 * so only the order's lines remain. Insert and Update number the lines first, and Update then
 * saves the line collection through SaveLines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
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
    /// The SaleOrder templates of a company file, with their lines.
    /// </summary>
    public class SaleOrderTemplateRepository : RepositoryBase<SaleOrderTemplate, ISAPISaleOrderTemplate>, ISaleOrderTemplateRepository
    {
        public ISaleOrderLineTemplate GetNewLine() => new SaleOrderLineTemplate();

        public ISaleOrderItemLineTemplate GetNewItemLine() => new SaleOrderItemLineTemplate();

        public ISaleOrderFinancialLineTemplate GetNewFinancialLine() => new SaleOrderFinancialLineTemplate();

        public ISaleOrderFreightLineTemplate GetNewFreightLine() => new SaleOrderFreightLineTemplate();

        public ISaleOrderSubTotalLineTemplate GetNewSubTotalLine() => new SaleOrderSubTotalLineTemplate();

        public ISaleOrderHeaderLineTemplate GetNewHeaderLine() => new SaleOrderHeaderLineTemplate();

        public ISaleOrderTimeBillingLineTemplate GetNewTimeBillingLine() => new SaleOrderTimeBillingLineTemplate();

        public ISaleOrderMiscellaneousLineTemplate GetNewMiscellaneousLine() => new SaleOrderMiscellaneousLineTemplate();

        public ISaleOrderProfessionalLineTemplate GetNewProfessionalLine() => new SaleOrderProfessionalLineTemplate();

        /// <summary>
        /// A new template holding the SaleOrder's card, settings and lines, not saved yet.
        /// </summary>
        public ISaleOrderTemplate GetNewItem(ISAPISaleOrder saleOrder)
        {
            var template = new SaleOrderTemplate();
            // The cast throws InvalidCastException if the argument is not a SaleOrder.
            CopyOrder((SaleOrder)saleOrder, template);
            return template;
        }

        /// <summary>
        /// The template now holds what the SaleOrder holds: its card, settings and lines in place of its own.
        /// </summary>
        public void Save2Template(IUnitOfWork uow, ISAPISaleOrder saleOrder, ISAPISaleOrderTemplate template)
        {
            var target = (SaleOrderTemplate)template;
            var lines = ((HuxleyDataContext)uow).GetTable<SaleOrderLineTemplateBase>();
            // Only lines with a nonzero RecordID are queued for deletion, since these are the
            // stored rows. Unsaved lines are simply dropped by Clear. The list is taken before
            // Clear empties the collection.
            lines.DeleteAllOnSubmit(target.LineItems.Where(l => l.RecordID != 0).ToList());
            target.LineItems.Clear();
            // The lines are copied after the clear, so the template ends up with the order's lines
            // only, not a mix.
            CopyOrder((SaleOrder)saleOrder, target);
        }

        public IEnumerable<ISAPISaleOrderTemplate> GetOrderTemplatesByJobId(IUnitOfWork uow, int jobId)
        {
            // A template matches when one of its financial line templates carries the job.
            return Table(uow).Where(t => t.LineItems.OfType<SaleOrderFinancialLineTemplate>().Any(l => l.JobId == jobId)).ToList();
        }

        public IEnumerable<ISAPISaleLineProjection> GetSaleOrderLines(IUnitOfWork uow, int templateId)
        {
            var template = Table(uow).FirstOrDefault(t => t.RecordID == templateId);
            // An unknown template id gives an empty sequence, not null.
            return template == null ? Enumerable.Empty<ISAPISaleLineProjection>() : template.Lines.Cast<ISAPISaleLineProjection>().ToList();
        }

        public override void Insert(IUnitOfWork uow, ISAPISaleOrderTemplate item)
        {
            NumberLines((SaleOrderTemplate)item);
            base.Insert(uow, item);
        }

        public override void Update(IUnitOfWork uow, ISAPISaleOrderTemplate item)
        {
            NumberLines((SaleOrderTemplate)item);
            base.Update(uow, item);
            // Unlike Insert, Update also passes the line collection to SaveLines after the base
            // update.
            SaveLines(uow, ((SaleOrderTemplate)item).LineItems);
        }

        private static void CopyOrder(SaleOrder order, SaleOrderTemplate template)
        {
            // Name and SaveChanges are named alongside the target, so the template keeps its own
            // values for them.
            EntityCopy.Properties(order, template, "Name", "SaveChanges");
            foreach (var orderLine in order.Lines.Cast<SaleOrderLineBase>())
            {
                // Any order line that EntityCopy.Line maps to null is left out of the template.
                var line = EntityCopy.Line<SaleOrderLineTemplateBase>(orderLine, "Line", "LineTemplate");
                if (line != null)
                {
                    template.LineItems.Add(line);
                }
            }
        }

        /// <summary>
        /// Numbers the lines from 0 in list order. Each cast throws if a line is not a
        /// SaleOrderLineTemplateBase.
        /// </summary>
        private static void NumberLines(SaleOrderTemplate template)
        {
            var lines = template.Lines;
            for (var i = 0; i < lines.Count; i++)
            {
                (((SaleOrderLineTemplateBase)lines[i])).LineOrder = i;
            }
        }
    }
}
