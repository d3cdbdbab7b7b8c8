using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// An item line of a purchase template: the item, its location, count, unit price and discount.
    /// </summary>
    public class PurchaseEventItemLineTemplate : PurchaseEventFinancialLineTemplate, IPurchaseEventItemLineTemplate
    {
        public int? ItemId { get; set; }

        public int? LocationId { get; set; }

        public decimal UnitCount { get; set; }

        public decimal UnitPrice { get; set; }

        public decimal? UnitAmountInclusive { get; set; }

        public decimal PercentDiscount { get; set; }

        [NotMapped]
        public IMutableAmount UnitAmount => new MutableAmount(() => UnitPrice, v => UnitPrice = v);
    }
}
