/*
 * A purchase template whose lines are read in LineOrder through Lines. Its Amount is the sum of
 * its amount-bearing lines and cannot be set. Duplicate makes an unsaved copy whose duplicated
 * lines are ordered and detached from this template.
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
    /// A purchase (bill) template: the supplier, settings and lines that the purchases made from it start with.
    /// </summary>
    public class PurchaseEventTemplate : EntityBase, ISAPIPurchaseEventTemplate
    {
        /// <summary>
        /// Set once Lines has sorted LineItems; after that, lines added later or changes to
        /// LineOrder are not re-sorted by Lines.
        /// </summary>
        private bool _linesOrdered;

        public string Name { get; set; }

        public bool? SaveChanges { get; set; }

        public int? CardId { get; set; }

        public int? CategoryId { get; set; }

        public int? ShippingMethodId { get; set; }

        public string Memo { get; set; }

        public bool TaxInclusiveAmounts { get; set; }

        /// <summary>
        /// Line templates of every kind; only the PurchaseEventFinancialLineTemplate ones count
        /// towards Amount, so header and subtotal lines add nothing and an empty list gives 0.
        /// </summary>
        [IncludeWithParent]
        public List<PurchaseEventLineTemplateBase> LineItems { get; set; } = new List<PurchaseEventLineTemplateBase>();

        /// <summary>
        /// The lines in their order on the template.
        /// </summary>
        [NotMapped]
        public IList<IPurchaseEventLineTemplate> Lines
        {
            get
            {
                if (!_linesOrdered)
                {
                    // Sorting replaces LineItems with a new list, and OrderBy keeps lines with
                    // equal LineOrder in their existing order.
                    LineItems = LineItems.OrderBy(l => l.LineOrder).ToList();
                    _linesOrdered = true;
                }
                // Each read wraps the current LineItems in a new InterfaceList typed by the line
                // interface.
                return new InterfaceList<IPurchaseEventLineTemplate, PurchaseEventLineTemplateBase>(LineItems);
            }
        }

        /// <summary>
        /// The total of the template's lines.
        /// </summary>
        [NotMapped]
        public IMutableAmount Amount => new MutableAmount(() => LineItems.OfType<PurchaseEventFinancialLineTemplate>().Sum(l => l.AmountValue), v => throw new InvalidOperationException("The amount of a template is the total of its lines"));

        public ISAPIPurchaseEventTemplate Clone()
        {
            return CloneAs<ISAPIPurchaseEventTemplate>();
        }

        public override EntityBase Duplicate()
        {
            // The lines are rebuilt below in LineOrder, so the copy's LineItems ends up sorted
            // whatever order this template holds them in.
            var copy = (PurchaseEventTemplate)base.Duplicate();
            copy.LineItems = LineItems.OrderBy(l => l.LineOrder).Select(l =>
            {
                var line = (PurchaseEventLineTemplateBase)l.Duplicate();
                // Zero detaches each copied line from this template's id.
                line.PurchaseEventTemplateId = 0;
                return line;
            }).ToList();
            return copy;
        }
    }
}
