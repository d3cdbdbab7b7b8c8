/*
 * Keeps a SaleOrder template with its lines, hands the lines out sorted by LineOrder, totals the
 * financial lines and copies the template with every line. Lines sorts LineItems once and then
 * sets a flag, so later reads reuse that order. Amount is recomputed on each read and refuses
 * writes. Duplicate copies the template and each line, clearing each copied line's
 * SaleOrderTemplateId.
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
    /// A SaleOrder template: the card, settings and lines that the SaleOrders made from it start with.
    /// </summary>
    public class SaleOrderTemplate : EntityBase, ISAPISaleOrderTemplate
    {
        /// <summary>
        /// Once true, Lines stops sorting, so a line added to LineItems later stays at the end
        /// whatever its LineOrder.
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

        [IncludeWithParent]
        public List<SaleOrderLineTemplateBase> LineItems { get; set; } = new List<SaleOrderLineTemplateBase>();

        /// <summary>
        /// The lines in their order on the template.
        /// </summary>
        [NotMapped]
        public IList<ISaleOrderLineTemplateBase> Lines
        {
            get
            {
                if (!_linesOrdered)
                {
                    // Replaces LineItems with a sorted copy; OrderBy is stable, so lines with
                    // equal LineOrder keep their stored order.
                    LineItems = LineItems.OrderBy(l => l.LineOrder).ToList();
                    _linesOrdered = true;
                }
                return new InterfaceList<ISaleOrderLineTemplateBase, SaleOrderLineTemplateBase>(LineItems);
            }
        }

        /// <summary>
        /// The total of the template's lines.
        /// </summary>
        [NotMapped]
        public IMutableAmount Amount => new MutableAmount(() => LineItems.OfType<SaleOrderFinancialLineTemplate>().Sum(l => l.LineAmount), v => throw new InvalidOperationException("The amount of a template is the total of its lines"));

        public ISAPISaleOrderTemplate Clone()
        {
            return CloneAs<ISAPISaleOrderTemplate>();
        }

        public override EntityBase Duplicate()
        {
            var copy = (SaleOrderTemplate)base.Duplicate();
            // Lines are sorted before copying: LineOrder 3, 1, 2 becomes 1, 2, 3 in the copy's
            // LineItems.
            copy.LineItems = LineItems.OrderBy(l => l.LineOrder).Select(l =>
            {
                var line = (SaleOrderLineTemplateBase)l.Duplicate();
                line.SaleOrderTemplateId = 0;
                return line;
            }).ToList();
            return copy;
        }
    }
}
