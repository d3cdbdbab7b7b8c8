/*
 * Holds a sale template and its lines, all kinds kept in one list. Lines sorts that list by
 * LineOrder on its first read and returns an interface view over it. Amount sums only the
 * financial lines and throws on any write. Duplicate copies the template together with fresh
 * copies of its lines, taken in LineOrder and detached from any template.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A sale (invoice) template: the customer, settings and lines that the sales made from it start with.
    /// </summary>
    public class SaleEventTemplate : EntityBase, ISAPISaleEventTemplate
    {
        /// <summary>
        /// Once set, Lines does not sort again, so a list assigned or lines added later are shown
        /// in the order they sit in the list.
        /// </summary>
        private bool _linesOrdered;

        public string Name { get; set; }

        public bool? SaveChanges { get; set; }

        public int? CardId { get; set; }

        public int? CategoryId { get; set; }

        public int? ShippingMethodId { get; set; }

        public int? SalesPersonId { get; set; }

        public int? ReferralSourceId { get; set; }

        public string Comment { get; set; }

        public string Memo { get; set; }

        public bool TaxInclusiveAmounts { get; set; }

        [IncludeWithParent]
        public List<SaleEventLineTemplateBase> LineItems { get; set; } = new List<SaleEventLineTemplateBase>();

        /// <summary>
        /// The lines in their order on the template.
        /// </summary>
        [NotMapped]
        public IList<ISaleEventLineTemplate> Lines
        {
            get
            {
                if (!_linesOrdered)
                {
                    // The list is replaced with a sorted copy; OrderBy is stable, so lines sharing
                    // a LineOrder keep their stored order.
                    LineItems = LineItems.OrderBy(l => l.LineOrder).ToList();
                    _linesOrdered = true;
                }
                return new InterfaceList<ISaleEventLineTemplate, SaleEventLineTemplateBase>(LineItems);
            }
        }

        /// <summary>
        /// The total of the template's lines.
        /// </summary>
        [NotMapped]
        public IMutableAmount Amount => new MutableAmount(() => LineItems.OfType<SaleEventFinancialLineTemplate>().Sum(l => l.AmountValue), v => throw new InvalidOperationException("The amount of a template is the total of its lines"));

        public ISAPISaleEventTemplate Clone()
        {
            return CloneAs<ISAPISaleEventTemplate>();
        }

        public override EntityBase Duplicate()
        {
            var copy = (SaleEventTemplate)base.Duplicate();
            // Line copies come out in LineOrder, e.g. lines ordered 3, 1, 2 give copies ordered 1,
            // 2, 3, and each copy's template id is reset to 0 so none still points at the source
            // template.
            copy.LineItems = LineItems.OrderBy(l => l.LineOrder).Select(l =>
            {
                var line = (SaleEventLineTemplateBase)l.Duplicate();
                line.SaleEventTemplateId = 0;
                return line;
            }).ToList();
            return copy;
        }
    }
}
