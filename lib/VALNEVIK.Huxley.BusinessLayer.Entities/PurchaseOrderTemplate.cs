/*
 * Holds a purchase order template's settings and lines. Lines hands the lines out sorted by
 * LineOrder, sorting LineItems only once. Amount adds up the LineAmount of the financial line
 * templates and refuses to be set. Duplicate copies the template along with duplicated lines that
 * point at no template.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Templates;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A PurchaseOrder template: the card, settings and lines that the PurchaseOrders made from it start with.
    /// </summary>
    public class PurchaseOrderTemplate : EntityBase, ISAPIPurchaseOrderTemplate
    {
        /// <summary>
        /// Set once the first read of Lines has sorted LineItems. Nothing here clears it, so lines
        /// added or a list assigned later are not re-sorted by Lines.
        /// </summary>
        private bool _linesOrdered;

        public string Name { get; set; }

        public bool? SaveChanges { get; set; }

        public int? CardId { get; set; }

        public int? CategoryId { get; set; }

        public int? ShippingMethodId { get; set; }

        public int? ReferralSourceId { get; set; }

        public int? SalesPersonId { get; set; }

        public bool TaxInclusiveAmounts { get; set; }

        /// <summary>
        /// May hold lines in any order until Lines has sorted it; Duplicate sorts its own copy
        /// either way.
        /// </summary>
        [IncludeWithParent]
        public List<PurchaseOrderLineTemplateBase> LineItems { get; set; } = new List<PurchaseOrderLineTemplateBase>();

        /// <summary>
        /// The lines in their order on the template.
        /// </summary>
        [NotMapped]
        public IList<IPurchaseOrderLineTemplateBase> Lines
        {
            get
            {
                if (!_linesOrdered)
                {
                    // OrderBy is stable, so lines with equal LineOrder keep their loaded order;
                    // for example, orders 3, 1, 2 become 1, 2, 3.
                    LineItems = LineItems.OrderBy(l => l.LineOrder).ToList();
                    _linesOrdered = true;
                }
                return new InterfaceList<IPurchaseOrderLineTemplateBase, PurchaseOrderLineTemplateBase>(LineItems);
            }
        }

        /// <summary>
        /// The total of the template's lines.
        /// </summary>
        [NotMapped]
        public IMutableAmount Amount => new MutableAmount(() => LineItems.OfType<PurchaseOrderFinancialLineTemplate>().Sum(l => l.LineAmount), v => throw new InvalidOperationException("The amount of a template is the total of its lines"));

        public ISAPIPurchaseOrderTemplate Clone()
        {
            return CloneAs<ISAPIPurchaseOrderTemplate>();
        }

        public override EntityBase Duplicate()
        {
            var copy = (PurchaseOrderTemplate)base.Duplicate();
            // Copies are made in LineOrder order, and each copy's PurchaseOrderTemplateId is set
            // to 0 so that no copied line still points at the source template.
            copy.LineItems = LineItems.OrderBy(l => l.LineOrder).Select(l =>
            {
                var line = (PurchaseOrderLineTemplateBase)l.Duplicate();
                line.PurchaseOrderTemplateId = 0;
                return line;
            }).ToList();
            return copy;
        }
    }
}
