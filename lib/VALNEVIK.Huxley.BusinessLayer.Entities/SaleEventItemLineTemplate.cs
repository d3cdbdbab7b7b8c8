/*
 * Holds one item line of a sale template with a nullable count; the explicit interface members
 * show the count as a plain decimal and the unit price as a mutable amount bound to UnitAmount.
 */
using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// An item line of a sale template: the item, its location, count, unit price and discount.
    /// </summary>
    public class SaleEventItemLineTemplate : SaleEventFinancialLineTemplate, ISaleEventItemLineTemplate
    {
        public int? ItemId { get; set; }

        public int? LocationId { get; set; }

        public decimal? UnitCount { get; set; }

        public decimal UnitAmount { get; set; }

        public decimal? UnitAmountInclusive { get; set; }

        public decimal PercentDiscount { get; set; }

        public string UnitOfMeasure { get; set; }

        /// <summary>
        /// A missing count reads as 0 here, and the setter always stores a value, so a null count
        /// written back through this property becomes 0.
        /// </summary>
        decimal ISaleEventItemLineTemplate.UnitCount
        {
            get { return UnitCount ?? 0m; }
            set { UnitCount = value; }
        }

        IMutableAmount ISaleEventItemLineTemplate.UnitAmount => new MutableAmount(() => UnitAmount, v => UnitAmount = v);
    }
}
