using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A time billing line of a SaleOrder: a number of units at a unit price.
    /// </summary>
    public class SaleOrderTimeBillingLine : SaleOrderFinancialLine, ISaleOrderTimeBillingLine
    {
        public decimal UnitCount { get; set; }

        /// <summary>
        /// The unit price (tax exclusive), as stored.
        /// </summary>
        public decimal UnitPrice { get; set; }

        [NotMapped]
        public IMutableAmount UnitAmount => new MutableAmount(() => UnitPrice, v => UnitPrice = v);

        public decimal? UnitAmountInclusive { get; set; }
    }
}
