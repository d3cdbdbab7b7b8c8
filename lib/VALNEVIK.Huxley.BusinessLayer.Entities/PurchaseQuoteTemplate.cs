/*
 * Holds a purchase quote template's settings and lines. Lines returns them ordered by LineOrder
 * after sorting LineItems once. Amount totals LineAmount over the financial line templates and
 * throws if set. Duplicate gives a copy whose duplicated lines belong to no template yet.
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
    /// A PurchaseQuote template: the card, settings and lines that the PurchaseQuotes made from it start with.
    /// </summary>
    public class PurchaseQuoteTemplate : EntityBase, ISAPIPurchaseQuoteTemplate
    {
        /// <summary>
        /// Becomes true after Lines first sorts LineItems and is never reset here, so later
        /// additions or a newly assigned list stay unsorted when read through Lines.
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
        /// Can be in any order until Lines sorts it; Duplicate orders its copy independently.
        /// </summary>
        [IncludeWithParent]
        public List<PurchaseQuoteLineTemplateBase> LineItems { get; set; } = new List<PurchaseQuoteLineTemplateBase>();

        /// <summary>
        /// The lines in their order on the template.
        /// </summary>
        [NotMapped]
        public IList<IPurchaseQuoteLineTemplateBase> Lines
        {
            get
            {
                if (!_linesOrdered)
                {
                    // The sort is stable, so lines sharing a LineOrder stay in loaded order; for
                    // example, orders 2, 2, 1 become 1, 2, 2.
                    LineItems = LineItems.OrderBy(l => l.LineOrder).ToList();
                    _linesOrdered = true;
                }
                return new InterfaceList<IPurchaseQuoteLineTemplateBase, PurchaseQuoteLineTemplateBase>(LineItems);
            }
        }

        /// <summary>
        /// The total of the template's lines.
        /// </summary>
        [NotMapped]
        public IMutableAmount Amount => new MutableAmount(() => LineItems.OfType<PurchaseQuoteFinancialLineTemplate>().Sum(l => l.LineAmount), v => throw new InvalidOperationException("The amount of a template is the total of its lines"));

        public ISAPIPurchaseQuoteTemplate Clone()
        {
            return CloneAs<ISAPIPurchaseQuoteTemplate>();
        }

        public override EntityBase Duplicate()
        {
            var copy = (PurchaseQuoteTemplate)base.Duplicate();
            // Lines are duplicated in LineOrder order, and each copy's PurchaseQuoteTemplateId is
            // reset to 0 so that it no longer refers to the source template.
            copy.LineItems = LineItems.OrderBy(l => l.LineOrder).Select(l =>
            {
                var line = (PurchaseQuoteLineTemplateBase)l.Duplicate();
                line.PurchaseQuoteTemplateId = 0;
                return line;
            }).ToList();
            return copy;
        }
    }
}
